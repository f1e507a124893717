/*
 * Seeds the local database directly and calls the calendar and student queries, checking which
 * rows they return and in what order. Calendar rows without a teacher act as holidays. Student
 * lists depend on module, visibility and the filter arguments.
 */
using Portable.ORM.Db;
using Portable.ORM.Model;
using Xunit;

namespace Tests.Portable
{
    /// <summary>
    /// The queries the app's screens and jobs rest on that no job test runs through.
    /// </summary>
    [Collection("Device")]
    public class DbQueryTests : PortableTestBase
    {
        [Fact]
        public void Holidays_AreTeacherlessCalendarRows_WidenedToTheWholeDay()
        {
            AddCalendar(500, null, At(10, addDays: 1), At(11, addDays: 1), "Karfreitag");
            AddCalendar(501, null, At(10, addDays: 10), At(11, addDays: 10), "Pfingsten");
            AddCalendar(502, 7, At(10), At(11), "Fahrlehrer-Termin");

            // The range runs from today 00:00 to 23:59 six days on, so only the holiday one day
            // ahead falls inside; the one ten days ahead and the teacher's row are left out.
            var holidays = DbCalendar.GetHolidaysBetweenDates(At(0), At(23, 59, addDays: 6));
            var h = Assert.Single(holidays);
            Assert.Equal("Karfreitag", h.CalendarTitle);
            // Although stored as 10:00 to 11:00, the holiday comes back as 00:00 to 23:59 of its
            // day.
            Assert.Equal(At(0, addDays: 1), h.StartDateTime);
            Assert.Equal(At(23, 59, addDays: 1), h.EndDateTime);

            // 18:00 lies outside the stored hour, yet the name is still found, so the lookup uses
            // the widened day.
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
            // The table is created here so the raw INSERT below has a table to write into.
            DbRepository.CreateTable("studentcourses");
            Db.Execute("INSERT INTO StudentCourses (CourseId, StudentId) VALUES (40, 1), (41, 2)");

            // Tabs: visible students of the module, by name ignoring case; hidden ones on demand.
            Assert.Equal(new[] { 2, 1, 4, 5 }, Ids(DbStudent.GetAllStudents(1)));
            // Only show_all adds hidden student 3. Anton before Berta and dora after Clara show
            // lowercase names sorting among capitalised ones.
            Assert.Equal(new[] { 2, 1, 3, 4, 5 }, Ids(DbStudent.GetAllStudents(1, show_all: true)));
            Assert.Equal(new[] { 6 }, Ids(DbStudent.GetAllStudents(2)));

            // Sorts the ids so the filter assertions do not depend on the order the query returns.
            List<int> Filter(int module = 1, int? klasse = null, int? kurs = null, int? zahlung = null, int? teacher = null, int? theorie = null) =>
                Ids(DbStudent.GetFilteredStudents(module, klasse, kurs, zahlung, teacher, theorie)).OrderBy(i => i).ToList();

            // Student 2 has class rows 21 and 22 yet appears once. Student 4 drops out for lacking
            // a class, 3 for being hidden and 6 for module 2.
            Assert.Equal(new[] { 1, 2, 5 }, Filter());          // visible, with a class, once each
            Assert.Equal(new[] { 2, 5 }, Filter(klasse: 6));
            Assert.Equal(new[] { 1, 5 }, Filter(zahlung: 1));
            Assert.Equal(new[] { 1, 2 }, Filter(teacher: 7));   // first or second teacher
            Assert.Equal(new[] { 5 }, Filter(teacher: 0));      // no teacher at all
            // Only student 2, whose theory test has status 2, matches; student 1's test with
            // status 1 does not.
            Assert.Equal(new[] { 2 }, Filter(theorie: 1));
            Assert.Equal(new[] { 1 }, Filter(kurs: 40));
            // Filters combine: student 1 also has class 5 and teacher 7 but payment 1, so only
            // student 2 remains.
            Assert.Equal(new[] { 2 }, Filter(klasse: 5, zahlung: 2, teacher: 7));
            Assert.Equal(new[] { 6 }, Filter(module: 2));
        }

        [Fact]
        public void TeacherCalendar_KeepsEveryEntry_WhenADrivingLogsStudentIsGone()
        {
            AddLogType(1, "Übungsfahrt", driving: true, shortcut: "Ü");
            AddStudent(10, "Lena", "Schmidt");
            AddLog(600, 10, 7, At(8), 90, 1);
            AddLog(601, 99, 7, At(10), 45, 1);       // a student the office has removed
            AddCalendar(502, 7, At(14), At(15), "Teambesprechung");

            // Log 601 points at student 99, who was never added, yet the day still holds both logs
            // and the meeting.
            var day = DbCalendar.GetTeacherCalendarBetweenDates(7, At(0), At(23, 59));
            Assert.Equal(3, day.Count);
            Assert.Contains(day, c => c.CalendarTitle == "Teambesprechung");
        }
    }
}
