/*
 * Tests the training progress screen of a student's detail page and the signing of the training
 * confirmation. Each test logs in, opens a student by list row and name, expands the training
 * section and reads counters or drives the signature pad. Signing must update the local
 * StudentClass row and leave a single "uploadsignature" entry in the upload queue, which a sync
 * then carries to the server.
 */
using Android.StandIn;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Xunit;

namespace Tests.Students
{
    /// <summary>J31 training progress per licence class, J32 signing the training confirmation.</summary>
    public class StudentProgressTests : StudentTestBase
    {
        /// <summary>
        /// View text is read through Phone.Ui.Run, so the TextView is accessed on the UI thread.
        /// </summary>
        static string Text(string id) => Phone.Ui.Run(() => ((TextView)Phone.Find(id)).Text);

        /// <summary>
        /// Waiting for the sign button makes sure the expanded training section has loaded before
        /// the test reads any counters.
        /// </summary>
        static void OpenProgress(int row, string name)
        {
            OpenStudent(row, name);
            Phone.Tap("ausbildungHeaderLayout");
            See("stats_signButton");
        }

        [Fact]
        public void ProgressShowsTheChosenClassesMinutesAgainstTheirMinimum()
        {
            StartLoggedIn();
            OpenProgress(2, "Paul, Weber");
            // Class B: 540 min base = 12 lessons of 45 min; overland 225 min = 5 of at least 5, highway 180 min = 4 of 4.
            Assert.Equal("12", Text("defaultLayoutElem7"));
            Assert.Equal("5/5", Text("defaultLayoutElem9"));
            Assert.Equal("4/4", Text("defaultLayoutElem4"));
            // The exam date is shown as dd.MM.yy followed by a count in parentheses; here it is 9
            // days from today with a count of 1.
            Assert.Equal(DateTime.Today.AddDays(9).ToString("dd.MM.yy") + " (1)", Text("stat_practiceText")); // his exam, @+9

            Phone.Pick("stat_classDropDown", 1);   // class A: 90 min base, nothing else yet
            // Switching the class reloads the counters, so the test waits. 90 base minutes at 45
            // per lesson gives 2.
            Assert.True(Phone.WaitUntil(() => Text("defaultLayoutElem7") == "2", 20000), Phone.Screen());
            Assert.Equal("0/5", Text("defaultLayoutElem9"));
        }

        [Fact]
        public void ASignatureIsStoredAndQueuedOnce_AnEmptyPadChangesNothing()
        {
            StartLoggedIn();
            OpenProgress(2, "Paul, Weber");

            // Leaving the pad unsigned.
            Phone.Tap("stats_signButton");
            See("signaturePad");
            Phone.Back();
            See("Ausbildung bestätigen!");
            Assert.Empty(Queue());

            int firstId = 0;
            // Two signing rounds: each leaves exactly one upload entry, and the second must carry
            // a new id, so the newer signature replaces the queued one.
            for (int i = 0; i < 2; i++)
            {
                Phone.Tap("stats_signButton");
                Phone.Type("signaturePad", "sign");
                Phone.Back();
                See("bestätigt!");
                // The second signature replaces the first in the queue.
                Assert.True(Phone.WaitUntil(() => Queue().Count(q => q.Function == "uploadsignature") == 1
                    && Queue().Single(q => q.Function == "uploadsignature").Id != firstId), Phone.Screen());
                firstId = Queue().Single(q => q.Function == "uploadsignature").Id;
            }
            // The signature image and date are stored on StudentClass 101 before any sync; the
            // sync then writes both to the server row.
            var local = DbRepository.GetInstance().Find<StudentClass>(101);
            Assert.NotNull(local.SignatureImage);
            Assert.NotNull(local.SignatureDate);

            SyncFromMenu();
            var server = ServerRows("studentclasses").Single(c => (int)c["StudentClassId"] == 101);
            Assert.False(string.IsNullOrEmpty((string)server["SignatureImage"]));
            Assert.NotNull((string)server["SignatureDate"]);
        }

        [Fact]
        public void SigningForAStudentWithoutAClassChangesNothing()
        {
            // Removes every class row of student 10, so signing has no StudentClass to write to.
            // The test expects a return to the detail page with no crash and an empty queue.
            EditServer(d => d["tables"]["studentclasses"] = new JArray(d["tables"]["studentclasses"].Where(c => (int)c["StudentId"] != 10)));
            StartLoggedIn();
            OpenProgress(0, "Lena, Schmidt");
            Phone.Tap("stats_signButton");
            Phone.Type("signaturePad", "sign");
            Phone.Back();
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.Activities.StudentDetailedActivity), Phone.Screen());
            Assert.Empty(Phone.Crashes);
            Assert.Empty(Queue());
        }
    }
}
