/*
 * Downloads the student classes from the post service and writes them to the local "StudentClass"
 * table. The studentClasses field carries the data from Download to SaveToDb. SaveToDb replaces
 * the stored rows only when the new list is non-empty. Any exception in either step goes to crash
 * tracking and yields false.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Portable.WeClient;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Portable.Library.Sync
{
    class SyncStudentClass : IBatchSync
    {
        private List<StudentClass> studentClasses = new List<StudentClass>();

        public string Message()
        {
            return "Fahrschülerklassen";
        }

        public async Task<bool> Download()
        {
            var client = new PostserviceHttpClient("schclass", "studentclasses");
            var result = await client.Start_post_by_result();

            if(result == null)
                return false;
            
            try
            {
                var res = Encoding.UTF8.GetString(result, 0, result.Length);

                // A parse failure skips this assignment, leaving the earlier list in place.
                this.studentClasses = JsonConvert.DeserializeObject<List<StudentClass>>(res);

            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncStudentClass.Studentclass_download_complete" } });
                return false;
            }

            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                // clean up tables (for UPDATE, not for INSERT)
                if(this.studentClasses != null && this.studentClasses.Count > 0)
                {
                    // The count guard means an empty response keeps the classes already stored.
                    DbStudentClass.DeleteStudentClassTable();
                }

                DbRepository.CreateTable("StudentClass");
                // Runs after CreateTable, so the insert has its table on both paths.
                DbRepository.GetInstance().InsertAll(this.studentClasses);
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncStudentClass.RegisterToDB" } });
                return false;
            }

            return true;
        }
    }
}
