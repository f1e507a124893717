/*
 * Drives the exam planner: its theory and practice exam lists, and each exam's participants.
 * Participants are added, edited and deleted on the phone and reach the server through
 * SyncFromMenu. OpenExam opens the first exam of a tab, and AddStudent picks a student and saves,
 * leaving any follow-up question to the test. LocalDetails counts an exam's participant rows in
 * the phone's database. The theory exam used is id 21 and the practice exam id 20. Server data is
 * changed with EditServer or EditSchool before login to provoke refusals for missing classes, full
 * seats, missing delete rights and expired return numbers.
 */
using Android.StandIn;
using DraneLia.Activities;
using Newtonsoft.Json.Linq;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Xunit;

namespace Tests.Planner
{
    /// <summary>J37 the exam planner and J38 an exam's participants.</summary>
    public class ExamPlannerTests : PlannerTestBase
    {
        static void OpenExam(bool practice)
        {
            Phone.Menu("tab_planner");
            See("txTestOccupied");
            // The practice tab loads its own list, so the test waits for its exam title before
            // picking the first row.
            if (practice) { Phone.Tap("PraxisTabLayout"); See("Praktische Prüfung Klasse B"); }
            Phone.Pick("listView1", 0);
            // Callers go on only once the detail screen is on top.
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is PlannerDetailActivity), Phone.Screen());
        }

        static void AddStudent(int row)
        {
            Phone.Tap("btn_add_edit_test_detail");
            Phone.Tap("selectStudentButton");
            Phone.Pick("studentListView1", row);
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is WriteTestActivity), Phone.Screen());
            // menu_edit saves the participant; any question that follows is answered by the
            // caller.
            Phone.Menu("menu_edit");
        }

        /// <summary>
        /// Counts rows in the phone's own database, not on the server, so local changes show before
        /// any sync.
        /// </summary>
        static int LocalDetails(int testId) => DbRepository.GetInstance().Table<TestDetail>().Count(d => d.TestId == testId);

        [Fact]
        public void PlannerShowsTheoryAndPracticeExamsWithSeats()
        {
            StartLoggedIn();
            Phone.Menu("tab_planner");
            See("Theorieprüfung");
            Assert.Null(Phone.Find("Keine Prüfungen vorhanden"));
            Assert.Equal("OF", Text("txTestTuvInit"));
            // 0/10 is seats taken out of the theory exam's capacity.
            Assert.Equal("0/10", Text("txTestOccupied"));

            Phone.Tap("PraxisTabLayout");
            See("Praktische Prüfung Klasse B");
            Assert.Equal("TÜV Frankfurt", Text("txTestPoints"));
            Phone.Pick("listView1", 0);
            See("Paul, Weber");
            Assert.StartsWith("FFM | Praktische Prüfung Klasse B", Phone.TopActivity.Title);
        }

        [Fact]
        public void ParticipantsAddedChangedAndRemovedReachTheServer()
        {
            StartLoggedIn();
            OpenExam(practice: false);
            See("Keine Prüfungsteilnehmer");

            // Saving without a student is refused.
            Phone.Tap("btn_add_edit_test_detail");
            Phone.Menu("menu_edit");
            See("Es wurde kein Kunden ausgewählt!");
            Phone.Tap("OK");
            Phone.Back();
            // Back then brings up a question, which is answered with Nein.
            Phone.Tap("Nein");

            // Paul has classes B and A: "Alle" enters him once per class.
            AddStudent(2);
            See("Dieser Kunden hat keine Rücklaufnummer!");
            Phone.Tap("Ja");
            // The student at row 2 has two classes, so a single save creates two local rows.
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is PlannerDetailActivity && LocalDetails(21) == 2), Phone.Screen());

            Phone.Pick("plannerdetaillistview", 0);
            Phone.Tap("Bearbeiten");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is WriteTestActivity), Phone.Screen());
            // Status position 2 is stored as TestStatus 2 on the row with class 101.
            Phone.Pick("teststatusSpinner", 2);
            Phone.Menu("menu_edit");
            Phone.Tap("Ja");
            Assert.True(Phone.WaitUntil(() => DbRepository.GetInstance().Table<TestDetail>()
                .Any(d => d.TestId == 21 && d.StudentClassId == 101 && d.TestStatus == 2)), Phone.Screen());

            Phone.Pick("plannerdetaillistview", 1);
            Phone.Tap("Löschen");
            Phone.Tap("Ja");
            // Removing the second row leaves one local entry.
            Assert.True(Phone.WaitUntil(() => LocalDetails(21) == 1), Phone.Screen());

            // The planner counts students, not entries.
            Phone.Back();
            See("1/10");

            SyncFromMenu();
            var onServer = ServerRows("testdetails").Where(d => (int)d["test_id"] == 21).ToList();
            Assert.Single(onServer);
            // After the sync the server holds only the remaining entry, with its changed status.
            Assert.Equal(11, (int)onServer[0]["student_id"]);
            Assert.Equal(101, (int)onServer[0]["student_class_id"]);
            Assert.Equal(2, (int)onServer[0]["test_status"]);
        }

        [Fact]
        public void AStudentWithoutAClassIsNotTaken()
        {
            // Every class row of student 10 is dropped from the server data before login.
            EditServer(d => d["tables"]["studentclasses"] = new JArray(d["tables"]["studentclasses"].Where(c => (int)c["StudentId"] != 10)));
            StartLoggedIn();
            OpenExam(practice: false);
            AddStudent(0);   // Lena
            // The save treats a student without a class like no selection, stores nothing and does
            // not crash.
            See("Es wurde kein Kunden ausgewählt!");
            Assert.Empty(Phone.Crashes);
            Assert.Equal(0, LocalDetails(21));
        }

        [Fact]
        public void FullExamTakesNoFurtherParticipant()
        {
            // With capacity 1 and one participant already entered, the practice exam is full.
            EditSchool("tests", 20, t => t["test_capacity"] = "1");
            StartLoggedIn();
            OpenExam(practice: true);
            Phone.Tap("btn_add_edit_test_detail");
            See("Alle Prüfplätze sind besetzt!");
            // No form opens; the planner detail stays on top.
            Assert.IsType<PlannerDetailActivity>(Phone.TopActivity);
        }

        [Fact]
        public void WithoutDeleteRightsOnlyAnUnsyncedParticipantCanBeRemoved()
        {
            // teacher_can_delete_records is set to 0 for teacher 1 before login.
            EditSchool("teachers", 1, t => t["teacher_can_delete_records"] = 0);
            StartLoggedIn();
            OpenExam(practice: true);

            // Lena (class B) has passed no theory exam: the practice exam asks first.
            AddStudent(0);
            See("Dieser Kunden hat die Theorieprüfung noch nicht bestanden!");
            Phone.Tap("Ja");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is PlannerDetailActivity && LocalDetails(20) == 2), Phone.Screen());

            // Paul's entry came from the server.
            Phone.Pick("plannerdetaillistview", 1);
            Phone.Tap("Löschen");
            See("Sie haben keine Rechte diese Leistung zu löschen!");
            Phone.Tap("OK");

            // Lena's entry is still only on the phone: it goes, and so does its queued upload.
            Phone.Pick("plannerdetaillistview", 0);
            Phone.Tap("Löschen");
            Phone.Tap("Ja");
            Assert.True(Phone.WaitUntil(() => LocalDetails(20) == 1), Phone.Screen());
            // No upload for controller testpt remains, so the deleted local entry is never sent.
            Assert.Equal(0, DbRepository.GetInstance().Table<ToUpload>().Count(u => u.Controller == "testpt"));
        }

        [Fact]
        public void StatusOfASyncedParticipantIsUploadedAsAnUpdate()
        {
            StartLoggedIn();
            OpenExam(practice: true);
            Phone.Pick("plannerdetaillistview", 0);
            Phone.Tap("Bearbeiten");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is WriteTestActivity), Phone.Screen());
            Phone.Pick("teststatusSpinner", 1);
            Phone.Menu("menu_edit");
            See("Dieser Kunden hat die Theorieprüfung noch nicht bestanden!");
            Phone.Tap("Ja");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is PlannerDetailActivity), Phone.Screen());
            // Entry 30 came from the server, so the change is queued as updatestatus against its
            // original id rather than as a new entry.
            Assert.NotNull(DbToUpload.GetToUploadByOriginalId("testpt", "updatestatus", 30));

            SyncFromMenu();
            // After the sync the server row shows status 1, the spinner position chosen above.
            Assert.Equal(1, (int)ServerRow("testdetails", 30)["test_status"]);
        }

        [Fact]
        public void TheoryExamAsksWhenTheReturnNumberIsOlderThanAYear()
        {
            // Student 10 gets a return number with an old date and student 12 one with a recent
            // date.
            EditSchool("students", 10, s => { s["StudentRuck"] = "R-77"; s["StudentRuckDate"] = "@-400"; });
            EditSchool("students", 12, s => { s["StudentRuck"] = "R-78"; s["StudentRuckDate"] = "@-30"; });
            StartLoggedIn();
            OpenExam(practice: false);

            AddStudent(0);
            See("Rücklaufnummer ist abgelaufen!");
            // Nein keeps the form open and saves nothing; saving again asks the same question.
            Phone.Tap("Nein");
            Assert.IsType<WriteTestActivity>(Phone.TopActivity);
            Assert.Equal(0, LocalDetails(21));
            Phone.Menu("menu_edit");
            See("Rücklaufnummer ist abgelaufen!");
            Phone.Tap("Ja");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is PlannerDetailActivity && LocalDetails(21) == 1), Phone.Screen());

            // A return number of this year saves at once.
            AddStudent(1);
            // The second save adds a local row without any question being answered.
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is PlannerDetailActivity && LocalDetails(21) == 2), Phone.Screen());
        }
    }
}
