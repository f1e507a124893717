using Android.StandIn;
using DraneLia.Fragments.TabFragments;
using Portable.ORM.Db;
using Tests.App;
using Xunit;

namespace Tests.CalendarTab
{
    /// <summary>The calendar tab: week/3-day/day view (J12), other calendars (J13), month view (J14).</summary>
    public class CalendarTests : AppTestBase
    {
        static readonly DateTime Tomorrow = DateTime.Today.AddDays(1);

        public CalendarTests()
        {
            // The calendar keeps who and what it shows in static fields; a fresh app process starts without them.
            WeekViewFragment._currenTeacher = null; WeekViewFragment._currenVehicle = null; WeekViewFragment.isVehicle = false;
            MCalendarFragment._currenTeacher = null; MCalendarFragment._currenVehicle = null; MCalendarFragment.isVehicle = false;
            MCalendarFragment._date = DateTime.Now;
        }

        /// <summary>Logged in, on the Kalender tab, once the week view has loaded.</summary>
        static void OpenCalendar()
        {
            StartLoggedIn();
            Phone.Menu("tab_calendar");
            See("weekView");
        }

        static string WeekView() => Phone.Ui.Run(() => Phone.Find("weekView")?.Describe() ?? "");

        /// <summary>Waits until the week view (top window, loaded) shows the text.</summary>
        static void SeeInWeekView(string text) =>
            Assert.True(Phone.WaitUntil(() => WeekView().Contains(text), 30000), "week view lacks: " + text + "\n" + Phone.Screen());

        /// <summary>Waits until the loaded week view no longer shows the text.</summary>
        static void NotInWeekView(string text) =>
            Assert.True(Phone.WaitUntil(() => WeekView() is var w && w != "" && !w.Contains(text), 30000), "week view still shows: " + text + "\n" + Phone.Screen());

        [Fact]
        public void J12_WeekViewShowsOwnAppointmentsChangesDaysAndOpensSheets()
        {
            OpenCalendar();
            SeeInWeekView("3 Tage");
            SeeInWeekView("08:00-09:30 \"Ü (B) Lena, Schmidt");
            SeeInWeekView("P: 180 min. G: 180 min.");

            Phone.Menu("action_week_view");
            SeeInWeekView("5 Tage");
            Phone.Menu("action_day_view");
            SeeInWeekView("1 Tag");
            Phone.Menu("action_today");
            Assert.Contains("[" + DateTime.Today.ToString("dd.MM.yyyy") + "]", WeekView());
            Phone.Menu("action_three_day_view");
            SeeInWeekView("3 Tage");

            Phone.Slot("weekView", new DateTime(2026, 12, 25), allDay: true);
            SeeInWeekView("Feiertag - 1. Weihnachtstag");

            Phone.Slot("weekView", Tomorrow.AddHours(8.5));
            See("tv_event_student");
            Assert.Equal("Lena, Schmidt", Phone.Ui.Run(() => ((Android.Widget.TextView)Phone.Find("tv_event_student")).Text));
            Phone.Back();

            // A recorded lesson (a log) and a booked theory lesson open their sheets too.
            Phone.Slot("weekView", DateTime.Today.AddDays(-2).AddHours(14.5));
            See("tv_event_student");
            Phone.Back();
            Phone.Slot("weekView", DateTime.Today.AddDays(-1).AddHours(18.5));
            See("Klasse (B)");
            Phone.Back();

            Phone.Slot("weekView", Tomorrow.AddHours(16).AddMinutes(40));
            See("txtFahrstunde");
            See(Tomorrow.ToString("dd.MM.yy") + "  16:30");
        }

        [Fact]
        public void J13_AnotherInstructorsAndAVehiclesCalendar()
        {
            OpenCalendar();
            Phone.Tap("toolbar_title");
            Phone.Tap("Jonas, Krämer");
            See("weekView");
            SeeInWeekView("Theoriestunde Grundstoff");
            Assert.DoesNotContain("Lena, Schmidt", WeekView());

            Phone.Tap("btnVehiclePick");
            See("weekView");
            See("VW Golf (F-SO 2026)");
            SeeInWeekView("Lena, Schmidt");

            Phone.Tap("toolbar_title");
            Phone.Tap("Yamaha MT-07 (F-SO 27)");
            See("weekView");
            NotInWeekView("Lena, Schmidt");

            Phone.Tap("btnUserPick");
            See("weekView");
            See("Jonas, Krämer");
        }

        [Fact]
        public void J14_MonthViewDotsDayListDetailAndBackToWeek()
        {
            OpenCalendar();
            Phone.Menu("action_weekviewtoweeview");
            See("compactcalendar_view");
            if (Tomorrow.Month == DateTime.Today.Month)
                Assert.True(Phone.WaitUntil(() => Phone.Find("compactcalendar_view").Describe().Contains(" " + Tomorrow.Day + "(2)")), Phone.Screen());

            Phone.Type("compactcalendar_view", Tomorrow.ToString("dd.MM.yyyy"));
            See("Paul, Weber");
            See("Praktisch: 180 min.");
            Phone.Pick("listViewCal", 1);
            See("tv_event_student");
            Assert.Equal("Paul, Weber", Phone.Ui.Run(() => ((Android.Widget.TextView)Phone.Find("tv_event_student")).Text));
            Phone.Back();

            Phone.Menu("menu_changeView");
            See("weekView");
            SeeInWeekView("Lena, Schmidt");
        }

        [Fact]
        public void AKeptCalendarIsShownOnlyWhileCanSeeAllowsIt()
        {
            StartLoggedIn();
            // Left over in this process from an earlier view: an instructor Anna may not see.
            WeekViewFragment._currenTeacher = new global::Portable.ORM.Model.Teacher { TeacherId = 99, TeacherName = "Fremd", TeacherSurname = "Lehrer" };
            Phone.Menu("tab_calendar");
            See("weekView");
            See("Anna, Berger");
            SeeInWeekView("Lena, Schmidt");

            // Jonas, whom Anna may see, stays shown when the tab is opened again.
            Phone.Tap("toolbar_title");
            Phone.Tap("Jonas, Krämer");
            See("weekView");
            Phone.Menu("tab_home");
            Phone.Menu("tab_calendar");
            See("weekView");
            See("Jonas, Krämer");
            SeeInWeekView("Theoriestunde Grundstoff");
        }

        [Fact]
        public void TappingGeneratedEntriesOpensNoSheetAndAVanishedAppointmentLeavesTheView()
        {
            OpenCalendar();
            // The daily minute total is a summary: a tap opens nothing.
            Phone.Slot("weekView", Tomorrow, allDay: true);
            Assert.IsNotType<Google.Android.Material.BottomSheet.BottomSheetDialog>(Phone.TopWindow);

            // A vehicle's service entry only tells its name.
            Phone.Tap("btnVehiclePick");
            See("weekView");
            Phone.Slot("weekView", DateTime.Today.AddDays(4).AddHours(8), allDay: true);
            Assert.Contains(Phone.Toasts, t => t.Contains("Inspektion"));
            Phone.Tap("btnUserPick");
            See("weekView");
            Phone.Menu("action_today");
            SeeInWeekView("Lena, Schmidt");

            // An appointment gone from the phone's data disappears from its day when tapped.
            Phone.Ui.Run(() => DbRepository.Delete(DbCalendar.GetById(700)));
            Phone.Slot("weekView", Tomorrow.AddHours(8.5));
            NotInWeekView("Lena, Schmidt");
            Assert.Contains("Paul, Weber", WeekView());
        }
    }
}
