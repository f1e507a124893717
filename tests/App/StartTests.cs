/*
 * End-to-end tests of app start and login through the Phone driver: tapping, typing, reading
 * dialogs, and checking stored settings and the local database. EditServer changes the server's
 * data before a launch to force one case, such as maintenance, a bad table row or a given store
 * version. Relaunch resets the phone and starts again. The tests rely on the login state surviving
 * it, as shown by a second start landing on the main screen.
 */
using Android.StandIn;
using Newtonsoft.Json.Linq;
using Portable.Helpers;
using Portable.ORM.Db;
using Xunit;

namespace Tests.App
{
    public class StartTests : AppTestBase
    {

        /// <summary>Starts the launcher once more, as after the app was closed.</summary>
        static void Relaunch()
        {
            Phone.Reset();
            Launch();
        }

        [Fact]
        public void FreshInstallOpensLoginAndTheRightPasswordOpensTheMainScreen()
        {
            // A fresh install with no stored login starts on LoginActivity.
            Launch();
            Assert.IsType<DraneLia.Activities.LoginActivity>(Phone.TopActivity);

            // Both fields are empty here, so the empty-field alert appears without any request.
            Phone.Tap("btn_login");
            See("Login nicht erfolgreich ausgeführt!");
            Phone.Tap("OK");

            Phone.Type("login_username", Teacher);
            Phone.Type("login_password", "falsch");
            Phone.Tap("btn_login");
            See("Bitte überprüfen Sie Ihren Benutzernamen und Ihr Passwort!");
            // A rejected password must not leave an API key stored.
            Assert.Equal(string.Empty, AppSettings.ApiKeyFl);
            Phone.Tap("OK");

            Phone.Type("login_password", Password);
            Phone.Tap("btn_login");
            // The progress dialog title is checked within 5 seconds; reaching MainTabPage may take
            // up to 60 seconds, since the whole sync runs first.
            See("App-Daten werden synchronisiert", 5000);
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.MainTabPage, 60000), Phone.Screen());
            // The server's default store version is newer than the app, so the update question
            // comes up after login.
            See("Ein neues Update ist verfügbar!");
            Phone.Tap("Nein");
            See("Termine (5)");
            Assert.False(string.IsNullOrEmpty(AppSettings.ApiKeyFl));
            // The default server data gives 5 appointments and 3 students; the password must be
            // readable through AppSettings yet absent from the plain settings file.
            Assert.Equal(3, DbStudent.GetStudentsFromAllModules().Count);
            Assert.Equal(Password, AppSettings.UserPassword);
            Assert.DoesNotContain(Password, File.ReadAllText(Stubs.DataFolder.File("settings.json")));
        }

        [Fact]
        public void ATableThatFailsToSyncStopsTheLogin()
        {
            // A non-numeric CourseID makes the course sync fail. SyncWholeAppAsync returns that
            // error text, and the user stays on the login screen.
            EditServer(d => d["tables"]["courses"][0]["CourseID"] = "abc");
            Launch();
            Phone.Type("login_username", Teacher);
            Phone.Type("login_password", Password);
            Phone.Tap("btn_login");
            See("Bei der Synchronisierung der Kurse ist ein Fehler aufgetreten.", 60000);
            Assert.IsType<DraneLia.Activities.LoginActivity>(Phone.TopActivity);
        }

        [Fact]
        public void LoginInMaintenanceShowsTheMaintenanceNotice()
        {
            // The maintenance flag makes the login request return null with the maintenance state
            // set, so no key is stored.
            EditServer(d => d["maintenance"] = true);
            Launch();
            Phone.Type("login_username", Teacher);
            Phone.Type("login_password", Password);
            Phone.Tap("btn_login");
            See("Wartungsmodus");
            Assert.IsType<DraneLia.Activities.LoginActivity>(Phone.TopActivity);
            Assert.Equal(string.Empty, AppSettings.ApiKeyFl);
        }

        [Fact]
        public void TeacherWithoutStudentsIsToldAndLeftLoggedOut()
        {
            // This account has no students on the server. The test waits because the desync runs
            // after the alert is posted; it must clear the API key and reset the teacher id to 0.
            Launch();
            Phone.Type("login_username", "jonas.kraemer@fahrschule-sonnenschein.example");
            Phone.Type("login_password", "Mond2026");
            Phone.Tap("btn_login");
            See("Ihnen sind keine Kunden zugewiesen.");
            Assert.True(Phone.WaitUntil(() => AppSettings.ApiKeyFl == string.Empty && AppSettings.TeacherId == 0), "keys kept");
            Assert.IsType<DraneLia.Activities.LoginActivity>(Phone.TopActivity);
        }

        [Fact]
        public void RelaunchRoutesByLoginStateAndAppVersion()
        {
            // A store version equal to the app's suppresses the update question, so a relaunch
            // goes straight to the main screen.
            EditServer(d => d["store_version"] = "1.0.0");
            Launch();
            LogIn();
            Relaunch();
            Assert.IsType<DraneLia.MainTabPage>(Phone.TopActivity);

            // An older stored version with a key: the update notes, whose button syncs and goes on.
            AppSettings.AppVersion = "0.9.0";
            EditServer(d => d["tables"]["calendars"][3]["CalendarDescript"] = "Zahnarzt verschoben");
            Relaunch();
            Assert.IsType<DraneLia.Activities.UpdateActivity>(Phone.TopActivity);
            Phone.Tap("updateBtn");
            See("Synchronisation erfolgreich.", 60000);
            Phone.Tap("OK");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.MainTabPage, 30000), Phone.Screen());
            See("Zahnarzt verschoben");
            Assert.Equal("1.0.0", AppSettings.AppVersion);
            Assert.DoesNotContain(Phone.Activities, a => a is DraneLia.Activities.UpdateActivity && !a.IsFinishing);
        }

        [Fact]
        public void NewerStoreVersionOffersTheUpdateAndOpensTheStore()
        {
            Launch();
            LogIn();
            See("Ein neues Update ist verfügbar!");
            // The dialog shows the installed version, then the store version.
            See("1.0.0 → 🏬2.6.0");
            Phone.Tap("Ja");
            See("Synchronisation erfolgreich.", 60000);
            Phone.Tap("OK");
            // After Ja and the sync, the app must send an intent for this package's store page.
            Assert.True(Phone.WaitUntil(() => Phone.OutgoingIntents.Any(i => i.Data?.ToString() == "market://details?id=" + Phone.TopActivity.PackageName)), Phone.Screen());
        }

        [Fact]
        public void AStudentWithoutPriceListIsLeftOutAndNamedAfterLogin()
        {
            EditServer(d =>
            {
                d["store_version"] = "1.0.0";
                // A price list id of 0 makes the third student be left out with a hint. Once the
                // id is set to 2, a manual sync brings the student in and shows no hint.
                d["tables"]["students"][2]["StudentPriceListId"] = 0;
            });
            Launch();
            LogIn();
            See("1 Kunde hat keine Preisliste und wurde nicht übernommen. Bitte weisen Sie ihm in der Verwaltung eine Preisliste zu.");
            Phone.Tap("OK");
            Phone.Menu("tab_kunden");
            See("Paul, Weber");
            Assert.Null(Phone.Find("Mia, Fischer"));

            // The office gives her a price list: the next sync brings her and no hint.
            EditServer(d => d["tables"]["students"][2]["StudentPriceListId"] = 2);
            Phone.Menu("tab_menu");
            Phone.Tap("SyncBtn");
            See("Synchronisation erfolgreich.", 60000);
            Phone.Tap("OK");
            Assert.False(Phone.WaitFor("keine Preisliste", 5000), Phone.Screen());
        }
    }
}
