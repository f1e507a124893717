/*
 * Covers other and private appointments, which are changed on the phone and reach the server at
 * Sync. It also covers appointment requests, which the app sends to the service at once and
 * refuses while offline. Each test starts from the server's sample data, adds a request with
 * AddRequestOnServer where needed, and logs in. It then drives the sheets and checks the server's
 * calendars table.
 */
using Android.StandIn;
using Xunit;

namespace Tests.Appointments
{
    public class PrivateAndRequestTests : AppointmentTestBase
    {
        [Fact]
        public void J23_OtherAndPrivateAppointments_CreateBookCopyEditDelete()
        {
            StartLoggedIn();
            NewAppointment();
            // SonstigesRow picks the other type. With 60 minutes from 10:00 the entry runs until
            // 11:00, as checked at the end.
            Phone.Tap("SonstigesRow");
            PickDate("btnSelectDate", FreeDay);
            PickTime("btnSelectTime", "10:00");
            Phone.Type("ziel", "Fahrzeugpflege");
            Phone.Type("DurationEditText", "60");
            Phone.Tap("btnSave");
            Sync();

            Open("Fahrzeugpflege");
            // Booking is saved from the sheet; reopening shows the booked state, with neither a
            // book nor an edit button.
            Phone.Tap("BookBtn");
            Phone.Tap("btnSave");
            Open("Fahrzeugpflege");
            Assert.Null(Phone.Find("BookBtn"));     // booked: neither booked again nor edited
            Assert.Null(Phone.Find("editBtn"));
            // The copy keeps the 60 minutes, so moving it to 13:00 makes it 13:00 - 14:00, the
            // text it is opened by later.
            Phone.Tap("copyBtn");
            PickTime("btnSelectTime", "13:00");
            Phone.Tap("btnSave");

            // The private appointment edited here is server row 703, whose description is checked
            // at the end.
            Open("Zahnarzt");
            Phone.Tap("editBtn");
            Phone.Type("anmerkungen", "Kieferorthopäde");
            Phone.Tap("btnSave");
            Sync();
            Assert.Contains(ServerTable("calendars"), c => (string)c["StartDateTime"] == Iso(FreeDay.AddHours(13)));

            Open("13:00 - 14:00");
            Phone.Tap("deleteBtn");
            // After the confirmation the copy leaves the server only with the next Sync.
            Dismiss("Möchten Sie den Datensatz löschen?", "Ja");
            Sync();

            Assert.DoesNotContain(ServerTable("calendars"), c => (string)c["StartDateTime"] == Iso(FreeDay.AddHours(13)));
            var booked = ServerTable("calendars").Single(c => (string)c["StartDateTime"] == Iso(FreeDay.AddHours(10)));
            Assert.Equal("Fahrzeugpflege", (string)booked["CalendarTitle"]);
            // The booked original keeps type 4, the other type chosen above, and has IsBooked set
            // to 1.
            Assert.Equal(4, (int)booked["EventType"]);
            Assert.Equal(1, (int)booked["IsBooked"]);
            Assert.Equal(Iso(FreeDay.AddHours(11)), (string)booked["EndDateTime"]);
            Assert.Equal("Kieferorthopäde", (string)ServerRow("calendars", "CalendarId", 703)["CalendarDescript"]);
        }

        [Fact]
        public void J24_ARequestIsCopiedAndDeletedAtOnce()
        {
            AddRequestOnServer();
            StartLoggedIn();
            Open("Wer kann?");
            Assert.Equal("Terminanfrage B • Wer kann?", Text("eventTitle"));
            Phone.Tap("copyBtn");
            See("Terminanfrage Kopieren");
            PickDate("frame_calendar_data_fromeDateBtn", FreeDay);
            PickTime("frame_calendar_data_fromeTimeBtn", "10:00");
            Phone.Type("frame_calendar_data_notiz", "Noch ein Termin frei");
            Phone.Tap("frame_calendar_data_check");
            // Sent at once: the service holds it without a sync.
            Assert.True(Phone.WaitUntil(() => ServerTable("calendars").Any(c => (string)c["CalendarDescript"] == "Noch ein Termin frei")), Phone.Screen());
            var copy = ServerTable("calendars").Single(c => (string)c["CalendarDescript"] == "Noch ein Termin frei");
            Assert.Equal(6, (int)copy["EventType"]);
            Assert.Equal(Iso(FreeDay.AddHours(10)), (string)copy["StartDateTime"]);
            // From 10:00 to 11:30 is 90 minutes, so the copy carries a length that was not entered
            // on the form. EventType 6 marks it as a request, and ClassTypes stays 2.
            Assert.Equal(Iso(FreeDay.AddHours(11).AddMinutes(30)), (string)copy["EndDateTime"]);
            Assert.Equal("2", (string)copy["ClassTypes"]);
            Open("Noch ein Termin frei");          // the copy is on the list with the service's record

            Phone.Tap("closeBtn");
            Open("Wer kann?");
            Phone.Tap("deleteBtn");
            Dismiss("Möchten Sie den Datensatz löschen?", "Ja");
            // The delete also goes straight to the service: row 710, the request added on the
            // server, disappears without a Sync, and the entry then leaves the phone's list.
            Assert.True(Phone.WaitUntil(() => ServerRow("calendars", "CalendarId", 710) == null), Phone.Screen());
            Assert.True(Phone.WaitUntil(() => Phone.Find("Wer kann?") == null), Phone.Screen());
        }

        [Fact]
        public void ARequest_Offline_IsNeitherCopiedNorDeleted()
        {
            AddRequestOnServer();
            StartLoggedIn();
            // The connection state is shared by the whole process. The finally block turns it back
            // on even when a step fails, so later tests stay online.
            Network.Connected = false;
            try
            {
                Open("Wer kann?");
                Phone.Tap("copyBtn");
                // Sending the copy offline shows the connection message instead of storing
                // anything.
                Phone.Tap("frame_calendar_data_check");
                Dismiss("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.");
                Phone.Tap("frame_calendar_data_clode");

                Open("Wer kann?");
                Phone.Tap("deleteBtn");
                Dismiss("Möchten Sie den Datensatz löschen?", "Ja");
                Dismiss("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.");
            }
            finally
            {
                Network.Connected = true;
            }
            // The server still holds exactly one request and the phone still lists it, so neither
            // the copy nor the delete took effect.
            Assert.Single(ServerTable("calendars"), c => (int)c["EventType"] == 6);
            Assert.NotNull(Phone.Find("Wer kann?"));
        }

        [Fact]
        public void J25_TheStudentsAnswersToARequest()
        {
            AddRequestOnServer();
            StartLoggedIn();
            Open("Wer kann?");
            Phone.Tap("studentsBtn");
            Assert.Equal("Terminanfrage (B)", Text("titleOfBar"));
            // The answers are fetched on opening; this app build never downloads them, so the list stays empty.
            Assert.True(Phone.WaitUntil(() => Phone.Toasts.Contains("Die liste wird aktualisiert")), Phone.Screen());
            Assert.NotNull(Phone.Find("emptyView"));
            // With no student selected, saving shows a toast and the screen stays open.
            Phone.Tap("SaveBtn");
            Assert.True(Phone.WaitUntil(() => Phone.Toasts.Contains("Es wurde kein Kunden ausgewählt!")), Phone.Screen());
            Assert.NotNull(Phone.Find("titleOfBar"));
        }
    }
}
