/*
 * Looks up and deletes the StudentClass rows that link students to classes, through the shared
 * connection from DbRepository.GetInstance(). Some lookups return the linked Student, and one
 * returns a display name through DbSchclass. As in the other Db classes, each method catches any
 * exception, reports it to App Center Crashes with AppSettings.UserName, and returns an empty
 * list, null, false or an empty string. ClassId 0 is excluded by some queries and included by
 * others, so the results of similar-looking methods can differ for the same student.
 */
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portable.ORM.Db
{
    public static class DbStudentClass
    {
        /// <summary>
        /// Drops the whole StudentClass table; returns true when no exception occurred.
        /// </summary>
        public static bool DeleteStudentClassTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<StudentClass>();
                return true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return false;
            }
        }

        /// <summary>
        /// Returns the student's class links with ClassId 0 left out; GetAllStudentClasses returns
        /// them all.
        /// </summary>
        public static List<StudentClass> GetStudentClasses(int studentid)
        {
            try
            {
                return DbRepository.GetInstance().Query<StudentClass>("SELECT * FROM StudentClass where StudentId=? AND ClassId !=0 ", studentid);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<StudentClass>();
            }
        }

        /// <summary>
        /// Returns the first of the student's links whose ClassId matches one of the two bound
        /// values, or null.
        /// </summary>
        public static StudentClass GetStudentGrundstoffClass(int studentid)
        {
            try
            {
                return DbRepository.GetInstance().Query<StudentClass>("SELECT * FROM StudentClass where StudentId=? AND (ClassId=? OR ClassId=?) ", studentid, null, 0).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        /// <summary>
        /// Resolves a StudentClassId to its Student through a LEFT JOIN on StudentId; the result is
        /// null when the link does not exist.
        /// </summary>
        public static Student GetStudentByStudentClass(int studentClassId)
        {
            try
            {
                return DbRepository.GetInstance().Query<Student>("SELECT Student.* FROM StudentClass LEFT JOIN Student ON StudentClass.StudentId=Student.StudentId WHERE StudentClassId=? ", studentClassId).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        public static Student GetStudentClassDetails(int studentClassId)
        {
            try
            {
                return DbRepository.GetInstance().Query<Student>("SELECT Student.* FROM StudentClass LEFT JOIN Class ON StudentClass.StudentId=Student.StudentId WHERE StudentClassId=? ", studentClassId).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        /// <summary>
        /// Unlike GetStudentClasses, this keeps rows with ClassId 0.
        /// </summary>
        public static List<StudentClass> GetAllStudentClasses(int studentid)
        {
            try
            {
                return DbRepository.GetInstance().Query<StudentClass>("SELECT * FROM StudentClass where StudentId=?", studentid);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<StudentClass>();
            }
        }

        /// <summary>
        /// Looks a link up by the student and class pair; the overload below looks it up by
        /// StudentClassId instead.
        /// </summary>
        public static StudentClass GetStudentClassById(int stdId, int classId)
        {
            try
            {
                return DbRepository.GetInstance().Query<StudentClass>("SELECT * FROM StudentClass where StudentId=? AND ClassId=?", stdId, classId).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        /// <summary>
        /// Returns the same row as GetStudentClass.
        /// </summary>
        public static StudentClass GetStudentClassById(int stdClass)
        {
            try
            {
                return DbRepository.GetInstance().Query<StudentClass>("SELECT * FROM StudentClass where StudentClassId=?", stdClass).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        /// <summary>
        /// Maps a StudentClassId to its class name through DbSchclass.ClassToString; returns an
        /// empty string when the link is missing or the query fails.
        /// </summary>
        public static string StudentClassName(int id)
        {
            try
            {
                var stdCl = DbRepository.GetInstance().Query<StudentClass>("select * from StudentClass where StudentClassId=?", id).FirstOrDefault();
                if (stdCl != null)
                    return DbSchclass.ClassToString(stdCl.ClassId);
                else
                    return string.Empty;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return string.Empty;
            }
        }

        public static StudentClass GetStudentClass(int studentClassId)
        {
            try
            {
                return DbRepository.GetInstance().Query<StudentClass>("select * from StudentClass where StudentClassId=?", studentClassId).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        /// <summary>
        /// Only ClassId is selected, so each returned StudentClass carries one distinct non-zero
        /// class id and nothing else.
        /// </summary>
        public static List<StudentClass> GetAllClassesUnique()
        {
            try
            {
                return DbRepository.GetInstance().Query<StudentClass>("SELECT DISTINCT ClassId FROM StudentClass WHERE ClassId !=0");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<StudentClass>();
            }
        }

    }
}
