/*
 * Static helpers over the Schclass table and over the per-class minute counters of student-class
 * rows, all using the shared connection from DbRepository.GetInstance. Lookups take a class id or
 * name and return the first matching row or one of its fields. Each helper catches its own
 * exceptions, reports them to App Center with the user name, and returns a fallback such as an
 * empty string, null, false or 0. UpdateMinutes reads a student's class entries and a log type,
 * adds or subtracts minutes on one category, and writes the row back through DbRepository.Update.
 */
using System;
using Portable.ORM.Model;
using System.Linq;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;

namespace Portable.ORM.Db
{
    public static class DbSchclass
    {
        public static bool DeleteSchclassTable()
        {
            try
            {
                // Drops the table with all its rows. Lookups here then throw, are reported and
                // return their fallbacks until the table is created again, for example with
                // DbRepository.CreateTable("schclass").
                DbRepository.GetInstance().DropTable<Schclass>();
                return true;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return false;
            }
        }

        public static string ClassToString(int classId)
        {
            try
            {
                // Id 0 returns an empty string without a query; an unknown id also gives an empty
                // string.
                if (classId == 0) return string.Empty;

                var current = DbRepository.GetInstance().Query<Schclass>("select * from Schclass where ClassId = ?", classId).FirstOrDefault();
                return current == null ? "" : current?.ClassName;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return string.Empty;
            }
        }


        public static bool ClassHasAccompanyingVehicle(int classId)
        {
            try
            {
                // True only when the row exists and AccompanyingVehicle is exactly 1; id 0, a
                // missing row or an error give false.
                if (classId == 0) return false;

                var current = DbRepository.GetInstance().Query<Schclass>("select * from Schclass where ClassId = ?", classId).FirstOrDefault();
                if (current != null && current.AccompanyingVehicle == 1)
                {
                    return true; // true when AccompanyingVehicle = 1
                }
                return false;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return false;
            }
        }

        /// <summary>
        /// Adds minutes (operation true) or subtracts them (false) on the one counter of the
        /// student's class entry chosen by the log type's minute category. For example, min "45",
        /// category "min_practice", operation false and MinPractice 120 leave MinPractice at 75.
        /// </summary>
        public static void UpdateMinutes(int studentid, string classid, string min, short type, bool operation)
        {
            try
            {
                var studentClassList = DbStudentClass.GetAllStudentClasses(studentid);
                // classid is converted on each comparison, so a non-numeric value throws and is
                // reported. A null list or no matching entry ends the call without writing.
                var stdClass = studentClassList?.Find(s => s.ClassId == Convert.ToInt32(classid));
                if (stdClass == null) return;

                // A missing log type makes the switch below dereference null; that is reported and
                // the row stays unchanged.
                var logType = DbLogType.GetLogTypeById(type);

                // min is converted with Convert.ToInt16 inside the chosen case, so non-numeric
                // text or a value outside -32768..32767 throws and nothing is written. A category
                // with no case changes no counter, but the row is still written back.
                switch (logType.log_minute_cateogry_idiom)
                {
                    case "min_practice":
                        if (operation) stdClass.MinPractice += Convert.ToInt16(min);
                        else stdClass.MinPractice -= Convert.ToInt16(min);
                        break;

                    case "min_base":
                        if (operation) stdClass.MinBase += Convert.ToInt16(min);
                        else stdClass.MinBase -= Convert.ToInt16(min);
                        break;

                    case "min_mag":
                        if (operation) stdClass.MinMag += Convert.ToInt16(min);
                        else stdClass.MinMag -= Convert.ToInt16(min);
                        break;

                    case "min_auto":
                        if (operation) stdClass.MinAuto += Convert.ToInt16(min);
                        else stdClass.MinAuto -= Convert.ToInt16(min);
                        break;

                    case "min_night":
                        if (operation) stdClass.MinNight += Convert.ToInt16(min);
                        else stdClass.MinNight -= Convert.ToInt16(min);
                        break;

                    case "min_other":
                        if (operation) stdClass.MinOther += Convert.ToInt16(min);
                        else stdClass.MinOther -= Convert.ToInt16(min);
                        break;

                    case "min_free":
                        if (operation) stdClass.MinFree += Convert.ToInt16(min);
                        else stdClass.MinFree -= Convert.ToInt16(min);
                        break;
                }
                DbRepository.Update(stdClass);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
            }
        }

        public static Schclass GetClassByName(string className)
        {
            try
            {
                // Exact ClassName match. With duplicate names the first returned row is used; null
                // means no match or an error.
                var current = DbRepository.GetInstance().Query<Schclass>("SELECT * FROM Schclass WHERE ClassName=?", className);
                return current.FirstOrDefault();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        public static int GetClassId(string className)
        {
            // 0 stands for both "not found" and "failed".
            var result = 0;
            try
            {
                var current = DbRepository.GetInstance().Query<Schclass>("SELECT * FROM Schclass WHERE ClassName=?", className).FirstOrDefault();
                if (current != null) result = current.ClassId;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
            }
            return result;
        }

        public static Schclass GetSchclassById(int id)
        {
            try
            {
                // First row for the id, or null when there is none or on error.
                var current = DbRepository.GetInstance().Query<Schclass>("select * from Schclass where ClassId = ?", id);
                return current.FirstOrDefault();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        public static string GetClassNameFromClassId(int classid)
        {
            try
            {
                var res = DbRepository.GetInstance().Query<Schclass>("SELECT * FROM Schclass WHERE ClassId=?", classid);
                // Returns null when no row exists, where ClassToString returns an empty string for
                // the same case.
                if (res.Count == 0) { return null; } else { return res.FirstOrDefault().ClassName; }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }
    }
}
