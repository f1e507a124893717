using System.Reflection;
using Portable.ORM.Db;
using Portable.ORM.Model;
using SQLite;
using Xunit;

namespace Tests.Portable
{
    /// <summary>
    /// The tables the app creates at start and the queries its screens and jobs rest on.
    /// </summary>
    [Collection("Device")]
    public class DbQueryTests : PortableTestBase
    {
        [Fact]
        public void CreateAllTables_CreatesEveryModelTableWithAllColumns_AndKeepsRowsOnRestart()
        {
            // Every mapped model class of 003 (a [Table] or a [PrimaryKey]); StudentCourses is the
            // one exception, SyncStudent creates it when the students are downloaded.
            var models = typeof(Calendar).Assembly.GetTypes()
                .Where(t => t.Namespace == "Portable.ORM.Model" && t.IsClass && !t.IsNested && !t.IsAbstract)
                .Where(t => t.GetCustomAttribute<TableAttribute>() != null || t.GetProperties().Any(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null))
                .Where(t => t.Name != "StudentCourses")
                .ToList();
            Assert.True(models.Count >= 30, "model types found: " + models.Count);

            var tables = Db.QueryScalars<string>("SELECT name FROM sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite_%'");
            var expected = models.Select(t => Db.GetMapping(t).TableName).ToList();
            Assert.Equal(expected.OrderBy(n => n, StringComparer.OrdinalIgnoreCase), tables.OrderBy(n => n, StringComparer.OrdinalIgnoreCase), StringComparer.OrdinalIgnoreCase);
            foreach (var t in models)
            {
                var mapping = Db.GetMapping(t);
                var columns = Db.GetTableInfo(mapping.TableName).Select(c => c.Name).ToList();
                Assert.All(mapping.Columns, c => Assert.Contains(c.Name, columns, StringComparer.OrdinalIgnoreCase));
            }

            // A restart opens the same file and runs CreateAllTables again: the data stays.
            AddStudent(1, "Anna");
            new DbRepository(Path.Combine(Dir, "fsm.db3"));
            DbRepository.CreateAllTables();
            Assert.Equal("Anna", DbStudent.GetStudentById(1)?.StudentName);
        }

        [Fact]
        public void TeacherCalendarBetweenDates_MergesCalendarRowsTheoryLessonsAndDrivingLogs_WithinInclusiveBounds()
        {
            AddLogType(1, "Übungsfahrt", driving: true, shortcut: "ÜF");
            AddLogType(9, "Bemerkung", driving: false);
            AddStudent(10, "Anna", "Meier");
            AddClass(5, "B");
            DateTime start = At(0), stop = At(23, 59, addDays: 1);

            AddCalendar(100, 7, At(8), At(9));                                   // in
            AddCalendar(101, 7, stop, stop.AddMinutes(30));                      // exactly at stop: in
            AddCalendar(102, 7, stop.AddMinutes(1), stop.AddMinutes(30));        // after stop
            AddCalendar(103, 7, start.AddMinutes(-1), start.AddMinutes(30));     // before start
            AddCalendar(104, 8, At(10), At(11));                                 // other teacher
            AddCalendar(105, null, At(0), At(23, 59), "Feiertag");               // holiday, no teacher
            AddCalendar(106, 7, At(12), At(12, 45), "Übungsfahrt", eventType: 2, booked: 1, studentId: "10"); // booked drive
            AddLesson(300, 7, At(14), 90);                                       // theory lesson: in
            AddLesson(301, 8, At(14), 90);                                       // other teacher
            AddLesson(302, 7, At(14, addDays: 3), 90);                           // outside
            AddLog(200, 10, 7, At(10), 45, 1, classId: 5);                       // driving log: in
            AddLog(201, 10, 7, At(11), 45, 9, classId: 5);                       // not a driving type
            AddLog(202, 10, 7, At(12), 45, 1, classId: 5);                       // same drive as calendar row 106
            AddLog(203, 10, 8, At(16), 45, 1, classId: 5);                       // other teacher
            AddLog(204, 10, 7, At(9, addDays: 2), 45, 1, classId: 5);            // after stop

            var cal = DbCalendar.GetTeacherCalendarBetweenDates(7, start, stop);

            Assert.Equal(new[] { 100, 200, 106, 300, 101 }, cal.Select(c => c.CalendarId));
            var log = cal[1];
            Assert.True(log.IsLog);
            Assert.Equal(2, log.EventType);
            Assert.Equal(At(10, 45), log.EndDateTime);
            Assert.Equal("✓ ÜF (B) Anna M 🛒", log.CalendarTitle);
            var lesson = cal[3];
            Assert.Equal("Theoriestunde", lesson.CalendarTitle);
            Assert.Equal(3, lesson.EventType);
            Assert.Equal(At(15, 30), lesson.EndDateTime);
            Assert.False(cal[2].IsLog); // the calendar row wins over its duplicate log
        }

        [Fact]
        public void Holidays_AreTeacherlessCalendarRows_WidenedToTheWholeDay()
        {
            AddCalendar(500, null, At(10, addDays: 1), At(11, addDays: 1), "Karfreitag");
            AddCalendar(501, null, At(10, addDays: 10), At(11, addDays: 10), "Pfingsten");
            AddCalendar(502, 7, At(10), At(11), "Fahrlehrer-Termin");

            var holidays = DbCalendar.GetHolidaysBetweenDates(At(0), At(23, 59, addDays: 6));
            var h = Assert.Single(holidays);
            Assert.Equal("Karfreitag", h.CalendarTitle);
            Assert.Equal(At(0, addDays: 1), h.StartDateTime);
            Assert.Equal(At(23, 59, addDays: 1), h.EndDateTime);

            Assert.Equal("Karfreitag", DbCalendar.HolidayName(At(18, addDays: 1)));
            Assert.Null(DbCalendar.HolidayName(At(10)));        // only a teacher's event that day
            Assert.Null(DbCalendar.HolidayName(At(10, addDays: 2)));
        }

        [Fact]
        public void Students_ByModuleTab_AndByEachFilter()
        {
            AddClass(5, "B");
            AddClass(6, "A");
            AddStudent(1, "Berta", teacher1: 7, payment: 1);
            AddStudent(2, "anton", teacher2: 7, payment: 2);
            AddStudent(3, "Clara", visible: false, teacher1: 7, payment: 1);
            AddStudent(4, "dora", teacher1: 7, payment: 1);               // no class
            AddStudent(5, "Emil", payment: 1);                            // no teacher
            AddStudent(6, "Fritz", module: 2, teacher1: 7, payment: 1);
            AddStudentClass(11, 1, 5);
            AddStudentClass(21, 2, 5);
            AddStudentClass(22, 2, 6);
            AddStudentClass(31, 3, 5);
            AddStudentClass(51, 5, 6);
            AddStudentClass(61, 6, 5);
            Db.Insert(new TestDetail { TestDetailId = 1, StudentId = 2, TestType = 1, TestStatus = 2 });  // theory exam passed
            Db.Insert(new TestDetail { TestDetailId = 2, StudentId = 1, TestType = 1, TestStatus = 1 });
            DbRepository.CreateTable("studentcourses");
            Db.Execute("INSERT INTO StudentCourses (CourseId, StudentId) VALUES (40, 1), (41, 2)");

            // Tabs: visible students of the module, by name ignoring case; hidden ones on demand.
            Assert.Equal(new[] { 2, 1, 4, 5 }, Ids(DbStudent.GetAllStudents(1)));
            Assert.Equal(new[] { 2, 1, 3, 4, 5 }, Ids(DbStudent.GetAllStudents(1, show_all: true)));
            Assert.Equal(new[] { 6 }, Ids(DbStudent.GetAllStudents(2)));

            List<int> Filter(int module = 1, int? klasse = null, int? kurs = null, int? zahlung = null, int? teacher = null, int? theorie = null) =>
                Ids(DbStudent.GetFilteredStudents(module, klasse, kurs, zahlung, teacher, theorie)).OrderBy(i => i).ToList();

            Assert.Equal(new[] { 1, 2, 5 }, Filter());          // visible, with a class, once each
            Assert.Equal(new[] { 2, 5 }, Filter(klasse: 6));
            Assert.Equal(new[] { 1, 5 }, Filter(zahlung: 1));
            Assert.Equal(new[] { 1, 2 }, Filter(teacher: 7));   // first or second teacher
            Assert.Equal(new[] { 5 }, Filter(teacher: 0));      // no teacher at all
            Assert.Equal(new[] { 2 }, Filter(theorie: 1));
            Assert.Equal(new[] { 1 }, Filter(kurs: 40));
            Assert.Equal(new[] { 2 }, Filter(klasse: 5, zahlung: 2, teacher: 7));
            Assert.Equal(new[] { 6 }, Filter(module: 2));
        }

        [Fact]
        public void UploadQueue_SeparatesPendingFromFailedItems()
        {
            ToUpload Queue(string function, bool failed, int teacher = 7, string date = "05.03.2026")
            {
                var item = new ToUpload { Controller = "studentservice", Function = function, TeacherId = teacher, Date = date, IsFailed = failed };
                if (failed) { item.ErrorCode = "500"; item.ErrorMessage = "Fehler"; item.FailedDate = At(9); }
                Db.Insert(item);
                return item;
            }
            var pending1 = Queue("writelesson", false);
            var pending2 = Queue("deletelog", false);
            var failed = Queue("writelesson", true);
            var failedOtherTeacher = Queue("writelesson", true, teacher: 8);
            var failedOtherDay = Queue("writelesson", true, date: "06.03.2026");
            var failedOtherFunction = Queue("deletelog", true);

            Assert.Equal(new[] { pending1.Id, pending2.Id }, DbToUpload.GetAllUploads().Select(u => u.Id).OrderBy(i => i));
            Assert.Equal(new[] { failed.Id, failedOtherTeacher.Id, failedOtherDay.Id, failedOtherFunction.Id },
                DbToUpload.GetAllErrors().Select(u => u.Id).OrderBy(i => i));
            // A teacher's failed lesson writes of one day; without a teacher, everybody's.
            Assert.Equal(new[] { failed.Id }, DbToUpload.GetTeacherUploadErrors(7, "05.03.2026").Select(u => u.Id));
            Assert.Equal(new[] { failed.Id, failedOtherTeacher.Id }, DbToUpload.GetTeacherUploadErrors(null, "05.03.2026").Select(u => u.Id).OrderBy(i => i));

            DbToUpload.DeleteAllErrors();
            Assert.Empty(DbToUpload.GetAllErrors());
            Assert.Equal(2, DbToUpload.GetAll().Count);
        }
    }
}
