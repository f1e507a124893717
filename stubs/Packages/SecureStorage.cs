// Stand-in for Xamarin.Essentials SecureStorage: the phone's Keystore-protected store, kept here in
// its own file of the app's data folder, apart from the plain settings.
using System.Threading.Tasks;
using Plugin.Settings;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        const string FileName = "securestorage";

        public static Task<string> GetAsync(string key) => Task.FromResult(CrossSettings.Current.GetValueOrDefault<string>(key, null, FileName));

        public static Task SetAsync(string key, string value)
        {
            CrossSettings.Current.AddOrUpdateValue(key, value, FileName);
            return Task.CompletedTask;
        }
    }
}
