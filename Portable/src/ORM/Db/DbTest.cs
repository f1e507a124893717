/*
 * Reads Test sessions and their per-student TestDetail rows from the local database, filtering by
 * student, class, teacher, booking state and date, and gives out the next free ids for new rows.
 * Several queries join TestDetail to Test so that only details whose parent test has IsBooked=1
 * come back. Some date windows are applied in memory after the query. Failures are reported to App
 * Center Crashes with AppSettings.UserName and become null, empty lists, 0, false or 1.
 */
using Portable.ORM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portable.ORM.Db
{
    public static class DbTest
    {
        public static TestDetail GetTestDetailById(int id)
        {
            try
            {
                return DbRepository.GetInstance().Query<TestDetail>("select * from TestDetail where TestDetailId=?", id).FirstOrDefault();
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return null; }
        }

        public static Test GetTestById(int id)
        {
            try
            {
                return DbRepository.GetInstance().Query<Test>("select * from Test where TestId=?", id).FirstOrDefault();
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return null; }
        }

        /// <summary>
        /// Returns one test's details for students in module modul, ordered by student name,
        /// surname and then detail id. Because the WHERE clause tests a Student column, a detail
        /// with no matching student drops out even though the join is a LEFT JOIN.
        /// </summary>
        public static List<TestDetail> GetTestByTestId(int modul, int testid)
        {
            try
            {
                List<TestDetail> ret = new List<TestDetail>();
                var Testent = DbRepository.GetInstance().Query<TestDetail>("SELECT * FROM TestDetail LEFT JOIN Student ON TestDetail.StudentId=Student.StudentId WHERE TestId=? and Student.StudentFWModule = ? ORDER BY Student.StudentName, Student.StudentSurname, TestDetailId ", testid, modul);
                foreach (var ent in Testent)
                {
                    // Each row costs one more lookup and is kept only when
                    // DbStudent.GetStudentById finds the student. The query's ordering is
                    // preserved.
                    if (DbStudent.GetStudentById(ent.StudentId) != null)
                    {
                        ret.Add(ent);
                    }
                }

                return ret;
            } catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return new List<TestDetail>(); }
        }

        public static TestDetail GetTestDetailByTestDetailIdBooked(int testdetailid)
        {
            try
            {
                // Returns the detail only when its parent Test has IsBooked=1. A detail with no
                // parent Test gets NULL in that column and is not returned.
                return DbRepository.GetInstance().Query<TestDetail>("SELECT TestDetail.* FROM TestDetail LEFT JOIN Test ON TestDetail.TestId=Test.TestId " +
                " WHERE TestDetail.TestDetailId=? AND Test.IsBooked=1", testdetailid).FirstOrDefault();
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return null; }
        }

        public static TestDetail GetTestDetailByTestDetailId(int testdetailid)
        {
            try
            {
                // The join narrows nothing here, so this returns the detail by id whether or not
                // its test is booked.
                return DbRepository.GetInstance().Query<TestDetail>("SELECT TestDetail.* FROM TestDetail LEFT JOIN Test ON TestDetail.TestId=Test.TestId " +
                " WHERE TestDetail.TestDetailId=?", testdetailid).FirstOrDefault();
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return null; }
        }

        public static List<TestDetail> GetStudentTests(int studentid)
        {
            try
            {
                // Returns all of the student's details whose test is booked.
                return DbRepository.GetInstance().Query<TestDetail>("SELECT TestDetail.* FROM TestDetail LEFT JOIN Test on TestDetail.TestId=Test.TestId WHERE StudentId=? AND Test.IsBooked=?", studentid, 1);
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return new List<TestDetail>(); }
        }

        public static int GetTestOccupancy(int testid)
        {
            try
            {
                // GROUP BY StudentId leaves one row per student, so the count is the number of
                // distinct students on the test, not the number of detail rows. An error reads as
                // 0.
                return DbRepository.GetInstance().Query<TestDetail>("SELECT TestDetail.* FROM TestDetail LEFT JOIN Test on TestDetail.TestId=Test.TestId WHERE TestDetail.TestId=? GROUP BY TestDetail.StudentId", testid).Count;
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return 0; }
        }

        public static List<TestDetail> GetStudentTheoryTests(int studentid, int studentclassid)
        {
            try
            {
                // Returns TestType 1 rows for this student and class, newest DateTime first.
                // GetStudentPracticeTests runs the same query for TestType 0.
                return DbRepository.GetInstance().Query<TestDetail>("SELECT * FROM TestDetail WHERE StudentId=? AND StudentClassId=? AND TestType=1 ORDER BY DateTime DESC", studentid, studentclassid);
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return new List<TestDetail>(); }
        }

        public static TestDetail GetStudentSuccessfulTheoryTest(int studentid, int studentclassid)
        {
            try
            {
                // Returns the first TestType 1 row with TestStatus 2, or null when there is none.
                return DbRepository.GetInstance().Query<TestDetail>("SELECT * FROM TestDetail WHERE StudentId=? AND StudentClassId=? AND TestType=1 AND TestStatus=2", studentid, studentclassid).FirstOrDefault();
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return null; }
        }

        public static List<TestDetail> GetStudentPracticeTests(int studentid, int studentclassid)
        {
            try
            {
                return DbRepository.GetInstance().Query<TestDetail>("SELECT * FROM TestDetail WHERE StudentId=? AND StudentClassId=? AND TestType=0 ORDER BY DateTime DESC", studentid, studentclassid);
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return new List<TestDetail>(); }
        }

        public static List<TestDetail> GetStudentTestNumber(int studentid, int studentclassid, int testType, DateTime? date)
        {
            try
            {
                // Returns the student's details of the given type and class whose DateTime is
                // strictly before date.
                return DbRepository.GetInstance().Query<TestDetail>("SELECT * FROM TestDetail WHERE StudentId=? AND StudentClassId=? AND TestType=? AND DateTime<?", studentid, studentclassid, testType, date);
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return new List<TestDetail>(); }
        }

        public static bool DeleteTestTable()
        {
            try
            {
                // Drops TestDetail before Test on one connection. If the first drop throws, Test
                // stays in place and false is returned.
                var connect = DbRepository.GetInstance();
                connect.DropTable<TestDetail>();
                connect.DropTable<Test>();
                return true;
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return false; }
        }

        /// <summary>
        /// Considers only non-archived tests. Type 0 keeps tests dated before 60 days from now,
        /// past ones included. Type 1 keeps tests dated after 14 days ago. Any other type,
        /// including the default -1, returns every non-archived test. Example: on day D, type 1
        /// returns a test at D-10 but not one at D-20.
        /// </summary>
        public static List<Test> GetTests(int type = -1)
        {
            try
            {
                var connect = DbRepository.GetInstance();
                if (type == 0)
                {
                    return connect.Query<Test>("SELECT * FROM Test WHERE IsArchived=0 AND TestType=? AND DateTime < ?", type, DateTime.Now.AddDays(60));
                }
                else if (type == 1)
                {
                    return connect.Query<Test>("SELECT * FROM Test WHERE IsArchived=0 AND TestType=? AND DateTime > ?", type, DateTime.Now.AddDays(-14));
                }
                else
                {
                    return connect.Query<Test>("SELECT * FROM Test WHERE IsArchived=0");
                }
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return new List<Test>(); }
        }

        public static List<TestDetail> GetTeacherTests(int? p, DateTime date)
        {
            try
            {
                var connect = DbRepository.GetInstance();
                // A null teacher id takes the booked details of all teachers; otherwise only that
                // teacher's. The list is then narrowed in memory to details on the same calendar
                // day as date, dropping null dates.
                return (p is null ? connect.Query<TestDetail>("SELECT TestDetail.* FROM TestDetail LEFT JOIN Test ON  TestDetail.TestId=Test.TestId WHERE Test.IsBooked=1") : connect.Query<TestDetail>("SELECT TestDetail.* FROM TestDetail LEFT JOIN Test ON TestDetail.TestId=Test.TestId WHERE TestDetail.TeacherId=? AND Test.IsBooked=1", p))
                    .Where(log => log.DateTime is not null && log.DateTime.Value.Date == date.Date).ToList();
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return new List<TestDetail>(); }
        }

        public static List<Test> GetTeacherTestsDate(int p)
        {
            try
            {
                // Loads the non-archived tests sorted by DateTime and keeps, in memory, those
                // dated from today through the same day two months ahead, both ends included.
                // Tests without a DateTime are dropped.
                return (DbRepository.GetInstance().Query<Test>("SELECT * FROM Test WHERE IsArchived=0 ORDER BY DateTime ASC")).Where(log => (log.DateTime is not null) && (log.DateTime.Value.Date >= DateTime.Today && log.DateTime.Value.Date <= DateTime.Today.AddMonths(2)))
                    .ToList();
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return new List<Test>(); }
        }

        public static int GetNextTestDetailId()
        {
            //get next testdetail Online ID
            try
            {
                // Returns the highest TestDetailId plus one, so a highest id of 41 gives 42. An
                // empty table or an error gives 1.
                var testdetailcontent = DbRepository.GetInstance().Query<TestDetail>("SELECT * FROM TestDetail ORDER BY TestDetailId DESC LIMIT 1");
                if (testdetailcontent != null && testdetailcontent.Count > 0)
                    return testdetailcontent.FirstOrDefault().TestDetailId + 1;
                else
                    return 1;
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return 1; }
        }

        public static int GetNextTestId()
        {
            //get next test Online ID
            try
            {
                // Applies the same rule to TestId: the highest id plus one, or 1 for an empty
                // table or an error.
                var testcontent = DbRepository.GetInstance().Query<Test>("SELECT * FROM Test ORDER BY TestId DESC LIMIT 1");
                if (testcontent != null && testcontent.Count > 0)
                    return testcontent.FirstOrDefault().TestId + 1;
                else
                    return 1;
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return 1; }
        }
    }
}
