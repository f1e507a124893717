/*
 * Drops the StudentCourses table through the shared connection from DbRepository.GetInstance(). It
 * returns true when that succeeds; otherwise it reports the exception to App Center Crashes and
 * returns false.
 */
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;
using System;
using System.Collections.Generic;

namespace Portable.ORM.Db
{
    public static class DbStudentCourses
    {
        public static bool DeleteStudentCoursesTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<StudentCourses>();
                return true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return false;
            }
        }
    }
}
