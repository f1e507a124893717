/*
 * Manages the ToUpload queue table, whose rows carry a Controller and Function, an OriginalTableId
 * and an IsFailed flag. Pending work is read with IsFailed=0 and failed work with IsFailed=1.
 * Entries are removed one by one, by their source record, by student or lesson, or as all failures
 * at once. Deletes run through Query<ToUpload> with a DELETE statement, so success only means no
 * exception was raised, not that a row was removed. Each method catches its own exceptions,
 * reports them to App Center Crashes with the user name and returns false, null or an empty list.
 */
using System;
using System.Collections.Generic;
using Portable.ORM.Model;
using System.Linq;
using Portable.Helpers;
using Plugin.Settings;
using SQLite;

namespace Portable.ORM.Db
{
    public static class DbToUpload
    {
        public static List<ToUpload> GetAllUploads()
        {
            try
            {
                // Only rows not marked as failed are read, so entries in the error state are left
                // out; GetAll returns both kinds.
                return DbRepository.GetInstance().Query<ToUpload>("SELECT * FROM ToUpload WHERE IsFailed=0");
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                // An empty list is returned on error, so a failed read looks the same as an empty
                // queue.
                return new List<ToUpload>();
            }
        }

        public static List<ToUpload> GetAll()
        {
            try
            {
                // Returns every queued entry regardless of IsFailed.
                return DbRepository.GetInstance().Query<ToUpload>("SELECT * FROM ToUpload");
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return new List<ToUpload>();
            }
        }

        public static bool DeleteToUploadByOriginalId(string controller, string fn, int originalid)
        {
            try
            {
                var db = DbRepository.GetInstance();
                // A null fn widens the delete to every Function recorded for that controller and
                // original id; a non-null fn limits it to that one function.
                if (fn == null)
                {
                    db.Query<ToUpload>(
                        "DELETE FROM ToUpload WHERE OriginalTableId=? AND Controller=?",
                        originalid, controller);
                }
                else
                {
                    db.Query<ToUpload>(
                        "DELETE FROM ToUpload WHERE OriginalTableId=? AND Controller=? AND Function=?",
                        originalid, controller, fn);
                }

                // True is returned even when no row matched, since the statement's effect is not
                // checked.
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

        public static bool DeleteToUploadById(int id)
        {
            try
            {
                DbRepository.GetInstance().Query<ToUpload>(
                    "DELETE FROM ToUpload WHERE Id=? ",
                    id);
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

        public static bool DeleteToUpload(string controller, string function, int StudentId, int StudentClassId)
        {
            try
            {
                // Removes all queued entries of this function for the pair of student and student
                // class, whatever their IsFailed state.
                DbRepository.GetInstance().Query<ToUpload>(
                    "DELETE FROM ToUpload WHERE Controller=? AND "
                    + "Function=? AND StudentId=? AND StudentClassId=?",
                    controller, function, StudentId, StudentClassId);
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

        public static bool DeleteToUploadErfassung(string controller, string function, int StudentClassId, int lessonId)
        {
            try
            {
                // Works like DeleteToUpload but is keyed on the student class and the lesson
                // instead of the student.
                DbRepository.GetInstance().Query<ToUpload>(
                    "DELETE FROM ToUpload WHERE Controller=? AND "
                    + "Function=? AND StudentClassId=? AND LessonId=?",
                    controller, function, StudentClassId, lessonId);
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



        public static ToUpload GetToUploadByOriginalId(string controller, string fn, int originalid)
        {
            try
            {
                var db = DbRepository.GetInstance();
                // Mirrors the delete above, so a null fn ignores Function. Null comes back both
                // for no match and for an error, so callers can't tell them apart, and with
                // several matches only the first row from SQLite is used.
                if (fn == null)
                {
                    return db.Query<ToUpload>(
                            "SELECT * FROM ToUpload WHERE OriginalTableId=? AND Controller=?",
                            originalid, controller)
                        .FirstOrDefault();
                }

                return db.Query<ToUpload>(
                        "SELECT * FROM ToUpload WHERE OriginalTableId=? AND Controller=? AND Function=?",
                        originalid, controller, fn)
                    .FirstOrDefault();
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return null;
            }
        }

        public static ToUpload GetToUploadRaitings(string controller, string fn)
        {
            try
            {
                var db = DbRepository.GetInstance();
                // Unlike GetToUploadByOriginalId there is no null branch. A null fn is bound as
                // NULL, and SQL equality with NULL is never true, so no row is returned. IsFailed
                // is not filtered.
                return db.Query<ToUpload>(
                        "SELECT * FROM ToUpload WHERE Controller=? AND Function=?",
                        controller, fn)
                    .FirstOrDefault();
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return null;
            }
        }

        public static bool DeleteToUploadTable()
        {
            try
            {
                // Drops the whole queue, pending and failed entries alike.
                DbRepository.GetInstance().DropTable<ToUpload>();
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

        public static ToUpload GetToUploadById(int id)
        {
            try
            {
                var db = DbRepository.GetInstance();
                // Looks up by the queue's own Id and returns null when it is absent or on error.
                return db.Query<ToUpload>(
                        "SELECT * FROM ToUpload WHERE Id=?", id)
                    .FirstOrDefault();
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return null;
            }
        }

        public static List<ToUpload> GetAllErrors()
        {
            try
            {
                // Reads failed entries only. They stay here until they are removed by id, by key
                // or by DeleteAllErrors.
                return DbRepository.GetInstance().Query<ToUpload>("SELECT * FROM ToUpload WHERE IsFailed=1");
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return new List<ToUpload>();
            }
        }

        public static List<ToUpload> DeleteAllErrors()
        {
            try
            {
                // A DELETE yields no result rows, so the list is empty on success as well as on
                // failure and can't be used to count removed errors.
                return DbRepository.GetInstance().Query<ToUpload>("DELETE FROM ToUpload WHERE IsFailed=1");
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return new List<ToUpload>();
            }
        }

        public static List<ToUpload> GetTeacherUploadErrors(int? teacherId, string date)
        {
            try
            {
                // The leading and trailing spaces let this fragment be appended straight after
                // either WHERE clause below.
                string basicSql = " AND Controller = 'studentservice' AND Function = 'writelesson' ";
                var table = DbRepository.GetInstance();
                // A null teacherId selects the failed lesson writes of every teacher; otherwise
                // TeacherId must match.
                var list = teacherId == null ? table.Query<ToUpload>("SELECT * FROM ToUpload WHERE IsFailed=1 " + basicSql) :  table.Query<ToUpload>("SELECT * FROM ToUpload WHERE IsFailed=1 AND TeacherId=? " + basicSql, teacherId);
                // The date filter runs in memory as exact string equality, so the caller must pass
                // the same text format as stored. Rows with a null Date are dropped, and a null
                // date argument therefore matches nothing.
                return list.Where(upload => (upload.Date != null) && (upload.Date.Equals(date))).ToList();
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return new List<ToUpload>();
            }
        }
        
        


    }
}
