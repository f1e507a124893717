/*
 * Answers permission checks against the locally stored UserPermission table, where a permission is
 * granted exactly when a row with that Permission value exists. The array overload calls the
 * single check once per entry, so each name costs one query. Errors are reported to App Center
 * Crashes and treated as denial or as an empty list.
 */
using Portable.ORM.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Portable.Helpers;
using Plugin.Settings;
using SQLite;

namespace Portable.ORM.Db
{
    public static class DbUserPermissions
    {
        public static bool DeletePermisionsTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<UserPermission>();
                return true;
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return false;
            }
        }

        public static List<UserPermission> GetPermissions()
        {
            try
            {
                 return DbRepository.GetInstance().Query<UserPermission>("SELECT * FROM UserPermission");
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return new List<UserPermission>();
            }
        }

        public static bool UserCan(string permission)
        {
            try
            {
                // Any matching row grants the permission. A database error falls into the catch
                // and counts as not granted.
                return DbRepository.GetInstance().Query<UserPermission>("SELECT * FROM UserPermission where Permission = ? ", permission).FirstOrDefault() != null;
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return false;
            }
        }

        public static bool UserCan(string[] permission, bool mustmatchall = false)
        {
            try
            {
                bool res3 = false;
                // Example for ["a", "b"] where only "a" is stored: without mustmatchall the loop
                // returns true at "a", and with it "b" fails and false is returned. An empty array
                // returns false in both modes. A null array throws in foreach and ends in the
                // catch with false.
                foreach (string p in permission)
                {
                    bool res = UserCan(p);
                    if (mustmatchall)
                    {
                        if (!res) return false;
                        // Records that at least one permission was checked and passed, so reaching
                        // the end of the loop in all-match mode returns true.
                        res3 |= true;
                        continue;
                    }
                    if (res) return true;
                }

                return res3;
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return false;
            }
        }


    }
}
