using Android.StandIn;
using Portable.Helpers;
using Xunit;

namespace Tests.App
{
    public class StartTests : AppTestBase
    {
        [Fact]
        public void FreshInstallOpensLoginAndTheRightPasswordOpensTheMainScreen()
        {
            Launch();
            Assert.IsType<DraneLia.Activities.LoginActivity>(Phone.TopActivity);

            Phone.Type("login_username", Teacher);
            Phone.Type("login_password", "falsch");
            Phone.Tap("btn_login");
            See("Bitte überprüfen Sie Ihren Benutzernamen und Ihr Passwort!");
            Assert.Equal(string.Empty, AppSettings.ApiKeyFl);
            Phone.Tap("OK");

            LogIn();
            Assert.False(string.IsNullOrEmpty(AppSettings.ApiKeyFl));
        }
    }
}
