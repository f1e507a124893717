// Stand-in for the OneSignal Xamarin SDK (Com.OneSignal): no push service here. The external user
// id, the tags and the subscription are kept in a file of the app's data folder, as the SDK keeps
// them for the device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Com.OneSignal.Abstractions;
using Newtonsoft.Json;

namespace Com.OneSignal.Abstractions
{
    public interface IOneSignal
    {
        void SetExternalUserId(string externalId);
        void RemoveExternalUserId();
        void SendTags(IDictionary<string, string> tags);
        Task<Dictionary<string, object>> GetTagsAsync();
        void DeleteTags(IList<string> keys);
        void SetSubscription(bool enable);
        OneSignal.Builder StartInit(string appId);
    }

    public class OSNotificationPayload
    {
        public string notificationID { get; set; }
        public string title { get; set; }
        public string body { get; set; }
        public string launchURL { get; set; }
        public int badge { get; set; }
        public string groupKey { get; set; }
        public string groupMessage { get; set; }
    }

    public class OSNotification
    {
        public OSNotificationPayload payload { get; set; }
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification { get; set; }
    }
}

namespace Com.OneSignal
{
    public static class OneSignal
    {
        public static IOneSignal Current { get; } = new DeviceState();

        static Action<OSNotification> received;
        static Action<OSNotificationOpenedResult> opened;

        /// <summary>Registers the app's notification handlers (StartInit ... EndInit).</summary>
        public class Builder
        {
            Action<OSNotification> onReceived;
            Action<OSNotificationOpenedResult> onOpened;
            public Builder HandleNotificationReceived(Action<OSNotification> handler) { onReceived = handler; return this; }
            public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler) { onOpened = handler; return this; }
            /// <summary>
            /// EndInit here only stores the two handlers for Deliver to call, whereas in the real
            /// SDK it finishes initialisation and starts the SDK.
            /// </summary>
            public void EndInit() { received = onReceived; opened = onOpened; }
        }

        /// <summary>
        /// A push arriving on the phone: handed to the app's received handler while the device is
        /// subscribed, and to its opened handler when the user opens it. False when nothing got it.
        /// </summary>
        public static bool Deliver(string title, string message, string url = null, bool open = false)
        {
            if (!Load().Subscribed || received == null)
                return false;
            var notification = new OSNotification { payload = new OSNotificationPayload { notificationID = Guid.NewGuid().ToString(), title = title, body = message, launchURL = url } };
            received(notification);
            if (open)
                opened?.Invoke(new OSNotificationOpenedResult { notification = notification });
            return true;
        }

        /// <summary>What the SDK keeps for this device.</summary>
        public class State
        {
            public string ExternalUserId { get; set; }
            public Dictionary<string, string> Tags { get; set; } = new Dictionary<string, string>();
            public bool Subscribed { get; set; } = true;
        }

        public static State Load()
        {
            var path = Stubs.DataFolder.File("onesignal.json");
            return File.Exists(path) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(path)) : new State();
        }

        static void Change(Action<State> change)
        {
            lock (typeof(OneSignal))
            {
                var state = Load();
                change(state);
                File.WriteAllText(Stubs.DataFolder.File("onesignal.json"), JsonConvert.SerializeObject(state, Formatting.Indented));
            }
        }

        class DeviceState : IOneSignal
        {
            public void SetExternalUserId(string externalId) => Change(s => s.ExternalUserId = externalId);
            public void RemoveExternalUserId() => Change(s => s.ExternalUserId = null);
            public void SendTags(IDictionary<string, string> tags) => Change(s => { foreach (var t in tags) s.Tags[t.Key] = t.Value; });
            public void DeleteTags(IList<string> keys) => Change(s => { foreach (var k in keys) s.Tags.Remove(k); });
            public void SetSubscription(bool enable) => Change(s => s.Subscribed = enable);
            /// <summary>
            /// The app id is ignored and nothing registers with a push service, unlike the real
            /// StartInit, which begins setting up the SDK for that OneSignal app.
            /// </summary>
            public Builder StartInit(string appId) => new Builder();

            public Task<Dictionary<string, object>> GetTagsAsync()
            {
                var tags = new Dictionary<string, object>();
                foreach (var t in Load().Tags)
                    tags[t.Key] = t.Value;
                return Task.FromResult(tags);
            }
        }
    }
}
