/*
 * Downloads the students' rating history and replaces the local "raitingcellhistory" table with
 * it. Download fills the list field and SaveToDb writes it, so they must be called in that order.
 * Unlike the rating base data, this response is a plain array with no status check.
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
    public class SyncStudentRaiting : IBatchSync
    {
        /// <summary>
        /// Empty until Download succeeds, so an early SaveToDb deletes nothing.
        /// </summary>
        private List<RaitingCellHistory> list = new List<RaitingCellHistory>();

        public string Message()
        {
            return "E-Prüfp. Kunden";
        }

        public async Task<bool> Download()
        {
            var client = new PostserviceHttpClient("schclass", "studentratings");

            var result = await client.Start_post_by_result();

            if(result == null)
                return false;

            try
            {
                // A parse failure keeps the previous list, because this assignment does not
                // complete.
                list = JsonConvert.DeserializeObject<List<RaitingCellHistory>>(Encoding.UTF8.GetString(result, 0, result.Length));
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncRaiting.Download" } });
                return false;
            }


            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                if(this.list != null && list.Count > 0)
                {
                    // Only a non-empty history replaces the stored one; an empty array leaves it
                    // unchanged.
                    DbRaitingStudents.DeleteRaitingHistoryTableTable();
                }

                DbRepository.CreateTable("raitingcellhistory");
                DbRepository.GetInstance().InsertAll(this.list);
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncRaiting.RegisterToDB" } });
                return false;
            }

            return true;
        }
    }
}
