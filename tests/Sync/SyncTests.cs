/*
 * Runs the full sync from the menu and the upload queue screen against the test server's data.
 * QueueAppointment puts rows straight into the upload queue. Tests change the server through
 * EditServer, sync, then check dialogs, the local database, AppSettings and the server's calendars
 * table. At builds times relative to today. The server already holds Privat from 12:00 to 13:00
 * two days ahead, so At(2, 12, 30) clashes with it and At(4, 16) does not. Network.Connected is
 * restored in finally.
 */
using Android.StandIn;
using Newtonsoft.Json.Linq;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Xunit;

namespace Tests.Sync
{
    /// <summary>J09 the full sync from Menü → Sync, J10 the upload queue of SyncUploadsActivity.</summary>
    public class SyncTests : SyncTestBase
    {
        /// <summary>
        /// Example: At(2, 12, 30) is today's midnight plus two days, twelve hours and thirty
        /// minutes, that is 12:30 the day after tomorrow.
        /// </summary>
        static DateTime At(int days, int hour, int minute = 0) => DateTime.Today.AddDays(days).AddHours(hour).AddMinutes(minute);

        /// <summary>
        /// Matches titles exactly on the raw server rows; a row without CalendarTitle casts to null
        /// and never matches.
        /// </summary>
        static bool ServerHas(JArray calendars, string title) => calendars.Any(c => (string)c["CalendarTitle"] == title);

        [Fact]
        public void MenuSyncSendsTheQueueThenDownloadsAndCloses()
        {
            StartLoggedIn();
            QueueAppointment("Arzttermin", At(4, 16));

            OpenMenu("SyncBtn");
            // The menu's sync button opens the queue screen, where the sync runs.
            Assert.IsType<DraneLia.Activities.SyncUploadsActivity>(Phone.TopActivity);
            See("Synchronisation erfolgreich.");
            Phone.Tap("OK");

            // The upload reached the server, and the download that followed brought it back.
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.MainTabPage), Phone.Screen());
            Assert.True(ServerHas(ServerTable("calendars"), "Arzttermin"));
            // The range from MinValue to MaxValue covers every date. The local copy must come back
            // from the download marked Synced, with the queue left empty.
            Assert.Contains(DbCalendar.GetTeacherCalendarBetweenDates(1, DateTime.MinValue, DateTime.MaxValue), c => c.CalendarTitle == "Arzttermin" && c.Synced);
            Assert.Empty(DbToUpload.GetAll());
            Assert.True(AppSettings.LastSyncIsSuccessful);
        }

        [Fact]
        public void ChangedPasswordIsAskedForUntilTheServerTakesIt()
        {
            StartLoggedIn();
            // Only the server's password changes, so the app's stored one is now wrong and the
            // sync must ask for it.
            EditServer(d => d["accounts"][0]["password"] = "Sonne2027");

            OpenMenu("SyncBtn");
            See("Ihr Passwort wurde geändert.");
            Phone.Tap("Abbrechen");
            See("Diese Synchronisierung war nicht erfolgreich.");
            Phone.Tap("OK");

            // This menu item starts another sync from the queue screen, which meets the changed
            // password again.
            Phone.Menu("reset_failed_uploads");
            See("Ihr Passwort wurde geändert.");
            // A password the server does not hold is typed first, to check that a refusal empties
            // the field instead of closing the prompt.
            Phone.Type("input", "Sonne2026");
            Phone.Tap("Anmelden");
            // Refused again: a fresh prompt.
            Assert.True(Phone.WaitUntil(() => TextOf("input") == "", 30000), Phone.Screen());
            Phone.Type("input", "Sonne2027");
            Phone.Tap("Anmelden");
            See("Synchronisation erfolgreich.");
            // The accepted password is stored in AppSettings.
            Assert.Equal("Sonne2027", AppSettings.UserPassword);
        }

        [Fact]
        public void FailedUploadShowsWhySendsAgainAndIsDeleted()
        {
            StartLoggedIn();
            // The server already has "Privat" at 12:00-13:00 in two days: the sync reports its refusal.
            QueueAppointment("Arzttermin", At(2, 12, 30));
            OpenMenu("SyncBtn");
            See("Fehler!");
            See("Der Fahrlehrer hat zu dieser Zeit bereits einen Termin.");
            Phone.Tap("OK");

            // A failed sync leaves the queue screen open.
            See("Fehlges. (1)");
            Phone.Tap("practice_header_layout");
            Phone.Pick("failed_uploads_list", 0); // the "Sync-Zeit" header: no actions
            // Checking TopWindow rather than TopActivity shows that no dialog window opened over
            // the screen.
            Assert.IsType<DraneLia.Activities.SyncUploadsActivity>(Phone.TopWindow);
            Phone.Pick("failed_uploads_list", 1);
            Phone.Tap("Weitere Infos");
            See("Der Fahrlehrer hat zu dieser Zeit bereits einen Termin.");
            Phone.Tap("OK");

            Phone.Pick("failed_uploads_list", 1);
            // Sending the row again moves it from the failed page to the upload count: Fehlges.
            // goes from 1 to 0 and Hochladen to 1.
            Phone.Tap("Zum Hochladen schicken");
            See("Fehlges. (0)");
            Assert.Equal("Hochladen (1)", TextOf("toupload_text"));

            Phone.Tap("termine_header_layout");
            Phone.Pick("failed_uploads_list", 0);
            Phone.Tap("Löschen");
            Phone.Tap("Ja");
            See("Hochladen (0)");
            // Deleting from the queue must remove the local row, and the appointment must never
            // reach the server.
            Assert.Empty(DbToUpload.GetAll());
            Assert.False(ServerHas(ServerTable("calendars"), "Arzttermin"));
        }

        [Fact]
        public void ResettingTheFailedPageSendsAllAgain()
        {
            StartLoggedIn();
            QueueAppointment("Arzttermin", At(2, 12, 30));
            OpenMenu("SyncBtn");
            See("Der Fahrlehrer hat zu dieser Zeit bereits einen Termin.");
            Phone.Tap("OK");
            See("Fehlges. (1)");
            Phone.Tap("practice_header_layout");
            // Exactly one error row exists and it is marked failed before the server is changed.
            Assert.True(DbToUpload.GetAllErrors().Single().IsFailed);

            // The office moves the clashing appointment away; the teacher sends everything again.
            EditServer(d => ((JArray)d["tables"]["calendars"]).First(c => (string)c["CalendarTitle"] == "Privat").Remove());
            // Because the clashing row is gone, this resend of all queued rows goes through.
            Phone.Menu("remove_failed_uploads");
            See("Synchronisation erfolgreich.");
            Phone.Tap("OK");

            // A sync started from the menu keeps the screen open.
            See("Fehlges. (0)");
            Assert.IsType<DraneLia.Activities.SyncUploadsActivity>(Phone.TopActivity);
            Assert.Empty(DbToUpload.GetAll());
            Assert.True(ServerHas(ServerTable("calendars"), "Arzttermin"));
        }
        [Fact]
        public void OfflineOrMaintenanceKeepsTheQueue()
        {
            StartLoggedIn();
            QueueAppointment("Arzttermin", At(4, 16));
            // The connection is off only for the first sync, and finally restores it even if an
            // assert fails.
            Network.Connected = false;
            try
            {
                OpenMenu("SyncBtn");
                See("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.");
                Phone.Tap("OK");
            }
            finally { Network.Connected = true; }

            EditServer(d => d["maintenance"] = true);
            Phone.Menu("reset_failed_uploads");
            See("Wir führen derzeit einige notwendige Wartungsarbeiten durch. Bitte versuchen Sie es später noch einmal.");
            // Neither the offline sync nor the maintenance sync removes the single queued row or
            // puts it on the server.
            Assert.Single(DbToUpload.GetAllUploads());
            Assert.False(ServerHas(ServerTable("calendars"), "Arzttermin"));
        }

        [Fact]
        public void ArchivedTeacherIsLoggedOutByTheSync()
        {
            StartLoggedIn();
            // Marking the first teacher row archived on the server makes the next sync log the
            // user out.
            EditServer(d => d["tables"]["teachers"][0]["teacher_isarchived"] = 1);

            OpenMenu("SyncBtn");
            See("Sie können diese App nicht verwenden, da Ihr Benutzer archiviert wurde.");
            Phone.Tap("OK");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.Activities.LoginActivity, 30000), Phone.Screen());
            // Log-out clears the current teacher, the launcher shortcuts and the stored password.
            Assert.Null(DbTeacher.GetCurrenTeacher());
            Assert.Empty(Phone.Shortcuts);
            Assert.Equal(string.Empty, AppSettings.UserPassword);
        }

        [Fact]
        public void ARefusedUploadIsReportedEvenWhenALaterOneGoesThrough()
        {
            StartLoggedIn();
            QueueAppointment("Arzttermin", At(2, 12, 30));   // clashes with "Privat"
            QueueAppointment("Elternabend", At(4, 16));
            OpenMenu("SyncBtn");
            See("Der Fahrlehrer hat zu dieser Zeit bereits einen Termin.");
            // The later upload reaches the server although the refusal of the first one is shown.
            Assert.True(ServerHas(ServerTable("calendars"), "Elternabend"));
        }

        [Fact]
        public void AVehicleEventTheOfficeRemovedIsGoneAfterTheSync()
        {
            StartLoggedIn();
            // One vehicle event lies within the coming week before the server's list is cleared,
            // so the empty result after the sync comes from the download.
            Assert.Single(DbVehicle.GetVehicleEventsFromTo(1, DateTime.Today, DateTime.Today.AddDays(7)));
            EditServer(d => ((JArray)d["tables"]["vehicles"][0]["events"]).Clear());

            OpenMenu("SyncBtn");
            See("Synchronisation erfolgreich.");
            Assert.Empty(DbVehicle.GetVehicleEventsFromTo(1, DateTime.Today, DateTime.Today.AddDays(7)));
        }
    }
}
