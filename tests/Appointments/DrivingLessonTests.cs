/*
 * Runs the driving-lesson jobs end to end: planning, editing and copying lessons, booking them
 * with or without a signature, recording a lesson directly, and deleting lessons. Each test fills
 * the forms through Phone, uploads with Sync, then reads the service's JSON rows through
 * ServerTable and ServerRow, or checks the phone's upload queue and tables.
 * ContinueIfOutsideWorkingHours follows every save that can hit the working-hours question.
 * BookLenasLesson is shared by the booking and deletion tests. Times are matched as text through
 * Iso, so a row is found by its exact start, such as FreeDay plus 10 hours.
 */
using Android.StandIn;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Xunit;

namespace Tests.Appointments
{
    public class DrivingLessonTests : AppointmentTestBase
    {
        /// <summary>Answers the working-hours question with "Fortfahren" when the day asks it.</summary>
        static void ContinueIfOutsideWorkingHours()
        {
            // Looks once without waiting, so it answers only a question already on screen right
            // after the save; if none shows, it does nothing.
            if (Phone.Find("Sie möchten einen Termin außerhalb des Arbeitskorridors einfügen.") != null)
                Phone.Tap("Fortfahren");
        }

        /// <summary>Books the sample lesson of Lena (tomorrow 08:00) from its sheet, signed when asked.</summary>
        static void BookLenasLesson(bool sign)
        {
            Open("Lena, Schmidt");
            Phone.Tap("iv_event_booking");
            See("Fahrstunde Buchen");
            if (sign)
            {
                Phone.Tap("signButton");
                See("Hiermit bestätige ich, Lena, Schmidt");
                Phone.Type("signaturePad", "10,10 60,40 110,20;20,50 100,50");
                Phone.Back();
                // "Unterschrieben" on the sheet confirms the pad's strokes were kept after Back
                // closed it.
                See("Unterschrieben");
            }
            // This mileage reaches the service as VehicleKM 40500 (checked in J18).
            Phone.Type("fahrzeugKM", "40500");
            Phone.Tap("saveButton");
            ContinueIfOutsideWorkingHours();
            Assert.True(Phone.WaitUntil(() => Phone.Toasts.Contains("Gespeichert!")), Phone.Screen());
        }

        [Fact]
        public void J17_PlanEditAndCopyDrivingLessons()
        {
            StartLoggedIn();
            NewAppointment();
            Phone.Tap("FahrstundeRow");
            Phone.Tap("studentSelectButton");
            // Picking a second student after the first checks that the class and vehicle are
            // filled again for the new choice.
            Phone.Pick("studentListView1", 2);     // Paul first, then Lena: class and vehicle follow the student
            Phone.Tap("studentSelectButton");
            Phone.Pick("studentListView1", 0);
            Assert.Equal("Lena, Schmidt", Text("studentSelectButton"));
            PickDate("dateSelectButton", FreeDay);
            PickTime("timeButton", "10:00");
            // The second lesson type reaches the service as LogType "2" (checked at 489).
            Phone.Pick("lesontypeSpinner", 1);     // Überlandfahrt
            Phone.Type("notizInput", "Kreisverkehr");
            Phone.Tap("saveButton");
            // The form stays open for the next lesson, right after this one.
            Assert.Equal("11:30", Text("timeButton"));
            Phone.Tap("closeButton");

            // Edits sample calendar 701; its new note is checked at 491.
            Open("Paul, Weber");
            Phone.Tap("iv_event_edit");
            Phone.Type("notizInput", "Autobahn A5");
            Phone.Tap("saveButton");
            ContinueIfOutsideWorkingHours();

            // Copies sample 702, which must remain (495); the copy gets a new start at 12:00 and
            // the second teacher.
            Open("Mia, Fischer");
            Phone.Tap("iv_event_copy");
            PickDate("dateSelectButton", FreeDay);
            PickTime("timeButton", "12:00");
            Phone.Pick("fahrlehrerSpinner", 1);    // Jonas drives this one
            Phone.Tap("saveButton");
            Phone.Tap("closeButton");
            Sync();

            // Single fails if the lesson was uploaded twice or not at all.
            var planned = ServerTable("calendars").Single(c => (string)c["StartDateTime"] == Iso(FreeDay.AddHours(10)));
            // The student picked at index 0 is stored as "10"; the copy keeps the copied lesson's
            // student "12".
            Assert.Equal("10", (string)planned["StudentId"]);
            Assert.Equal("Kreisverkehr", (string)planned["CalendarDescript"]);
            Assert.Equal("2", (string)planned["LogType"]);
            Assert.Equal(1, (int)planned["VehicleId"]);     // the class's only vehicle is chosen
            Assert.Equal("Autobahn A5", (string)ServerRow("calendars", "CalendarId", 701)["CalendarDescript"]);
            var copy = ServerTable("calendars").Single(c => (string)c["StartDateTime"] == Iso(FreeDay.AddHours(12)));
            Assert.Equal("12", (string)copy["StudentId"]);
            Assert.Equal(2, (int)copy["TeacherId"]);
            Assert.NotNull(ServerRow("calendars", "CalendarId", 702));
        }

        [Fact]
        public void PlanningAClash_TheVehicleOnThePhone_TheInstructorAtTheService()
        {
            StartLoggedIn();
            NewAppointment();
            Phone.Tap("FahrstundeRow");
            Phone.Tap("studentSelectButton");
            Phone.Pick("studentListView1", 1);     // Mia
            // Tomorrow 08:30 the VW Golf drives Lena: refused on the phone.
            PickDate("dateSelectButton", DateTime.Today.AddDays(1));
            PickTime("timeButton", "08:30");
            Phone.Tap("saveButton");
            Dismiss("Das Fahrzeug ist nicht verfügbar");

            // Without a vehicle the phone lets it pass; the service refuses Anna's double booking.
            Phone.Pick("vehicleSpinner", 0);
            Phone.Tap("saveButton");
            ContinueIfOutsideWorkingHours();
            Phone.Tap("closeButton");
            See("tab_menu");
            Phone.Tap("tab_menu");
            Phone.Tap("SyncBtn");
            See("Der Fahrlehrer hat zu dieser Zeit bereits einen Termin.", 60000);
            // The refused upload stays in the phone's queue as the only error, with the service's
            // message.
            var failed = DbToUpload.GetAllErrors().Single();
            Assert.Equal("createevent", failed.Function);
            Assert.Contains("Der Fahrlehrer hat zu dieser Zeit bereits einen Termin.", failed.ErrorMessage);
            // No row exists for student "12" starting at 08:30 on any day, so nothing of the
            // refused lesson reached the service.
            Assert.DoesNotContain(ServerTable("calendars"), c => (string)c["StudentId"] == "12" && ((string)c["StartDateTime"]).EndsWith("T08:30:00"));
        }

        [Fact]
        public void J18_BookAPlannedLessonWithTheStudentsSignature()
        {
            StartLoggedIn();
            BookLenasLesson(sign: true);
            Sync();

            var cal = ServerRow("calendars", "CalendarId", 700);
            Assert.Equal(1, (int)cal["IsBooked"]);
            Assert.Equal(40500, (int)cal["VehicleKM"]);
            // Booking creates a log tied to calendar 700; its 90 minutes are the planned lesson's
            // length.
            var log = ServerTable("logs").Single(l => (int?)l["CalendarId"] == 700);
            Assert.Equal("90", (string)log["LogMin"]);
            var signature = ServerTable("signatures").Single(s => (int)s["LogId"] == (int)log["LogId"]);
            // The strokes drawn on the pad arrive as a PNG image.
            Assert.StartsWith("iVBORw0KGgo", (string)signature["Signature"]);
        }

        [Fact]
        public void J19_RecordALessonDirectly()
        {
            StartLoggedIn();
            Phone.Menu("action_leistungsdoku");
            Phone.Tap("FahrstundeRow");
            Phone.Tap("studentSelectButton");
            // With no class preselected, the second class is picked by hand; it reaches the
            // service as ClassId "1".
            Phone.Pick("studentListView1", 2);     // Paul: classes B and A, none preselected
            Phone.Pick("klasseSpinner", 1);
            var yesterday = DateTime.Today.AddDays(-1);
            PickDate("dateSelectButton", yesterday);
            PickTime("timeButton", "14:00");
            // An empty duration is refused before anything is saved.
            Phone.Type("durationText", "");
            Phone.Tap("saveButton");
            Dismiss("Bitte tragen Sie die Dauer der Leistung ein!");
            Phone.Type("durationText", "90");
            Phone.Tap("signButton");
            Phone.Type("signaturePad", "sign");
            Phone.Back();
            Phone.Tap("saveButton");
            ContinueIfOutsideWorkingHours();
            Assert.True(Phone.WaitUntil(() => Phone.Toasts.Contains("Gespeichert!")), Phone.Screen());
            Sync();

            var log = ServerTable("logs").Single(l => (string)l["DateTime"] == Iso(yesterday.AddHours(14)));
            Assert.Equal(11, (int)log["StudentId"]);
            Assert.Equal("1", (string)log["ClassId"]);
            // 90 / 45 = 2 units × 58 € = 116.00.
            Assert.Equal("116.00", (string)log["LogCost"]);     // 90 minutes at 58 € per 45
            Assert.Contains(ServerTable("signatures"), s => (int)s["LogId"] == (int)log["LogId"]);
            // The class's minutes went from 540 to 630 locally, and the sync did not reset them.
            Assert.Equal(540 + 90, DbStudentClass.GetStudentClassById(101).MinBase);  // still counted after the sync
        }

        [Fact]
        public void RecordingALesson_StudentAndInstructorClashesAndTheDailyLimitAreRefused()
        {
            StartLoggedIn();
            Phone.Menu("action_leistungsdoku");
            Phone.Tap("FahrstundeRow");
            Phone.Tap("studentSelectButton");
            Phone.Pick("studentListView1", 0);     // Lena drove with Anna two days ago, 14:00 - 14:45
            PickDate("dateSelectButton", DateTime.Today.AddDays(-2));
            // 14:15 lies inside the first student's 14:00 - 14:45 lesson two days ago.
            PickTime("timeButton", "14:15");
            Phone.Tap("saveButton");
            Dismiss("Der Kunden hat bereits ein Termin in dieser Zeitspanne!");
            Phone.Tap("studentSelectButton");
            // Same date and time with another student: now only the teacher's clash remains.
            Phone.Pick("studentListView1", 1);     // Mia, but Anna was busy
            Phone.Tap("saveButton");
            Dismiss("Der Fahrlehrer hat bereits ein Termin in dieser Zeitspanne!");

            // 500 minutes on a free day go over Anna's 495: she declines to go on.
            PickDate("dateSelectButton", FreeDay);
            Phone.Type("durationText", "500");
            Phone.Tap("saveButton");
            See("mehr als 495 Minuten");
            Phone.Tap("Abbrechen");
            Dismiss("Ihr tägliches Minutenlimit ist erreicht.");
            // Declining left no log on that day and nothing queued for upload.
            Assert.DoesNotContain(DbRepository.GetInstance().Table<Log>().ToList(), l => l.DateTime?.Date == FreeDay);
            Assert.Empty(DbToUpload.GetAllUploads());
        }

        [Fact]
        public void J20_DeleteAPlannedLesson()
        {
            StartLoggedIn();
            Open("Mia, Fischer");
            Phone.Tap("iv_event_delete");
            Dismiss("Möchten Sie den Datensatz löschen?", "Ja");
            // The row leaves the Home list at once, before any sync.
            Assert.True(Phone.WaitUntil(() => Phone.Find("Mia, Fischer") == null), Phone.Screen());
            Sync();

            Assert.Null(ServerRow("calendars", "CalendarId", 702));
            Assert.Null(Phone.Find("Mia, Fischer"));
        }

        [Fact]
        public void DeletingABookedLesson_ABilledLogIsRefused()
        {
            StartLoggedIn();
            BookLenasLesson(sign: false);
            Sync();
            // The office bills the lesson.
            EditServer(d => d["tables"]["logs"].First(l => (int?)l["CalendarId"] == 700)["LogBill"] = "1");
            Sync();

            Open("Lena, Schmidt");
            Phone.Tap("iv_event_delete");
            Dismiss("wird es automatisch auch in Leistungen gelöscht", "Ja");
            Dismiss("Diese Leistung ist bereits abgerechnet und kann nicht gelöscht oder geändert werden. Bitte löschen/ändern Sie am PC!");
            Sync();
            // The log is still on the service after another sync, so the refused delete was never
            // uploaded.
            Assert.Contains(ServerTable("logs"), l => (int?)l["CalendarId"] == 700);
        }

        [Fact]
        public void DeletingABookedLesson_WithoutTheRightToDeleteRecords_KeepsItsLog()
        {
            // Set before login, so the teacher record the phone downloads already lacks the right
            // to delete records.
            EditServer(d => d["tables"]["teachers"].First(t => (int)t["teacher_id"] == 1)["teacher_can_delete_records"] = 0);
            StartLoggedIn();
            BookLenasLesson(sign: false);
            Sync();

            Open("Lena, Schmidt");
            Phone.Tap("iv_event_delete");
            Dismiss("wird es automatisch auch in Leistungen gelöscht", "Ja");
            Sync();
            // The calendar entry is deleted on the service while its log stays.
            Assert.Null(ServerRow("calendars", "CalendarId", 700));
            Assert.Contains(ServerTable("logs"), l => (int?)l["CalendarId"] == 700);
        }
    }
}
