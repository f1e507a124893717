/*
 * Computes sunrise and sunset for one date at the configured latitude and longitude and converts
 * them to the app's time zone. It then drops the seconds and rounds each time down to a
 * five-minute step. IsDark and the Start, Mid and End helpers all work from these rounded times.
 */
using Innovative.SolarCalculator;
using System;

namespace Portable.Helpers {

    internal class DayNight {

        private DateTime date;
        private DateTime sunSet;
        private DateTime sunRise;

        public DayNight(DateTime date) {

            this.date = date;

            var timeZone = TimeZoneInfo.FindSystemTimeZoneById(Portable.Library.Other.PortableConstants.TimeZone);

            SolarTimes solarTimes = new SolarTimes(date, AppSettings.Latitude, AppSettings.Longitude);
            sunRise = TimeZoneInfo.ConvertTimeFromUtc(solarTimes.Sunrise.ToUniversalTime(), timeZone);
            sunSet = TimeZoneInfo.ConvertTimeFromUtc(solarTimes.Sunset.ToUniversalTime(), timeZone);

            sunRise = new DateTime(sunRise.Year, sunRise.Month, sunRise.Day, sunRise.Hour, sunRise.Minute, 0);
            sunSet = new DateTime(sunSet.Year, sunSet.Month, sunSet.Day, sunSet.Hour, sunSet.Minute, 0);

            // Rounds down, for example 06:43 to 06:40 and 19:58 to 19:55.
            sunRise = sunRise.AddMinutes(-(sunRise.Minute % 5));
            sunSet = sunSet.AddMinutes(-(sunSet.Minute % 5));

        }

        public DateTime GetDate() {
            return date;
        }

        public DateTime GetSunSet() {
            return sunSet;
        }

        public DateTime GetSunRise() {
            return sunRise;
        }

        /// <summary>
        /// Compares only times of day, with the exact rounded sunrise and sunset minutes counting
        /// as dark. Example: with sunrise at 06:40, 06:40 is dark and 06:45 is not.
        /// </summary>
        public bool IsDark(int hour, int minute = 0) {

            DateTime date2 = new DateTime(date.Year, date.Month, date.Day, hour, minute, 0);

            return date2.TimeOfDay <= sunRise.TimeOfDay || date2.TimeOfDay >= sunSet.TimeOfDay;

        }

        /// <summary>
        /// The helpers below give offsets of -15, +15 and +30 minutes from the rounded sunset or
        /// sunrise.
        /// </summary>
        public DateTime SunSetStart() {
            return sunSet.AddMinutes(-15);
        }

        public DateTime SunRiseStart() {
            return sunRise.AddMinutes(-15);
        }

        public DateTime SunSetMid() {
            return sunSet.AddMinutes(15);
        }

        public DateTime SunRiseMid() {
            return sunRise.AddMinutes(15);
        }

        public DateTime SunSetEnd() {
            return sunSet.AddMinutes(30);
        }

        public DateTime SunRiseEnd() {
            return sunRise.AddMinutes(30);
        }

    }

}
