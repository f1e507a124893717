/*
 * Downloads all school classes from the post service into the schClasses field and later writes
 * them to the local "schclass" table. The stored rows are replaced only when the new list has
 * entries; an empty list leaves them as they are. Failures in parsing or writing go to crash
 * tracking and are reported as false.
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
    class SyncSchClass : IBatchSync
    {
        private List<Schclass> schClasses = new List<Schclass>();

        public string Message()
        {
            return "Klasseninformationen";
        }

        public async Task<bool> Download()
        {
            var client = new PostserviceHttpClient("schclass", "allclasses");
            var result = await client.Start_post_by_result();

            if(result == null)
                return false;

            try
            {
                // A parse error skips this assignment, so the earlier list stays in schClasses.
                this.schClasses = JsonConvert.DeserializeObject<List<Schclass>>(Encoding.UTF8.GetString(result, 0, result.Length));
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncSchClass.Class_download_complete" } });
                return false;
            }

            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                // clean up tables (for UPDATE, not for INSERT)
                if(this.schClasses != null && this.schClasses.Count > 0)
                {
                    // Runs only for a non-empty download, which keeps the stored classes when the
                    // service returns an empty array.
                    DbSchclass.DeleteSchclassTable();
                }

                DbRepository.CreateTable("schclass");
                // Inserts into the table requested just above, whichever branch ran.
                DbRepository.GetInstance().InsertAll(this.schClasses);
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncSchClass.RegisterToDB" } });
                return false;
            }

            return true;
        }
    }
}
