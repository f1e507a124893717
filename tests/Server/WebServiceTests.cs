using DraneLia.Server;
using Newtonsoft.Json.Linq;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.Library.Sync;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Portable.WeClient;
using Tests.Portable;
using Xunit;

namespace Tests.Server
{
    /// <summary>
    /// Log in, full sync and uploads through 003's own code against the replacement web service,
    /// started on a free loopback port with its own data file in the test's fresh data folder.
    /// </summary>
    [Collection("Device")]
    public class WebServiceTests : PortableTestBase, IDisposable
    {
        const string User = "anna.berger@fahrschule-sonnenschein.example", Password = "Sonne2026";
        readonly string dataFile;
        readonly SchoolServer server;

        public WebServiceTests()
        {
            dataFile = Path.Combine(Dir, "server", "school.json");
            server = SchoolServer.Start(0, dataFile);
            AppSettings.ServerHost = server.BaseUrl;
        }

        public new void Dispose()
        {
            server.Stop();
            base.Dispose();
        }

        JObject Data => JObject.Parse(File.ReadAllText(dataFile));

        /// <summary>Logs in the way LoginActivity does.</summary>
        static async Task<(bool ok, byte[] answer, PostserviceHttpClient client)> LoginAsync(string user, string password)
        {
            var client = new PostserviceHttpClient("teacher", "login");
            client.Add_post_data("username", user.Trim());
            client.Add_post_data("password", password);
            var answer = await client.Start_post_by_result();
            return (PortableGlobalHelper.CheckIsLoginSuccessful(answer, true, out _), answer, client);
        }

        async Task LoginAndSyncAsync()
        {
            Assert.True((await LoginAsync(User, Password)).ok);
            AppSettings.LastSyncIsSuccessful = false;
            Assert.Null(await SyncAdapter.SyncWholeAppAsync(_ => { }, User));
            Assert.True(AppSettings.LastSyncIsSuccessful);
        }

        static int Count<T>() where T : new() => Db.Table<T>().Count();

        [Fact]
        public async Task Login_Accepted_StoresKeysTeacherPermissionsAndModules()
        {
            var (ok, _, _) = await LoginAsync(" " + User.ToUpperInvariant() + " ", Password);

            Assert.True(ok);
            var account = Data["accounts"].First(a => (int)a["teacher_id"] == 1);
            Assert.Equal((string)account["apikey_fl"], AppSettings.ApiKeyFl);
            Assert.Equal((string)account["apikey_tc"], AppSettings.ApiKeyTc);
            Assert.Equal(1, AppSettings.TeacherId);
            Assert.Equal("sonnenschein", AppSettings.FirmaIdiom);
            Assert.Equal(new[] { "make-payment" }, DbUserPermissions.GetPermissions().Select(p => p.Permission));
            Assert.Equal("theory", DbModule.GetModuleById(2)?.ModuleIdiom);
        }

        [Fact]
        public async Task Login_WrongPassword_Refused()
        {
            var (ok, answer, client) = await LoginAsync(User, "falsch");

            Assert.False(ok);
            Assert.NotNull(answer);                       // refused by the service, not unreachable
            Assert.False(client.IsServerInMaintenseMode);
            Assert.Equal("", AppSettings.ApiKeyFl);
            Assert.Equal(0, AppSettings.TeacherId);
        }

        [Fact]
        public async Task FullSync_FillsEveryTableFromTheServersData()
        {
            await LoginAndSyncAsync();

            var t = (JObject)Data["tables"];
            int N(string table) => ((JArray)t[table]).Count;
            int Nested(string table, string list) => t[table].Sum(r => r[list] is JArray a ? a.Count : 0);
            Assert.Equal(N("teachers"), Count<Teacher>());
            Assert.Equal(N("students"), Count<Student>());
            Assert.Equal(t["students"].Sum(r => r["StudentCourses"].Count(c => (int)c != 0)), Db.ExecuteScalar<int>("SELECT COUNT(*) FROM StudentCourses"));
            Assert.Equal(N("classes"), Count<Schclass>());
            Assert.Equal(N("studentclasses"), Count<StudentClass>());
            Assert.Equal(N("prices"), Count<Price>());
            Assert.Equal(N("logs"), Count<Log>());
            Assert.Equal(N("lessons"), Count<Lesson>());
            Assert.Equal(N("lessondetails"), Count<LessonDetail>());
            Assert.Equal(N("tests"), Count<Test>());
            Assert.Equal(N("testdetails"), Count<TestDetail>());
            Assert.Equal(N("calendars"), Count<Calendar>());
            Assert.Equal(N("courses"), Count<Courses>());
            Assert.Equal(N("filiales"), Count<Filiale>());
            Assert.Equal(N("paymenttypes"), Count<PaymentTypes>());
            Assert.Equal(N("logtypes"), Count<LogType>());
            Assert.Equal(N("theoryclasses"), Count<TheoryClasses>());
            Assert.Equal(N("vehicles"), Count<Vehicle>());
            Assert.Equal(Nested("vehicles", "class_ids"), Count<VehicleClass>());
            Assert.Equal(Nested("vehicles", "teacher_ids"), Count<VehicleTeacher>());
            Assert.Equal(Nested("vehicles", "events"), Count<VehicleEvents>());
            Assert.Equal(N("ratingcategories"), Count<RaitingCategory>());
            Assert.Equal(N("ratingtypes"), Count<RaitingType>());
            Assert.Equal(N("ratingvalues"), Count<RaitingValue>());
            Assert.Equal(N("ratings"), Count<RaitingCellHistory>());
            Assert.Equal(N("knowledgeareas"), Count<KnowledgeArea>());
            Assert.Equal(Nested("teachers", "teacher_planner_access_app"), Count<CanSee>());
            Assert.Equal(t["teachers"].Sum(r => r["teacher_settings"]["workingHours"].Count()), Count<WorkingHours>());
            Assert.Equal(1, DbTeacher.GetCurrenTeacher()?.TeacherId);
            // Dates stored relative to today arrive as dates of the current weeks.
            var first = DbCalendar.GetById(700);
            Assert.Equal(DateTime.Today.AddDays(1).AddHours(8), first.StartDateTime);
        }

        [Fact]
        public async Task QueuedUploads_BookedLessonAndPayment_AreSent_LeaveTheQueue_AndComeBackWithTheNextSync()
        {
            await LoginAndSyncAsync();
            var cal = DbCalendar.GetById(700);
            Assert.Equal(0, cal.IsBooked);
            // As FahrstundeFragment books a synced calendar entry and WritePaymentFragment writes a payment.
            Db.Insert(new ToUpload { Controller = "services/calendar", Function = "bookevent", OriginalTableId = cal.CalendarId, Parameter = cal.CalendarId.ToString(),
                Descript = "Gut gefahren", VehicleId = 1, VehicleKM = 40500, Bemerkung = cal.CalendarTitle, DateTime = cal.StartDateTime.Value });
            Db.Insert(new ToUpload { Controller = "studentservice", Function = "writepayment", OriginalTableId = 9999, Text = "12,50", StudentId = 11,
                Date = PortableGlobalHelper.ToGermanDate(DateTime.Today), Type = "Bar", Parameter = "11", DateTime = DateTime.Today });
            // As StudentStatsFragment confirms a training with a signature (sent as multipart form).
            var signature = new byte[] { 1, 2, 3, 250 };
            Db.Insert(new ToUpload { Controller = "student", Function = "uploadsignature", Signature = signature, Date = "2026-12-13 10:00:00",
                Parameter = "10", StudentClassId = 100, LessonId = 0 });

            Assert.Null(await SyncAdapter.SyncWholeAppAsync(_ => { }, User));

            Assert.Empty(DbToUpload.GetAll());
            Assert.Equal(1, DbCalendar.GetById(700).IsBooked);
            var drive = Db.Table<Log>().Where(l => l.CalendarId == 700).ToList();
            Assert.Single(drive);
            Assert.Equal(("Gut gefahren", 1, 40500, "90"), (drive[0].LogDescript, drive[0].VehicleId, drive[0].VehicleKM, drive[0].LogMin));
            var payment = Db.Table<Log>().Where(l => l.StudentId == 11 && l.LogPayment == "12.50").ToList();
            Assert.Single(payment);
            Assert.Equal(("Zahlung Bar", (short)6, true, DateTime.Today), (payment[0].LogText, payment[0].LogType, payment[0].Synced, payment[0].DateTime));
            Assert.Equal(signature, Db.Find<StudentClass>(100).SignatureImage);
        }

        [Fact]
        public async Task RefusedUpload_StaysInTheQueueAsFailed_WithTheServersMessage()
        {
            await LoginAndSyncAsync();
            // A new driving lesson that overlaps calendar entry 700 (tomorrow 08:00-09:30) of the same teacher.
            Db.Insert(new ToUpload { Controller = "services/calendar", Function = "createevent", OriginalTableId = 5000, Parameter = "10",
                Date = PortableGlobalHelper.ToGermanDate(DateTime.Today.AddDays(1)), Time = "08:30", Minute = 90, TeacherId = 1, Text = "Fahrstunde",
                Type = "2", ClassId = "1", StudentId = 10, LessonType = "1", IsBooked = "0", FilialeId = "1" });

            await SyncAdapter.SyncWholeAppAsync(_ => { }, User);

            var item = Assert.Single(DbToUpload.GetAll());
            Assert.True(item.IsFailed);
            Assert.Equal("-3", item.ErrorCode);
            Assert.Equal("Der Fahrlehrer hat zu dieser Zeit bereits einen Termin.", item.ErrorMessage);
            Assert.Empty(DbToUpload.GetAllUploads());    // not sent again
            Assert.Equal(((JArray)Data["tables"]["calendars"]).Count, Count<Calendar>());
        }

        [Fact]
        public async Task LogoutFlush_SendsTheQueueEvenWithoutARunningSync()
        {
            await LoginAndSyncAsync();
            for (int i = 0; i < 4; i++) SyncAdapter.CancelTasks();     // the sync's token is gone, as minutes after a sync
            Db.Insert(new ToUpload { Controller = "studentservice", Function = "writepayment", Text = "30", StudentId = 12,
                Date = PortableGlobalHelper.ToGermanDate(DateTime.Today), Type = "Überweisung", Parameter = "12" });

            // As MenuFragment logs out: flush the queue, then wipe the app.
            await SyncToUpload.To_uploadAsync(false);
            SyncAdapter.DeSyncWholeApp();

            Assert.Contains(Data["tables"]["logs"], l => (int)l["StudentId"] == 12 && (string)l["LogText"] == "Zahlung Überweisung" && (string)l["LogPayment"] == "30");
        }

        [Fact]
        public async Task Maintenance_LoginAnswerSetsIsServerInMaintenseMode()
        {
            var data = Data;
            data["maintenance"] = true;
            File.WriteAllText(dataFile, data.ToString());

            var (ok, answer, client) = await LoginAsync(User, Password);

            Assert.False(ok);
            Assert.Null(answer);
            Assert.True(client.IsServerInMaintenseMode);
        }
    }
}
