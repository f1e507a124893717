/*
 * Checks the launcher shortcuts across log-in and log-out and that each one opens its own screen.
 * ShortcutIds keeps the order of Phone.Shortcuts, so the first assert also fixes the order
 * students, then calendar. After log-out, OpenShortcut must return false. After LogIn, it must
 * return true and the top activity is checked by type.
 */
using Android.StandIn;
using Google.Android.Material.BottomNavigation;
using Xunit;

namespace Tests.Sync
{
    /// <summary>J05 the launcher shortcuts: there while logged in, each opening its screen.</summary>
    public class ShortcutTests : SyncTestBase
    {
        static string[] ShortcutIds() => Phone.Shortcuts.Select(s => s.Id).ToArray();

        [Fact]
        public void ShortcutsComeWithLogInGoWithLogOutAndOpenTheirScreens()
        {
            StartLoggedIn();
            Assert.Equal(new[] { "students", "calendar" }, ShortcutIds());

            OpenMenu("LogoutBtn");
            Phone.Tap("Ja");
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.Activities.LoginActivity, 30000), Phone.Screen());
            Assert.Empty(ShortcutIds());
            Assert.False(Phone.OpenShortcut("students"));

            LogIn();
            Assert.True(Phone.OpenShortcut("students"));
            Assert.IsType<DraneLia.Activities.StudentActivity>(Phone.TopActivity);
            See("Lena, Schmidt");

            Assert.True(Phone.OpenShortcut("calendar"));
            var main = Assert.IsType<DraneLia.MainTabPage>(Phone.TopActivity);
            // The calendar shortcut opens the tab page, so the selected bottom-navigation item is
            // read on the UI thread and must be the calendar tab.
            Assert.Equal(DraneLia.Resource.Id.tab_calendar,
                Phone.Ui.Run(() => main.FindViewById<BottomNavigationView>(DraneLia.Resource.Id.tabbar).SelectedItemId));
            // An update prompt is declined only if it appears within ten seconds.
            if (Phone.WaitFor("Ein neues Update ist verfügbar!", 10000))
                Phone.Tap("Nein");
            See("weekView");
        }
    }
}
