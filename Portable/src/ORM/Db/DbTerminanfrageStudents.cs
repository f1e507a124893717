/*
 * Manages TerminanfrageStudents rows, which are keyed to a calendar entry by CalendarId, in the
 * local database. Each method reports exceptions to App Center Crashes and then returns a fallback
 * instead of throwing.
 */
using Portable.ORM.Model;
using System;
using System.Collections.Generic;

namespace Portable.ORM.Db
{
    public static class DbTerminanfrageStudents
    {
        public static bool DeleteTerminanfrageStudentsTable()
        {
            try
            {
                // Drops the whole table and returns false only when an exception was caught.
                DbRepository.GetInstance().DropTable<TerminanfrageStudents>();
                return true;
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return false; }
        }

        public static List<TerminanfrageStudents> GetTerminanfrageStudents(int calendarId)
        {
            try
            {
                // Returns an empty list both when the entry has no students and when the query
                // failed.
                return DbRepository.GetInstance().Query<TerminanfrageStudents>("SELECT * from TerminanfrageStudents where CalendarId=?", calendarId);
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); return new List<TerminanfrageStudents>(); }
        }

        public static void RemoveStudents(int calendarId)
        {
            try
            {
                // Runs the DELETE through Query and ignores the returned list. Because the method
                // is void, a failure is only reported and the caller gets no signal.
                DbRepository.GetInstance().Query<TerminanfrageStudents>("delete from TerminanfrageStudents where CalendarId = ? ", calendarId);
            }
            catch (Exception ex) { Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", Helpers.AppSettings.UserName.ToString() } }); }
        }
    }
}
