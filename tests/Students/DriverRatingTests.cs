/*
 * Drives the driver-rating screen of the first student in the Kunden list through the phone UI,
 * then checks the phone's upload queue and, after a sync from the Menu tab, the web service's
 * stored rows. Both tests log in first and reach the screen through OpenRatings, which goes
 * through the student's training section. The first test shows that a rating set and deleted
 * before any upload is only taken out of the queue, while deleting a synced rating queues a
 * delete. The second writes a note from the screen's menu, then follows the menu arrow to the
 * student's notes.
 */
using Android.StandIn;
using Android.Widget;
using Xunit;

namespace Tests.Students
{
    /// <summary>J36 the driver-rating matrix: set and remove ratings, a cell's history, a note.</summary>
    public class DriverRatingTests : StudentTestBase
    {
        /// <summary>
        /// Counts the entries in the history list of the open cell by reading its adapter inside
        /// Phone.Ui.Run, because it touches a view.
        /// </summary>
        static int HistoryRows() => Phone.Ui.Run(() => ((ListView)Phone.Find("ratingHistoryList")).Adapter.Count);

        static void OpenRatings()
        {
            OpenStudent(0, "Lena, Schmidt");
            Phone.Tap("ausbildungHeaderLayout");
            Phone.Tap("abibarobutton");
            // The activity opens some time after the tap, so this polls for up to 20 s and uses a
            // dump of the screen as the failure message.
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.Activities.DriveratingsActivity, 20000), Phone.Screen());
        }

        [Fact]
        public void RatingsSetAndRemovedReachTheServer_AnUnsyncedOneIsOnlyTakenOutOfTheQueue()
        {
            StartLoggedIn();
            OpenRatings();

            // Cell 0 (Grundfahraufgaben, Lenken) holds the synced "unsicher" of a week ago.
            Phone.Pick("gridlayout", 0);
            See("Grundfahraufgaben Lenken");
            Assert.Equal(1, HistoryRows());
            Phone.Tap("Sicher");
            // Cell 4 (Überlandfahrt, Spurwahl): a rating set and taken back at once.
            Phone.Pick("gridlayout", 4);
            Phone.Tap("Nicht Beherrscht");
            Phone.Pick("gridlayout", 4);
            Phone.Tap("Löschen");
            Phone.Tap("OK");
            // A rating set and deleted before any sync leaves cell 4 with no history and with
            // nothing queued for it.
            Assert.Equal(0, HistoryRows());
            Phone.Tap("rateMeCloseBtn");

            Phone.Pick("gridlayout", 0);
            // Two rows now: the synced rating and the "Sicher" one just set.
            Assert.Equal(2, HistoryRows());
            Phone.Tap("Löschen");                                // row 0: the synced one
            Phone.Tap("OK");
            Assert.Equal(1, HistoryRows());
            Phone.Tap("rateMeCloseBtn");

            // Only one save and one delete may be queued, so the set-and-deleted rating in cell 4
            // has left nothing behind; 900 is the id of the synced rating.
            var save = Queue().Single(q => q.Function == "savenewrating");
            Assert.Equal("1", save.DriveRatingValueId);
            Assert.Equal("900", Queue().Single(q => q.Function == "deleterating").DriveRatingId);

            SyncFromMenu();
            var ratings = ServerRows("ratings").Where(r => (int)r["student_class_id"] == 100).ToList();
            var only = Assert.Single(ratings);
            Assert.Equal((1, 1, 1), ((int)only["drive_rating_category_id"], (int)only["drive_rating_type_id"], (int)only["drive_rating_value_id"]));
            // The one remaining row has a new id, not 900, so it is the new rating and the synced
            // one was removed.
            Assert.NotEqual(900, (int)only["drive_rating_id"]);
        }

        [Fact]
        public void TheMenuWritesANoteForTheStudentAndOpensTheirNotes()
        {
            StartLoggedIn();
            OpenRatings();
            Phone.Menu("menu_add_note");
            Assert.Equal("Lena, Schmidt", Phone.Ui.Run(() => ((Button)Phone.Find("select_student_button")).Text));
            Phone.Type("note_editText", "Blickführung besser");
            Phone.Tap("save_btn");

            Phone.Menu("menu_arrow_right");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.Activities.StudentDetailedActivity, 20000), Phone.Screen());
            See("Notizen");
            See("Blickführung besser");
        }
    }
}
