using Android.StandIn;
using Xunit;

namespace Tests.Planner
{
    /// <summary>J39 the theory lesson list for a date range.</summary>
    public class TheoryListTests : PlannerTestBase
    {
        static void OpenTheory()
        {
            StartLoggedIn();
            Phone.Menu("tab_menu");
            Phone.Tap("TheroyBtn");
            See("erfassungListView");
        }

        static int Rows() => ((Android.Widget.ListView)Phone.Find("erfassungListView")).Adapter?.Count ?? 0;

        [Fact]
        public void ChosenRangeListsItsLessonsAndARowOpensTheSheet()
        {
            OpenTheory();
            // The sample school has lessons a day and a week ago.
            Assert.Equal(2, Rows());

            Phone.Menu("calendar");
            Phone.Tap("Weiter");
            Phone.Type("datePicker", DateTime.Today.AddDays(-3).ToString("dd.MM.yyyy"));
            Phone.Tap("OK");
            Phone.Type("datePicker", DateTime.Today.AddDays(-1).ToString("dd.MM.yyyy"));   // the end day counts whole
            Phone.Tap("OK");
            Assert.True(Phone.WaitUntil(() => Rows() == 1), Phone.Screen());
            Assert.Equal("B,", Text("tv_le_grp"));
            Assert.Equal("1", Text("tv_le_participants"));

            Phone.Pick("erfassungListView", 0);
            See("Theoriestunde B : 1");
            See("Anna, Berger");

            // Back from its participant list (J22), the Theorie menu is still there.
            Phone.Tap("imgStudents");
            See("erfassungen_detail_list");
            Phone.Back();
            Assert.Contains("Neue Theoriestunde", Phone.Screen());
        }

        [Fact]
        public void CancellingTheRangeKeepsItAndNewLessonsOnlyOnTheFirstTab()
        {
            OpenTheory();
            Phone.Menu("calendar");
            Phone.Tap("Abbrechen");
            Assert.Equal(2, Rows());

            Phone.Menu("fab");
            See("Theoriestunde Erfassen");
            Phone.Tap("CloseBtn");

            // The module tab lists module lessons only and offers no new lesson.
            Phone.Tap("tab2");
            See("Modul");
            Assert.Equal(0, Rows());
            Assert.DoesNotContain("Neue Theoriestunde", Phone.Screen());
        }
    }
}
