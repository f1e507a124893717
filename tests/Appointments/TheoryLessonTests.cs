/*
 * Tests theory lessons: creating them from the chooser with class group, branch and chapters, then
 * editing, copying and deleting them. It also covers the checks against instructor clashes and
 * days outside working hours, and recording attendance with signatures. NewTheoryLesson fills the
 * shared form fields, TheoryListRows counts the entries of the theory list, and Lesson finds a
 * server lesson row by its start time. Changes are checked on the server after Sync, or in the
 * phone's database where nothing should have been saved.
 */
using Android.StandIn;
using Newtonsoft.Json.Linq;
using Portable.ORM.Db;
using Xunit;

namespace Tests.Appointments
{
    public class TheoryLessonTests : AppointmentTestBase
    {
        /// <summary>Chooser → Theoriestunde on the free day at the time, class group by position.</summary>
        static void NewTheoryLesson(string time, int classGroup = 0)
        {
            NewAppointment();
            Phone.Tap("TheoriestundeRow");
            // The spinner is set by position, not by name. Position 0 gives the class group
            // Grundstoff in J21, and position 1 gives group B in J22.
            Phone.Pick("ClasseSpinner", classGroup);
            PickDate("DateEditText", FreeDay);
            PickTime("TimeEditText", time);
        }

        /// <summary>The rows of Menü → Theorie (its default range), back on Home after.</summary>
        static int TheoryListRows()
        {
            Phone.Menu("tab_menu");
            Phone.Tap("TheroyBtn");
            See("erfassungListView");
            // The adapter is read on the UI thread; a list without an adapter counts as zero rows.
            var rows = Phone.Ui.Run(() => ((Android.Widget.ListView)Phone.Find("erfassungListView")).Adapter?.Count ?? 0);
            Phone.Menu("tab_home");
            return rows;
        }

        /// <summary>
        /// SingleOrDefault returns null when no lesson starts at that time, which the delete check
        /// relies on. It throws if two lessons share the start.
        /// </summary>
        static JObject Lesson(JArray lessons, DateTime start) => lessons.OfType<JObject>().SingleOrDefault(l => (string)l["LessonDateTime"] == Iso(start));

        [Fact]
        public void J21_CreateEditCopyAndDeleteATheoryLessonWithChapters()
        {
            StartLoggedIn();
            NewTheoryLesson("11:00");
            // Branch position 1 is stored on the server as LessonFilialeId 2.
            Phone.Pick("FilialeSpinner", 1);
            Phone.Tap("KapitelButton");
            Phone.Tap("Lektion 3");
            Phone.Tap("Lektion 5");
            Phone.Tap("SaveBtn");
            // Chapters 3 and 5 are joined with a plus sign, both on the button and in
            // LessonChapter.
            Assert.Equal("3+5", Text("KapitelButton"));
            Phone.Type("NotetEditText", "Vorfahrt");
            Phone.Tap("SaveButton");
            // The sample school's two lessons and the new one.
            Assert.Equal(3, TheoryListRows());
            Sync();
            var created = Lesson(ServerTable("lessons"), FreeDay.AddHours(11));
            Assert.Equal("3+5", (string)created["LessonChapter"]);
            Assert.Equal("Grundstoff", (string)created["ClassGroup"]);
            Assert.Equal(2, (int)created["LessonFilialeId"]);
            Assert.Equal("Vorfahrt", (string)created["LessonNote"]);

            // A theory lesson lasts 90 minutes here, so the 11:00 lesson is shown as 11:00 -
            // 12:30.
            Open("11:00 - 12:30");
            Assert.Equal("Klasse (Grundstoff)", Text("imgKlasse"));
            Phone.Tap("imgEdit");
            Phone.Tap("KapitelButton");
            Phone.Tap("Lektion 5");            // chapter 5 is dropped
            Phone.Tap("SaveBtn");
            Phone.Tap("SaveButton");
            // Editing changes the lesson in place, so the list still has three rows.
            Assert.Equal(3, TheoryListRows());

            Open("11:00 - 12:30");
            Phone.Tap("imgCopy");
            // The copy is made after the edit, so it carries only chapter 3 together with the
            // note, as checked at the end.
            PickTime("TimeEditText", "12:30");
            Phone.Tap("SaveButton");

            Open("11:00 - 12:30");
            Phone.Tap("imgDelete");
            // Only the original at 11:00 is deleted; the copy at 12:30 stays.
            Dismiss("Möchten Sie den Datensatz löschen?", "Ja");
            Sync();

            var lessons = ServerTable("lessons");
            Assert.Null(Lesson(lessons, FreeDay.AddHours(11)));
            var copy = Lesson(lessons, FreeDay.AddHours(12).AddMinutes(30));
            Assert.Equal("3", (string)copy["LessonChapter"]);
            Assert.Equal("Vorfahrt", (string)copy["LessonNote"]);
        }

        [Fact]
        public void TheoryLesson_InstructorClashIsRefused_OutsideWorkingHoursIsAsked()
        {
            StartLoggedIn();
            NewTheoryLesson("11:00");
            // Yesterday 18:00 - 19:30 Anna taught theory.
            PickDate("DateEditText", DateTime.Today.AddDays(-1));
            // 18:30 falls inside the instructor's 18:00 - 19:30 lesson, so saving is refused.
            PickTime("TimeEditText", "18:30");
            Phone.Tap("SaveButton");
            Dismiss("Der Fahrlehrer hat bereits ein Termin in dieser Zeitspanne!");

            // Sunday is no working day: asked, and declined.
            var sunday = FreeDay.AddDays(7 - (int)FreeDay.DayOfWeek);
            PickDate("DateEditText", sunday);
            Phone.Tap("SaveButton");
            Dismiss("Sie möchten einen Termin außerhalb des Arbeitskorridors einfügen.", "Abbrechen");
            // Declining leaves neither a queued upload nor a local lesson on that Sunday.
            Assert.Empty(DbToUpload.GetAllUploads());
            Assert.Empty(DbLesson.GetAllLessonsFromTo(sunday, sunday.AddDays(1)));
        }

        [Fact]
        public void J22_TheoryAttendance_AddSignAndRemoveParticipants()
        {
            StartLoggedIn();
            NewTheoryLesson("11:00", classGroup: 1);     // class group B
            Phone.Tap("SaveButton");
            Open("11:00 - 12:30");
            Phone.Tap("imgStudents");
            See("Keine Teilnehmer");
            Phone.Tap("addStudentButton");
            Phone.Pick("studentListView1", 0);     // Lena
            Phone.Tap("addStudentButton");
            Phone.Pick("studentListView1", 2);     // Paul
            Phone.Pick("erfassungen_detail_list", 0);
            See("Ich bestätige die Teilnahme am Theorie-Unterricht");
            Phone.Type("signaturePad", "sign");
            Phone.Back();
            // A long tap on the second participant offers the delete, and a toast confirms it.
            Phone.LongTap("Paul Weber");
            Phone.Tap("Löschen");
            Assert.True(Phone.WaitUntil(() => Phone.Toasts.Contains("Der Datensatz wurde erfolgreich gelöscht!")), Phone.Screen());
            Assert.Null(Phone.Find("Paul Weber"));
            Phone.Back();
            Sync();

            var lesson = Lesson(ServerTable("lessons"), FreeDay.AddHours(11));
            var details = ServerTable("lessondetails").Where(d => (int)d["LessonId"] == (int)lesson["LessonId"]).ToList();
            // Only the first participant reaches the server, with its class id and a signature
            // image string taken from the pad.
            var lena = Assert.Single(details);
            Assert.Equal(100, (int)lena["StudentClassId"]);
            Assert.StartsWith("iVBORw0KGgo", (string)lena["SignatureImage"]);
        }

        [Fact]
        public void TheoryAttendance_OnASyncedLesson_OnlyStudentsOfItsClassGroupJoinAndOnlyOnce()
        {
            // The synced lesson for class group A comes with the server data before login and is
            // later opened as 15:00 - 16:30.
            EditServer(d => ((JArray)d["tables"]["lessons"]).Add(new JObject
            {
                ["LessonId"] = 302, ["LessonFilialeId"] = 1, ["LessonFilialeIni"] = "FFM", ["Synced"] = true, ["LessonTeacherId"] = 1,
                ["LessonTeacherIni"] = "AB", ["LessonDateTime"] = "@+2 15:00", ["LessonMin"] = "90", ["LessonChapter"] = "1",
                ["LessonNote"] = "", ["ClassGroup"] = "A", ["LessonFWModule"] = 1, ["LessonModule"] = "main-module",
                ["LessonIsBooked"] = 1, ["LessonKnowledgeAreas"] = ""
            }));
            StartLoggedIn();
            Open("15:00 - 16:30");
            Phone.Tap("imgStudents");
            Phone.Tap("addStudentButton");
            Phone.Pick("studentListView1", 0);     // Lena learns for class B only
            // The first student has no class in group A and is refused.
            Dismiss("Klasse nicht verfügbar!");
            Phone.Tap("addStudentButton");
            Phone.Pick("studentListView1", 2);     // Paul learns for A
            Phone.Tap("addStudentButton");
            Phone.Pick("studentListView1", 2);
            // Adding the same student twice is refused, so only one detail row reaches the server.
            Dismiss("Kunden bereits in der Liste vorhanden!");
            Phone.Back();
            Sync();

            var detail = Assert.Single(ServerTable("lessondetails"), d => (int)d["LessonId"] == 302);
            Assert.Equal(102, (int)detail["StudentClassId"]);
        }
    }
}
