/*
 * Drives the main screen the way a user would after logging in: the bottom bar and its menu
 * sub-screens, the Home lists of appointments and exams, the sync and its maintenance refusal, the
 * upload badges with logout, and the help link. Each test acts through Phone and then checks one
 * of three places: the screen, the phone's database and settings, or the service's JSON file
 * through ServerTable and EditServer. Server edits made before StartLoggedIn shape what the first
 * download after login brings; edits made later need a sync before the phone sees them.
 */
using Android.StandIn;
using DraneLia;
using Newtonsoft.Json.Linq;
using Portable.Helpers;
using Portable.ORM.Db;
using Xunit;

namespace Tests.App
{
    public class MainScreenTests : AppTestBase
    {
        /// <summary>
        /// Looks only once and does not wait, so each negative check comes after a See that has
        /// already shown the list is loaded.
        /// </summary>
        static bool Shown(string textOrId) => Phone.Find(textOrId) != null;

        /// <summary>
        /// Null when no view has that id or the view is not a TextView, so WaitUntil comparisons
        /// simply stay false until the text appears.
        /// </summary>
        static string TextOf(string id) => (Phone.Find(id) as Android.Widget.TextView)?.Text;

        [Fact]
        public void BottomBarMenuButtonsAndBackMoveBetweenTheSections()
        {
            StartLoggedIn();
            Phone.Menu("tab_kunden");
            See("Paul, Weber");
            Phone.Menu("tab_calendar");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity.FindViewById(Resource.Id.weekView) != null), Phone.Screen());
            Phone.Menu("tab_planner");
            See("Theorieprüfung");
            Phone.Menu("tab_menu");
            See("Anna, Berger");
            // The bitmap is filled only after the picture has come through the service's GET
            // route, so a non-null value shows the image download worked.
            Assert.NotNull(((Android.Widget.ImageView)Phone.Find("userImg")).Bitmap); // Anna's profile picture

            // Sub-screens of the menu return to it.
            foreach (var (button, title) in new[] { ("ServiceBtn", "Service"), ("TheroyBtn", "Theorie"), ("SettingsBtn", "Einstellungen") })
            {
                Phone.Tap(button);
                Assert.True(Phone.WaitUntil(() => TextOf("toolbar_title") == title), Phone.Screen());
                Phone.Back();
                See("LogoutBtn");
            }
            Phone.Tap("NotificationBtn");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.Activities.NotificationActivity), Phone.Screen());
            Phone.Back();
            See("LogoutBtn");

            // A top-level tab goes back to Home; Back on Home leaves the app.
            Phone.Back();
            // Back from a top-level tab lands on Home, which lists the logged-in teacher's five
            // sample appointments.
            See("Termine (5)");
            Assert.Equal(Resource.Id.tab_home, ((Google.Android.Material.BottomNavigation.BottomNavigationView)Phone.Find("tabbar")).SelectedItemId);
            var main = Phone.TopActivity;
            Phone.Back();
            // Back on Home finishes the activity instead of switching to another tab.
            Assert.True(main.IsFinishing);
        }

        [Fact]
        public void HomeShowsTheTeachersAppointmentsAndExamsAndRefreshesOnPull()
        {
            StartLoggedIn();
            See("Termine (5)");
            See("Lena, Schmidt");
            See("Privat • Zahnarzt");
            Assert.False(Shown("Theorie Grundstoff")); // another teacher's appointment

            // The tab labels carry their counts; tapping the exams tab swaps the list, so
            // appointment rows such as the student lesson disappear.
            Phone.Tap("Prüfungen (2)");
            See("OF | Theorieprüfung");
            See("Praktische Prüfung Klasse B");
            Assert.False(Shown("Lena, Schmidt"));

            Phone.Tap("Termine (5)");
            See("Lena, Schmidt");
            // An appointment deleted on the phone leaves the list on the next pull.
            Assert.True(DbRepository.DeleteRecordAsync(DbCalendar.GetById(703)));
            // The pull reloads the list. The appointment deleted locally is gone, so the count
            // drops from 5 to 4.
            Phone.Pull("swipeRefreshLayout");
            See("Termine (4)");
            Assert.False(Shown("Privat • Zahnarzt"));
        }

        [Fact]
        public void PullingAfterTheLastAppointmentIsGoneShowsTheEmptyList()
        {
            // Emptied before the app starts, so the login's download brings only calendar 703;
            // deleting it leaves the list nothing to show.
            EditServer(d =>
            {
                d["tables"]["logs"] = new JArray();
                d["tables"]["lessons"] = new JArray();
                d["tables"]["calendars"] = new JArray(d["tables"]["calendars"].Where(c => (int)c["CalendarId"] == 703));
            });
            StartLoggedIn();
            See("Privat • Zahnarzt");
            Assert.True(DbRepository.DeleteRecordAsync(DbCalendar.GetById(703)));
            Phone.Pull("swipeRefreshLayout");
            See("Sie haben keine Termine.");
            Assert.False(Shown("Privat • Zahnarzt"));
        }

        [Fact]
        public void SyncInMaintenanceIsRefusedAndTheNeedSyncButtonSyncsAgain()
        {
            StartLoggedIn();
            Assert.False(Shown("btn_need_sync"));
            // The service reads the file again on the next request, so the menu's sync meets the
            // maintenance flag at once.
            EditServer(d => d["maintenance"] = true);
            Phone.Menu("tab_menu");
            Phone.Tap("SyncBtn");
            See("Wartungsmodus", 60000);
            Phone.Tap("OK");
            Phone.Back();

            // A failed sync leaves the flag down: Home offers the sync.
            AppSettings.LastSyncIsSuccessful = false;
            Phone.Menu("tab_home");
            See("btn_need_sync");
            EditServer(d =>
            {
                d["maintenance"] = false;
                // The fourth calendar row is the one shown as "Privat • Zahnarzt"; its new text on
                // Home at 279 proves the second sync downloaded the change.
                d["tables"]["calendars"][3]["CalendarDescript"] = "Zahnarzt verschoben";
            });
            Phone.Tap("btn_need_sync");
            See("Synchronisation erfolgreich.", 60000);
            Phone.Tap("OK");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is MainTabPage), Phone.Screen());
            See("Privat • Zahnarzt verschoben");
            Assert.False(Shown("btn_need_sync"));
        }

        [Fact]
        public void BadgeCountsPendingUploadsAndLogoutSendsThemBeforeRemovingTheData()
        {
            StartLoggedIn();
            // The local delete queues one upload (syncBadge 1), and the delivered message adds one
            // notification; the tab badge shows their sum, 2.
            Assert.True(DbRepository.DeleteRecordAsync(DbCalendar.GetById(703)));
            // Delivered on the UI thread, as a push would arrive.
            Phone.Ui.Run(() => Com.OneSignal.OneSignal.Deliver("Neue Nachricht", "Bitte im Büro melden", null));
            Phone.Menu("tab_menu");
            Assert.True(Phone.WaitUntil(() => TextOf("notification_badge") == "2" && TextOf("syncBadgeTv") == "1" && TextOf("notificationBadgeTv") == "1"), Phone.Screen());
            Assert.False(Shown("toolbar_title")); // the menu runs without the action bar

            Phone.Tap("LogoutBtn");
            See("Abmelden?");
            Phone.Tap("Nein");
            Assert.IsType<MainTabPage>(Phone.TopActivity);

            Phone.Tap("LogoutBtn");
            Phone.Tap("Ja");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.Activities.LoginActivity, 60000), Phone.Screen());
            // Calendar 703 is missing on the service, so logout uploaded the pending delete before
            // it cleared the key, the user name and the teachers.
            Assert.DoesNotContain(ServerTable("calendars"), c => (int)c["CalendarId"] == 703);
            Assert.Equal(string.Empty, AppSettings.ApiKeyFl);
            Assert.Equal(string.Empty, AppSettings.UserName);
            Assert.Empty(DbTeacher.GetAllTeachers() ?? new());
        }

        [Fact]
        public void HelpOpensTheAddressTheServerGivesAndNeedsItOnceOnline()
        {
            // Set before login, so the help address comes from the service's settings and not from
            // the app.
            EditServer(d => d["settings"]["url_help"] = "https://hilfe.fahrschule-sonnenschein.example/neu");
            StartLoggedIn();
            Phone.Menu("tab_menu");
            Network.Connected = false;
            try
            {
                Phone.Tap("HilfeBtn");
                See("Kein Internetzugriff!");
                Phone.Tap("OK");
            }
            finally { Network.Connected = true; }

            Phone.Tap("HilfeBtn");
            // Opening help sends a view intent with the exact address from the service's settings.
            Assert.True(Phone.WaitUntil(() => Phone.OutgoingIntents.Any(i => i.Action == Android.Content.Intent.ActionView
                && i.Data?.ToString() == "https://hilfe.fahrschule-sonnenschein.example/neu")), Phone.Screen());
        }
    }
}
