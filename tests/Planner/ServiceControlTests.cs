using Android.StandIn;
using Portable.ORM.Db;
using Xunit;

namespace Tests.Planner
{
    /// <summary>J40 service control: an instructor's services of a day.</summary>
    public class ServiceControlTests : PlannerTestBase
    {
        /// <summary>
        /// Logs in, opens the screen from the tab menu and waits for the spinner, so callers start
        /// on today's list.
        /// </summary>
        static void OpenService()
        {
            StartLoggedIn();
            Phone.Menu("tab_menu");
            Phone.Tap("ServiceBtn");
            See("controlSpinner");
        }

        /// <summary>
        /// Sets the day through the date dialog, turning the offset into a dd.MM.yyyy string
        /// relative to today; for example, -3 means three days back.
        /// </summary>
        static void PickDay(int daysFromToday)
        {
            Phone.Tap("selectDateButton");
            Phone.Type("datePicker", DateTime.Today.AddDays(daysFromToday).ToString("dd.MM.yyyy"));
            Phone.Tap("OK");
        }

        /// <summary>
        /// Counts the list rows. It gives 0 when the list is missing, not visible or has no
        /// adapter, so a hidden list reads as empty.
        /// </summary>
        static int Rows() => Phone.Find("control_listview") is Android.Widget.ListView l && l.Visibility == Android.Views.ViewStates.Visible ? l.Adapter?.Count ?? 0 : 0;

        /// <summary>
        /// Selects a row and taps Löschen only; any question or message that follows is left to the
        /// caller.
        /// </summary>
        static void Delete(int row)
        {
            Phone.Pick("control_listview", row);
            Phone.Tap("Löschen");
        }

        [Fact]
        public void DayListWithTotalsFollowsDayInstructorAndTypeAndDeletesAService()
        {
            OpenService();
            Assert.Equal("Gesamt: 0 min.", Text("minall_textview"));

            // Yesterday: a theory lesson counts in the whole total only.
            Phone.Tap("prevDateButton");
            // The day before holds only a theory lesson, so the practical sum stays 0 while the
            // whole total shows its 90 minutes.
            Assert.Equal("Praktisch: 0 min.", Text("minpra_textview"));
            Assert.Equal("Gesamt: 90 min.", Text("minall_textview"));
            Phone.Pick("controlSpinner", 2); // Theoriestunden: yesterday's lesson
            Assert.Equal(1, Rows());
            Phone.Pick("controlSpinner", 0);

            PickDay(-3);
            Assert.Equal("216 €", Text("announceCost"));
            Phone.Tap("nextDateButton");
            // The test first steps back three days and then one day forward, so the second word of
            // the date button must read two days ago in dd.MM.yy.
            Assert.Equal(DateTime.Today.AddDays(-2).ToString("dd.MM.yy"), Text("selectDateButton").Split(' ')[1]);
            Assert.Equal("Lena, Schmidt", Text("announceStudent"));
            Assert.Equal("Praktisch: 45 min.", Text("minpra_textview"));

            Phone.Pick("controlSpinner", 2); // Theoriestunden
            Assert.Equal(0, Rows());
            Phone.Pick("controlSpinner", 1); // Fahrstunden
            Assert.Equal("45", Text("announceStd"));

            Phone.Tap("selectTeacherButton");
            Phone.Tap("Jonas, Krämer");
            Assert.Equal(0, Rows());
            Phone.Tap("selectTeacherButton");
            Phone.Tap("Alle");
            // With every instructor chosen, the totals view is absent altogether, so Find returns
            // null rather than a zero text.
            Assert.Null(Phone.Find("minall_textview")); // no totals for all instructors
            Phone.Tap("selectTeacherButton");
            Phone.Tap("Anna, Berger");
            Assert.Equal(1, Rows());

            Delete(0);
            Phone.Tap("Ja");
            // Phone.Screen() is the failure message, so a timeout shows what the phone displayed.
            Assert.True(Phone.WaitUntil(() => Rows() == 0), Phone.Screen());
            Assert.Null(DbLog.GetLogById(501));

            Phone.Menu("action_new_lession");
            See("FahrstundeRow");
            Phone.Tap("icClose");

            SyncFromMenu();
            Assert.Null(ServerRow("logs", 501));
            Assert.Equal(0, DbStudentClass.GetStudentClassById(100).MinNight); // the night drive's 45 minutes are taken back
        }

        [Fact]
        public void DeletingABookedServiceUnbooksOrDeletesItsAppointment()
        {
            // Links logs 501 and 502 to booked calendar rows 700 and 701 on the server, so
            // deleting either log asks about its appointment.
            EditSchool("logs", 501, l => l["CalendarId"] = 700);
            EditSchool("calendars", 700, c => c["IsBooked"] = 1);
            EditSchool("logs", 502, l => l["CalendarId"] = 701);
            EditSchool("calendars", 701, c => c["IsBooked"] = 1);
            OpenService();

            PickDay(-2);
            Delete(0);
            Phone.Tap("Ja");
            See("Möchten Sie auch den geplanten Termin löschen?");
            // Answering Nein keeps appointment 700 but clears its booked flag; the later Ja
            // removes 701 outright.
            Phone.Tap("Nein");
            Assert.True(Phone.WaitUntil(() => DbCalendar.GetById(700)?.IsBooked == 0), Phone.Screen());

            PickDay(-3);
            Delete(0);
            Phone.Tap("Ja");
            See("Möchten Sie auch den geplanten Termin löschen?");
            Phone.Tap("Ja");
            Assert.True(Phone.WaitUntil(() => DbCalendar.GetById(701) == null), Phone.Screen());

            SyncFromMenu();
            Assert.Null(ServerRow("logs", 501));
            Assert.Null(ServerRow("logs", 502));
            Assert.Equal(0, (int)ServerRow("calendars", 700)["IsBooked"]);
            Assert.Null(ServerRow("calendars", 701));
        }

        [Fact]
        public void BilledServiceStays()
        {
            OpenService();
            PickDay(-6);
            Delete(0);
            Phone.Tap("Ja");
            See("Diese Leistung ist bereits abgerechnet und kann nicht gelöscht oder geändert werden. Bitte löschen/ändern Sie am PC!");
            Assert.NotNull(DbLog.GetLogById(500));
        }

        [Fact]
        public void WithoutDeleteRightsASyncedServiceStays()
        {
            // With the teacher's delete right set to 0, the refusal appears straight after Löschen
            // with no confirmation, and log 501 stays.
            EditSchool("teachers", 1, t => t["teacher_can_delete_records"] = 0);
            OpenService();
            PickDay(-2);
            Delete(0);
            See("Sie haben keine Rechte diese Leistung zu löschen!");
            Assert.NotNull(DbLog.GetLogById(501));
        }
    }
}
