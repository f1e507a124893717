// Stands in for java.util (Calendar, GregorianCalendar, Date, Locale, TimeZone), java.net.URLEncoder,
// javax.net.ssl and the namespaces the app only imports (java.io, java.nio, java.text).
using System;
using Android.Runtime;

namespace Java.Util
{
    /// <summary>A point in time with fields, in the phone's time zone (local time of this machine).</summary>
    public abstract class Calendar : Java.Lang.Object
    {
        public const int Era = 0, Year = 1, Month = 2, WeekOfYear = 3, DayOfMonth = 5, Date = 5, DayOfYear = 6, DayOfWeek = 7,
            AmPm = 9, Hour = 10, HourOfDay = 11, Minute = 12, Second = 13, Millisecond = 14;
        public const int Sunday = 1, Monday = 2, Tuesday = 3, Wednesday = 4, Thursday = 5, Friday = 6, Saturday = 7;
        protected Calendar() { }
        protected Calendar(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        /// <summary>The local time held (milliseconds are kept).</summary>
        public DateTime Value { get; set; } = DateTime.Now;
        public static Calendar Instance => new GregorianCalendar();
        public long TimeInMillis
        {
            get => new DateTimeOffset(Value).ToUnixTimeMilliseconds();
            set => Value = DateTimeOffset.FromUnixTimeMilliseconds(value).LocalDateTime;
        }
        public Date Time { get => new Date(TimeInMillis); set => TimeInMillis = value.Time; }
        /// <summary>
        /// The zone is only stored. Value and TimeInMillis are always converted with this machine's
        /// local zone, unlike java.util.Calendar, whose fields follow the zone it is given.
        /// </summary>
        public TimeZone TimeZone { get; set; } = TimeZone.Default;
        public void Set(int year, int month, int day, int hour, int minute, int second)
            => Value = new DateTime(year, 1, 1).AddMonths(month).AddDays(day - 1).AddHours(hour).AddMinutes(minute).AddSeconds(second);
        public override string ToString() => Value.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public class GregorianCalendar : Calendar
    {
        public GregorianCalendar() { }
        protected GregorianCalendar(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        { if (Java.Interop.JavaSide.TargetOf(handle) is DateTime d) Value = d; }
    }

    public class Date : Java.Lang.Object
    {
        public Date(long time) { Time = time; }
        public long Time { get; set; }
        public DateTime ToDateTime() => DateTimeOffset.FromUnixTimeMilliseconds(Time).LocalDateTime;
        public override string ToString() => ToDateTime().ToString("ddd MMM dd HH:mm:ss yyyy");
    }

    public sealed class Locale : Java.Lang.Object
    {
        public Locale(string language) { Language = language; }
        public Locale(string language, string country) { Language = language; Country = country; }
        public string Language { get; }
        public string Country { get; } = "";
        public static Locale Default { get; set; } = new Locale("en", "US");
        public static Locale German { get; } = new Locale("de");
        public override string ToString() => Country == "" ? Language : Language + "_" + Country;
    }

    public abstract class TimeZone : Java.Lang.Object
    {
        sealed class Host : TimeZone { public Host(TimeZoneInfo info) { Info = info; } }
        public TimeZoneInfo Info { get; protected set; }
        public static TimeZone Default { get; set; } = new Host(TimeZoneInfo.Local);
        public int RawOffset => (int)Info.BaseUtcOffset.TotalMilliseconds;
        public int GetOffset(long date) => (int)Info.GetUtcOffset(DateTimeOffset.FromUnixTimeMilliseconds(date)).TotalMilliseconds;
    }
}

namespace Java.Net
{
    public class URLEncoder : Java.Lang.Object
    {
        /// <summary>
        /// The enc argument is ignored and the text is always encoded as UTF-8, unlike Java, which
        /// uses the named charset and throws for an unknown one.
        /// </summary>
        public static string Encode(string s, string enc) => System.Net.WebUtility.UrlEncode(s);
    }
}

namespace Javax.Net.Ssl
{
    public class SSLHandshakeException : Java.Lang.Exception { }
}
namespace Java.IO { public class IOException : Java.Lang.Exception { public IOException(string m) : base(m) { } } }
namespace Java.Nio { public abstract class Buffer : Java.Lang.Object { } }
namespace Java.Text { public class SimpleDateFormat : Java.Lang.Object { public string Pattern { get; } } }
