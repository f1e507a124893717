/*
 * Static helpers that read or drop the WorkingHours table through DbRepository. Each catches its
 * own exceptions, reports them to App Center Crashes with the user name, and returns false or null
 * instead of throwing.
 */
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portable.ORM.Db
{
    public static class DbWorkingHours
    {
        public static bool DeleteTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<WorkingHours>();
                return true;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return false;
            }
        }

        /// <summary>
        /// Uses a parameterized query and returns null both when no row matches and when the query
        /// fails, so callers cannot tell the two cases apart.
        /// </summary>
        public static WorkingHours GetWorkingHoursById(int id)
        {
            try
            {
                List<WorkingHours> whList = DbRepository.GetInstance().Query<WorkingHours>("SELECT * FROM WorkingHours WHERE Id=?", id);

                return whList.Count == 0 ? null : (WorkingHours)whList.FirstOrDefault();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        /// <summary>
        /// Returns an empty list when the teacher has no rows, but null when the query throws.
        /// </summary>
        public static List<WorkingHours> GetTeacherWorkingHours(int teacherId)
        {
            try
            {
                return DbRepository.GetInstance().Query<WorkingHours>("SELECT * FROM WorkingHours WHERE TeacherId = ?", teacherId);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }
    }
}
