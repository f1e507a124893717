/*
 * Works the log list in a student's detail screen, reached through OpenLog, which opens the
 * student and then the Leistungen section. The first test deletes a log and books an appointment
 * from a type filter, checks that both sit in the upload queue under their original ids, and finds
 * their effects in the server data after a sync from the menu. The other two tests show the
 * refusals: a billed log, and any synced log when the teacher lacks the delete right. A remark
 * that is only in the queue can still be removed on the phone.
 */
using Android.StandIn;
using Android.Widget;
using Xunit;

namespace Tests.Students
{
    /// <summary>J30 the student's service log (Leistungen): type filter, delete, edit, book.</summary>
    public class StudentLogTests : StudentTestBase
    {
        /// <summary>
        /// Returns 0 when the list view or its adapter is missing, so a list that is hidden or not
        /// yet built counts as no rows and does not throw.
        /// </summary>
        static int Rows() => Phone.Ui.Run(() => ((ListView)Phone.Find("logListView"))?.Adapter?.Count ?? 0);

        static void OpenLog(int row, string name)
        {
            OpenStudent(row, name);
            Phone.Tap("leistungenHeaderLayout");
            // Waiting for the type spinner makes sure the section is open before rows are counted
            // or picked.
            See("logType_spinner");
        }

        [Fact]
        public void DeletingALogAndBookingAnAppointmentReachTheServerWithTheNextSync()
        {
            StartLoggedIn();
            OpenLog(2, "Paul, Weber");
            Assert.Equal(3, Rows());

            // The highway drive (135 min) is row 1 of the overview.
            Phone.Pick("logListView", 1);
            Phone.Tap("Löschen");
            See("Sind Sie sicher, dass Sie diese Leistung löschen wollen?");
            Phone.Tap("Ja");
            Assert.Equal(2, Rows());
            Assert.Null(Phone.Find("Autobahnfahrt"));
            // Its minutes are taken off the class: highway 4 → 1 unit of 45 min.
            Phone.Tap("ausbildungHeaderLayout");
            // The fourth progress cell must read "1/4" once the 135 minutes are gone; it is polled
            // for up to 20 s because the label changes after the tap.
            Assert.True(Phone.WaitUntil(() => ((TextView)Phone.Find("defaultLayoutElem4"))?.Text == "1/4", 20000), Phone.Screen());

            // "Termine" offers editing and booking; booking opens the lesson sheet.
            Phone.Tap("leistungenHeaderLayout");
            // Filter position 7 lists the appointments, among them the "Überlandfahrt" one that is
            // booked next.
            Phone.Pick("logType_spinner", 7);
            See("Überlandfahrt");
            Phone.Pick("logListView", 0);
            Phone.Tap("Buchen");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity?.Title == "Fahrstunde Buchen", 20000), Phone.Screen());
            // Saving the booking sheet must lead back to the student's detail screen.
            Phone.Menu("action_save");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.Activities.StudentDetailedActivity, 20000), Phone.Screen());

            // Once booked it can be neither deleted nor booked again.
            Phone.Pick("logType_spinner", 7);
            Phone.Pick("logListView", 0);
            Phone.Tap("Löschen");
            See("Leistung bereits gebucht!");
            Phone.Tap("OK");

            // The queued uploads keep the phone's ids: 502 for the deleted log and 701 for the
            // booked calendar event.
            Assert.Contains(Queue(), q => q.Function == "deletelog" && q.OriginalTableId == 502);
            Assert.Contains(Queue(), q => q.Function == "bookevent" && q.OriginalTableId == 701);
            SyncFromMenu();
            Assert.DoesNotContain(ServerRows("logs"), l => (int)l["LogId"] == 502);
            Assert.Equal(1, (int)ServerRows("calendars").Single(c => (int)c["CalendarId"] == 701)["IsBooked"]);
            // Booking also adds a log for the student that is linked to calendar 701.
            Assert.Contains(ServerRows("logs"), l => (int)l["StudentId"] == 11 && (int?)l["CalendarId"] == 701);
        }

        [Fact]
        public void ABilledLogCannotBeDeleted()
        {
            StartLoggedIn();
            OpenLog(0, "Lena, Schmidt");
            // Row 1 is the billed practice drive.
            Phone.Pick("logListView", 1);
            Phone.Tap("Löschen");
            // The billing check comes after the confirmation, so "Ja" is tapped before the refusal
            // appears.
            Phone.Tap("Ja");
            See("Diese Leistung ist bereits abgerechnet und kann nicht gelöscht oder geändert werden. Bitte löschen/ändern Sie am PC!");
            Phone.Tap("OK");
            Assert.Equal(2, Rows());
            // The queue stays empty, so the refusal comes before any upload is written.
            Assert.Empty(Queue());
        }

        [Fact]
        public void WithoutTheDeleteRightOnlyOwnUnsyncedEntriesCanBeDeleted()
        {
            // Sets the first teacher's delete right to 0 in the server data before login, so the
            // session starts without it.
            EditServer(d => d["tables"]["teachers"][0]["teacher_can_delete_records"] = 0);
            StartLoggedIn();

            // A remark written on the phone, not yet uploaded.
            Phone.Menu("action_leistungsdoku");
            Phone.Tap("BemerkungRow");
            Phone.Tap("select_student_button");
            Phone.Pick("studentListView1", 0);
            Phone.Type("note_editText", "Spiegel einstellen üben");
            Phone.Tap("save_btn");
            Assert.Single(Queue());

            OpenLog(0, "Lena, Schmidt");
            Phone.Pick("logType_spinner", 6);   // Notizen
            See("Spiegel einstellen üben");
            Phone.Pick("logListView", 0);
            Phone.Tap("Löschen");
            Phone.Tap("Ja");
            // The unsynced remark leaves both the list and the queue, so no delete is sent for a
            // row the server never received.
            Assert.Equal(0, Rows());
            Assert.Empty(Queue());

            Phone.Pick("logType_spinner", 0);
            Phone.Pick("logListView", 0);        // the synced night drive
            Phone.Tap("Löschen");
            // The synced log runs into the missing right instead, and both the list and the queue
            // stay unchanged.
            See("Sie haben keine Rechte diese Leistung zu löschen!");
            Phone.Tap("OK");
            Assert.Equal(2, Rows());
            Assert.Empty(Queue());
        }
    }
}
