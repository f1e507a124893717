/*
 * Checks the detail screen of the third student in the Kunden list: the money summary, the
 * hand-offs to the phone for a call, an e-mail and the map, and edits to the profile. Edits are
 * checked in the web service's stored row, read through the indexer view below, and in the local
 * student table. No sync runs in between, so the edits must go online at once instead of through
 * the queue. The last test enters an invalid phone number and e-mail, an address that belongs to
 * another student, and an edit made while offline, and checks that the student is unchanged
 * everywhere.
 */
using Android.StandIn;
using Portable.ORM.Db;
using Xunit;

namespace Tests.Students
{
    /// <summary>J28 the student's profile (balance, call, e-mail, map), J29 editing it online and refreshing it.</summary>
    public class StudentProfileTests : StudentTestBase
    {
        /// <summary>
        /// An expression-bodied property, so each access builds a new view of student 11's server
        /// row and sees the latest stored data.
        /// </summary>
        JObjectView Paul => new JObjectView(ServerRows("students").Single(s => (int)s["StudentId"] == 11));
        /// <summary>
        /// The indexer returns a field as a string, so numeric fields are compared as text, such as
        /// "0" for StudentGlasses.
        /// </summary>
        sealed record JObjectView(Newtonsoft.Json.Linq.JObject Row) { public string this[string k] => (string)Row[k]; }

        /// <summary>
        /// Reads a TextView's text on the UI thread.
        /// </summary>
        static string Text(string id) => Phone.Ui.Run(() => ((Android.Widget.TextView)Phone.Find(id)).Text);

        [Fact]
        public void ProfileShowsTheBalance_CallMailAndMapAreHandedToThePhone()
        {
            StartLoggedIn();
            OpenStudent(2, "Paul, Weber");
            // Paid 200 €; a 216 € drive and a 150 € exam are owed.
            Assert.Equal("200 €", Text("stdCredit"));
            // Debit 216 + 150 = 366 €; balance 366 − 200 = 166 €, shown without a sign.
            Assert.Equal("366 €", Text("stdDebit"));
            Assert.Equal("166 €", Text("stdBalance"));

            Phone.Tap("telefonTvSdl");
            Phone.Tap("emailTvSdl");
            Phone.Menu("action_open_map");
            // The intents are checked in order: dial, mail, then a geo query built from country,
            // postcode and street.
            Assert.Equal(new[]
            {
                "android.intent.action.DIAL tel:069445566",
                "android.intent.action.SENDTO mailto:paul.weber@mail.example",
                "android.intent.action.VIEW geo:0,0?q=Deutschland+60316+Sandweg+7"
            }, Phone.OutgoingIntents.Select(i => i.ToString()));
        }

        [Fact]
        public void EditsGoToTheServerAtOnce_APullBringsTheServersChangesBack()
        {
            StartLoggedIn();
            OpenStudent(2, "Paul, Weber");

            Phone.Tap("stdPhoneBtn");
            Phone.Type("input", "0171 1112233");
            Phone.Tap("ok");
            See("0171 1112233");
            Phone.Tap("stdChangeGlasses");
            Phone.Tap("Nein");
            // Polled for up to 20 s, since the label changes some time after the answer is picked.
            Assert.True(Phone.WaitUntil(() => Text("stdGlasses") == "Nein", 20000));
            Phone.Tap("imageChangeTeacher2");
            Phone.Tap("Jonas Krämer");
            See("Jonas Krämer");

            // These server values changed without a sync, which shows that each edit was sent when
            // it was made.
            Assert.Equal("0171 1112233", Paul["StudentMobile"]);
            Assert.Equal("0", Paul["StudentGlasses"]);
            Assert.Equal("2", Paul["StudentTeacher2"]);
            var local = DbStudent.GetStudentById(11);
            Assert.Equal("0171 1112233", local.StudentMobile);
            Assert.Equal(2, local.StudentTeacher2);

            // The office changes the info text; a pull fetches the student again.
            EditServer(d => d["tables"]["students"][1]["StudentInfo2"] = "Nur Motorrad");
            Phone.Pull("stdInfoSwipeContainer");
            // Pulling down the info container fetches the student again and updates both the label
            // and the local table.
            Assert.True(Phone.WaitUntil(() => Text("stdInfo2") == "Nur Motorrad", 20000), Phone.Screen());
            Assert.Equal("Nur Motorrad", DbStudent.GetStudentById(11).StudentInfo2);
        }

        [Fact]
        public void InvalidPhoneOrEmail_AnotherStudentsEmail_AndOfflineEditsNeverChangeTheStudent()
        {
            StartLoggedIn();
            OpenStudent(2, "Paul, Weber");

            Phone.Tap("stdPhoneBtn");
            Phone.Type("input", "01 71-abc");
            Phone.Tap("ok");
            Assert.True(Phone.WaitUntil(() => Phone.Toasts.Contains("Ungültiges Telefonformat!!")));

            Phone.Tap("stdEmailBtn");
            Phone.Type("input", "paul.weber(at)mail");
            Phone.Tap("ok");
            Assert.True(Phone.WaitUntil(() => Phone.Toasts.Contains("Ungültiges Email-Format!")));

            // Lena's address: the web service refuses it (the app then shows an empty toast).
            var toasts = Phone.Toasts.Count;
            Phone.Tap("stdEmailBtn");
            Phone.Type("input", "lena.schmidt@mail.example");
            Phone.Tap("ok");
            Assert.True(Phone.WaitUntil(() => Phone.Toasts.Count > toasts && Phone.TopWindow is DraneLia.Activities.StudentDetailedActivity, 20000), Phone.Screen());

            // The network is off only for the info edit and is switched back on in finally, so
            // later steps are not left offline.
            Android.StandIn.Network.Connected = false;
            try
            {
                Phone.Tap("stdEditInfoBtn");
                See("Internet-Verbindungsstörung!");
                Phone.Tap("ok");
            }
            finally { Android.StandIn.Network.Connected = true; }

            // The original mobile number and e-mail remain on the server, in the local table and
            // on screen.
            Assert.Equal("0160 9876543", Paul["StudentMobile"]);
            Assert.Equal("paul.weber@mail.example", Paul["StudentEmail"]);
            Assert.Equal("paul.weber@mail.example", DbStudent.GetStudentById(11).StudentEmail);
            Assert.Equal("paul.weber@mail.example", Text("emailTvSdl"));
        }
    }
}
