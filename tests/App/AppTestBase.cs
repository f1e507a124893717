using Android.StandIn;
using DraneLia.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Portable.Helpers;
using Portable.ORM.Db;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// Starts each test as a user starts the app: a fresh phone with a fresh data folder, the
    /// replacement web service with the sample school on a free loopback port, and the launcher
    /// activity.
    /// </summary>
    [Collection("Device")]
    public abstract class AppTestBase : IDisposable
    {
        public const string Teacher = "anna.berger@fahrschule-sonnenschein.example";
        public const string Password = "Sonne2026";
        protected readonly string Dir;
        protected readonly SchoolServer Server;
        readonly string oldHome;

        protected AppTestBase()
        {
            oldHome = Environment.GetEnvironmentVariable("HOME");
            Dir = Path.Combine(Path.GetTempPath(), "dranelia-app-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("HOME", Dir);
            Phone.Reset();
            Server = SchoolServer.Start(0, Path.Combine(Dir, "server", "school.json"));
            AppSettings.ServerHost = Server.BaseUrl.TrimEnd('/');
        }

        public void Dispose()
        {
            Phone.Reset();
            Server.Stop();
            DbRepository.GetInstance()?.Close();
            Environment.SetEnvironmentVariable("HOME", oldHome);
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        /// <summary>The school's data as the web service stores it now (dates kept as text).</summary>
        protected JObject ServerData()
        {
            using var reader = new JsonTextReader(new StringReader(File.ReadAllText(Server.School.DataFile))) { DateParseHandling = DateParseHandling.None };
            return JObject.Load(reader);
        }

        /// <summary>Changes the stored data, as the school's office would; the service reads it again.</summary>
        protected void EditServer(Action<JObject> edit)
        {
            var data = ServerData();
            edit(data);
            File.WriteAllText(Server.School.DataFile, data.ToString());
        }

        /// <summary>The rows the web service holds in a table now.</summary>
        protected JArray ServerTable(string table) => (JArray)ServerData()["tables"][table];

        /// <summary>Starts the launcher activity and waits until it has routed on.</summary>
        protected static void Launch()
        {
            var launcher = Phone.Launch(typeof(DraneLia.MainTabPage).Assembly);
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity != launcher, 30000), Phone.Screen());
        }

        /// <summary>Waits for a text or view id on the top window; fails with the screen.</summary>
        protected static void See(string textOrId, int timeoutMs = 30000) =>
            Assert.True(Phone.WaitFor(textOrId, timeoutMs), "not shown: " + textOrId + "\n" + Phone.Screen());

        /// <summary>Logs in from the login screen and waits for the main screen's Home tab.</summary>
        protected static void LogIn(string user = Teacher, string password = Password)
        {
            Phone.Type("login_username", user);
            Phone.Type("login_password", password);
            Phone.Tap("btn_login");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.MainTabPage, 60000), Phone.Screen());
        }

        /// <summary>A fresh install, logged in: the usual start of a job.</summary>
        protected static void StartLoggedIn()
        {
            Launch();
            LogIn();
            // The store announces a newer version after the login; the user declines it.
            if (Phone.WaitFor("Ein neues Update ist verfügbar!", 10000))
                Phone.Tap("Nein");
        }
    }
}
