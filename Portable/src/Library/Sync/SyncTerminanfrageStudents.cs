/*
 * Downloads the students linked to calendar appointment requests, for all calendars or for one
 * calendar id, and stores them in the "terminanfragestudents" table. The private isFSC flag is
 * initialised to true and nothing in this class changes it. While it is true, Message returns an
 * empty string, and Download and SaveToDb return true at once, with no request and no database
 * change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Portable.WeClient;

namespace Portable.Library.Sync
{
    public class SyncTerminanfrageStudents : IBatchSync
    {
        private List<TerminanfrageStudents> terminanfrageStudents = new List<TerminanfrageStudents>();
        private bool isFSC = true;
        /// <summary>
        /// -1 stands for all calendars and is what the constructor's default passes.
        /// </summary>
        private int CalendarId = -1;

        public SyncTerminanfrageStudents(int calendarId = -1)
        {
            this.CalendarId = calendarId;
        }

        public string Message()
        {
            if(!isFSC){
                return "Terminanfrage Kunden";
            }else{
                return "";
            }
        }

        public async Task<bool> Download()
        {
            if(isFSC){
                return true;
            }

            var client = new PostserviceHttpClient("calendar", "getcalendarappointments");

            // Only a positive id is sent as calendarid; 0 or a negative value makes the request
            // without it.
            if(this.CalendarId > 0){
                client.Add_post_data("calendarid", this.CalendarId.ToString());
            }

            // The flag passed is true only for a negative id. For example, -1 passes true and 5
            // passes false; 0 also passes false while sending no calendarid.
            var result = await client.Start_post_by_result(this.CalendarId < 0);                    
         
            if(result == null)
                return false;

            try
            {
                terminanfrageStudents = JsonConvert.DeserializeObject<List<TerminanfrageStudents>>(Encoding.UTF8.GetString(result, 0, result.Length));
                
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncTerminanfrageStudents.Download" } });
                return false;
            }

            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                if(isFSC){
                    return true;
                }

                // A null list, such as the result of a JSON null body, leaves the table untouched.
                if(terminanfrageStudents != null)
                {
                    // Exactly -1 clears the whole table; any other id removes only that calendar's
                    // rows through RemoveStudents, so 0 calls RemoveStudents(0). Unlike the other
                    // syncs, the old rows go even when the new list is empty.
                    if(CalendarId == -1)
                    {
                        DbTerminanfrageStudents.DeleteTerminanfrageStudentsTable();
                    }
                    else
                    {
                        DbTerminanfrageStudents.RemoveStudents(CalendarId);
                    }

                    DbRepository.CreateTable("terminanfragestudents");

                    // An empty list skips the insert, so the cleared rows simply stay empty.
                    if(terminanfrageStudents.Count > 0)
                    {
                        DbRepository.GetInstance().InsertAll(terminanfrageStudents);
                    }
                }
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncTerminanfrageStudents.RegisterToDB" } });
                return false;
            }

            return true;
        }
    }
}
