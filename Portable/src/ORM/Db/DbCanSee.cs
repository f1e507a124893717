/*
 * Reads and drops the CanSee table, whose rows pair a TeacherId with the CanSeeId of another
 * teacher. Both lookups keep only pairs where the seen teacher is not archived. Every method
 * reports failures to App Center Crashes, tagged with the current user name, and returns false or
 * an empty list instead of throwing.
 */
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portable.ORM.Db
{
    public static class DbCanSee
    {
        public static bool DeleteCanSeeTable()
        {
            try
            {
                // Drops the whole table, not just its rows, so it is gone until something creates
                // it again.
                DbRepository.GetInstance().DropTable<CanSee>();
                return true;
            }
            catch (Exception error)
            {
                Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });

                return false;
            }
        }

        public static List<CanSee> GetPermission(int teaid)
        {
            try
            {
                var query = "SELECT c.TeacherId, c.CanSeeId FROM CanSee c " +
                            "join Teacher t on c.TeacherId = t.TeacherId "+
                            "where (select isTeacherArchived from Teacher tc where tc.TeacherId = c.CanSeeId ) = 0 "+
                            " and c.TeacherId=?";

                List<CanSee> can = DbRepository.GetInstance().Query<CanSee>(query, teaid);

                return can;
            }
            catch (Exception error)
            {
                Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });

                // A teacher with no visible colleagues also gets an empty list, so callers cannot
                // tell failure from no rows.
                return new List<CanSee>();
            }

        }
        public static bool CanSee(int teacherId, int CanseeTeacherId)
        {
            try
            {
                var query = "SELECT c.TeacherId, c.CanSeeId FROM CanSee c " +
                            "join Teacher t on c.TeacherId = t.TeacherId " +
                            "where (select isTeacherArchived from Teacher tc where tc.TeacherId = c.CanSeeId ) = 0 "+
                            " and c.TeacherId = ? and c.CanSeeId = ?";

                var can = DbRepository.GetInstance().Query<CanSee>(query, teacherId, CanseeTeacherId).FirstOrDefault();

                // True when at least one matching, non-archived pair exists; duplicate pairs
                // change nothing.
                return can != null;
            }
            catch (Exception error)
            {
                Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });

                return false;
            }
        }
    }
}
