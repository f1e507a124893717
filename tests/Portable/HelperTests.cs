/*
 * Calls the rating and theory-enrolment helpers against a seeded local database and inspects the
 * upload queue they fill. New items merge into one pending ToUpload row per controller and
 * function. Its comma-separated lists grow on add and shrink on remove, while removing a synced
 * item queues a delete instead. Enrolment and signature calls write to a different queue row
 * depending on whether the lesson and its detail are already on the server.
 */
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Xunit;

namespace Tests.Portable
{
    /// <summary>
    /// The helpers that write the teacher's input into the database and queue it for the server.
    /// </summary>
    [Collection("Device")]
    public class HelperTests : PortableTestBase
    {
        /// <summary>
        /// Returns the queued uploads of one controller and function pair, in the order GetAll
        /// gives them.
        /// </summary>
        static List<ToUpload> Queued(string controller, string function) =>
            DbToUpload.GetAll().Where(u => u.Controller == controller && u.Function == function).ToList();

        [Fact]
        public void Raitings_NewOnesShareOnePendingSave_AndRemovingCutsThemOutAgain()
        {
            // By the assertions below, the arguments map to student class, category, type and
            // value; the two new ratings get local ids 1 and 2.
            RaitingHelper.SetRaiting(21, 3, 7, 2);
            RaitingHelper.SetRaiting(22, 4, 8, 1);

            var cells = Db.Table<RaitingCellHistory>().OrderBy(c => c.DriveRatingId).ToList();
            Assert.Equal(new[] { 1, 2 }, cells.Select(c => c.DriveRatingId));
            Assert.All(cells, c => Assert.True(c.NotSynced));
            Assert.Equal(new[] { 21, 22 }, cells.Select(c => c.StudentClassId));
            var save = Assert.Single(Queued("driveratings", "savenewrating"));
            // Each field of the single save lists both ratings in the order they were set.
            Assert.Equal(("3,4", "7,8", "2,1", "1,2", "21,22"),
                (save.DriveRatingCategoryId, save.DriveRatingTypeId, save.DriveRatingValueId, save.DriveRatingId, save.StudentClassIds));
            // The date list also holds one entry per rating.
            Assert.Equal(2, save.Date.Split(',').Length);

            // An unsynced rating only has to leave the pending save.
            RaitingHelper.RemoveItem(cells[0]);
            // Removing rating 1 cuts its entry out of every list, leaving only the second rating's
            // values, and deletes its cell row.
            save = Assert.Single(Queued("driveratings", "savenewrating"));
            Assert.Equal(("4", "8", "1", "2", "22"),
                (save.DriveRatingCategoryId, save.DriveRatingTypeId, save.DriveRatingValueId, save.DriveRatingId, save.StudentClassIds));
            Assert.Equal(new[] { 2 }, Db.Table<RaitingCellHistory>().Select(c => c.DriveRatingId));

            RaitingHelper.RemoveItem(cells[1]);
            Assert.Empty(Queued("driveratings", "savenewrating"));
            Assert.Empty(Db.Table<RaitingCellHistory>());
            // Neither rating reached the server, so removing the last one drops the save row and
            // queues no delete.
            Assert.Empty(Queued("driveratings", "deleterating"));
        }

        [Fact]
        public void Raitings_RemovingSyncedOnesQueuesOneDeleteForTheServer()
        {
            var a = new RaitingCellHistory { DriveRatingId = 50, StudentClassId = 21, NotSynced = false };
            var b = new RaitingCellHistory { DriveRatingId = 51, StudentClassId = 22, NotSynced = false };
            Db.Insert(a);
            Db.Insert(b);

            // Both ratings were synced, so each removal feeds one shared deleterating row instead
            // of a save.
            RaitingHelper.RemoveItem(a);
            RaitingHelper.RemoveItem(b);

            var delete = Assert.Single(Queued("driveratings", "deleterating"));
            Assert.Equal(("50,51", "21,22"), (delete.DriveRatingId, delete.StudentClassIds));
            Assert.Empty(Db.Table<RaitingCellHistory>());
        }

        /// <summary>Anna (10) has classes B (21), A (22) and Grundstoff (20); Bert (11) has C (31).</summary>
        void TheoryPupils()
        {
            AddStudent(10, "Anna", "Meier");
            AddStudent(11, "Bert", "Huber");
            AddClass(5, "B");
            AddClass(6, "A");
            AddClass(7, "C");
            AddStudentClass(20, 10, 0);
            AddStudentClass(21, 10, 5);
            AddStudentClass(22, 10, 6);
            AddStudentClass(31, 11, 7);
        }

        [Fact]
        public void Erfassung_EnrolsStudentsInTheClassOfTheLesson_AndQueuesIt()
        {
            TheoryPupils();
            // Lesson 300 is on the server with group A1, B; lesson 301 is not. The queued
            // write_record_lesson for 301 is what later enrolments in it extend.
            AddLesson(300, 7, At(18), 90, classGroup: "A1, B", synced: true);
            AddLesson(301, 7, At(18, addDays: 1), 90, classGroup: "Grundstoff", synced: false);
            Db.Insert(new ToUpload { OriginalTableId = 301, LessonId = 301, Controller = "lesson", Function = "write_record_lesson" });
            var anna = DbStudent.GetStudentById(10);

            // The student joins with class row 21 (class B); row 22 (class A) is not used even
            // though the group names A1.
            Assert.Equal(0, ErfassungHelper.InsertionProcess(anna, 300));
            Assert.Equal(-2, ErfassungHelper.InsertionProcess(anna, 300));                        // already in
            Assert.Equal(-1, ErfassungHelper.InsertionProcess(DbStudent.GetStudentById(11), 300)); // no class of the lesson
            Assert.Equal(-99, ErfassungHelper.InsertionProcess(anna, 999));                        // no such lesson

            var detail = Assert.Single(DbLesson.GetLessonDetails(300));
            Assert.Equal(21, detail.StudentClassId);
            Assert.False(detail.Synced);
            // The insert carries class row 21 as its table id and the student's two names, joined
            // by a comma, as its remark.
            var insert = Assert.Single(Queued("lesson", "inserterfasungstudent"));
            Assert.Equal((21, 300, 21, "Anna, Meier"), (insert.OriginalTableId, insert.LessonId, insert.StudentClassId, insert.Bemerkung));

            // A lesson not yet on the server carries its students in its own pending write.
            Assert.Equal(0, ErfassungHelper.InsertionProcess(anna, 301));
            // The student joins through class row 20. No extra insert is queued; instead, class
            // row 20 and student 10 go into the lesson's write.
            Assert.Equal(20, Assert.Single(DbLesson.GetLessonDetails(301)).StudentClassId);
            Assert.Single(Queued("lesson", "inserterfasungstudent"));
            var write = Assert.Single(Queued("lesson", "write_record_lesson"));
            Assert.Equal(("20", "10"), (write.students_registers_lesson_array, write.students_register_lesson));
        }

        [Fact]
        public void Erfassung_SignaturesAndRemovalsReachTheQueue()
        {
            TheoryPupils();
            AddLesson(300, 7, At(18), 90, classGroup: "B, C", synced: true);
            AddLesson(301, 7, At(18, addDays: 1), 90, classGroup: "Grundstoff", synced: false);
            Db.Insert(new ToUpload { OriginalTableId = 301, LessonId = 301, Controller = "lesson", Function = "write_record_lesson" });
            ErfassungHelper.InsertionProcess(DbStudent.GetStudentById(10), 300);
            ErfassungHelper.InsertionProcess(DbStudent.GetStudentById(10), 301);
            var synced = new LessonDetail { Id = 50, LessonId = 300, StudentClassId = 31, Synced = true }; // Bert, from the server
            Db.Insert(synced);
            byte[] png = { 1, 2, 3 }, png2 = { 4, 5 };

            // A detail already on the server gets its own signature upload, replaced on a re-sign.
            Assert.True(ErfassungHelper.SignatureProcess(11, ref synced, png));
            // The second signing replaces the bytes in the same upload row and in the stored
            // detail rather than queueing another.
            Assert.True(ErfassungHelper.SignatureProcess(11, ref synced, png2));
            var sign = Assert.Single(Queued("student", "uploaderfasungsignature"));
            // Parameter holds the student id as text.
            Assert.Equal((11, 31, 300, "11", "Bert, Huber"), (sign.StudentId, sign.StudentClassId, sign.LessonId, sign.Parameter, sign.Bemerkung));
            Assert.Equal(png2, sign.Signature);
            Assert.Equal(png2, DbLesson.GetLessonDetailById(50).SignatureImage);

            // A new detail's signature rides on its pending insert.
            var annaIn300 = DbLesson.GetLessonDetails(300).Single(d => d.StudentClassId == 21);
            Assert.True(ErfassungHelper.SignatureProcess(10, ref annaIn300, png));
            // The unsynced detail in lesson 300 gets no upload of its own; the signature is set on
            // its queued insert.
            Assert.Equal(png, Assert.Single(Queued("lesson", "inserterfasungstudent")).Signature);

            // In a lesson not yet on the server it goes into the lesson's pending write.
            var annaIn301 = Assert.Single(DbLesson.GetLessonDetails(301));
            Assert.True(ErfassungHelper.SignatureProcess(10, ref annaIn301, png));
            var write = Assert.Single(Queued("lesson", "write_record_lesson"));
            // The signature is stored Base64-encoded, and the write gains one date entry alongside
            // it.
            Assert.Equal(Convert.ToBase64String(png), write.signature_array);
            Assert.Single(write.datetime_array.Split(','));

            // Removing a new enrolment drops its queued insert and tells the server of the lesson.
            Assert.True(ErfassungHelper.DeletionProcess(21, 300));
            Assert.Equal(new[] { 31 }, DbLesson.GetLessonDetails(300).Select(d => d.StudentClassId));
            Assert.Empty(Queued("lesson", "inserterfasungstudent"));
            var delete = Assert.Single(Queued("lesson", "deleteerfasungstudent"));
            Assert.Equal((21, 300, At(18)), (delete.StudentClassId, delete.LessonId, delete.DateTime));
        }

        [Fact]
        public void Erfassung_ASignatureGoesToTheQueuedEnrolmentOfItsOwnLesson()
        {
            TheoryPupils();
            AddLesson(300, 7, At(18), 90, classGroup: "B", synced: true);
            AddLesson(302, 7, At(18, addDays: 2), 90, classGroup: "B", synced: true);
            var anna = DbStudent.GetStudentById(10);
            ErfassungHelper.InsertionProcess(anna, 300);
            ErfassungHelper.InsertionProcess(anna, 302);
            var annaIn302 = Assert.Single(DbLesson.GetLessonDetails(302));
            byte[] png = { 1, 2, 3 };

            // Both enrolments are queued inserts; signing for lesson 302 must touch only 302's
            // insert and leave 300's signature null.
            Assert.True(ErfassungHelper.SignatureProcess(10, ref annaIn302, png));
            var inserts = Queued("lesson", "inserterfasungstudent");
            Assert.Equal(png, inserts.Single(i => i.LessonId == 302).Signature);
            Assert.Null(inserts.Single(i => i.LessonId == 300).Signature);
        }
    }
}
