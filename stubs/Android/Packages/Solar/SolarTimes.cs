// Stands in for Innovative.SolarCalculator: sunrise and sunset computed for a date and place (NOAA formulas).
using System;

namespace Innovative.SolarCalculator
{
    public class SolarTimes
    {
        public SolarTimes(DateTime forDate, double latitude, double longitude) : this(new DateTimeOffset(forDate.Date, TimeZoneInfo.Local.GetUtcOffset(forDate.Date)), latitude, longitude) { }
        public SolarTimes(DateTimeOffset forDate, double latitude, double longitude) { ForDate = forDate; Latitude = latitude; Longitude = longitude; }
        public DateTimeOffset ForDate { get; } public double Latitude { get; } public double Longitude { get; }
        /// <summary>Local time of sunrise (the day's date at 00:00 for polar night, as the library does).</summary>
        public DateTime Sunrise => Event(true);
        public DateTime Sunset => Event(false);

        double Noon(out double decl, out double eqTime)
        {
            var jd = ForDate.Date.ToOADate() + 2415018.5 + 0.5 - ForDate.Offset.TotalHours / 24;
            var t = (jd - 2451545.0) / 36525.0;
            var l0 = (280.46646 + t * (36000.76983 + t * 0.0003032)) % 360;
            var m = 357.52911 + t * (35999.05029 - 0.0001537 * t);
            var e = 0.016708634 - t * (0.000042037 + 0.0000001267 * t);
            var c = Math.Sin(R(m)) * (1.914602 - t * (0.004817 + 0.000014 * t)) + Math.Sin(R(2 * m)) * (0.019993 - 0.000101 * t) + Math.Sin(R(3 * m)) * 0.000289;
            var sunLong = l0 + c;
            var omega = 125.04 - 1934.136 * t;
            var lambda = sunLong - 0.00569 - 0.00478 * Math.Sin(R(omega));
            var eps0 = 23 + (26 + (21.448 - t * (46.815 + t * (0.00059 - t * 0.001813))) / 60) / 60;
            var eps = eps0 + 0.00256 * Math.Cos(R(omega));
            decl = D(Math.Asin(Math.Sin(R(eps)) * Math.Sin(R(lambda))));
            var y = Math.Pow(Math.Tan(R(eps / 2)), 2);
            eqTime = 4 * D(y * Math.Sin(2 * R(l0)) - 2 * e * Math.Sin(R(m)) + 4 * e * y * Math.Sin(R(m)) * Math.Cos(2 * R(l0)) - 0.5 * y * y * Math.Sin(4 * R(l0)) - 1.25 * e * e * Math.Sin(2 * R(m)));
            return 720 - 4 * Longitude - eqTime + ForDate.Offset.TotalMinutes;
        }
        DateTime Event(bool rise)
        {
            var noon = Noon(out var decl, out _);
            var cosH = (Math.Cos(R(90.833)) / (Math.Cos(R(Latitude)) * Math.Cos(R(decl)))) - Math.Tan(R(Latitude)) * Math.Tan(R(decl));
            if (cosH > 1 || cosH < -1) return ForDate.Date;
            var ha = D(Math.Acos(cosH));
            return ForDate.Date.AddMinutes(noon + (rise ? -4 * ha : 4 * ha));
        }
        static double R(double d) => d * Math.PI / 180; static double D(double r) => r * 180 / Math.PI;
    }
}
