/*
 * Covers the three forms behind Home's "Leistung erfassen" menu action. Each test first saves an
 * incomplete form and checks the refusal, then fills the form in, checks what the phone stored or
 * queued, and syncs from the Menu tab to find the row in the web service's data. OpenEntry and
 * PickStudent are the shared steps: the menu action, a form row, then a student picked by position
 * in the picker list. One test empties the account's permissions on the server before login and
 * shows that the payment row is then missing.
 */
using Android.StandIn;
using Newtonsoft.Json.Linq;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Xunit;

namespace Tests.Students
{
    /// <summary>J33 record a payment, J34 write a remark, J35 record an exam: Home's "Leistung erfassen".</summary>
    public class StudentEntryTests : StudentTestBase
    {
        static void OpenEntry(string row)
        {
            Phone.Menu("action_leistungsdoku");
            Phone.Tap(row);
        }

        static void PickStudent(string button, int row)
        {
            Phone.Tap(button);
            Phone.Pick("studentListView1", row);
        }

        [Fact]
        public void APaymentIsQueuedAndReachesTheServer_AnIncompleteFormIsRefused()
        {
            StartLoggedIn();
            OpenEntry("ZahlungRow");
            PickStudent("select_student_button_payment", 1);   // Mia
            // Typed with a decimal comma; the stored log holds "120.50", so the amount is saved
            // with a decimal point.
            Phone.Type("edit_money", "120,50");
            Phone.Tap("save_btn");                              // no payment type chosen
            See("Das Formular ist nicht ausgefüllt!");
            Phone.Tap("OK");

            Phone.Pick("kontSpinner", 2);                       // Bar
            Phone.Tap("save_btn");
            // Saving returns to the main tab page, and the local log is read only once that page
            // is back.
            Assert.True(Phone.WaitUntil(() => Phone.TopWindow is DraneLia.MainTabPage), Phone.Screen());
            // The payment is found by student id 12 and log type 6, and it stays unsynced until
            // the sync from the menu.
            var log = DbRepository.GetInstance().Table<Log>().Single(l => l.StudentId == 12 && l.LogType == 6);
            Assert.Equal("120.50", log.LogPayment);
            Assert.False(log.Synced);

            SyncFromMenu();
            var server = ServerRows("logs").Single(l => (int)l["StudentId"] == 12 && (int)l["LogType"] == 6);
            // On the server the log text is "Zahlung" followed by the payment type picked in the
            // spinner.
            Assert.Equal("Zahlung Bar", (string)server["LogText"]);
            Assert.Equal("120.50", (string)server["LogPayment"]);
        }

        [Fact]
        public void WithoutTheMakePaymentPermissionThereIsNoPaymentEntry()
        {
            // Empties the first account's permission list in the server data before login, so the
            // user who logs in has no payment right.
            EditServer(d => d["accounts"][0]["permissions"] = new JArray());
            StartLoggedIn();
            Phone.Menu("action_leistungsdoku");
            // Waiting for the remark row shows that the list is built, so the missing payment row
            // is a real absence and not a list still loading.
            See("BemerkungRow");
            Assert.Null(Phone.Find("ZahlungRow"));
        }

        [Fact]
        public void ARemarkIsQueuedAndReachesTheServer_AnEmptyOneIsRefused()
        {
            StartLoggedIn();
            OpenEntry("BemerkungRow");
            PickStudent("select_student_button", 2);           // Paul
            Phone.Tap("save_btn");
            See("Das Formular ist nicht ausgefüllt!");
            Phone.Tap("OK");

            Phone.Tap("date_btn");
            // The date is set in the picker dialog; the check below compares only .Date, so the
            // time of day the app stores does not matter.
            Phone.Type("datePicker", "10.12.2026");
            Phone.Tap("OK");
            Phone.Type("note_editText", "Theorie fehlt noch");
            Phone.Tap("save_btn");
            // Polls until the writedocument upload shows up in the queue.
            Assert.True(Phone.WaitUntil(() => Queue().Any(q => q.Function == "writedocument")), Phone.Screen());

            SyncFromMenu();
            var server = ServerRows("logs").Single(l => (int)l["StudentId"] == 11 && (string)l["LogText"] == "Theorie fehlt noch");
            Assert.Equal(7, (int)server["LogType"]);
            Assert.Equal(new DateTime(2026, 12, 10), ((DateTime)server["DateTime"]).Date);
        }

        [Fact]
        public void AnExamForOneClassIsQueuedAndReachesTheServer_WithoutAStudentNothingIsSaved()
        {
            StartLoggedIn();
            OpenEntry("PrufungenRow");
            Phone.Tap("saveBtn");
            See("Es wurde kein Kunden ausgewählt!");
            Phone.Tap("OK");
            // No unsynced exam row exists after the refusal, so nothing was written on the phone.
            Assert.Empty(DbRepository.GetInstance().Table<Test>().Where(t => !t.Synced).ToList());

            PickStudent("selectStudentButton", 2);             // Paul: classes B and A
            // Position 1 picks the student's second class; the unsynced detail row must then carry
            // student class 102.
            Phone.Pick("classtype", 1);                         // A
            Phone.Tap("saveBtn");
            Assert.True(Phone.WaitUntil(() => Queue().Any(q => q.Function == "writesingletest")), Phone.Screen());
            Assert.Equal(102, DbRepository.GetInstance().Table<TestDetail>().Single(d => !d.Synced).StudentClassId);

            SyncFromMenu();
            var detail = ServerRows("testdetails").Single(d => (int)d["student_id"] == 11 && (int)d["student_class_id"] == 102);
            Assert.Equal(0, (int)detail["test_type"]);
        }
    }
}
