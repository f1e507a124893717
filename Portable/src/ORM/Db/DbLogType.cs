/*
 * Reads LogType rows through the shared SQLite connection and offers them in several filtered
 * forms. These are driving types, lesson types with and without the 'watching_drive' idiom, types
 * by minute-category idiom or by access id, single types by id or by name, and lists holding only
 * the names. Methods that query the database catch every exception, report it to App Center
 * Crashes with the user name, and fall back to null, false, an empty string or an empty list. The
 * three name-list methods have no handler of their own and rely on that fallback.
 */
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portable.ORM.Db
{
    public static class DbLogType
    {

        /// <summary>
        /// Deletes the log type table.
        /// </summary>
        /// <returns><c>true</c> if the table was dropped, <c>false</c> otherwise.</returns>
        public static bool DeleteLogTypeTable()
        {
            try
            {
                // Drops the LogType table; true only reports that no exception was thrown.
                DbRepository.GetInstance().DropTable<LogType>();
                return true;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return false;
            }
        }

        /// <summary>
        /// Gets all log types.
        /// </summary>
        /// <returns>List&lt;LogType&gt;.</returns>
        public static List<LogType> GetAllLogTypes()
        {
            try
            {
                // The list is unordered; GetLogTypeByName scans it in whatever order SQLite
                // returns.
                return DbRepository.GetInstance().Query<LogType>("SELECT * FROM LogType");
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<LogType>();
            }
        }

        /// <summary>
        /// Gets the driving log types.
        /// </summary>
        /// <returns>List&lt;LogType&gt;.</returns>
        public static List<LogType> GetDrivingLogTypes()
        {
            try
            {
                // Driving types are those whose log_type_is_driving column equals the bound value
                // 1, sorted by fl_logtype_order.
                return DbRepository.GetInstance().Query<LogType>("SELECT * FROM LogType WHERE log_type_is_driving=? order by fl_logtype_order ", 1);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<LogType>();
            }
        }

        /// <summary>
        /// Gets the driving log type ids string.
        /// </summary>
        /// <returns>System.String.</returns>
        public static string GetDrivingLogTypeIdsString()
        {
            try
            {
                // Repeats the GetDrivingLogTypes query and joins the ids with ", " in the same
                // order.
                List<LogType> allLogTypes = DbRepository.GetInstance().Query<LogType>("SELECT * FROM LogType WHERE log_type_is_driving=? order by fl_logtype_order ", 1);
                string toReturn = "";
                foreach (LogType lt in allLogTypes)
                {
                    toReturn += lt.log_type_id.ToString() + ", ";
                }
                // Every id gets a trailing separator, which is cut here: ids 3, 7 and 12 build "3,
                // 7, 12, " and become "3, 7, 12". A single id gives "3, ", of length 3, which
                // becomes "3"; with no rows the string stays empty.
                toReturn = toReturn.Length > 2 ? toReturn.Substring(0, toReturn.Length - 2) : "";
                return toReturn;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return "";
            }
        }

        /// <summary>
        /// Gets the lesson log types.
        /// </summary>
        /// <returns>List&lt;LogType&gt;.</returns>
        public static List<LogType> GetLessonLogTypes()
        {
            try
            {
                // Takes the driving types except those whose idiom is 'watching_drive', the idiom
                // that GetLessonLogTypesForASF selects.
                return DbRepository.GetInstance().Query<LogType>("SELECT * FROM LogType WHERE log_type_is_driving=? AND log_type_idiom != 'watching_drive' order by fl_logtype_order ", 1);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<LogType>();
            }
        }
        /// <summary>
        /// Gets the by log minute cateogry idiom.
        /// </summary>
        /// <param name="catidiom">The catidiom.</param>
        /// <returns>List&lt;LogType&gt;.</returns>
        public static List<LogType> GetByLogMinuteCateogryIdiom(string catidiom)
        {
            try
            {
                // Matches the category idiom exactly through a bound parameter; a null catidiom
                // compares as SQL NULL and so matches no rows.
                return DbRepository.GetInstance().Query<LogType>("SELECT * FROM LogType WHERE log_minute_cateogry_idiom=? order by fl_logtype_order ", catidiom);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<LogType>();
            }
        }
        /// <summary>
        /// Gets the lesson log types for verwaltung.
        /// </summary>
        /// <returns>List&lt;LogType&gt;.</returns>
        public static List<LogType> GetLessonLogTypesForVerwaltung()
        {
            try
            {
                // Selects rows with fl_access_id equal to 1 and no ORDER BY, so
                // GetLessonNamesForVerwaltung gets names in whatever order SQLite returns.
                return DbRepository.GetInstance().Query<LogType>("SELECT * FROM LogType WHERE fl_access_id=? ", 1);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<LogType>();
            }
        }

        /// <summary>
        /// Gets the lesson log types for asf.
        /// </summary>
        /// <returns>List&lt;LogType&gt;.</returns>
        public static List<LogType> GetLessonLogTypesForASF()
        {
            try
            {
                // Selects by idiom alone, without checking log_type_is_driving and without
                // ordering.
                return DbRepository.GetInstance().Query<LogType>("SELECT * FROM LogType WHERE log_type_idiom = ? ", "watching_drive");
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<LogType>();
            }
        }
        /// <summary>
        /// Gets the log type by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>LogType.</returns>
        public static LogType GetLogTypeById(int id)
        {
            try
            {
                // If several rows share the id, the first one returned wins; no rows gives null.
                List<LogType> currlts = DbRepository.GetInstance()
                .Query<LogType>("SELECT * FROM LogType WHERE log_type_id = ?", id); ;

                return currlts.Count == 0 ? null : currlts.FirstOrDefault();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }
        /// <summary>
        /// Gets the log type by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>LogType.</returns>
        public static LogType GetLogTypeByName(string name)
        {
            try
            {
                foreach (LogType oneLogType in GetAllLogTypes())
                {
                    // The comparison ignores spaces and letter case under the current culture, so
                    // "Night Drive" matches "nightdrive", and the first match in GetAllLogTypes
                    // order is returned. A null name, or a row with a null log_type_name reached
                    // before a match, throws and ends the search with null.
                    if (name.Replace(" ", "").Trim().ToLower() == oneLogType.log_type_name.Replace(" ", "").Trim().ToLower())
                    {
                        return oneLogType;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        /// <summary>
        /// Gets the lesson names.
        /// </summary>
        /// <returns>List&lt;System.String&gt;.</returns>
        public static List<string> GetLessonNames()
        {
            // With no try block here, a failure inside GetLessonLogTypes arrives as an empty list
            // and yields an empty name list; names keep the fl_logtype_order sequence.
            List<LogType> lts = GetLessonLogTypes();
            List<String> toReturn = new List<string>();
            foreach (LogType lt in lts)
            {
                toReturn.Add(lt.log_type_name);
            }
            return toReturn;
        }
        /// <summary>
        /// Gets the lesson names for verwaltung.
        /// </summary>
        /// <returns>List&lt;System.String&gt;.</returns>
        public static List<string> GetLessonNamesForVerwaltung()
        {
            // Names come out in the unordered sequence that GetLessonLogTypesForVerwaltung
            // returns.
            List<LogType> lts = GetLessonLogTypesForVerwaltung();
            List<String> toReturn = new List<string>();
            foreach (LogType lt in lts)
            {
                toReturn.Add(lt.log_type_name);
            }
            return toReturn;
        }

        /// <summary>
        /// Gets the lesson names for asf.
        /// </summary>
        /// <returns>List&lt;System.String&gt;.</returns>
        public static List<string> GetLessonNamesForASF()
        {
            // Returns the names of every type carrying the 'watching_drive' idiom, or an empty
            // list when the lookup fails.
            List<LogType> lts = GetLessonLogTypesForASF();
            List<String> toReturn = new List<string>();
            foreach (LogType lt in lts)
            {
                toReturn.Add(lt.log_type_name);
            }
            return toReturn;
        }
    }
}
