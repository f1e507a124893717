/*
 * Static helpers used across the app. They parse decimals and German-format date strings, format
 * money, lesson hours and dates, and convert Java millisecond timestamps. They also decide whether
 * a proposed booking overlaps existing records for a student, a teacher or a vehicle. Every
 * overlap check builds intervals the same way: seconds are cut off, the inclusive end is one
 * minute before the nominal end, and Between is tested in four directions. CheckIsLoginSuccessful
 * deserializes a login response into the nested Root classes, copies its values into AppSettings
 * and refills the permission and module tables. Several helpers swallow exceptions and return a
 * fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;

using System.Globalization;

using System.Text;
using Portable.Helpers;
using Newtonsoft.Json;
using Microsoft.AppCenter.Crashes;
using Portable.ORM.Model;
using Portable.ORM.Db;
using Newtonsoft.Json.Serialization;
using Portable.Library.Sync;
using System.Linq;
using Json = System.Json;
using System.Runtime.CompilerServices;

namespace Portable.Library.Other
{
    public static class PortableGlobalHelper
    {
        /// <summary>
        /// Picks the delete confirmation text in priority order. A booked entry of event type 2 or
        /// 4 that is not a log gets the linked-deletion warning first. Otherwise an entry whose
        /// TeacherId differs from the current teacher's id gets the foreign-entry warning, and a
        /// missing current teacher yields a null id that compares unequal to a set id. Any other
        /// entry keeps the generic prompt.
        /// </summary>
        public static string GetDeleteCalendarMessage(this Portable.ORM.Model.Calendar cal)
        {
            string message = "Möchten Sie den Datensatz löschen?";
            try
            {

                // The booked and type checks run before the ownership check, so the
                // linked-deletion warning wins even for another teacher's entry.
                if (cal.IsBooked == 1)
                {
                    if (cal.EventType == 2 || cal.EventType == 4)
                    {
                        if (!cal.IsLog)
                        {
                            message = "Wenn Sie diesen Termin im Terminplaner löschen, wird es automatisch auch in Leistungen gelöscht. Sind Sie sicher?";
                            return message;
                        }
                    }
                }
                var teacher = DbTeacher.GetCurrenTeacher()?.TeacherId;
                if (teacher != cal.TeacherId)
                {
                    message = "Sie versuchen, einen Termin zu löschen, der nicht Ihrer ist. Sind Sie sicher, dass Sie fortfahren möchten?";
                    return message;
                }


            }
            catch
            {

            }
            // Also reached after an exception, which makes the generic prompt the fallback.
            return message;
        }
        /// <summary>
        /// Returns a check mark plus a space only when the value parses to exactly 1, so "1", "1,0"
        /// and "1.00" all qualify. Null or empty parses to 0 and gives an empty string, while
        /// non-numeric text throws from StringToDecimal.
        /// </summary>
        public static string GetTickBill(string logBill)
        {
            if (StringToDecimal(logBill) == 1)
            {
                return "✓ ";
            }
            return "";

        }



        /// <summary>
        /// Decodes the whole array as UTF-8 and parses it with System.Json. Malformed JSON throws
        /// from Parse, and there is no catch.
        /// </summary>
        public static Json.JsonValue ByteTojson(byte[] resBytes)
        {

            var response = Encoding.UTF8.GetString(resBytes, 0, resBytes.Length);
            return Json.JsonValue.Parse(response);
        }



        /// <summary>
        /// Divides by a 45-minute unit by default and formats with up to two decimals, dropping
        /// trailing zeros. For example, 90 gives "2" and 60 gives "1.33" (the separator follows the
        /// current culture). A zero hourTime throws DivideByZeroException.
        /// </summary>
        public static string MinToHour(int minutes, int hourTime = 45)
        {
            return string.Format("{0:0.##}", Convert.ToDecimal(minutes) / Convert.ToDecimal(hourTime));
        }
        /// <summary>
        /// Same 45-minute division with no rounding, so 60 minutes gives
        /// 1.3333333333333333333333333333. CalculateCurrPrice multiplies prices by this value.
        /// </summary>
        public static decimal MinToHourPrecise(int minutes)
        {
            return Convert.ToDecimal(Convert.ToDecimal(minutes) / Convert.ToDecimal(45));
        }
        /// <summary>
        /// Uses a 90-minute unit instead, so 45 gives "0.5" and 135 gives "1.5".
        /// </summary>
        public static string MinToHourTheorie(int minutes)

        {
            return string.Format("{0:0.##}", Convert.ToDecimal(minutes) / Convert.ToDecimal(90.0));
        }

        /// <summary>
        /// Produces "[&lt;filiale name&gt; &lt;id&gt;] " followed by the student's ToString text. A
        /// null student throws.
        /// </summary>
        public static string StudentToTitle(Student oneStudent)
        {

            return "[" + oneStudent.StudentFilialeName + " " + oneStudent.StudentId + "] " + oneStudent;
        }

        /// <summary>
        /// True when rucklauf is strictly earlier than one year before test. A rucklauf exactly one
        /// year earlier gives false, and a null rucklauf makes the lifted comparison false. test
        /// must have a value because .Value is read.
        /// </summary>
        public static bool MoreThanAYear(this DateTime? test, DateTime? rucklauf)
        {
            test = test.Value.AddYears(-1);
            if (rucklauf < test)
            {
                return true;
            }
            return false;
        }




        /// <summary>
        /// Null or empty gives 0. Every comma becomes a dot before an invariant-culture parse, so
        /// "12,5" and "12.5" both yield 12.5. Text that cannot be parsed throws FormatException.
        /// </summary>
        public static decimal StringToDecimal(this string number)
        {
            if (String.IsNullOrEmpty(number))
                return 0;
            number = number.Replace(",", ".");
            return Decimal.Parse(number, NumberStyles.Any, CultureInfo.InvariantCulture);

        }


        /// <summary>
        /// Fractional minutes are kept, so 90 seconds gives 1.5. The result is negative when
        /// endTime is earlier than startTime.
        /// </summary>
        public static decimal MinutesBetween(DateTime startTime, DateTime endTime)
        {
            TimeSpan span = endTime - startTime;
            return Convert.ToDecimal(span.TotalMinutes);
        }

        /// <summary>
        /// Tries six exact patterns in order: ISO date with seconds, German four-digit year, German
        /// two-digit year, then the same three without seconds. The first match wins. Empty input,
        /// the text "null" in any case, or no match returns null. Because matching is exact, a 'T'
        /// separator or fractional seconds fail.
        /// </summary>
        public static DateTime? StingToDateTime(this string date)
        {
            if (string.IsNullOrEmpty(date) || date.ToLower() == "null")
                return null;


            if (DateTime.TryParseExact(date, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime d11))
                return d11;
            if (DateTime.TryParseExact(date, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime d21))
                return d21;
            if (DateTime.TryParseExact(date, "dd.MM.yy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime d31))
                return d31;

            if (DateTime.TryParseExact(date, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime d51))
                return d51;
            if (DateTime.TryParseExact(date, "dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime d71))
                return d71;
            if (DateTime.TryParseExact(date, "dd.MM.yy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime d81))
                return d81;
            return null;
        }
        /// <summary>
        /// "G29" does not round to two places. It prints the decimal without trailing zeros, so
        /// 12.50m gives "12.5".
        /// </summary>
        public static string To2Decimal(decimal value)
        {
            return value.ToString("G29");
        }

        /// <summary>
        /// Uses the same comma-to-dot normalization as StringToDecimal but with TryParse, so bad
        /// text gives false instead of throwing. A null argument throws from Replace.
        /// </summary>
        public static bool IsDecimal(string number)
        {
            number = number.Replace(",", ".");
            return (Decimal.TryParse(number, NumberStyles.Any, CultureInfo.InvariantCulture, out _));

        }




        /// <summary>
        /// Keeps only characters for which Char.IsDigit is true, so "A-12 b3" gives "123". Text
        /// without digits gives an empty string, and null or empty input gives null.
        /// </summary>
        public static string GetNumbers(this string inpt)
        {
            if (!string.IsNullOrEmpty(inpt))
                return new string(inpt.ToCharArray().Where(c => Char.IsDigit(c)).ToArray());
            return null;
        }

        /// <summary>
        /// Null, empty or zero gives "0 €". Otherwise the value is rounded through "F2" and the
        /// result is re-parsed with StringToDecimal, which accepts the comma a German culture
        /// writes. G29 then drops the trailing zeros, so "3,456" becomes 3.46 and prints as "3.46
        /// €", and "12,5" prints as "12.5 €".
        /// </summary>
        public static string ToMoney(this string value) => string.IsNullOrEmpty(value) || StringToDecimal(value) == 0 ? "0 €" : StringToDecimal(StringToDecimal(value).ToString("F2")).ToString("G29") + " €";
        /// <summary>
        /// Same round trip, starting from value.ToString() in the current culture.
        /// </summary>
        public static string ToMoney(this decimal value)
        {
            var p = value.ToString();
            p = StringToDecimal(StringToDecimal(p).ToString("F2")).ToString("G29") + " €";
            // Maps a two-decimal zero rendering, with either separator, to the same "0 €" text the
            // string overload returns.
            if (p == "0.00 €" || p == "0,00 €")
                return "0 €";
            return p;
        }


        /// <summary>
        /// Tries each of four model types in turn and returns the first date it finds. LessonDetail
        /// supplies its date through a DateTime() method, not a property. A null argument, an
        /// unknown type or an object without a date yields DateTime.MinValue.
        /// </summary>
        public static DateTime GetObjectPropertyDateTime(Object s)
        {

            var log = s as Log;
            var lesson = s as LessonDetail;
            var test = s as TestDetail;
            var preLoad = s as ToUpload;

            if (log != null)
            {

                if (log.DateTime.HasValue)
                {

                    return log.DateTime.Value;
                }
            }
            if (lesson != null)
            {

                if (lesson.DateTime().HasValue)
                {
                    return lesson.DateTime().Value;
                }
            }
            if (test != null)
            {

                if (test.DateTime.HasValue)
                {
                    return test.DateTime.Value;
                }
            }
            if (preLoad != null)
            {
                if (preLoad.DateTime.HasValue)
                {
                    return preLoad.DateTime.Value;
                }
            }

            return DateTime.MinValue;
        }
        /// <summary>
        /// Splits on single spaces and returns the second piece. Text without a space comes back
        /// unchanged. "a  b" with two spaces yields an empty string because the second piece is
        /// empty. Null input throws.
        /// </summary>
        public static string GetSecondWords(this string inpt)
        {

            var strs = inpt.Split(' ');
            if (strs.Length <= 1)
                return inpt;
            return strs[1];
        }
        /// <summary>
        /// Null stays null. Otherwise the value is written as two-digit-year day.month plus 24-hour
        /// time, the non-date-only pattern GermanShortStingToDateTime reads.
        /// </summary>
        public static string ToGermanDateTimeShort(this DateTime? dt) => !dt.HasValue ? null : dt.GetValueOrDefault().ToString("dd.MM.yy HH:mm");

        /// <summary>
        /// Accepts only the two-digit-year form. onlydate drops the "HH:mm" part from the pattern.
        /// The invariant calendar's two-digit-year rule expands the year, and "null" text or a
        /// mismatch gives null.
        /// </summary>
        public static DateTime? GermanShortStingToDateTime(string date, bool onlydate = false)
        {
            if (string.IsNullOrEmpty(date) || date.ToLower() == "null")
                return null;


            if (DateTime.TryParseExact(date, onlydate ? "dd.MM.yy" : "dd.MM.yy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime d11))
                return d11;

            return null;
        }

        /// <summary>
        /// Four-digit-year counterpart of GermanShortStingToDateTime, with the same null rules and
        /// the same onlydate switch.
        /// </summary>
        public static DateTime? GermanLongStingToDateTime(this string date, bool onlydate = false)
        {
            if (string.IsNullOrEmpty(date) || date.ToLower() == "null")
                return null;


            if (DateTime.TryParseExact(date, onlydate ? "dd.MM.yyyy" : "dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime d11))
                return d11;

            return null;
        }

        /// <summary>
        /// Keeps the year, month, day and Kind, and replaces the whole time of day. Out-of-range
        /// parts throw ArgumentOutOfRangeException.
        /// </summary>
        public static DateTime ChangeTime(DateTime dateTime, int hours, int minutes, int seconds, int milliseconds)
        {
            return new DateTime(
                dateTime.Year,
                dateTime.Month,
                dateTime.Day,
                hours, minutes, seconds, milliseconds,
                dateTime.Kind);
        }

        /// <summary>
        /// Prefixes the German two-letter weekday to "dd.MM" or "dd.MM.yy". For a null dt the day
        /// stays empty and the null date string concatenates as empty, so the result is a single
        /// space.
        /// </summary>
        public static string ToGermanDateWithDay(DateTime? dt, bool shortDate = false)
        {
            string day = string.Empty;
            switch (dt?.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    day = "Mo";
                    break;
                case DayOfWeek.Tuesday:
                    day = "Di";
                    break;
                case DayOfWeek.Wednesday:
                    day = "Mi";
                    break;
                case DayOfWeek.Thursday:
                    day = "Do";
                    break;
                case DayOfWeek.Friday:
                    day = "Fr";
                    break;
                case DayOfWeek.Saturday:
                    day = "Sa";
                    break;
                case DayOfWeek.Sunday:
                    day = "So";
                    break;
            }
            return (day + " " + dt?.ToString(shortDate ? "dd.MM" : "dd.MM.yy"));
        }




        /// <summary>
        /// Splits text longer than 125 characters into consecutive 125-character chunks keyed "Part
        /// 1:", "Part 2:" and so on. Text of 125 characters or fewer returns an empty dictionary,
        /// not a single part. Failures, such as a null message, are reported through
        /// Crashes.TrackError, and whatever was collected is returned.
        /// </summary>
        public static Dictionary<string, string> GetStringsParts(string messageForAppCenter, int v)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            try
            {


                int step = 125;//The maximum length is 125 and the minimum 1.
                if (messageForAppCenter.Length > step)
                {
                    // Ceiling division. For example, 300 characters give ceil(300 / 125.0) = 3
                    // parts.
                    int numOfParts = (int)Math.Ceiling(messageForAppCenter.Length / (double)step);
                    for (int i = 0; i < numOfParts; i++)
                    {
                        // Continuing the 300-character example, parts 1 and 2 take 125 characters
                        // each from offsets 0 and 125. Part 3 starts at 250, where 250 + 125 >
                        // 300, so its length is clipped to 300 - 250 = 50.
                        dictionary.Add("Part " + (i + 1) + ":", messageForAppCenter.Substring((i) * step, (i) * step + step > messageForAppCenter.Length ? messageForAppCenter.Length - ((i) * step) : step));
                    }
                }
            }
            catch (Exception E)
            {
                Crashes.TrackError(E, new Dictionary<string, string>
                        {
                            { "Location", "GetStringsParts" },
                            {"Username",AppSettings.UserName }
                        });
            }
            return dictionary;


        }




        /// <summary>
        /// Maps a Monday-first 1..7 numbering to DayOfWeek. Both 7 and 0 mean Sunday, and any other
        /// number falls back to Monday.
        /// </summary>
        public static DayOfWeek GetDayOfWeek(int day)
        {
            switch (day)
            {
                case 1:
                    return DayOfWeek.Monday;
                case 2:
                    return DayOfWeek.Tuesday;
                case 3:
                    return DayOfWeek.Wednesday;
                case 4:
                    return DayOfWeek.Thursday;
                case 5:
                    return DayOfWeek.Friday;
                case 6:
                    return DayOfWeek.Saturday;
                case 7:
                    return DayOfWeek.Sunday;
                case 0:
                    return DayOfWeek.Sunday;


            }
            return DayOfWeek.Monday;

        }
        /// <summary>
        /// Converts the Monday-first numbering to one where Sunday is 1. For example, 1 becomes 2,
        /// 6 becomes 7, and 7 or 0 become 1.
        /// </summary>
        public static int GetDayOfWeekForJavaCalendarNumber(this int day)
        {
            if (day == 7 || day == 0)
                return 1;
            return day + 1;
        }
        /// <summary>
        /// Like ToGermanDateWithDay, but the date pattern itself carries an optional line break and
        /// a leading space. A Monday with secondLine set therefore renders "Mo", a newline, a
        /// space, then day.month and, unless shortDate, ".yy". dt must have a value because .Value
        /// is read.
        /// </summary>
        public static string ToGermanDateWithDayWithNewLine(DateTime? dt, bool secondLine, bool shortDate = false)
        {
            string day = string.Empty;
            switch (dt?.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    day = "Mo";
                    break;
                case DayOfWeek.Tuesday:
                    day = "Di";
                    break;
                case DayOfWeek.Wednesday:
                    day = "Mi";
                    break;
                case DayOfWeek.Thursday:
                    day = "Do";
                    break;
                case DayOfWeek.Friday:
                    day = "Fr";
                    break;
                case DayOfWeek.Saturday:
                    day = "Sa";
                    break;
                case DayOfWeek.Sunday:
                    day = "So";
                    break;
            }
            return (day + dt.Value.ToString((secondLine ? "\n" : "") + " dd.MM" + (shortDate ? "" : ".yy")));
        }


        public static long DateTimeToJavaTimeStamp(DateTime value)
        {
            // The cast applies to TotalSeconds before the multiplication, so fractions of a second
            // are dropped. A value 1.7 s after the epoch gives 1000.
            return (long)(value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds * 1000;

        }
        public static DateTime JavaTimeStampToDateTime(double javaTimeStamp)
        {
            // Java timestamp is milliseconds past epoch
            System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            // Adds the milliseconds to the UTC epoch and then converts to the device's local time,
            // so the result's Kind is Local.
            dtDateTime = dtDateTime.AddMilliseconds(javaTimeStamp).ToLocalTime();
            return dtDateTime;
        }
        /// <summary>
        /// Two-digit-year date only. Null stays null.
        /// </summary>
        public static string ToGermanDateShort(this DateTime? dt) => !dt.HasValue ? null : dt.GetValueOrDefault().ToString("dd.MM.yy");
        /// <summary>
        /// 24-hour hours and minutes. Null stays null.
        /// </summary>
        public static string ToGermanTime(this DateTime? dt) => !dt.HasValue ? null : dt.GetValueOrDefault().ToString("HH:mm");
        /// <summary>
        /// "hh" reads the TimeSpan's Hours component, so days are dropped and 25 h 30 min prints
        /// "01:30".
        /// </summary>
        public static string ToGermanTime2(TimeSpan? ts) => !ts.HasValue ? null : ts.GetValueOrDefault().ToString(@"hh\:mm");
        /// <summary>
        /// "yyy" pads the year to at least three digits, so four-digit years print in full.
        /// </summary>
        public static string ToGermanDate(this DateTime? dt) => !dt.HasValue ? null : dt.GetValueOrDefault().ToString("dd.MM.yyy");

        /// <summary>
        /// Type 1 gives the theory-exam label, and every other number gives the practical-exam
        /// label.
        /// </summary>
        public static string GetPracticeType(this int type)
        {
            if (type == 1)
            {
                return "Theoretische Prüfung";
            }
            return "Praktische Prüfung";
        }




        /// <summary>
        /// Inclusive at both ends. The conflict checks subtract one minute from each end so that
        /// back-to-back bookings do not count as overlapping.
        /// </summary>
        public static bool Between(DateTime input, DateTime date1, DateTime date2)
        {
            return (input >= date1 && input <= date2);
        }


        /// <summary>
        /// Concatenates zero-padded two-digit parts and parses the result. For example, 9 and 5
        /// give "0905", which is 905, and 14 and 30 give 1430.
        /// </summary>
        public static int CombineHourMinute(int hour, int minute)
        {
            return Convert.ToInt32(hour.ToString("00") + minute.ToString("00"));
        }

        /// <summary>
        /// Checks the proposed slot against the student's driving log entries returned for today.
        /// date and time must parse in the German short form, and duration and each LogMin must be
        /// integer strings, otherwise .Value or int.Parse throws. The loop never stops early; any
        /// single match makes the result true.
        /// </summary>
        public static bool StudentConflict(int stdid, string date, string time, string duration, DateTime today)
        {
            var retval = false;
            var conflictLessons = DbLog.GetStudentFahrstunde(stdid, today);
            var edittingLesson = GermanShortStingToDateTime(date + " " + time, false).Value;
            edittingLesson = edittingLesson.AddSeconds(-1 * edittingLesson.Second);
            // With a 45-minute duration, a 10:00 start spans 10:00 to 10:44. An existing 10:45
            // entry therefore does not clash, while a 10:30 entry does.
            var edittingLessonEnd = edittingLesson.AddMinutes(int.Parse(duration)).AddMinutes(-1);
            foreach (var item in conflictLessons)
            {
                var itemStart = item.DateTime.Value; itemStart = itemStart.AddSeconds(-1 * itemStart.Second);
                var itemEnd = itemStart.AddMinutes(int.Parse(item.LogMin)).AddMinutes(-1);
                // The first two tests catch a proposed endpoint inside an existing entry. The last
                // two catch an existing entry lying wholly inside the proposal. Together they
                // detect any overlap of the closed intervals.
                if (Between(edittingLesson, itemStart, itemEnd) || Between(edittingLessonEnd, itemStart, itemEnd) || Between(itemStart, edittingLesson, edittingLessonEnd) || Between(itemEnd, edittingLesson, edittingLessonEnd))
                {
                    retval = true;
                }
            }
            return retval;
        }
        /// <summary>
        /// Looks at three sources in turn, and each later source is read only while no conflict has
        /// been found. They are the teacher's driving log entries for today, the lessons on the
        /// proposal's days, and the booked theory calendar events. Lessons and events whose id
        /// equals editingId are skipped, so an entry being edited does not clash with itself.
        /// </summary>
        public static bool TeacherConflict(int tchid, string date, string time, string duration, DateTime today, int editingId = 0)
        {
            var has_any_conflict = false;
            var conflictLessons = DbLog.GetTeacherFahrstunde(tchid, today);
            var edittingLesson = GermanShortStingToDateTime(date + " " + time, false).Value;
            edittingLesson = edittingLesson.AddSeconds(-1 * edittingLesson.Second);
            var edittingLessonEnd = edittingLesson.AddMinutes(int.Parse(duration)).AddMinutes(-1);
            foreach (var item in conflictLessons)
            {
                var itemStart = item.DateTime.Value; itemStart = itemStart.AddSeconds(-1 * itemStart.Second);
                var itemEnd = itemStart.AddMinutes(int.Parse(item.LogMin)).AddMinutes(-1);
                if (Between(edittingLesson, itemStart, itemEnd) || Between(edittingLessonEnd, itemStart, itemEnd) || Between(itemStart, edittingLesson, edittingLessonEnd) || Between(itemEnd, edittingLesson, edittingLessonEnd))
                {
                    has_any_conflict = true;
                }
            }
            if (!has_any_conflict)
            {
                // The range runs from midnight of the start's day to 23:59 of the end's day. A
                // proposal crossing midnight therefore loads lessons from both days.
                var lessons = DbLesson.GetAllLessonsFromTo(new DateTime(edittingLesson.Year, edittingLesson.Month, edittingLesson.Day, 0, 0, 0), new DateTime(edittingLessonEnd.Year, edittingLessonEnd.Month, edittingLessonEnd.Day, 23, 59, 0));
                foreach
                    (var item in lessons)
                {
                    if (tchid == item.LessonTeacherId && editingId != item.LessonId)
                    {
                        var itemStart = item.LessonDateTime.Value; itemStart = itemStart.AddSeconds(-1 * itemStart.Second);
                        var itemEnd = itemStart.AddMinutes(int.Parse(item.LessonMin)).AddMinutes(-1);
                        if (Between(edittingLesson, itemStart, itemEnd) || Between(edittingLessonEnd, itemStart, itemEnd) || Between(itemStart, edittingLesson, edittingLessonEnd) || Between(itemEnd, edittingLesson, edittingLessonEnd))
                        {
                            has_any_conflict = true;
                        }
                    }

                }
            }

            if (!has_any_conflict)
            {
                // Only booked events of the Theorie type count. Their end is EndDateTime minus one
                // minute, with no seconds trimmed.
                var events = DbCalendar.GetTeacherCalendarByDate(tchid, edittingLesson).FindAll(r => r.EventType == (int)CalendarType.Theorie && r.IsBooked == 1);
                foreach (var item in events)
                {
                    if (editingId != item.CalendarId)
                    {
                        var itemStart = item.StartDateTime.Value; itemStart = itemStart.AddSeconds(-1 * itemStart.Second);
                        var itemEnd = item.EndDateTime.Value.AddMinutes(-1);
                        if (Between(edittingLesson, itemStart, itemEnd) || Between(edittingLessonEnd, itemStart, itemEnd) || Between(itemStart, edittingLesson, edittingLessonEnd) || Between(itemEnd, edittingLesson, edittingLessonEnd))
                        {
                            has_any_conflict = true;
                        }
                    }
                }
            }
            return has_any_conflict;
        }
        /// <summary>
        /// Returns true at the first clash, checking three sources: the vehicle's calendar events,
        /// the vehicle's log entries, and that day's vehicle events. The day window comes from
        /// today, not from the date argument.
        /// </summary>
        public static bool VehicleConflict(int vehicleId, string date, string time, string duration, DateTime today, int editingId, bool isLog)
        {
            var dayStart = new DateTime(today.Year, today.Month, today.Day, 0, 0, 0);
            var dayEnd = new DateTime(today.Year, today.Month, today.Day, 23, 59, 0);
            var events = DbCalendar.GetVehicleCalendarByDate(vehicleId, today);
            var EdtitingEvent = GermanShortStingToDateTime(date + " " + time, false).Value;
            var edittingEventStart = EdtitingEvent; edittingEventStart = edittingEventStart.AddSeconds(-1 * edittingEventStart.Second);
            var edittingEventEnd = edittingEventStart.AddMinutes(int.Parse(duration)); edittingEventEnd = edittingEventEnd.AddMinutes(-1);
            foreach (var item in events)
            {
                if (editingId != item.CalendarId)
                {
                    var itemStart = item.StartDateTime.Value; itemStart = itemStart.AddSeconds(-1 * itemStart.Second);
                    var itemEnd = item.EndDateTime.Value; itemEnd = itemEnd.AddMinutes(-1);
                    if (Between(edittingEventStart, itemStart, itemEnd) || Between(edittingEventEnd, itemStart, itemEnd) || Between(itemStart, edittingEventStart, edittingEventEnd) || Between(itemEnd, edittingEventStart, edittingEventEnd))
                    {
                        return true;
                    }
                }
            }
            // When isLog is true, a log entry's LogId is compared with editingId. Otherwise its
            // CalendarId is compared, or -1 when it has none, so such an entry is skipped only if
            // editingId is also -1.
            var vehicleEvents = DbLog.GetVehcileFahrstunde(vehicleId, today);

            foreach (var item in vehicleEvents)
            {
                var id = -1;
                if (isLog) { id = item.LogId; }
                else
                {
                    if (item.CalendarId.HasValue)
                        id = item.CalendarId.Value;
                }
                if (editingId != id)
                {
                    var itemStart = item.DateTime.Value; itemStart = itemStart.AddSeconds(-1 * itemStart.Second);
                    var itemEnd = itemStart.AddMinutes(int.Parse(item.LogMin)); itemEnd = itemEnd.AddMinutes(-1);
                    if (Between(edittingEventStart, itemStart, itemEnd) || Between(edittingEventEnd, itemStart, itemEnd) || Between(itemStart, edittingEventStart, edittingEventEnd) || Between(itemEnd, edittingEventStart, edittingEventEnd))
                    {
                        return true;
                    }
                }
            }

            // Any vehicle event of the day flagged with availability check 1 blocks the booking
            // whatever its time.
            var vehiceleEvents = DbVehicle.GetVehicleEventsFromTo(vehicleId, dayStart, dayEnd);

            foreach (var item in vehiceleEvents)
            {
                if (item.vehicle_event_check_availability == 1)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True when the teacher has no working-hour rows, or when anything throws, for example a
        /// StartTime without a colon. Otherwise the first row whose WeekDay maps to the proposal's
        /// day decides the result. A non-working day gives false, and a working day requires the
        /// start at or after the row's start and the inclusive end at or before the row's end.
        /// </summary>
        public static bool CheckIsAvailableWorkingHours(int teacherId, string date, string time, string duration)
        {
            try
            {
                var d = DbWorkingHours.GetTeacherWorkingHours(teacherId);
                if (d.Count > 0)
                {
                    var start = GermanShortStingToDateTime(date + " " + time, false).Value;
                    start = start.AddSeconds(-1 * start.Second);
                    var end = start.AddMinutes(int.Parse(duration)).AddMinutes(-1);
                    foreach (var item in d)
                    {
                        if (start.DayOfWeek == GetDayOfWeek(item.WeekDay))
                        {
                            if (item.IsWorking == 0)
                            {
                                return false;
                            }
                            var stSplit = item.StartTime.Split(':').ToArray();
                            var enSplit = item.EndTime.Split(':').ToArray();
                            var stH = int.Parse(stSplit[0]);
                            var stM = int.Parse(stSplit[1]);
                            var enH = int.Parse(enSplit[0]);
                            var enM = int.Parse(enSplit[1]);
                            var st = new DateTime(start.Year, start.Month, start.Day, stH, stM, 0);
                            var en = new DateTime(end.Year, end.Month, start.Day, enH, enM, 0);
                            // For hours 08:00 to 16:00, a 15:15 start with 45 minutes ends at
                            // 15:59 and passes. A 15:30 start would end at 16:14 and fails.
                            if (start >= st && en >= end)
                            {
                                return true;

                            }
                            return false;

                        }
                        else if ((int)(start.DayOfWeek) == 0)
                        {
                            // When the proposal falls on a Sunday, the first row that is not for
                            // Sunday ends the scan with false.
                            return false;
                        }
                    }
                }
            }

            catch
            {
            }
            return true;
        }
        /// <summary>
        /// True when any of the student's classes has a theory test with TestStatus 2. The break
        /// leaves only the inner loop, but is_ok is never reset, so the result stays true. Null
        /// test lists are skipped.
        /// </summary>
        public static bool should_be_ckech_in_student_view(int student_id)
        {

            var is_ok = false;
            var student_classes = DbStudentClass.GetStudentClasses(student_id);
            foreach (var cls in student_classes)
            {
                var testDetails = DbTest.GetStudentTheoryTests(student_id, cls.StudentClassId);
                if (testDetails != null && testDetails.Count > 0)
                {

                    foreach (var td in testDetails)
                    {
                        if (td.TestStatus == 2)
                        {
                            is_ok = true;
                            break;
                        }
                    }
                }
            }
            return is_ok;
        }




        /// <summary>
        /// Requires the trimmed text to be wrapped in braces or brackets before trying Newtonsoft's
        /// JToken.Parse. Bare JSON scalars such as "42" therefore return false, and any parse
        /// exception also gives false.
        /// </summary>
        public static bool IsValidJSON(this string s)
        {
            bool valid = false;
            if (string.IsNullOrWhiteSpace(s))
                return false;
            s = s.Trim();
            if ((s.StartsWith("{") && s.EndsWith("}")) || (s.StartsWith("[") && s.EndsWith("]")))
            {
                try
                {

                    var obj = Newtonsoft.Json.Linq.JToken.Parse(s);
                    valid = true;
                }
                catch (Exception)
                {
                    valid = false;
                }
            }
            else
                return false;
            return valid;
        }
        public static bool CheckIsLoginSuccessful(byte[] resultBytes, bool isFromLogin, out string errorMessage)
        {
            errorMessage = null;
            try
            {

                if (resultBytes == null)
                {
                    return false;
                }


                var resulString = Encoding.UTF8.GetString(resultBytes, 0, resultBytes.Length);
                if (!IsValidJSON(resulString))
                {
                    return false;
                }
                // The error handler marks every deserialization error as handled. A member that
                // fails to convert is skipped and keeps its default or initializer value instead
                // of aborting the whole parse.
                var microsoftDateFormatSettings = new JsonSerializerSettings
                {
                    Error = (se, ev) =>
                    {
                        ev.ErrorContext.Handled = true;
                    }
                };
                // The Root instance only supplies the target type; the response is deserialized
                // into a new Root.
                var result = JsonConvert.DeserializeAnonymousType(resulString, new Root(), microsoftDateFormatSettings);
                // Status 1 is the only success value. AppSettings is written before the API-key
                // check, so a false result can still have updated the settings.
                if (result.status == 1)
                {

                    AppSettings.ApiKeyFl = result.data.apikey.dsms;
                    AppSettings.ApiKeyTc = result.data.apikey.learnapp;
                    AppSettings.IsBeta = result.data.connection.dsms_to_beta == 1;
                    AppSettings.Latitude = result.data.company.location.latitude;
                    AppSettings.Longitude = result.data.company.location.longitude;
                    AppSettings.FirmaIdiom = result.data.company.firma_idiom;
                    AppSettings.TeacherId = result.data.user.id;
                    try
                    {
                        // A missing settings object or a null minutes value falls back to 90.
                        AppSettings.DefaultMinutes = result.data?.user?.settings?.minutes ?? 90;
                    }
                    catch
                    {
                    }
                    AppSettings.ProfileImageUrl = result.data.user?.image ?? "";

                    try
                    {
                        // Both tables are recreated before their lists are checked, so entries
                        // from an earlier login are cleared even when the response has none.
                        // Failures in this block are swallowed and do not change the result.
                        DbRepository.RecreateTable<UserPermission>();
                        if (result.data.user.permissions != null && result.data.user.permissions.Count > 0)
                        {
                            var li = new List<UserPermission>();
                            foreach (var item in result.data.user.permissions)
                            {
                                // Each permission string becomes one UserPermission row.
                                li.Add(new UserPermission() { Permission = item });

                            }
                            DbRepository.GetInstance().InsertAll(li, true);
                        }

                        DbRepository.RecreateTable<Module>();
                        if (result.data.company.modules != null && result.data.company.modules.Count > 0)
                        {
                            DbRepository.GetInstance().InsertAll(result.data.company.modules, true);
                        }
                    }
                    catch
                    {
                    }




                    // Success also requires at least one of the two API keys to be non-empty.
                    if (string.IsNullOrEmpty(AppSettings.ApiKeyFl) && string.IsNullOrEmpty(AppSettings.ApiKeyTc))
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    // On a non-success status, and again when an exception is caught, a call
                    // coming from the login screen also triggers SyncAdapter.DeSyncWholeApp.
                    if (isFromLogin)
                    {
                        SyncAdapter.DeSyncWholeApp();
                    }
                }
            }
            catch (Exception e)
            {
                if (isFromLogin)
                {
                    SyncAdapter.DeSyncWholeApp();
                }
                Crashes.TrackError(e, new Dictionary<string, string>
                        {
                            { "Location", "CheckIsLoginSuccessful" },
                             { "ResponseLength", resultBytes.Length.ToString() }
                });
                return false;
            }
            return false;
        }
        /// <summary>
        /// Treats null, 0 and -1 alike as "no value".
        /// </summary>
        public static bool IsNullOrDefalultInt(this int? value)
        {
            if (value != null)
            {
                if (value == -1 || value == 0)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uppercases only the first character and leaves the rest unchanged. Null or empty input
        /// yields an empty string.
        /// </summary>
        public static String UppercaseFirst(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            return char.ToUpper(s[0]) + s.Substring(1);

        }
        /// <summary>
        /// Uppercases the first character and every lowercase character that follows a plain space.
        /// Tabs and hyphens do not start a word, so "ab-cd ef" becomes "Ab-cd Ef". A null value
        /// throws.
        /// </summary>
        public static string FirstCharToUpper(string value)
        {
            char[] array = value.ToCharArray();
            // Handle the first letter in the string.
            if (array.Length >= 1)
            {
                if (char.IsLower(array[0]))
                {
                    array[0] = char.ToUpper(array[0]);
                }
            }
            // Scan through the letters, checking for spaces.
            // ... Uppercase the lowercase letters following spaces.
            for (int i = 1; i < array.Length; i++)
            {
                if (array[i - 1] == ' ')
                {
                    if (char.IsLower(array[i]))
                    {
                        array[i] = char.ToUpper(array[i]);
                    }
                }
            }
            return new string(array);
        }
        /// <summary>
        /// A null price or an empty PriceP1 gives null. A fixed price returns PriceP1 unchanged in
        /// value. Otherwise the price is scaled by 45-minute units, so 60 for 90 minutes gives
        /// "120". Exceptions are reported through Crashes.TrackError and yield "0".
        /// </summary>
        public static string CalculateCurrPrice(Price price, int duration)
        {
            try
            {
                if (string.IsNullOrEmpty(price?.PriceP1))
                    return null;
                if (price.PriceIsFix == 1)
                {
                    return To2Decimal(StringToDecimal(price.PriceP1));
                }
                else
                {
                    return To2Decimal(StringToDecimal(price.PriceP1) * PortableGlobalHelper.MinToHourPrecise(duration));

                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>
                        {
                            { "UserName", AppSettings.UserName.ToString() },
                            { "Location", "PortableGlobalHelper.CalculateCurrPrice" },
                });
                return "0";
            }
        }

        public static bool IsVehicleRequiredForClass(string cls)
        {
            // Exact, case-sensitive match against three class codes. Every other code, including
            // lowercase variants, needs no vehicle.
            if (cls == "B" || cls == "BA" || cls == "B197")
                return true;
            return false;

        }
        /// <summary>
        /// The two running log types need no vehicle, and every other type does. If the name lookup
        /// returns null, reading log_type_id throws.
        /// </summary>
        public static bool IsVehicleRequiredForLogType(string name)
        {
            var logype = DbLogType.GetLogTypeByName(name);
            var logtypeId = logype.log_type_id;
            if (logtypeId == (int)LogTypeIds.Laufend || logtypeId == (int)LogTypeIds.BKLaufend)
                return false;
            return true;
        }



        /// <summary>
        /// The field initializers copy the current AppSettings values. When the response omits a
        /// key, deserialization keeps that value and the login writes the old setting back
        /// unchanged. A missing apikey object, however, leaves the property null, and the login
        /// path then throws and is caught.
        /// </summary>
        public class Apikey
        {
            public string dsms = AppSettings.ApiKeyFl;
            public string learnapp = AppSettings.ApiKeyTc;
        }

        public class Connection
        {
            /// <summary>
            /// Encodes the current beta flag as 1 or 0, so a response without dsms_to_beta keeps
            /// the existing setting.
            /// </summary>
            public int dsms_to_beta = AppSettings.IsBeta ? 1 : 0;
        }

        public class Location
        {
            /// <summary>
            /// Defaults to the stored coordinates, so a response without them leaves
            /// AppSettings.Latitude and AppSettings.Longitude unchanged.
            /// </summary>
            public double latitude = AppSettings.Latitude;
            public double longitude = AppSettings.Longitude;
        }

        public class Company
        {
            public Location location { get; set; }
            public List<Module> modules { get; set; }
            /// <summary>
            /// Defaults to an empty string, so a response without firma_idiom clears
            /// AppSettings.FirmaIdiom.
            /// </summary>
            public string firma_idiom = "";
        }

        public class WorkingHour
        {
            public int day_of_week { get; set; }
            public string start_time { get; set; }
            public string end_time { get; set; }
            public int is_working { get; set; }
        }

        public class Settings
        {
            /// <summary>
            /// Starts at 90. An explicit JSON null sets it to null, which CheckIsLoginSuccessful
            /// then turns back into 90.
            /// </summary>
            public int? minutes = 90;
        }

        public class User
        {
            public int id { get; set; }
            public Settings settings { get; set; }
            public List<string> permissions { get; set; }
            /// <summary>
            /// Defaults to an empty string, so a response without an image clears the stored
            /// profile image URL.
            /// </summary>
            public string image = "";
        }

        public class Data
        {
            public Apikey apikey { get; set; }
            public Connection connection { get; set; }
            public Company company { get; set; }
            public User user { get; set; }
        }

        public class Root
        {
            public int status { get; set; }
            /// <summary>
            /// Every member is read by CheckIsLoginSuccessful through direct member access. A
            /// missing data object, or a missing nested object it reads, throws and lands in that
            /// method's catch.
            /// </summary>
            public Data data { get; set; }
        }
    }
}
