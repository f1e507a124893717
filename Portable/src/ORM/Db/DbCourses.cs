/*
 * Looks up a course's ID by its exact name and can drop the Courses table, logging any error to
 * App Center Crashes with the user name.
 */
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portable.ORM.Db
{
    public static class DbCourses
    {
        public static int GetCourseId(string course)
        {
            try
            {
                var query = "SELECT * FROM Courses WHERE CourseName=?";

                var course1 = DbRepository.GetInstance().Query<Courses>(query, course).FirstOrDefault();

                // An unknown name and a failed query both give 0. If several rows share the name,
                // the first returned row wins.
                return course1?.CourseID ?? 0;
            }
            catch (Exception error)
            {
                Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });

                return 0;
            }
        }
        public static bool DeleteCoursesTable()
        {
            try
            {
                // True only means the drop did not throw.
                DbRepository.GetInstance().DropTable<Courses>();
                return true;
            }
            catch (Exception error)
            {
                Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });

                return false;
            }
        }


    }
}
