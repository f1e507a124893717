using DraneLia.Server;
using Newtonsoft.Json.Linq;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.Library.Sync;
using Portable.ORM.Model;
using Portable.WeClient;
using Tests.Portable;
using Xunit;

namespace Tests.Server
{
    /// <summary>
    /// The logout flush (J04) outside a running sync, through Portable's own code against the replacement
    /// web service, started on a free loopback port with its own data file in the test's fresh data folder.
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
    }
}
