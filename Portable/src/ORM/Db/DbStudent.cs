/*
 * Reads and updates student data in the shared SQLite connection from DbRepository.GetInstance(),
 * mostly filtered by the module number stored in StudentFWModule. It also builds the distinct
 * value lists (payment info, courses, classes, teachers) and the planned-hours texts for one
 * student and class, using DbCalendar, DbLogType, DbStudentClass and DbSchclass. Every method
 * catches any exception, reports it to App Center Crashes tagged with AppSettings.UserName, and
 * returns a fallback instead of throwing. The fallback is an empty list, null, false, an empty
 * string or empty out strings, so callers cannot tell a failed query from an empty result.
 */
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portable.ORM.Db
{
    public static class DbStudent
    {
        /// <summary>
        /// Returns the students of one module sorted case-insensitively by name; with show_all
        /// true, rows with IsVisible other than 1 are included as well.
        /// </summary>
        public static List<Student> GetAllStudents(int modul, bool show_all = false)
        {
            try
            {
                List<Student> students;
                SQLiteConnection conn = DbRepository.GetInstance();
                if (show_all)
                    students = conn.Query<Student>("SELECT * FROM Student where StudentFWModule = ? ORDER BY LOWER(StudentName)", modul).ToList();
                else
                {
                    students = conn.Query<Student>("SELECT * FROM Student WHERE IsVisible=1 and StudentFWModule = ? ORDER BY LOWER(StudentName)", modul).ToList();
                }
                return students;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<Student>();
            }
        }

        /// <summary>
        /// Same as GetAllStudents(int, bool) but across every module, still sorted by lower-cased
        /// name.
        /// </summary>
        public static List<Student> GetStudentsFromAllModules(bool show_all = false)
        {
            try
            {
                List<Student> students;
                SQLiteConnection conn = DbRepository.GetInstance();
                if (show_all)
                    students = conn.Query<Student>("SELECT * FROM Student ORDER BY LOWER(StudentName)").ToList();
                else
                {
                    students = conn.Query<Student>("SELECT * FROM Student WHERE IsVisible=1 ORDER BY LOWER(StudentName)").ToList();
                }
                return students;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<Student>();
            }
        }

        /// <summary>
        /// Builds one query from the optional filters, adding a condition and its argument only
        /// when a filter has a value. The arguments are added in the same order as their ?
        /// placeholders, and the module argument is always last. The INNER JOIN on StudentClass
        /// drops students with no class row, and DISTINCT removes the duplicates that the joins
        /// create.
        /// </summary>
        public static List<Student> GetFilteredStudents(int modul, int? klasse, int? kurs, int? zahlung, int? fahrlehrerId, int? theorieBes)
        {
            try
            {
                SQLiteConnection conn = DbRepository.GetInstance();
                List<object> args = new List<object>();
                string sqlStmt = "SELECT DISTINCT Student.* FROM Student INNER JOIN StudentClass ON Student.StudentId = StudentClass.StudentId " +
                                 "LEFT JOIN TestDetail ON Student.StudentId = TestDetail.StudentId " +
                                 "WHERE Student.IsVisible=1";
                // The course join is spliced in before WHERE instead of appended, because a JOIN
                // must come before the WHERE clause; at this point the statement holds only the
                // one WHERE.
                if (kurs.HasValue)
                {
                    sqlStmt = sqlStmt.Replace("WHERE", " LEFT JOIN StudentCourses ON Student.StudentId = StudentCourses.StudentId WHERE");
                    sqlStmt += " AND StudentCourses.CourseId = ?";
                    args.Add(kurs.Value);
                }
                if (zahlung.HasValue)
                {
                    sqlStmt += " AND Student.StudentPaymentInfo = ?";
                    args.Add(zahlung.Value);
                }
                if (klasse.HasValue)
                {
                    sqlStmt += " AND StudentClass.ClassId = ?";
                    args.Add(klasse.Value);
                }
                if (fahrlehrerId.HasValue)
                {
                    // A teacher id of 0 selects students whose two teacher columns are both 0; any
                    // other id matches a student who has that teacher in either slot.
                    if (fahrlehrerId != 0)
                        sqlStmt += " AND (Student.StudentTeacher1 = ? OR Student.StudentTeacher2 = ?)";
                    else
                        sqlStmt += " AND (Student.StudentTeacher1 = ? AND Student.StudentTeacher2 = ?)";
                    // Both placeholders need their own argument, so the id is added twice.
                    args.Add(fahrlehrerId.Value);
                    args.Add(fahrlehrerId.Value);
                }
                // Only presence matters here: any non-null value adds the test-type and
                // test-status condition against the LEFT JOINed TestDetail rows, and the value
                // itself is never bound.
                if (theorieBes != null)
                    sqlStmt += " AND TestType=1 AND TestStatus=2";
                sqlStmt += " AND Student.StudentFWModule = ?";
                args.Add(modul);
                sqlStmt += "  ORDER BY StudentName ";
                List<Student> students = conn.Query<Student>(sqlStmt, args.ToArray());
                return students;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<Student>();
            }
        }

        /// <summary>
        /// Returns the distinct payment-info values of the visible students in a module, sorted
        /// ascending.
        /// </summary>
        public static List<short> GetZahlungDist(int modul)
        {
            try
            {
                SQLiteConnection conn = DbRepository.GetInstance();
                string sqlStmt = "SELECT DISTINCT StudentPaymentInfo FROM Student WHERE IsVisible=1 and StudentFWModule = ?";
                // Each row is mapped onto a Student in which only StudentPaymentInfo is read from
                // the result; the caller gets just that column.
                var resultList = conn.Query<Student>(sqlStmt, modul);
                if (resultList != null && resultList?.Count > 0)
                {
                    return resultList.Select(a => a.StudentPaymentInfo).OrderBy(o => o).ToList();
                }
                else
                    return new List<short>();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<short>();
            }
        }

        /// <summary>
        /// Lists every course that has at least one visible student in the module, formatted as the
        /// name followed by the start date in brackets (day.month.two-digit year), newest start
        /// first. A course with a null CourseStart makes .Value throw, so the method returns an
        /// empty list.
        /// </summary>
        public static List<string> GetKursDist(int modul)
        {
            try
            {
                SQLiteConnection conn = DbRepository.GetInstance();
                string sqlStmt = "SELECT DISTINCT Courses.CourseName, Courses.CourseStart FROM Student JOIN StudentCourses ON Student.StudentId = StudentCourses.StudentId " +
                                 "JOIN Courses ON StudentCourses.CourseId = Courses.CourseID WHERE Student.IsVisible=1 and Student.StudentFWModule = ?";
                var resultList = conn.Query<Courses>(sqlStmt, modul);
                return resultList.OrderByDescending(a => a.CourseStart.Value).Select(a => a.CourseName + " (" + a.CourseStart.Value.ToString("dd.MM.yy") + ")").ToList();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<string>();
            }
        }

        public static List<string> GetClassesDist(int module)
        {
            try
            {
                SQLiteConnection conn = DbRepository.GetInstance();
                // Although the joins are LEFT JOINs, the WHERE conditions on StudentClass and
                // Schclass discard unmatched rows. The module is bound twice, once for the class
                // and once for the student.
                string sqlStmt = "SELECT DISTINCT Schclass.ClassName FROM Student LEFT JOIN StudentClass ON Student.StudentId = StudentClass.StudentId LEFT JOIN SchClass ON StudentClass.ClassId = SchClass.ClassId where StudentClass.ClassId !=0 and Schclass.ClassName not null and Schclass.ClassFWModule = ? and StudentFWModule = ?";
                var resultList = conn.Query<Schclass>(sqlStmt, module, module);
                return resultList.OrderBy(a => a.ClassName).Select(a => a.ClassName).ToList();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<string>();
            }
        }

        /// <summary>
        /// The UNION merges students' first and second teacher into one distinct list, keeping only
        /// non-archived teachers of visible students in the module. Each teacher is then turned
        /// into a display string with Teacher.ToString().
        /// </summary>
        public static List<string> GetTeachersDist(int modul)
        {
            try
            {
                SQLiteConnection conn = DbRepository.GetInstance();
                string sqlStmt = "SELECT DISTINCT Teacher.* FROM Student LEFT JOIN Teacher ON Student.StudentTeacher1 = Teacher.TeacherId WHERE Student.StudentTeacher1 !=0 AND Student.IsVisible=1 AND Teacher.IsTeacherArchived=0 and Student.StudentFWModule = ?" +
                                 " UNION SELECT DISTINCT Teacher.* FROM Student LEFT JOIN Teacher ON Student.StudentTeacher2 = Teacher.TeacherId WHERE Student.StudentTeacher2 !=0 AND Student.IsVisible=1 AND Teacher.IsTeacherArchived=0 and StudentFWModule = ?";
                var result = conn.Query<Teacher>(sqlStmt, modul, modul);
                return result.Select(a => a.ToString()).ToList();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<string>();
            }
        }

        /// <summary>
        /// Returns at most limit students of the module; with no ORDER BY, which rows come back is
        /// not fixed.
        /// </summary>
        public static List<Student> GetAllStudents(int modul, int limit)
        {
            try
            {
                return DbRepository.GetInstance().Query<Student>("SELECT * FROM Student WHERE StudentFWModule = ? LIMIT ?", modul, limit);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<Student>();
            }
        }

        /// <summary>
        /// Returns the student with this StudentId, or null when none exists or the query fails.
        /// </summary>
        public static Student GetStudentById(int id)
        {
            try
            {
                return DbRepository.GetInstance().Query<Student>("SELECT * FROM Student WHERE StudentId =?", id).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        /// <summary>
        /// True only when the update reports exactly one affected row.
        /// </summary>
        public static bool UpdateStudent(Student currStd)
        {
            try
            {
                return DbRepository.GetInstance().Update(currStd) == 1;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return false;
            }
        }

        /// <summary>
        /// Produces the planned minutes per lesson category for one student and class as display
        /// strings. Only calendar entries with IsBooked == 0 count. Log types 1 to 4 and 22 each
        /// fill their own output. Every log type listed under the "min_other" and "min_free" minute
        /// categories is summed into sonstiPlan.
        /// </summary>
        public static void GetPlanedHours(int studentId, int classId, out string ubungsPlan, out string uberlPlan, out string autobPlan, out string nachfPlan, out string sonstiPlan, out string beoPlan)
        {
            int ubMinute = 0, uberlMinute = 0, autobMinute = 0, nachMinute = 0, sonstMinute = 0, beoMinut = 0;
            bool _isErrorOcc = false;
            try
            {
                List<Calendar> calendarsFiltered = DbCalendar.GetStudentCalendarsByClass(studentId, classId);
                // Each entry's length is rounded to whole minutes, and the minutes are then summed
                // per LogType. For example, two unbooked type-1 entries of 45 and 90 minutes give
                // a group with Ltype 1 and Sum 135.
                var tmp = (from c in calendarsFiltered select new { Minut = Convert.ToInt32((c.EndDateTime.Value - c.StartDateTime.Value).TotalMinutes), LogType = Convert.ToInt32(c.LogType), booked = c.IsBooked })
                           .Where(q => q.booked == 0)
                           .GroupBy(x => x.LogType, (key, group) => new { Ltype = key, Sum = group.Sum(k => k.Minut) })
                           .ToList();
                // A missing group yields 0 through ?. and ??, so a category with no entries still
                // produces a value.
                ubMinute = tmp.Find(r => r.Ltype == 1)?.Sum ?? 0;
                uberlMinute = tmp.Find(r => r.Ltype == 2)?.Sum ?? 0;
                autobMinute = tmp.Find(r => r.Ltype == 3)?.Sum ?? 0;
                nachMinute = tmp.Find(r => r.Ltype == 4)?.Sum ?? 0;
                var minOtherLogMinutes = DbLogType.GetByLogMinuteCateogryIdiom("min_other");
                minOtherLogMinutes.AddRange(DbLogType.GetByLogMinuteCateogryIdiom("min_free"));
                sonstMinute = (from p in tmp where minOtherLogMinutes.Find(t => t.log_type_id == p.Ltype) != null select p.Sum).Sum();
                beoMinut = tmp.Find(r => r.Ltype == 22)?.Sum ?? 0;
            }
            catch (Exception ex)
            {
                // The flag lets all six outputs be assigned after the catch block, as out
                // parameters must be. On failure every output becomes an empty string instead of a
                // bracketed value.
                _isErrorOcc = true;
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
            }
            ubungsPlan = _isErrorOcc ? "" : "(" + PortableGlobalHelper.MinToHour(ubMinute, 45) + ")";
            uberlPlan = _isErrorOcc ? "" : "(" + PortableGlobalHelper.MinToHour(uberlMinute, 45) + ")";
            autobPlan = _isErrorOcc ? "" : "(" + PortableGlobalHelper.MinToHour(autobMinute, 45) + ")";
            nachfPlan = _isErrorOcc ? "" : "(" + PortableGlobalHelper.MinToHour(nachMinute, 45) + ")";
            sonstiPlan = _isErrorOcc ? "" : "(" + PortableGlobalHelper.MinToHour(sonstMinute, 45) + ")";
            // This category passes 30 to MinToHour, while the five above pass 45.
            beoPlan = _isErrorOcc ? "" : "(" + PortableGlobalHelper.MinToHour(beoMinut, 30) + ")";
        }

        /// <summary>
        /// Drops the whole Student table; a failure is only reported, never surfaced to the caller.
        /// </summary>
        public static void DeleteStudentTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<Student>();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
            }
        }

        /// <summary>
        /// Joins the display names of the student's classes (ClassId 0 excluded by
        /// GetStudentClasses) with ", ". Returns null when the student has no classes and an empty
        /// string when an exception occurs.
        /// </summary>
        public static string GenerateCalssString(int studentid)
        {
            try
            {
                List<StudentClass> studCl = DbStudentClass.GetStudentClasses(studentid);
                string classes = null;
                if (studCl == null)
                    return null;
                if (studCl.Count == 0)
                    return null;
                foreach (StudentClass item in studCl)
                {
                    // On the first pass, concatenating null with a string gives just the class
                    // name, so no leading separator appears.
                    if (classes == null)
                        classes = classes + DbSchclass.ClassToString(item.ClassId);
                    else
                        classes = classes + ", " + DbSchclass.ClassToString(item.ClassId);
                }
                return classes;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return string.Empty;
            }
        }

        /// <summary>
        /// True only when the flag equals 1 and the selected class is "A" or "A2", compared
        /// case-insensitively. A null selectedClass throws inside the try, so the method returns
        /// false.
        /// </summary>
        public static bool IsAufsteig(short currStudentAufstieg, string selectedClass)
        {
            try
            {
                if ((currStudentAufstieg == 1 && selectedClass.ToUpper() == "A") ||
                    (currStudentAufstieg == 1 && selectedClass.ToUpper() == "A2"))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return false;
            }
        }

    }
}
