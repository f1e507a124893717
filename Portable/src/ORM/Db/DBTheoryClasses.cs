/*
 * Reads and drops the local TheoryClasses table through the shared DbRepository instance.
 * GetAllTheoryClasses is the base read: the name lookup and the name list filter its result in
 * memory, while the id lookup queries SQL directly. Every failure is reported to App Center
 * Crashes, tagged with the user name, and turned into a fallback value instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Portable.Helpers;
using Portable.ORM.Model;
using Plugin.Settings;

namespace Portable.ORM.Db
{
    public static class DBTheoryClasses
    {
        public static bool DeleteTheoryClassesTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<TheoryClasses>();
                return true;
            }
            catch (Exception e)
            {
                // Failure is signalled by false rather than by an exception, so callers must check
                // the result.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return false;
            }
        }

        public static List<TheoryClasses> GetAllTheoryClasses()
        {
            try
            {
                return DbRepository.GetInstance().Table<TheoryClasses>().ToList();
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return new List<TheoryClasses>();
            }
        }

        public static TheoryClasses GetTheoryClassByName(string name)
        {
            try
            {
                if(name != null)
                {
                    // Scans every row in memory and strips spaces from both sides before
                    // comparing, so "Class B" matches a ClassGroup of "ClassB". The first match in
                    // table order wins, and a null name skips the scan and returns null.
                    foreach (TheoryClasses el in GetAllTheoryClasses())
                    {
                        if (name.Replace(" ","") == el.ClassGroup.Replace(" ", ""))
                        {
                            return el;
                        }
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                // A failure here, including a row whose ClassGroup is null, returns an empty
                // TheoryClasses rather than null, so callers get different results for not found
                // and error.
                return new TheoryClasses();
            }
        }

        public static TheoryClasses GetTheoryClassById(int id)
        {
            try
            {
                // Matches the LessonGroupId column, not a primary key, and when several rows share
                // the value only the first returned is used.
                var list = DbRepository.GetInstance()
                    .Query<TheoryClasses>("SELECT * FROM TheoryClasses WHERE LessonGroupId=?", id);
                return list.Count == 0 ? null : list.FirstOrDefault();
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return new TheoryClasses();
            }
        }

        public static List<string> GetAllClassNames()
        {
            List<TheoryClasses> theoryclasses = GetAllTheoryClasses();
            List<string> names = new List<string>();
            // Names come out in table order, with duplicates and null ClassGroup values kept.
            // Because GetAllTheoryClasses returns an empty list on failure, an error yields no
            // names.
            foreach (TheoryClasses _ in theoryclasses)
            {
                    names.Add(_.ClassGroup);
            }

            return names;
        }
        
    }
}
