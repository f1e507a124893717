/*
 * Keeps the app's saved preferences and session values as static properties. Each property is tied
 * to one fixed string key in the cross-platform settings store. A read returns a typed default
 * when its key has never been written, and a write replaces the value under that key. The password
 * is the exception: it goes through Xamarin.Essentials secure storage, and its getter moves an old
 * plain-store value across. Callers need no setup or call order, because the store is reached
 * through CrossSettings.Current on every access.
 */
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using System;
using Xamarin.Essentials;

namespace Portable.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Every property reads and writes straight through the platform settings store (the
        /// password through the secure storage), and nothing is cached in this class.
        /// </summary>
        private static ISettings CurrentSettings => CrossSettings.Current;
        /// <summary>
        /// Each string names the slot where one property's value persists. Changing a key's text
        /// makes that property read its default again and leaves the old value under the previous
        /// key.
        /// </summary>
        private const string ApiKeyTcKey = "apikeytc_key";
        private const string ApiKeyFlKey = "apikeyfl_key";
        private const string AppVersionKey = "appversion_key";
        private const string ToSyncContactsKey = "tosynccontacts_key";
        private const string ToSyncCalendarKey = "tosynccalendar_key";
        private const string IsEnableNotificationsKey = "isenablenotifications_key";
        private const string UserNameKey = "username_key";
        private const string LastUserNameKey = "last_username_key";
        /// <summary>
        /// Used twice: as the secure-storage key, and as the plain-store key that the password
        /// getter migrates from and the setter removes.
        /// </summary>
        private const string UserPasswordKey = "userpassword_key";
        private const string LatitudeKey = "latitude_key";
        private const string LongitudeKey = "longitude_key";
        private const string FirmaIdiomKey = "firma_idiom_key";
        private const string LastSelectedStudentKey = "lastselectedstudent_key";
        private const string ShouldShowWhatsNewKey = "whatsnew_key";
        private const string IsBetaKey = "is_beta_key";
        private const string DefaultMinutesKey = "default_minutes_key";
        private const string AppRestartedDateTimeKey = "app_restarted_datetime";
        private const string ProfileImageKey = "profile_image_key";
        private const string ZohoUrlKey = "zoho_url_key";
        private const string ContactEmailKey = "contact_email_key";
        private const string WhatsAppNumberKey = "whats_app_key";
        private const string ResumePointKey = "resume_point_key";
        private const string TeacherIdKey = "teacher_id_key";
        private const string ServerHostKey = "server_host_key";

        /// <summary>
        /// Named default arguments for the boolean properties' GetValueOrDefault calls.
        /// </summary>
        private static readonly bool False = false;
        private static readonly bool True = true;
        /// <summary>
        /// Coordinates that Latitude and Longitude return until a value has been stored.
        /// </summary>
        private static readonly double LatitudeDefault = 50.116667;
        private static readonly double LongitudeDefault = 8.683333;
        /// <summary>
        /// Key and default for StudentsWithoutPriceList, which stores its count under this key
        /// despite the different property name. It reads 0 until first written.
        /// </summary>
        private static string PriceListErrorKey = "price_list_error_key";
        private static int PriceListErrorDefault = 0;
        /// <summary>
        /// Key for LastSyncIsSuccessful, which reads true until a result is written.
        /// </summary>
        private static string LastSyncIsSuccessfullKey = "last_sync_is_successfull_key";
        /// <summary>
        /// DefaultMinutes reads 90 until it is set.
        /// </summary>
        private static readonly int DefaultMinutesDefault = 90;
        /// <summary>
        /// Computed once, when the type's static fields are initialized, and not on each read. The
        /// default is therefore ten years before that moment and stays fixed for the whole process
        /// instead of moving with the clock.
        /// </summary>
        private static readonly DateTime AppRestartedDateTimeDefault = DateTime.Now.AddYears(-10);


        /// <summary>
        /// Every string property here returns an empty string rather than null when its key has
        /// never been written.
        /// </summary>
        public static string LastSelectedStudentId
        {
            get => CurrentSettings.GetValueOrDefault(LastSelectedStudentKey, string.Empty);

            set => CurrentSettings.AddOrUpdateValue(LastSelectedStudentKey, value);
        }

        public static string AppVersion
        {
            get => CurrentSettings.GetValueOrDefault(AppVersionKey, string.Empty);

            set => CurrentSettings.AddOrUpdateValue(AppVersionKey, value);
        }

        public static string ApiKeyTc
        {
            get => CurrentSettings.GetValueOrDefault(ApiKeyTcKey, string.Empty);

            set => CurrentSettings.AddOrUpdateValue(ApiKeyTcKey, value);
        }

        public static string ApiKeyFl
        {
            get => CurrentSettings.GetValueOrDefault(ApiKeyFlKey, string.Empty);

            set => CurrentSettings.AddOrUpdateValue(ApiKeyFlKey, value);
        }

        public static string UserName
        {
            get => CurrentSettings.GetValueOrDefault(UserNameKey, string.Empty);

            set => CurrentSettings.AddOrUpdateValue(UserNameKey, value);
        }
        public static string LastUserName
        {
            get => CurrentSettings.GetValueOrDefault(LastUserNameKey, string.Empty);

            set => CurrentSettings.AddOrUpdateValue(LastUserNameKey, value);
        }

        /// <summary>
        /// Kept in the platform's secure storage. A password that an older version left in the
        /// plain settings store moves over on the first read.
        /// </summary>
        public static string UserPassword
        {
            // Blocks on the async secure-storage read. A null result means nothing is in secure
            // storage yet. In that case the plain value, or an empty string if there is none, is
            // assigned through the setter, which stores it securely and deletes the plain entry.
            // Later reads then take the first branch, even when the migrated value was empty.
            get => SecureStorage.GetAsync(UserPasswordKey).Result ?? (UserPassword = CurrentSettings.GetValueOrDefault(UserPasswordKey, string.Empty));

            set
            {
                // Waits for the secure write to complete before the plain copy is removed. If the
                // write throws, Remove is never reached and the plain value stays.
                SecureStorage.SetAsync(UserPasswordKey, value).Wait();
                CurrentSettings.Remove(UserPasswordKey);
            }
        }

        public static double Latitude
        {
            get => CurrentSettings.GetValueOrDefault(LatitudeKey, LatitudeDefault);

            set => CurrentSettings.AddOrUpdateValue(LatitudeKey, value);
        }

        public static double Longitude
        {
            get => CurrentSettings.GetValueOrDefault(LongitudeKey, LongitudeDefault);

            set => CurrentSettings.AddOrUpdateValue(LongitudeKey, value);
        }

        public static string FirmaIdiom
        {
            get => CurrentSettings.GetValueOrDefault(FirmaIdiomKey, string.Empty);
            set => CurrentSettings.AddOrUpdateValue(FirmaIdiomKey, value);
        }


        /// <summary>
        /// Notifications read as enabled until false is written.
        /// </summary>
        public static bool IsEnableNotifications
        {
            get => CurrentSettings.GetValueOrDefault(IsEnableNotificationsKey, True);
            set => CurrentSettings.AddOrUpdateValue(IsEnableNotificationsKey, value);
        }

        /// <summary>
        /// Contact and calendar syncing both read as off until enabled.
        /// </summary>
        public static bool ToSyncContacts
        {
            get => CurrentSettings.GetValueOrDefault(ToSyncContactsKey, False);
            set => CurrentSettings.AddOrUpdateValue(ToSyncContactsKey, value);
        }
        public static bool ToSyncCalendar
        {
            get => CurrentSettings.GetValueOrDefault(ToSyncCalendarKey, False);
            set => CurrentSettings.AddOrUpdateValue(ToSyncCalendarKey, value);
        }
        /// <summary>
        /// Reads true on a fresh store until false is written.
        /// </summary>
        public static bool ShouldShowWhatsNew
        {
            get => CurrentSettings.GetValueOrDefault(ShouldShowWhatsNewKey, True);
            set => CurrentSettings.AddOrUpdateValue(ShouldShowWhatsNewKey, value);
        }
        public static int StudentsWithoutPriceList
        {
            get => CurrentSettings.GetValueOrDefault(PriceListErrorKey, PriceListErrorDefault);
            set => CurrentSettings.AddOrUpdateValue(PriceListErrorKey, value);
        }

        public static bool LastSyncIsSuccessful
        {
            get => CurrentSettings.GetValueOrDefault(LastSyncIsSuccessfullKey, True);
            set => CurrentSettings.AddOrUpdateValue(LastSyncIsSuccessfullKey, value);
        }

        /// <summary>
        /// Reads false until set.
        /// </summary>
        public static bool IsBeta
        {
            get => CurrentSettings.GetValueOrDefault(IsBetaKey, False);
            set => CurrentSettings.AddOrUpdateValue(IsBetaKey, value);
        }

        public static int DefaultMinutes
        {
            get => CurrentSettings.GetValueOrDefault(DefaultMinutesKey, DefaultMinutesDefault);
            set => CurrentSettings.AddOrUpdateValue(DefaultMinutesKey, value);
        }

        /// <summary>
        /// Until first written, returns the fixed default computed when the static fields were
        /// initialized.
        /// </summary>
        public static DateTime AppRestartedDateTime
        {
            get => CurrentSettings.GetValueOrDefault(AppRestartedDateTimeKey, AppRestartedDateTimeDefault);
            set => CurrentSettings.AddOrUpdateValue(AppRestartedDateTimeKey, value);
        }
        public static string ProfileImageUrl
        {
            get => CurrentSettings.GetValueOrDefault(ProfileImageKey, string.Empty);
            set => CurrentSettings.AddOrUpdateValue(ProfileImageKey, value);
        }
        public static string ZohoUrl
        {
            get => CurrentSettings.GetValueOrDefault(ZohoUrlKey, string.Empty);
            set => CurrentSettings.AddOrUpdateValue(ZohoUrlKey, value);
        }

        public static string ContactEmail
        {
            get => CurrentSettings.GetValueOrDefault(ContactEmailKey, string.Empty);
            set => CurrentSettings.AddOrUpdateValue(ContactEmailKey, value);
        }
        public static string WhatsAppNumber
        {
            get => CurrentSettings.GetValueOrDefault(WhatsAppNumberKey, string.Empty);
            set => CurrentSettings.AddOrUpdateValue(WhatsAppNumberKey, value);
        }

        /// <summary>
        /// ResumePoint and TeacherId read 0 when never written, so callers cannot tell a stored 0
        /// from an unset one.
        /// </summary>
        public static int ResumePoint
        {
            get => CurrentSettings.GetValueOrDefault(ResumePointKey, 0);
            set => CurrentSettings.AddOrUpdateValue(ResumePointKey, value);
        }
        public static int TeacherId
        {
            get => CurrentSettings.GetValueOrDefault(TeacherIdKey, 0);
            set => CurrentSettings.AddOrUpdateValue(TeacherIdKey, value);
        }

        /// <summary>
        /// Scheme, host and port (e.g. http://127.0.0.1:5080) that replace the host part of the web
        /// service's base addresses in PostserviceHttpClient. Empty (the default): the built-in hosts.
        /// </summary>
        public static string ServerHost
        {
            get => CurrentSettings.GetValueOrDefault(ServerHostKey, string.Empty);
            set => CurrentSettings.AddOrUpdateValue(ServerHostKey, value);
        }
    }
}
