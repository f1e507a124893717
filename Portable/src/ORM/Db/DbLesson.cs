/*
 * Static data-access helpers for lessons and the per-student lesson details attached to them. Each
 * method runs SQL through the DbRepository singleton and maps the rows to Lesson, LessonDetail or
 * StudentClass objects. Every method catches any exception, reports it to App Center Crashes
 * tagged with AppSettings.UserName, and returns a fallback (null, an empty list, 0, -1, false, an
 * empty string, or nothing) instead of throwing. Some methods are built from others:
 * CalculateLesson calls GetStudentLessonsByClas and GetLessonByLessonId, DeleteLessonById calls
 * CountStudentInLesson, and CalculateBorc combines GetStudentBookedLessonsDetails with
 * DbLog.GetStudentLogs.
 */
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portable.ORM.Db
{
    public static class DbLesson
    {
        /// <summary>
        /// Returns the first LessonDetail whose Id matches, or null when none matches or the query
        /// fails; the query is the same one GetLessonDetailById runs.
        /// </summary>
        public static LessonDetail GetLogById(int id)
        {
            try
            {
                return DbRepository.GetInstance().Query<LessonDetail>("select * from LessonDetail where Id = ?", id).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        /// <summary>
        /// Because the join starts from StudentClass and is a LEFT JOIN, a student class with no
        /// lesson details still produces a result row whose LessonDetail columns are all NULL.
        /// Unlike GetStudentLessons, this query does not filter those rows out.
        /// </summary>
        public static List<LessonDetail> GetStudentLessonsByClas(int studentid, int classid)
        {
            try
            {
                return DbRepository.GetInstance().Query<LessonDetail>("SELECT LessonDetail.* FROM StudentClass LEFT JOIN LessonDetail ON StudentClass.StudentClassId = LessonDetail.StudentClassId WHERE StudentClass.StudentId =? AND StudentClass.ClassId=? ", studentid, classid);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return new List<LessonDetail>();
            }
        }

        /// <summary>
        /// Both ends of the date range are inclusive. Results are ordered newest first, and lessons
        /// with the same time are ordered by descending LessonId.
        /// </summary>
        public static List<Lesson> GetAllLessonsFromTo(DateTime from, DateTime to, string modul = null)
        {
            try
            {
                var SearchTeacherIdPart = "";
                var con = DbRepository.GetInstance();
                var args = new List<object> { from, to };
                // The module filter is appended as a bound parameter only when one is given. For
                // modul "2", args becomes {from, to, "2"}, matching the three placeholders in
                // order.
                if (modul != null)
                {
                    SearchTeacherIdPart = " AND LessonFWModule=?";
                    args.Add(modul);
                }

                return con.Query<Lesson>("SELECT * FROM Lesson Where LessonDateTime>=? AND LessonDateTime<=? " + SearchTeacherIdPart + " ORDER BY LessonDateTime DESC,LessonId DESC",
                    args.ToArray());
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return new List<Lesson>();
            }
        }

        public static LessonDetail GetLessonDetailById(int lessonDetailId)
        {
            try
            {
                return DbRepository.GetInstance().Query<LessonDetail>("select * from LessonDetail where Id = ?", lessonDetailId).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        public static Lesson GetLessonByLessonId(int LessonId)
        {
            try
            {
                return DbRepository.GetInstance().Query<Lesson>("SELECT * FROM Lesson WHERE LessonId=?", LessonId).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        /// <summary>
        /// Returns true when no LessonDetail already links this lesson to this student class. A
        /// query failure returns false, so callers see an error as "not unique". A null result also
        /// returns false, because the lifted comparison null &lt; 1 is false.
        /// </summary>
        public static bool IsLessonDetailUnique(int lessonId, int studentClassId)
        {
            try
            {
                var row = DbRepository.GetInstance().Query<LessonDetail>("SELECT * FROM LessonDetail WHERE LessonId=? AND StudentClassId=?", lessonId, studentClassId);
                if (row?.Count < 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return false;
            }
        }

        /// <summary>
        /// Loads every detail row for the lesson and counts them in memory. Returns 0 both for a
        /// lesson with no details and on failure.
        /// </summary>
        public static int CountStudentInLesson(int LessonId)
        {
            try
            {
                var row = DbRepository.GetInstance().Query<LessonDetail>("SELECT * FROM LessonDetail WHERE LessonId=?", LessonId);
                return row?.Count ?? 0;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return 0;
            }
        }

        /// <summary>
        /// MAX(Id) is aliased as Id so the single aggregate value maps onto LessonDetail.Id. The
        /// catch returns -1, which keeps a failure apart from the 0 returned when no row comes
        /// back.
        /// </summary>
        public static int GetMaxLessonDetailId()
        {
            try
            {
                var row = DbRepository.GetInstance().Query<LessonDetail>("SELECT MAX(Id) as Id FROM LessonDetail").FirstOrDefault();
                return row?.Id ?? 0;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return -1;
            }
        }

        /// <summary>
        /// Same pattern as GetMaxLessonDetailId, with MAX(LessonId) aliased so it maps onto
        /// Lesson.LessonId; -1 signals failure.
        /// </summary>
        public static int GetMaxLessonId()
        {
            try
            {
                var row = DbRepository.GetInstance().Query<Lesson>("SELECT MAX(LessonId) as LessonId FROM Lesson").FirstOrDefault();
                return row?.LessonId ?? 0;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return -1;
            }
        }

        public static List<LessonDetail> GetStudentLessons(int studentid)
        {
            try
            {
                // The StudentClassId <> 0 condition removes rows where the LEFT JOIN found no
                // detail, since NULL <> 0 is not true. It also removes details stored with
                // StudentClassId 0.
                return DbRepository.GetInstance().Query<LessonDetail>("SELECT LessonDetail.* FROM StudentClass LEFT JOIN LessonDetail ON StudentClass.StudentClassId = LessonDetail.StudentClassId WHERE StudentClass.StudentId=? AND LessonDetail.StudentClassId <> 0 ",
                    studentid);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return new List<LessonDetail>();
            }
        }

        public static List<LessonDetail> GetBookedLessonsDetails(int? teacherId)
        {
            try
            {
                var con = DbRepository.GetInstance();
                // When teacherId is given, it is written into the SQL text as a number rather than
                // bound as a parameter; for example, 7 appends " AND Lesson.LessonTeacherId=7". A
                // null teacherId returns booked details for all teachers.
                var SearchTeacherIdPart = teacherId != null ? " AND Lesson.LessonTeacherId=" + teacherId : "";
                return con.Query<LessonDetail>("SELECT LessonDetail.* FROM StudentClass LEFT JOIN LessonDetail ON StudentClass.StudentClassId = LessonDetail.StudentClassId LEFT JOIN Lesson ON LessonDetail.LessonId = Lesson.LessonId WHERE LessonDetail.StudentClassId <> 0 AND Lesson.LessonIsBooked = 1 " + SearchTeacherIdPart);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return new List<LessonDetail>();
            }
        }

        // Get Booked Lessons by Student Id
        public static List<LessonDetail> GetStudentBookedLessonsDetails(int studentid)
        {
            try
            {
                // A detail is kept only when its Lesson exists and has LessonIsBooked = 1, because
                // the condition on Lesson columns discards rows where that join found nothing.
                return DbRepository.GetInstance().Query<LessonDetail>("SELECT LessonDetail.* FROM StudentClass LEFT JOIN LessonDetail ON StudentClass.StudentClassId = LessonDetail.StudentClassId LEFT JOIN Lesson ON LessonDetail.LessonId = Lesson.LessonId WHERE StudentClass.StudentId=? AND LessonDetail.StudentClassId <> 0 AND Lesson.LessonIsBooked = 1",
                    studentid);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return new List<LessonDetail>();
            }
        }

        /// <summary>
        /// The query returns one Lesson row per matching LessonDetail. A lesson appears more than
        /// once if the student has several details for it.
        /// </summary>
        public static List<Lesson> GetStudentBookedLessons(int studentid)
        {
            try
            {
                return DbRepository.GetInstance().Query<Lesson>("SELECT Lesson.* FROM StudentClass LEFT JOIN LessonDetail ON StudentClass.StudentClassId = LessonDetail.StudentClassId LEFT JOIN Lesson ON LessonDetail.LessonId = Lesson.LessonId WHERE StudentClass.StudentId=? AND LessonDetail.StudentClassId <> 0 AND Lesson.LessonIsBooked = 1",
                    studentid);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return new List<Lesson>();
            }
        }

        public static List<Lesson> GetStudentBookedLessonsByClass(int studentid, int stdclassId)
        {
            try
            {
                // The placeholders take studentid first and stdclassId second.
                return DbRepository.GetInstance().Query<Lesson>("SELECT Lesson.* FROM StudentClass LEFT JOIN LessonDetail ON StudentClass.StudentClassId = LessonDetail.StudentClassId LEFT JOIN Lesson ON LessonDetail.LessonId = Lesson.LessonId WHERE StudentClass.StudentId=? AND LessonDetail.StudentClassId <> 0 AND Lesson.LessonIsBooked = 1 AND LessonDetail.StudentClassId = ?",
                    studentid, stdclassId);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return new List<Lesson>();
            }
        }

        /// <summary>
        /// Keeps the details of this student and class whose end time is already past (past true)
        /// or is now or later (past false) and whose Lesson has LessonMin above 0. It sums those
        /// minutes and formats the total with MinToHourTheorie. Each lesson is fetched twice, once
        /// in Where and once in Sum, and a missing lesson counts as "0" and is dropped. For
        /// example, future details with LessonMin "45" and "90" pass 135. A non-numeric LessonMin
        /// makes int.Parse throw, which returns an empty string.
        /// </summary>
        public static String CalculateLesson(int studentid, int classid, bool past)
        {
            try
            {
                return PortableGlobalHelper.MinToHourTheorie(DbLesson.GetStudentLessonsByClas(studentid, classid).Where(le => (!past ? le.EndDateTime() >= DateTime.Now : le.EndDateTime() < DateTime.Now) && int.Parse(DbLesson.GetLessonByLessonId(le.LessonId)?.LessonMin ?? "0") > 0).Sum(le => int.Parse(DbLesson.GetLessonByLessonId(le.LessonId)?.LessonMin ?? "0")));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return string.Empty;
            }

        }

        /// <summary>
        /// Drops the whole Lesson table; errors are reported and otherwise ignored.
        /// </summary>
        public static void DeleteLessonTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<Lesson>();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
            }
        }

        public static void DeleteLessonDetailTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<LessonDetail>();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
            }
        }

        /// <summary>
        /// Refuses to delete while any LessonDetail still references the lesson. It returns false
        /// both in that case and on failure. True does not confirm that a row existed, because the
        /// result of the DELETE is not inspected.
        /// </summary>
        public static bool DeleteLessonById(int lessonId)
        {
            try
            {
                if (CountStudentInLesson(lessonId) > 0)
                {
                    return false;
                }
                var row = DbRepository.GetInstance().Query<Lesson>("DELETE FROM Lesson WHERE LessonId=?", lessonId);
                return true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return false;
            }
        }

        // Getting param full date
        public static List<LessonDetail> GetTeacherLessons(int? teacherId, DateTime date)
        {
            try
            {
                var con = DbRepository.GetInstance();
                // Despite the names, end holds midnight at the start of the day and start holds
                // 23:59:00. The query therefore covers LessonDateTime in [00:00, 23:59:00) of the
                // given date.
                var end = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
                var start = new DateTime(date.Year, date.Month, date.Day, 23, 59, 00);

                var SearchTeacherIdPart = "";
                if (teacherId != null)
                {
                    // The filter ends with " and " because it is placed in front of the remaining
                    // WHERE conditions.
                    SearchTeacherIdPart = " Lesson.LessonTeacherId=" + teacherId + " and ";
                }

                var fullLessons = con.Query<LessonDetail>(
                    "SELECT LessonDetail.* FROM StudentClass LEFT JOIN LessonDetail ON StudentClass.StudentClassId = LessonDetail.StudentClassId LEFT JOIN Lesson ON LessonDetail.LessonId = Lesson.LessonId WHERE "
                    + SearchTeacherIdPart + " LessonDetail.StudentClassId <> 0 and LessonDateTime >= ? and LessonDateTime < ?", end, start);
                var results = new List<LessonDetail>();
                // Keeps at most one detail per LessonId: the first one that qualifies. A detail
                // whose lesson is null or not module 2 is added as is.
                foreach (var item in fullLessons)
                {
                    if (results.Find(r => r.LessonId == item.LessonId) == null)
                    {
                        var lesson = item.ApropirateLesson();
                        // A module 2 lesson is included only when booked. Its kept detail is then
                        // made to carry the cost of the whole lesson.
                        if (lesson?.LessonFWModule == 2)
                        {
                            if (lesson?.LessonIsBooked == 1)
                            {
                                var lessons = fullLessons.Where(e => e.LessonId == item.LessonId).ToList();
                                // Sums every detail of the lesson, using BPLessonCost when
                                // IsBPLesson is nonzero and LessonCost otherwise. For example,
                                // LessonCost "20" with IsBPLesson 0 plus BPLessonCost "15" with
                                // IsBPLesson 1 gives "35". IsBPLesson is then reset so the total
                                // is treated as a normal cost. This changes the item object that
                                // fullLessons also holds.
                                item.LessonCost = lessons.Sum(x => PortableGlobalHelper.StringToDecimal(x.IsBPLesson == 0 ? x.LessonCost : x.BPLessonCost)).ToString();
                                item.IsBPLesson = 0;
                                results.Add(item);
                            }
                        }
                        else
                        {
                            results.Add(item);
                        }
                    }
                }
                return results;


            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return new List<LessonDetail>();
            }
        }

        // get student id by studentclassid in lessondetail
        public static StudentClass GetStudentIdByStudentClassId(int studentclassid)
        {
            try
            {
                // Only StudentId is selected, so the returned StudentClass has just that property
                // filled. A row comes back only if some LessonDetail references this student
                // class.
                return DbRepository.GetInstance().Query<StudentClass>("SELECT StudentId FROM StudentClass LEFT JOIN LessonDetail ON StudentClass.StudentClassId = LessonDetail.StudentClassId WHERE LessonDetail.StudentClassId=?",
                    studentclassid).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        // Get lesson's details by lesson id
        public static List<LessonDetail> GetLessonDetails(int lesson_id)
        {
            try
            {
                // Details come back in ascending Id order.
                return DbRepository.GetInstance().Query<LessonDetail>("SELECT * from LessonDetail WHERE LessonDetail.LessonId=? ORDER BY Id ASC ",
                            lesson_id);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return new List<LessonDetail>();
            }
        }

        /// <summary>
        /// Adds the LessonCost of the student's booked lesson details that are not marked BP
        /// (IsBPLesson == 0). It then adds the LogCost of the student's logs whose IsBPLog is the
        /// string "0". For example, booked costs "30" (IsBPLesson 0) and "25" (IsBPLesson 1) plus a
        /// log of "10" with IsBPLog "0" give 40. A failure returns 0, the same value as no debt.
        /// </summary>
        public static decimal CalculateBorc(int studentId)
        {
            try
            {
                decimal borc;
                borc = 0;
                var books = GetStudentBookedLessonsDetails(studentId);
                if (books != null && books.Count > 0)
                {
                    borc = books.Where(log2 => log2.IsBPLesson == 0).Sum(log2 => PortableGlobalHelper.StringToDecimal(log2.LessonCost));
                }

                var logs = DbLog.GetStudentLogs(studentId);
                if (logs != null && logs.Count > 0)
                {
                    borc += logs.Where(log3 => log3.IsBPLog == "0").Sum(log3 => PortableGlobalHelper.StringToDecimal(log3.LogCost));
                }
                return borc;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
                return 0;
            }
        }
    }
}
