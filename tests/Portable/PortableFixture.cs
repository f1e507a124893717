using Portable.ORM.Db;
using Portable.ORM.Model;
using SQLite;
using Xunit;

namespace Tests.Portable
{
    /// <summary>
    /// Every test that touches HOME (settings, phone calendar) or the static database connection
    /// belongs to this collection, so none of them run at the same time.
    /// </summary>
    [CollectionDefinition("Device", DisableParallelization = true)]
    public class DeviceCollection { }

    /// <summary>
    /// Gives each test a fresh data folder (HOME, where the settings and the phone calendar live)
    /// and a fresh SQLite file opened and set up the way the app does at start, plus helpers that
    /// insert rows shaped the way Portable reads them.
    /// </summary>
    public abstract class PortableTestBase : IDisposable
    {
        protected readonly string Dir;
        readonly string oldHome;

        protected PortableTestBase()
        {
            oldHome = Environment.GetEnvironmentVariable("HOME");
            Dir = Path.Combine(Path.GetTempPath(), "dranelia-portable-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            // .NET on Linux maps SpecialFolder.Personal to $HOME/Documents (XDG) and returns ""
            // while that folder is missing, so the data folder of the stand-ins is made here.
            Directory.CreateDirectory(Path.Combine(Dir, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Dir);
            new DbRepository(Path.Combine(Dir, "fsm.db3"));
            DbRepository.CreateAllTables();
        }

        public void Dispose()
        {
            DbRepository.GetInstance()?.Close();
            Environment.SetEnvironmentVariable("HOME", oldHome);
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        protected static SQLiteConnection Db => DbRepository.GetInstance();

        /// <summary>A Thursday, used as "today" by most tests.</summary>
        protected static readonly DateTime Day = new DateTime(2026, 3, 5);

        protected static DateTime At(int hour, int minute = 0, int addDays = 0) => Day.AddDays(addDays).AddHours(hour).AddMinutes(minute);

        protected static void AddLogType(int id, string name, bool driving, string shortcut = null) =>
            Db.Insert(new LogType { log_type_id = id, log_type_name = name, log_type_is_driving = driving ? 1 : 0, fl_logtype_shortcut = shortcut, fl_logtype_order = id });

        protected static void AddStudent(int id, string name, string surname = "Meier", int module = 1, bool visible = true,
            int teacher1 = 0, int teacher2 = 0, short payment = 0) =>
            Db.Insert(new Student { StudentId = id, StudentName = name, StudentSurname = surname, StudentFWModule = module, IsVisible = (short)(visible ? 1 : 0), StudentTeacher1 = teacher1, StudentTeacher2 = teacher2, StudentPaymentInfo = payment });

        protected static void AddClass(int id, string name) => Db.Insert(new Schclass { ClassId = id, ClassName = name, ClassFWModule = 1 });

        protected static void AddStudentClass(int id, int studentId, int classId) =>
            Db.Insert(new StudentClass { StudentClassId = id, StudentId = studentId, ClassId = classId });

        protected static Log AddLog(int id, int studentId, int teacherId, DateTime start, int minutes, short logType,
            int classId = 1, int? vehicleId = null)
        {
            var log = new Log { LogId = id, StudentId = studentId, TeacherId = teacherId.ToString(), ClassId = classId.ToString(), DateTime = start, LogMin = minutes.ToString(), LogType = logType, LogText = "Übungsfahrt", VehicleId = vehicleId, Synced = true };
            Db.Insert(log);
            return log;
        }

        protected static Lesson AddLesson(int id, int teacherId, DateTime start, int minutes, string classGroup = "B", bool synced = true)
        {
            var lesson = new Lesson { LessonId = id, LessonTeacherId = teacherId, LessonDateTime = start, LessonMin = minutes.ToString(), ClassGroup = classGroup, LessonFilialeId = 1, Synced = synced };
            Db.Insert(lesson);
            return lesson;
        }

        protected static Calendar AddCalendar(int id, int? teacherId, DateTime start, DateTime end, string title = "Termin",
            short eventType = 1, short booked = 0, string studentId = null, int? vehicleId = null, int? accompanyingVehicleId = null)
        {
            var cal = new Calendar { CalendarId = id, TeacherId = teacherId, StartDateTime = start, EndDateTime = end, CalendarTitle = title, EventType = eventType, IsBooked = booked, StudentId = studentId, VehicleId = vehicleId, AccompanyingVehicleId = accompanyingVehicleId, Synced = true };
            Db.Insert(cal);
            return cal;
        }

        protected static List<int> Ids(IEnumerable<Student> students) => students.Select(s => s.StudentId).ToList();
    }
}
