/*
 * Delivers push messages to the running app on the UI thread, then checks the bell list under the
 * Menu tab and the settings switch that turns pushes off. Push returns whether a delivery was
 * accepted, and the switch test relies on that to show pushes are refused while they are off. The
 * read, unread and dismissed states are checked in the local bell-notification table and in the
 * two badge views.
 */
using Android.StandIn;
using Portable.Helpers;
using Portable.ORM.Db;
using Xunit;

namespace Tests.Sync
{
    /// <summary>J41 pushes into the bell list and the push switch, J42 the list: read, open, dismiss, badges.</summary>
    public class NotificationTests : SyncTestBase
    {
        /// <summary>A push arriving on the phone (the device's `push` command).</summary>
        static bool Push(string title, string message, string url = null) =>
            Phone.Ui.Run(() => Com.OneSignal.OneSignal.Deliver(title, message, url));

        [Fact]
        public void PushesLandInTheBellListToReadOpenAndDismiss()
        {
            StartLoggedIn();
            Assert.True(Push("Neue Regeln", "Bitte lesen", "https://fahrschule-sonnenschein.example/regeln"));
            Assert.True(Push("Hinweis", "Morgen kein Unterricht"));

            Phone.Menu("tab_menu");
            // Both unread pushes are counted in the tab's badge and in the button's badge.
            Assert.Equal("2", TextOf("notification_badge"));
            Assert.Equal("2", TextOf("notificationBadgeTv"));
            Phone.Tap("NotificationBtn");
            See("Morgen kein Unterricht");

            // A link opens in the browser; a plain one shows its text. Both are read then.
            Phone.Tap("Bitte lesen");
            Assert.Contains(Phone.OutgoingIntents, i => i.Data?.ToString() == "https://fahrschule-sonnenschein.example/regeln");
            Phone.Tap("Morgen kein Unterricht");
            See("OK");
            Phone.Tap("OK");
            // Opening either kind of notification marks it as read.
            Assert.All(DbBellNotifications.GetAllNotifications(), n => Assert.True(n.IsRead));

            // Taps the first view with the close id, on the UI thread; WaitIdle then lets the
            // removal finish before the table is counted.
            Phone.Ui.Run(() => Phone.AllViews().First(v => v.IdName == "notification_close").Tap());
            Phone.WaitIdle();
            Assert.Single(DbBellNotifications.GetAllNotifications());

            Phone.Back();
            Phone.Menu("tab_home");
            Phone.Menu("tab_menu");
            // Leaving the Menu tab and coming back rebuilds it, and with nothing unread the badge
            // view is gone.
            Assert.Null(Phone.Find("notification_badge"));
            Assert.Equal(0, DbBellNotifications.GetUnReadedNotificationsCount());
        }

        [Fact]
        public void PushSwitchUnsubscribesAndSubscribesAgain()
        {
            StartLoggedIn();
            OpenMenu("SettingsBtn");
            Phone.Tap("notificationSwitch");
            Assert.Contains("Benachrichtigungen sind deaktiviert", Phone.Toasts);
            Assert.False(AppSettings.IsEnableNotifications);
            // While pushes are off, a push is not accepted at all.
            Assert.False(Push("Hinweis", "Morgen kein Unterricht"));

            Phone.Tap("notificationSwitch");
            Assert.True(Push("Hinweis", "Morgen kein Unterricht"));
            // Only the push sent after turning them back on is stored and unread.
            Assert.Equal(1, DbBellNotifications.GetUnReadedNotificationsCount());
        }
    }
}
