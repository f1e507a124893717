// Stands in for Plugin.Connectivity, Plugin.Permissions and Plugin.Messaging (phone calls and e-mails
// become outgoing intents recorded on the phone), and for Xamarin.Essentials' Connectivity, Browser and MainThread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.StandIn;

namespace Android.StandIn
{
    /// <summary>The phone's network state (the stand-in's switch; on by default).</summary>
    public static class Network { public static bool Connected { get; set; } = true; }
}

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity { bool IsConnected { get; } }
}
namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        sealed class Impl : Abstractions.IConnectivity { public bool IsConnected => Network.Connected; }
        public static Abstractions.IConnectivity Current { get; } = new Impl();
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Calendar, Camera, Contacts, Location }
    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }
    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}
namespace Plugin.Permissions
{
    using Plugin.Permissions.Abstractions;
    /// <summary>Runtime permissions: asking shows the phone's question; the answer is Phone.GrantPermissions.</summary>
    public class PermissionsImplementation : IPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
        /// <summary>The Android permissions behind a plugin permission.</summary>
        public static string[] Names(Permission p) => p switch
        {
            Permission.Contacts => new[] { "android.permission.READ_CONTACTS", "android.permission.WRITE_CONTACTS" },
            Permission.Calendar => new[] { "android.permission.READ_CALENDAR", "android.permission.WRITE_CALENDAR" },
            _ => new[] { "android.permission." + p.ToString().ToUpperInvariant() },
        };
        /// <summary>
        /// Location maps here to the single name android.permission.LOCATION, while the plugin
        /// checks the fine and coarse location permissions.
        /// </summary>
        static bool Granted(Permission p) => Names(p).All(Phone.GrantedPermissions.Contains);
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            => Task.FromResult(Granted(permission) ? PermissionStatus.Granted : PermissionStatus.Denied);
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var r = new Dictionary<Permission, PermissionStatus>();
            foreach (var p in permissions)
            {
                if (Phone.GrantPermissions) Phone.SaveState("permissions.json", Phone.GrantedPermissions.Union(Names(p)).ToHashSet());
                r[p] = Granted(p) ? PermissionStatus.Granted : PermissionStatus.Denied;
            }
            Phone.Write("permissions asked: " + string.Join(", ", r.Select(kv => kv.Key + "=" + kv.Value)));
            return Task.FromResult(r);
        }
        /// <summary>
        /// Empty here because requests finish at once; the plugin completes its pending request
        /// from this callback.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }
    public static class CrossPermissions { public static IPermissions Current => PermissionsImplementation.Current; }
}

namespace Plugin.Messaging.Abstractions
{
    public interface IPhoneCallTask { bool CanMakePhoneCall { get; } void MakePhoneCall(string number, string name = null); }
    public interface IEmailTask { bool CanSendEmail { get; } void SendEmail(string to, string subject = null, string message = null); }
    public interface ISmsTask { }
    public interface IMessaging { IPhoneCallTask PhoneDialer { get; } IEmailTask EmailMessenger { get; } }
}
namespace Plugin.Messaging
{
    using Plugin.Messaging.Abstractions;
    /// <summary>Calls and mails are handed to the phone as outgoing intents (recorded, not performed).</summary>
    public static class CrossMessaging
    {
        sealed class Impl : IMessaging, IPhoneCallTask, IEmailTask, ISmsTask
        {
            public IPhoneCallTask PhoneDialer => this; public IEmailTask EmailMessenger => this;
            public bool CanMakePhoneCall => true; public bool CanSendEmail => true;
            static void Send(Intent i) => Phone.Application.StartActivity(i);
            public void MakePhoneCall(string number, string name = null)
            {
                if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
                Send(new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + number.Trim())));
            }
            public void SendEmail(string to, string subject = null, string message = null)
            {
                var i = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:" + to));
                if (subject != null) i.PutExtra(Intent.ExtraSubject, subject);
                if (message != null) i.PutExtra(Intent.ExtraText, message);
                Send(i);
            }
        }
        public static IMessaging Current { get; } = new Impl();
    }
}

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown = 0, None = 1, Internet = 4 }
    /// <summary>
    /// Only Internet or None come back here; Essentials also reports Local, ConstrainedInternet and
    /// Unknown.
    /// </summary>
    public static class Connectivity { public static NetworkAccess NetworkAccess => Network.Connected ? NetworkAccess.Internet : NetworkAccess.None; }
    /// <summary>
    /// Always posts here, while Essentials runs the action at once when it is already called on the
    /// main thread.
    /// </summary>
    public static class MainThread { public static void BeginInvokeOnMainThread(Action action) => Android.StandIn.Phone.Ui.Post(action); }
    public enum BrowserLaunchMode { SystemPreferred = 0 }
    public enum BrowserTitleMode { Show = 1 }
    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; } public BrowserTitleMode TitleMode { get; set; }
    }
    /// <summary>Opening a page hands a VIEW intent to the phone (recorded, not performed).</summary>
    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchOptions options) => OpenAsync(new Uri(uri), options);
        /// <summary>
        /// The options are ignored and the result is always true; with SystemPreferred, Essentials
        /// opens a custom tab rather than a VIEW intent.
        /// </summary>
        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            Phone.Application.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.ToString())));
            return Task.FromResult(true);
        }
    }
}
