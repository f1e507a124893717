/*
 * Checks, through the simulated phone, that each kind of calendar entry opens its own detail sheet
 * with the stored values. It also checks that the new-appointment chooser passes its date, time
 * and duration on to the private appointment form. Extra server rows are added before
 * StartLoggedIn, so they arrive with the login data. Results are read from the screen and, after
 * Sync, from the server's calendars table.
 */
using Android.StandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Appointments
{
    public class OpenAndNewTests : AppointmentTestBase
    {
        [Fact]
        public void J15_EachEventTypeOpensItsSheetWithItsData()
        {
            // The office planned a theory lesson for Anna and a request to the students.
            EditServer(d => ((JArray)d["tables"]["lessons"]).Add(new JObject
            {
                ["LessonId"] = 302, ["LessonFilialeId"] = 1, ["LessonFilialeIni"] = "FFM", ["Synced"] = true, ["LessonTeacherId"] = 1,
                ["LessonTeacherIni"] = "AB", ["LessonDateTime"] = "@+2 15:00", ["LessonMin"] = "90", ["LessonChapter"] = "7",
                ["LessonNote"] = "", ["ClassGroup"] = "Grundstoff", ["LessonFWModule"] = 1, ["LessonModule"] = "main-module",
                ["LessonIsBooked"] = 1, ["LessonKnowledgeAreas"] = ""
            }));
            AddRequestOnServer();
            StartLoggedIn();

            Open("Lena, Schmidt");
            Assert.Equal("Lena, Schmidt", Text("tv_event_student"));
            Assert.Equal("Übungsfahrt", Text("tv_event_logtype"));
            Assert.Equal("VW Golf (F-SO 2026)", Text("tv_event_vehicle1"));
            Assert.Equal("Stadtfahrt", Text("tv_event_des"));
            // Each kind of sheet is closed with its own control id before the next entry is
            // opened.
            Phone.Tap("iv_event_close");

            Open("Zahnarzt");
            Assert.Equal("Zahnarzt", Text("CalendarDescript"));
            Assert.Null(Phone.Find("BookBtn"));        // a private appointment is not booked
            Phone.Tap("closeBtn");

            Open("Teambesprechung");
            Assert.Equal("Büro", Text("CalendarDescript"));
            Assert.NotNull(Phone.Find("BookBtn"));     // an other appointment can be booked
            Phone.Tap("closeBtn");

            Open("15:00 - 16:30");
            Assert.Equal("Klasse (Grundstoff)", Text("imgKlasse"));
            Assert.Equal("7", Text("lessonTitle"));
            Phone.Tap("imgClose");

            Open("Wer kann?");
            Assert.Equal("Klasse (B)", Text("Classes"));
            Assert.NotNull(Phone.Find("studentsBtn"));
            Assert.Null(Phone.Find("editBtn"));        // a request already sent is not edited
            Phone.Tap("closeBtn");
            // Every sheet above opened and closed without the app recording a crash.
            Assert.Empty(Phone.Crashes);
        }

        [Fact]
        public void J16_TheChooserHandsTypeDateAndDurationToTheForm()
        {
            StartLoggedIn();
            NewAppointment();
            Assert.Equal("90", Text("selectedDurationTxt"));   // Anna's default minutes
            Assert.Null(Phone.Find("txtTerminanfrage"));        // requests are not offered here

            Phone.Tap("selectDateTimeText");
            // The picker takes the date as dd.MM.yyyy, while the private form later shows it as
            // dd.MM.yy, so two formats of FreeDay are compared.
            Phone.Type("datePicker", FreeDay.ToString("dd.MM.yyyy"));
            Phone.Tap("OK");
            Phone.Type("timePicker", "10:00");
            Phone.Tap("OK");
            Phone.Tap("selectedDurationTxt");
            // Choosing 45 replaces the default of 90 minutes, so the saved end is 10:45.
            Phone.Tap("45");
            Assert.EndsWith("10:00", Text("selectDateTimeText"));

            Phone.Tap("PrivatRow");
            Assert.Equal(FreeDay.ToString("dd.MM.yy"), Text("btnSelectDate"));
            Assert.Equal("10:00", Text("btnSelectTime"));
            Assert.Equal("45", Text("DurationEditText"));
            Phone.Type("anmerkungen", "Elternabend");
            Phone.Tap("btnSave");
            // Sync uploads the new appointment before the server table is read.
            Sync();

            var row = ServerTable("calendars").Single(c => (string)c["CalendarDescript"] == "Elternabend");
            // The chooser's private row is saved as EventType 1. Its start of 10:00 plus 45
            // minutes gives the 10:45 end checked below.
            Assert.Equal(1, (int)row["EventType"]);
            Assert.Equal(Iso(FreeDay.AddHours(10)), (string)row["StartDateTime"]);
            Assert.Equal(Iso(FreeDay.AddHours(10).AddMinutes(45)), (string)row["EndDateTime"]);
        }
    }
}
