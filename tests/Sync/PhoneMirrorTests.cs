/*
 * Drives the settings screen to switch on mirroring of appointments into the phone calendar and of
 * students into the phone contacts. It then checks the phone's events and contacts after syncs,
 * saves, deletes and removals. Each test starts logged in and opens settings through the menu.
 * SwitchOn taps a switch and confirms the app's consent dialog before the phone asks.
 * Phone.GrantPermissions is shared state, so the refusal test restores it in finally for later
 * tests. Waits poll the phone's stores for up to 30 seconds and print the current list on failure.
 */
using Android.StandIn;
using Plugin.Calendars;
using Portable.Helpers;
using Xunit;

namespace Tests.Sync
{
    /// <summary>J44 appointments mirrored into the phone calendar, J45 students into the phone contacts.</summary>
    public class PhoneMirrorTests : SyncTestBase
    {
        /// <summary>
        /// Reloads the phone calendars on every call and keeps only event names, so each wait below
        /// polls fresh data and asserts on titles.
        /// </summary>
        static List<string> PhoneEvents() => PhoneCalendars.Load().Events.Select(e => e.Name).ToList();

        static void OpenSettings()
        {
            OpenMenu("SettingsBtn");
            // Waiting for the calendar switch confirms that the settings screen is open before any
            // of its controls are tapped.
            See("calendarSwitch");
        }

        /// <summary>Switches a mirror on: the app explains, then the phone asks for the permission.</summary>
        static void SwitchOn(string id)
        {
            Phone.Tap(id);
            See("Für die Durchführung dieser Aktion ist Ihre Zustimmung erforderlich");
            Phone.Tap("OK");
        }

        [Fact]
        public void CalendarMirrorFollowsSyncSaveDeleteAndRemove()
        {
            StartLoggedIn();
            OpenSettings();
            SwitchOn("calendarSwitch");
            // The setting is checked right after SwitchOn and before any sync, so the consent path
            // alone must have turned it on.
            Assert.True(AppSettings.ToSyncCalendar);
            Phone.Tap("syncContactsActivityBtn");
            // The mirror is filled by the sync button. The event list is the failure message, so a
            // timeout shows which events did arrive.
            Assert.True(Phone.WaitUntil(() => PhoneEvents().Contains("Teambesprechung"), 30000), string.Join("\n", PhoneEvents()));
            Assert.Contains("Privat", PhoneEvents());

            // A sync from the queue screen's menu downloads again without the calendar sync.
            See("syncronizationFailbtn");
            Phone.Tap("syncronizationFailbtn");
            Phone.Menu("remove_failed_uploads");
            See("Synchronisation erfolgreich.");
            Phone.Tap("OK");
            // Back leaves the queue screen so that the tab menu can be reached again.
            Phone.Back();

            // An appointment saved in the app goes onto the phone; a deleted one leaves it.
            Phone.Menu("tab_home");
            See("Privat • Zahnarzt");
            Phone.Menu("action_newevent");
            Phone.Tap("PrivatRow");
            Phone.Type("ziel", "Arzttermin");
            Phone.Tap("btnSave");
            // Outside the teacher's working hours (it depends on the day the test runs) the app asks first.
            Assert.True(Phone.WaitUntil(() => Phone.Find("Fortfahren") != null || PhoneEvents().Contains("Arzttermin"), 30000), Phone.Screen());
            // The wait may have ended with the dialog on screen rather than the event, so the tap
            // runs only when the dialog is shown.
            if (Phone.Find("Fortfahren") != null)
                Phone.Tap("Fortfahren");
            Assert.True(Phone.WaitUntil(() => PhoneEvents().Contains("Arzttermin"), 30000), string.Join("\n", PhoneEvents()));
            See("Privat • Zahnarzt");
            Phone.Tap("Privat • Zahnarzt");
            Phone.Tap("deleteBtn");
            Phone.Tap("Ja");
            // Deleting the home-tab entry must remove the phone event of the same title, and the
            // wait ends only when no name is Privat.
            Assert.True(Phone.WaitUntil(() => !PhoneEvents().Contains("Privat"), 30000), string.Join("\n", PhoneEvents()));

            OpenSettings();
            Phone.Tap("removeCalendarBtn");
            // Removing must take away the calendar itself, not just its events, so the count of
            // calendars has to reach zero.
            Assert.True(Phone.WaitUntil(() => PhoneCalendars.Load().Calendars.Count == 0, 30000));
        }

        [Fact]
        public void RefusedCalendarPermissionLeavesTheSwitchOff()
        {
            StartLoggedIn();
            OpenSettings();
            // Set before SwitchOn so that the phone's prompt is answered with a refusal.
            Phone.GrantPermissions = false;
            try
            {
                SwitchOn("calendarSwitch");
                Assert.True(Phone.WaitUntil(() => Phone.Toasts.Contains("Die Kalender werden nicht synchronisiert!")));
            }
            finally { Phone.GrantPermissions = true; }
            // Both the stored setting and the switch widget's checked state must be off after the
            // refusal.
            Assert.False(AppSettings.ToSyncCalendar);
            // The Switch is read on the UI thread through Phone.Ui.Run and compared as text.
            Assert.Equal("False", Phone.Ui.Run(() => ((Android.Widget.Switch)Phone.Find("calendarSwitch")).Checked.ToString()));
        }

        [Fact]
        public void ContactsMirrorSyncsAndIsRemoved()
        {
            StartLoggedIn();
            OpenSettings();
            SwitchOn("contactSwitch");
            Phone.Tap("syncContactsActivityBtn");
            // The sync must bring exactly three contacts, and the list is printed on timeout.
            Assert.True(Phone.WaitUntil(() => Phone.Contacts().Count == 3, 30000), string.Join("\n", Phone.Contacts()));
            Assert.Contains(Phone.Contacts(), c => c.Contains("Lena Schmidt") && c.Contains("0151 2345678"));
            // Switching on contacts alone must not put any event into the phone calendar.
            Assert.Empty(PhoneCalendars.Load().Events);

            See("removeContactsBtn");
            Phone.Tap("removeContactsBtn");
            Assert.True(Phone.WaitUntil(() => Phone.Contacts().Count == 0, 30000), string.Join("\n", Phone.Contacts()));

            // Switched off, a full sync leaves the phone's contacts alone.
            Phone.Tap("contactSwitch");
            OpenMenu("SyncBtn");
            See("Synchronisation erfolgreich.", 60000);
            Phone.Tap("OK");
            // Assert.False on a five-second wait: the test passes only if no contact appears
            // within that time.
            Assert.False(Phone.WaitUntil(() => Phone.Contacts().Count > 0, 5000), string.Join("\n", Phone.Contacts()));
        }
    }
}
