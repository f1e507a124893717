/*
 * Fetches all price lists from the post service and writes them to the local "price" table. The
 * old rows are replaced only when the new list is non-empty. Download fills the prices field and
 * SaveToDb reads it, so the two must run in that order. An error in either step goes to crash
 * tracking and becomes a false result.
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
    class SyncPrice : IBatchSync
    {
        private List<Price> prices = new List<Price>();

        public string Message()
        {
            return "Preislisten";
        }

        public async Task<bool> Download()
        {
            var client = new PostserviceHttpClient("price", "allprices");
            var result = await client.Start_post_by_result();

            if(result == null)
                return false;

            try
            {
                // With NullValueHandling.Ignore, JSON nulls are skipped, so the matching Price
                // properties keep their default values instead of being set to null.
                prices = JsonConvert.DeserializeObject<List<Price>>(Encoding.UTF8.GetString(result, 0, result.Length), new JsonSerializerSettings {  NullValueHandling = NullValueHandling.Ignore } );
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncPrice.Price_download_complete" } });
                return false;
            }

            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                // clean up tables (for UPDATE, not for INSERT)
                if(this.prices != null && this.prices.Count > 0)
                {
                    // The count guard means an empty price response does not clear the stored
                    // price lists.
                    DbPrice.DeletePriceTable();
                }

                DbRepository.CreateTable("price");
                // Rows go into the table created just above, on both the delete path and the
                // no-delete path.
                DbRepository.GetInstance().InsertAll(this.prices);
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncPrice.RegisterToDB" } });
                return false;
            }

            return true;
        }
    }
}
