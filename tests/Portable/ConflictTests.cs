using Portable.Library.Other;
using Portable.ORM.Model;
using Xunit;
using static Portable.Library.Other.PortableGlobalHelper;

namespace Tests.Portable
{
    /// <summary>
    /// The checks the booking screens run before saving a lesson: is the teacher or the vehicle
    /// already taken, and is the slot inside the teacher's working hours. Dates and
    /// times are given as the screens pass them ("dd.MM.yy", "HH:mm", minutes).
    /// </summary>
    [Collection("Device")]
    public class ConflictTests : PortableTestBase
    {
        const string Date = "05.03.26"; // Day, a Thursday

        public ConflictTests()
        {
            AddLogType(1, "Übungsfahrt", driving: true, shortcut: "ÜF");
            AddStudent(10, "Anna");
            AddStudent(11, "Bert");
            AddClass(5, "B");
        }

        [Fact]
        public void TeacherConflict_CoversDrivingLogsTheoryLessonsAndBookedTheoryEvents()
        {
            AddLog(200, 10, 7, At(10), 45, 1, classId: 5);                                   // 10:00-10:45
            AddLesson(300, 7, At(14), 90);                                                   // 14:00-15:30
            AddLesson(301, 8, At(16), 60);                                                   // other teacher
            AddCalendar(400, 7, At(17), At(18), "Theorie", eventType: 3, booked: 1);          // booked theory
            AddCalendar(401, 7, At(19), At(20), "Theorie", eventType: 3, booked: 0);          // not booked

            Assert.True(TeacherConflict(7, Date, "10:30", "45", Day));
            Assert.False(TeacherConflict(7, Date, "10:45", "45", Day));
            Assert.True(TeacherConflict(7, Date, "15:00", "45", Day));
            Assert.False(TeacherConflict(7, Date, "15:00", "45", Day, editingId: 300)); // the lesson being edited
            Assert.False(TeacherConflict(7, Date, "15:30", "30", Day));
            Assert.False(TeacherConflict(7, Date, "16:00", "45", Day));
            Assert.True(TeacherConflict(7, Date, "17:30", "45", Day));
            Assert.False(TeacherConflict(7, Date, "18:00", "45", Day));
            Assert.False(TeacherConflict(7, Date, "19:15", "30", Day));
            Assert.False(TeacherConflict(8, Date, "10:30", "45", Day));
        }

        [Fact]
        public void VehicleConflict_CoversEventsLogsAndBlockingVehicleEvents()
        {
            AddCalendar(20, 7, At(11), At(12), "Übungsfahrt", eventType: 2, studentId: "11", vehicleId: 3);
            AddCalendar(21, 8, At(13), At(14), "Übungsfahrt", eventType: 2, studentId: "11", accompanyingVehicleId: 3);
            AddLog(200, 10, 7, At(10), 45, 1, classId: 5, vehicleId: 3);                      // 10:00-10:45

            Assert.True(VehicleConflict(3, Date, "11:30", "45", Day, 0, false));
            Assert.False(VehicleConflict(3, Date, "11:30", "45", Day, 20, false));  // editing that event
            Assert.True(VehicleConflict(3, Date, "13:15", "15", Day, 0, false));   // as accompanying vehicle
            Assert.True(VehicleConflict(3, Date, "10:30", "15", Day, 0, false));   // the driving log
            Assert.False(VehicleConflict(3, Date, "10:30", "15", Day, 200, true)); // editing that log
            Assert.False(VehicleConflict(3, Date, "12:00", "60", Day, 0, false));  // between them
            Assert.False(VehicleConflict(4, Date, "11:30", "45", Day, 0, false));

            // A vehicle event that checks availability blocks the vehicle for the whole day.
            Db.Insert(new VehicleEvents { vehicle_id = 3, vehicle_event_start = At(7), vehicle_event_end = At(8), vehicle_event_check_availability = 0 });
            Assert.False(VehicleConflict(3, Date, "12:00", "60", Day, 0, false));
            Db.Insert(new VehicleEvents { vehicle_id = 3, vehicle_event_start = At(7), vehicle_event_end = At(8), vehicle_event_check_availability = 1 });
            Assert.True(VehicleConflict(3, Date, "12:00", "60", Day, 0, false));
        }

        [Fact]
        public void WorkingHours_BookingMustLieInsideTheDaysHours()
        {
            Assert.True(CheckIsAvailableWorkingHours(7, Date, "06:00", "45")); // no hours stored

            Db.Insert(new WorkingHours { TeacherId = 7, WeekDay = 4, StartTime = "08:00", EndTime = "16:00", IsWorking = 1 }); // Thursday
            Db.Insert(new WorkingHours { TeacherId = 7, WeekDay = 5, StartTime = "08:00", EndTime = "16:00", IsWorking = 0 }); // Friday off

            Assert.True(CheckIsAvailableWorkingHours(7, Date, "08:00", "60"));
            Assert.True(CheckIsAvailableWorkingHours(7, Date, "15:15", "45"));   // ends at 16:00
            Assert.False(CheckIsAvailableWorkingHours(7, Date, "07:30", "45"));
            Assert.False(CheckIsAvailableWorkingHours(7, Date, "15:30", "45"));
            Assert.False(CheckIsAvailableWorkingHours(7, "06.03.26", "10:00", "45")); // day off
            Assert.True(CheckIsAvailableWorkingHours(7, "07.03.26", "10:00", "45"));  // Saturday: no hours set
            Assert.True(CheckIsAvailableWorkingHours(8, Date, "06:00", "45"));        // other teacher
        }
    }
}
