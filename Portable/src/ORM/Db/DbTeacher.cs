/*
 * Reads and totals teacher data from the local database behind DbRepository.GetInstance(), adding
 * up working minutes from logs, lessons and calendar entries. Most methods catch any exception,
 * report it to App Center Crashes with AppSettings.UserName attached, and return a fallback (empty
 * list, null, false or 0) instead of throwing, so callers should read those values as possibly
 * meaning failure. The calendar totals use DbCalendar lookups. ExceededDailyLimitPractice uses
 * CalculateTeachersCalendarMinutes to check a daily cap.
 */
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portable.ORM.Db
{
    public static class DbTeacher
    {
        /// <summary>
        /// Returns every Teacher row unfiltered. An empty list can mean either that no teachers are
        /// stored or that the query failed.
        /// </summary>
        public static List<Teacher> GetAllTeachers()
        {
            try
            {
                return DbRepository.GetInstance().Query<Teacher>("SELECT * FROM Teacher ");
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } }); return new List<Teacher>(); }
        }

        /// <summary>
        /// Calls CreateAllTables before reading teachers, then reports logged in only when at least
        /// one teacher row exists and AppSettings.ApiKeyFl is non-empty. Any exception, including
        /// one from table creation, gives false.
        /// </summary>
        public static bool IsLogedIn()
        {
            try
            {
                DbRepository.CreateAllTables();
                return ((GetAllTeachers().Count > 0) && (!string.IsNullOrEmpty(AppSettings.ApiKeyFl)));
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } }); return false; }
        }


        /// <summary>
        /// Works like GetAllTeachers but keeps only rows whose IsTeacher is 1.
        /// </summary>
        public static List<Teacher> GetInstructors()
        {
            try
            {
                return DbRepository.GetInstance().Query<Teacher>("SELECT * FROM Teacher WHERE IsTeacher=1");
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } }); return new List<Teacher>(); }
        }

        /// <summary>
        /// Sums a mixed list. Each Log adds its parsed LogMin unless its LogType is 6, and a null
        /// LogMin counts as "0". When ges is true, each LessonDetail adds the LessonMin of the
        /// lesson it fetches by LessonId. Items of any other type are ignored, and a null list
        /// gives 0. Example: a type-1 Log with "45", a type-6 Log with "30" and a LessonDetail
        /// whose lesson has "90" give 135 with ges true and 45 with ges false.
        /// </summary>
        public static decimal CalculateTeachersLogMinutes(List<object> currentList, bool ges = false)
        {
            try
            {
                decimal Minutes = 0;
                if (currentList is not null)
                    foreach (object tlog in currentList)
                    {
                        if (tlog is Log log)
                        {
                            if (log.LogType != 6)
                            {
                                Minutes += PortableGlobalHelper.StringToDecimal(log.LogMin ?? "0");
                            }
                        }

                        if (ges)
                            if (tlog is LessonDetail Lesson)
                            {
                                // Does one database lookup per LessonDetail. A missing lesson or a
                                // null LessonMin falls back to "0".
                                Minutes += PortableGlobalHelper.StringToDecimal(DbLesson.GetLessonByLessonId(Lesson.LessonId)?.LessonMin ?? "0");
                            }
                    }

                return Minutes;
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } }); return 0; }
        }

        /// <summary>
        /// Totals the minutes of vehicle calendar entries on the given date. A null vehicleId gives
        /// 0. Only EventType 2 entries count, and an entry whose LogType parses to 19 is skipped
        /// unless ges is true.
        /// </summary>
        public static decimal CalulateVehicleCalendarMinutes(DateTime date, int? vehicleId, bool ges = false, bool onlybooked = false)
        {
            try
            {
                decimal Minutes = 0;
                if (vehicleId.HasValue)
                {

                    foreach (Calendar tvalue in DbCalendar.GetVehicleCalendarByDate(vehicleId.Value, date))
                    {
                        // When onlybooked is false every entry passes. Otherwise only entries with
                        // IsBooked equal to 1 pass.
                        if (onlybooked == false | tvalue.IsBooked == 1)
                        {
                            // An entry needs both a start and an end, and its start must fall on
                            // the same calendar day as date. The end's day is not checked.
                            if (tvalue.StartDateTime.HasValue)
                                if (tvalue.StartDateTime.Value.Date == date.Date)
                                {

                                    if (tvalue.EndDateTime.HasValue)
                                    {
                                        var minute = PortableGlobalHelper.MinutesBetween(tvalue.StartDateTime.Value, tvalue.EndDateTime.Value);
                                        if (tvalue.EventType == 2)
                                        {
                                            // A null or unparsable LogType leaves ltype at 0, so
                                            // that entry is still counted.
                                            int.TryParse(tvalue.LogType, out var ltype);
                                            if (!(19 == ltype) | ges)
                                            {
                                                Minutes += minute;
                                            }
                                        }
                                    }
                                }
                        }
                    }
                }

                return Minutes;
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } }); return 0; }
        }

        /// <summary>
        /// Applies the same filters as the vehicle total to the teacher's calendar, and with ges
        /// true it also counts EventType 3 and 4 entries. Example: EventType 2 with LogType "5" for
        /// 60 minutes, EventType 2 with "19" for 30, and EventType 3 for 45 give 60 with ges false
        /// and 135 with ges true.
        /// </summary>
        public static decimal CalculateTeachersCalendarMinutes(DateTime date, int? teacherId, bool ges = false, bool onlybooked = false)
        {
            try
            {
                if (teacherId.HasValue is false)
                    return 0;

                List<Calendar> CalendarList = DbCalendar.GetTeacherCalendarByDate(teacherId.Value, date);
                decimal Minutes = 0;
                if (CalendarList is not null)
                    foreach (Calendar tvalue in CalendarList)
                    {
                        if (onlybooked == false | tvalue.IsBooked == 1)
                        {
                            if (tvalue.StartDateTime.HasValue)
                                if (tvalue.StartDateTime.Value.Date == date.Date)
                                {

                                    if (tvalue.EndDateTime.HasValue)
                                    {
                                        var minute = PortableGlobalHelper.MinutesBetween(tvalue.StartDateTime.Value, tvalue.EndDateTime.Value);
                                        if (tvalue.EventType == 2)
                                        {
                                            int.TryParse(tvalue.LogType, out var ltype);
                                            if (!(19 == ltype) | ges)
                                            {
                                                Minutes += minute;
                                            }
                                        }

                                        if (tvalue.EventType == 3)
                                            if (true == ges)
                                                Minutes += minute;

                                        if (tvalue.EventType == 4)
                                            if (true == ges)
                                                Minutes += minute;
                                    }
                                }
                        }
                    }

                return Minutes;
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } }); return 0; }
        }

        /// <summary>
        /// Prefers the first row flagged IsCurrentTeacher=1. When no row is flagged, it falls back
        /// to the teacher whose TeacherEmail equals AppSettings.UserName, which may itself be null.
        /// </summary>
        public static Teacher GetCurrenTeacher()
        {
            try
            {
                var teacher = DbRepository.GetInstance().Query<Teacher>("SELECT * FROM Teacher WHERE IsCurrentTeacher=1");
                if (teacher?.Count > 0)
                    return teacher.First();
                else
                    return GetTeacherByEmail(AppSettings.UserName);
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } }); return null; }
        }

        public static Teacher GetTeacherByEmail(string email)
        {
            try
            {
                return DbRepository.GetInstance().Query<Teacher>("select * from Teacher where TeacherEmail=?", email).FirstOrDefault();
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } }); return null; }
        }

        public static Teacher GetTeacherById(int id)
        {
            try
            {
                return DbRepository.GetInstance().Query<Teacher>("select * from Teacher where TeacherId=?", id).FirstOrDefault();
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } }); return null; }
        }

        /// <summary>
        /// Returns null before querying when either name part is null. Otherwise it returns the
        /// first teacher matching both parts exactly, or null.
        /// </summary>
        public static Teacher GetTeacherByName(string name, string surname)
        {
            try
            {
                if (name is null)
                    return null;

                if (surname is null)
                    return null;

                return DbRepository.GetInstance().Query<Teacher>("SELECT * FROM Teacher WHERE TeacherName =? AND TeacherSurname=?", name, surname).FirstOrDefault();
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } }); return null; }
        }

        /// <summary>
        /// Drops the whole Teacher table. Returns true only if DropTable completed without an
        /// exception.
        /// </summary>
        public static bool DeleteTeacherTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<Teacher>();
                return true;
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } }); return false; }
        }

        /// <summary>
        /// When no teacher has this id, GetTeacherById returns null and reading TeacherInit throws.
        /// That exception is caught here and becomes an empty string, and it is not reported to
        /// Crashes.
        /// </summary>
        public static string GetInitialsById(int teacherid)
        {
            try
            {
                return GetTeacherById(teacherid).TeacherInit;
            }
            catch (Exception) { return string.Empty; }
        }

        /// <summary>
        /// Counts only booked calendar minutes for the day, with ges false, and checks whether
        /// adding the new minutes goes strictly above 495. Example: 450 plus 60 gives 510 and
        /// returns true; 435 plus 60 gives exactly 495 and returns false.
        /// </summary>
        public static bool ExceededDailyLimitPractice(DateTime _date, int teacher_id, int minutes)
        {
            return CalculateTeachersCalendarMinutes(_date, teacher_id, false, true) + minutes > 495;
        }

    }
}
