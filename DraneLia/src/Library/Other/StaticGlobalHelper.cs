using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Microsoft.AppCenter.Crashes;
using Plugin.Settings;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Calendar = Portable.ORM.Model.Calendar;

namespace DraneLia.Library.Other
{
    /// <summary>
    /// Helpers of the Android side: images, colours, the app version, date buttons and the
    /// removal of everything the app put into the phone's contacts and calendar.
    /// </summary>
    public static class StaticGlobalHelper
    {
        /// <summary>
        /// The line number from the exception's stack trace (":line N"), 0 when there is none.
        /// </summary>
        public static int GetLineNumber(this Exception ex)
        {
            var match = Regex.Match(ex?.StackTrace ?? "", @":line (\d+)");
            return match.Success ? int.Parse(match.Groups[1].Value) : 0;
        }

        /// <summary>
        /// Decodes an image, scales it to width x height and encodes it as PNG again. Bytes that are
        /// no image are returned as they are.
        /// </summary>
        public static byte[] ResizeImage(byte[] imageData, int width, int height)
        {
            if (imageData == null || imageData.Length == 0)
                return imageData;
            var original = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            if (original == null)
                return imageData;
            var resized = Bitmap.CreateScaledBitmap(original, width, height, false);
            return BitmapToByteArray(resized);
        }

        /// <summary>
        /// The installed version name of the app, as shown to the user and stored in AppSettings.
        /// </summary>
        public static string GetAppVersion(Context context)
        {
            var ctx = context ?? Application.Context;
            return ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0).VersionName;
        }

        /// <summary>
        /// Removes the app's contacts and device calendar entries (before logout or de-sync).
        /// </summary>
        public static async Task PefromContactAndCallendarDesyncAsync(Context context)
        {
            try
            {
                await new SyncContacts().RemoveAllContactsAsync(progress => { });
                await PortableCalendarHepler.RemoveAllCalendarAsync();
                DbNativeCalendar.ClearTable();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName }, { "Location", "StaticGlobalHelper.PefromContactAndCallendarDesyncAsync" }, { "Line", ex.GetLineNumber().ToString() } });
            }
        }

        /// <summary>
        /// Named text colours: "greentext" and "redtext" (the PortableColors values), black otherwise.
        /// </summary>
        public static Color GetColor(string name)
        {
            switch (name?.ToLowerInvariant())
            {
                case "greentext":
                    return Rgb(PortableColors.TextGreen.R, PortableColors.TextGreen.G, PortableColors.TextGreen.B);
                case "redtext":
                    return Rgb(PortableColors.TextRed.R, PortableColors.TextRed.G, PortableColors.TextRed.B);
                default:
                    return Color.Black;
            }
        }

        static Color Rgb(float r, float g, float b) => Color.Rgb((int)(r * 255), (int)(g * 255), (int)(b * 255));

        /// <summary>
        /// The colour of an appointment: the colour of its log type when it has one, otherwise a
        /// colour per event type, otherwise the app's calendar colour.
        /// </summary>
        public static Color FindOutEventColor(this Calendar cal)
        {
            try
            {
                if (cal != null && int.TryParse(cal.LogType, out var logTypeId))
                {
                    var logType = DbLogType.GetAllLogTypes().FirstOrDefault(l => l.log_type_id == logTypeId);
                    if (!string.IsNullOrEmpty(logType?.fl_logtype_color))
                        return Color.ParseColor(logType.fl_logtype_color.StartsWith("#") ? logType.fl_logtype_color : "#" + logType.fl_logtype_color);
                }

                switch ((EventTypes)(cal?.EventType ?? 0))
                {
                    case EventTypes.Privat:
                        return Color.ParseColor("#9e9e9e");
                    case EventTypes.Fahrstunde:
                        return Color.ParseColor("#2196f3");
                    case EventTypes.Theoriestunde:
                        return Color.ParseColor("#4caf50");
                    case EventTypes.Sonstige:
                        return Color.ParseColor("#ff9800");
                    case EventTypes.Holiday:
                        return Color.ParseColor("#f44336");
                    case EventTypes.Terminanfrage:
                        return Color.ParseColor("#9c27b0");
                }
            }
            catch (Exception)
            {
                // An unreadable colour falls back to the calendar colour.
            }
            return Color.ParseColor(AppStrings.CalendarColor);
        }

        /// <summary>
        /// Black or white, whichever reads better on the background colour.
        /// </summary>
        public static Color GetTextColorByContrast(Color background)
        {
            var luminance = (0.299 * background.R + 0.587 * background.G + 0.114 * background.B) / 255;
            return luminance > 0.5 ? Color.Black : Color.White;
        }

        public static Java.Util.Calendar ConvertToJavaCalendar(DateTime date)
        {
            var calendar = Java.Util.Calendar.Instance;
            calendar.Set(date.Year, date.Month - 1, date.Day, date.Hour, date.Minute, date.Second);
            return calendar;
        }

        /// <summary>
        /// Reads a signature handed back by SignaturePadActivity: the intent carries the settings key
        /// under which the Base64 PNG was stored. The key is removed once read. A plain Base64 string
        /// is accepted too.
        /// </summary>
        public static Bitmap Base64ToBitmap(string keyOrBase64)
        {
            if (string.IsNullOrEmpty(keyOrBase64))
                return null;
            var base64 = CrossSettings.Current.GetValueOrDefault(keyOrBase64, (string)null, null);
            if (base64 != null)
                CrossSettings.Current.Remove(keyOrBase64, null);
            else
                base64 = keyOrBase64;
            try
            {
                var bytes = Convert.FromBase64String(base64);
                return BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        public static byte[] BitmapToByteArray(Bitmap bitmap)
        {
            if (bitmap == null)
                return null;
            using (var stream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                return stream.ToArray();
            }
        }

        public static string BitmapToBase64(this Bitmap bitmap)
        {
            var bytes = BitmapToByteArray(bitmap);
            return bytes == null ? null : Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Takes the picked date into target (keeping its time of day) and shows it on the button,
        /// with the weekday when withDay is set.
        /// </summary>
        public static void DateSelectOnClick(Button button, DateTime picked, ref DateTime target, bool withDay)
        {
            target = picked.Date + target.TimeOfDay;
            DateTime? shown = target;
            button.Text = withDay ? PortableGlobalHelper.ToGermanDateWithDay(shown) : shown.ToGermanDate();
        }

        /// <summary>
        /// Warns after a sync when students were left out because they have no price list.
        /// </summary>
        public static void InfoIfAllStudentsNoPriceList()
        {
            var count = AppSettings.StudentsWithoutPriceList;
            if (count <= 0)
                return;
            UserDialogs.Instance.Alert(
                count == 1
                    ? "1 Kunde hat keine Preisliste und wurde nicht übernommen. Bitte weisen Sie ihm in der Verwaltung eine Preisliste zu."
                    : count + " Kunden haben keine Preisliste und wurden nicht übernommen. Bitte weisen Sie ihnen in der Verwaltung eine Preisliste zu.",
                "Hinweis", "OK");
        }
    }
}
