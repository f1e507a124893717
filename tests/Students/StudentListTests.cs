using Android.StandIn;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Students
{
    /// <summary>J26 browse and search the customer list, J27 filter it.</summary>
    public class StudentListTests : StudentTestBase
    {
        static string[] Items(string spinner) => Phone.Ui.Run(() =>
        {
            var s = (Spinner)Phone.Find(spinner);
            return Enumerable.Range(0, s.Count).Select(i => s.GetItemAtPosition(i)?.ToString()).ToArray();
        });

        static int Rows() => Phone.Ui.Run(() => ((ListView)Phone.Find("studentlist")).Adapter.Count);

        [Fact]
        public void SearchNarrowsTheListAndATapOpensTheStudentShown_TheTheoryTabListsTheTheoryStudents()
        {
            // A theory (module 2) student of the teacher, so that both tabs have rows.
            EditServer(d =>
            {
                var tim = (JObject)d["tables"]["students"][2].DeepClone();
                tim["StudentId"] = 13; tim["StudentName"] = "Tim"; tim["StudentSurname"] = "Theorie"; tim["StudentFWModule"] = 2;
                ((JArray)d["tables"]["students"]).Add(tim);
            });
            StartLoggedIn();
            OpenKunden();
            Assert.Equal(3, Rows());
            Assert.Null(Phone.Find("Tim, Theorie"));

            // Case- and accent-insensitive, on first name or surname.
            Phone.Type("action_id_search_student", "WEB");
            Assert.Equal(1, Rows());
            Phone.Pick("studentlist", 0);
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.Activities.StudentDetailedActivity a && a.Title.EndsWith("Paul, Weber"), 20000), Phone.Screen());
            Phone.Back();
            Phone.Type("action_id_search_student", "");     // the search stays after going back; cleared

            Phone.Tap("theoryTab2");
            See("Tim, Theorie");
            Assert.Equal(1, Rows());
            Phone.Tap("theoryTab1");
            See("Lena, Schmidt");
            Assert.Empty(Phone.Crashes);
        }

        [Fact]
        public void FilterShowsTheMatchingStudentsAndResetBringsAllBack_AnEmptyResultIsToldAndIgnored()
        {
            StartLoggedIn();
            OpenKunden();

            Phone.Menu("action_filterstudent");
            See("filterApply");
            // Payment types by name; only the instructors of the module's students.
            Assert.Equal(new[] { "Alle", "Bar", "Überweisung" }, Items("filterPayment"));
            Assert.Equal(new[] { "Alle", "Ohne Fahrlehrer", "Anna, Berger" }, Items("filterTeacher"));
            Phone.Pick("filterCourse", 1);   // "Ferienkurs Klasse B": Lena and Mia
            Phone.Tap("filterApply");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.MainTabPage && Rows() == 2, 20000), Phone.Screen());
            Assert.NotNull(Phone.Find("Mia, Fischer"));
            Assert.Null(Phone.Find("Paul, Weber"));

            Phone.Menu("itemreset");
            Assert.Equal(3, Rows());

            // Nobody has passed the theory test: the notice, then the whole list.
            Phone.Menu("action_filterstudent");
            Phone.Tap("filterTheory");
            Phone.Tap("filterApply");
            See("Keine Kunden mit dieser Filtereinstellung gefunden.");
            Phone.Tap("OK");
            Assert.Equal(3, Rows());
        }
    }
}
