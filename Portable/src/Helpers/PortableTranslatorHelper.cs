/*
 * Extension and helper methods that turn stored codes into German display text. Test statuses and
 * sync flags use fixed mappings, lesson and log types use DbLogType lookups by name or id, dates
 * become relative times, and comma-separated knowledge-area ids become a sorted label list. A
 * log-type lookup that finds nothing returns a fixed fallback value.
 */
using Portable.ORM.Db;
using Portable.ORM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portable.Helpers
{
    public static class PortableTranslatorHelper
    {
        /// <summary>
        ///     This function return the test status as a string from a given status id.
        /// </summary>
        public static string TestStatus(this int stat)
        {
            // Codes 0 to 5 map to fixed labels. Any other value, including negatives, yields an
            // empty string.
            switch (stat)
            {
                case 0:
                    return "gemeldet";
                case 1:
                    return "krank";
                case 2:
                    return "mit Erfolg";
                case 3:
                    return "ohne Erfolg";
                case 4:
                    return "abgebrochen";
                case 5:
                    return "nicht erschienen";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gibt den Synchronisierungsstatus der Fahrstunde zurück.
        /// </summary>
        public static string IsLogSynced(this bool status)
        {
            if (status == false)
                return " - ";
            return "Ok";
        }
        /// <summary>
        /// Returns the id as text, or "-1" when no log type has this name.
        /// </summary>
        public static string LessonTypeToKey(this string name)
        {
            var logType = DbLogType.GetLogTypeByName(name);
            if (logType == null)
                return "-1";
            return logType.log_type_id.ToString();
        }
        public static string LessonTypeToCalendarShortcut(this string name)
        {
            var logType = DbLogType.GetLogTypeByName(name);
            if (logType == null)
                return "no status";
            return logType.fl_logtype_shortcut;


        }
        public static Int16 LessonTypeToInt(this string name)
        {
            var logType = DbLogType.GetLogTypeByName(name);
            if (logType == null)
                return -1;
            return (short)logType.log_type_id;
        }
        public static string IntToLesonType(this int id)
        {
            var logType = DbLogType.GetLogTypeById(id);
            if (logType == null)
                return "";
            return logType.log_type_name;
        }
        public static string TypeToString(this string type)
        {
            // Only the literal "0" is looked up as id 0. Any other string that yields 0, such as
            // "abc" or "00", is looked up as -1 instead.
            int.TryParse(type, out var id);
            if (type != "0"  && id == 0)
            {
                id = -1;
            }
            var logType = DbLogType.GetLogTypeById(id);
            if (logType == null)
                return "-";
            return logType.fl_logtype_shortcut;
        }

        public static string TimeAgo(DateTime date)
        {
            // A future date gives a negative span and returns "jetzt".
            var timeSpan = DateTime.Now - date;

            if (timeSpan.TotalMinutes < 1)
            {
                return "jetzt";
            }

            if (timeSpan.TotalMinutes < 60)
            {
                var minutes = (int)timeSpan.TotalMinutes;
                if (minutes > 1)
                    return "vor " + minutes + " Minuten";
                return "vor einer Minute";
            }

            // Hours are rounded down: 90 minutes gives "vor 1 stunde".
            if (timeSpan.TotalHours < 24)
            {
                var hours = (int)timeSpan.TotalHours;
                if (hours > 1)
                    return "vor " + hours + " stunden";
                return "vor " + hours + " stunde";
            }

            // One whole day (24 to under 48 hours) shows as "Gestern". A span of a year or more
            // returns an empty string.
            if (timeSpan.Days < 365)
            {
                var days = (int)timeSpan.TotalDays;
                if (days > 1)
                    return "vor " + days + " tagen";
                return "Gestern";
            }

            return "";
        }

        public static string GetLessonKnowledgeAreas(string lessonKnowledgeAreas)
        {
            try
            {
                var output = "";
                if (!string.IsNullOrEmpty(lessonKnowledgeAreas))
                {
                    // Non-numeric and unknown ids are skipped. The rest are sorted by label and
                    // shown as label(group with every W removed). For example, label "B" with
                    // group "W1" becomes "B(1)".
                    var pushIds = lessonKnowledgeAreas.Split(',');
                    var knowledgeAreas = new List<KnowledgeArea>();
                    foreach (var id in pushIds)
                    {
                        if (int.TryParse(id, out var kId))
                        {
                            var knowledgeModel = DbKnowledgeArea.GetById(kId);
                            if (knowledgeModel != null)
                                knowledgeAreas.Add(knowledgeModel);
                        }
                    }

                    knowledgeAreas = knowledgeAreas.OrderBy(r => r.KnowledgeAreaLabel).ToList();
                    foreach (var model in knowledgeAreas)
                        output += model.KnowledgeAreaLabel + "(" +
                                  model.KnowledgeAreaClassGroup.Replace("W", "") + "), ";

                    // Removes the trailing ", ". Input with no resolvable ids returns an empty
                    // string.
                    if (output.Length > 2)
                        output = output.Remove(output.Length - 2);
                }

                return output;
            }
            catch
            {
                // Any exception, such as an area whose class group is null, returns null instead
                // of text.
                return null;
            }
        }
    }
}
