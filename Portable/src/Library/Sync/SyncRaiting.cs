/*
 * Downloads the rating base data and stores its three lists in separate local tables. The response
 * carries a status code plus categories, types and values. Download keeps the parsed response in
 * the root field and accepts it only when status is 1 and data is present. SaveToDb then replaces
 * each of the three tables on its own. Before a successful Download, root.data is null and
 * SaveToDb returns false.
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
    public class SyncRaiting : IBatchSync
    {
        /// <summary>
        /// Shape of the whole response; status must be 1 for Download to succeed.
        /// </summary>
        internal class Root
        {
            public int status;
            public Data data { get; set; }
        }

        private Root root = new Root();

        /// <summary>
        /// The three lists that SaveToDb writes, one table each.
        /// </summary>
        internal class Data
        {
            public List<RaitingCategory> categories { get; set; }
            public List<RaitingType> types { get; set; }
            public List<RaitingValue> values { get; set; }
        }

        public string Message()
        {
            return "E-Prüfp.";
        }

        public async Task<bool> Download()
        {
            var client = new PostserviceHttpClient("driveratings", "basedata");

            var result = await client.Start_post_by_result();

            if(result == null)
                return false;

            try
            {
                // DeserializeAnonymousType uses the new Root only as a type template, and the
                // parsed object replaces the field.
                root = JsonConvert.DeserializeAnonymousType(Encoding.UTF8.GetString(result, 0, result.Length), new Root() );
                // For example, a body with status 0, or with status 1 but no data, returns false
                // here, yet root already holds that parsed response.
                if(root.status != 1 || root.data == null)
                {
                    return false; 
                }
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
                // A null data block, including the initial state, makes SaveToDb return false
                // without touching any table.
                if(root.data != null)
                {
                    // Each delete is guarded by its own list. An empty categories list keeps the
                    // stored categories, while types and values may still be replaced.
                    if(root.data.categories != null && root.data.categories.Count > 0)
                    {
                        DbRaitingStudents.DeleteRaitingCategoryTable();
                    }

                    DbRepository.CreateTable("raitingcategory");
                    DbRepository.GetInstance().InsertAll(root.data.categories);

                    if(root.data.types != null && root.data.types.Count > 0)
                    {
                        DbRaitingStudents.DeleteRaitingTypeTable();
                    }

                    DbRepository.CreateTable("raitingtype");
                    DbRepository.GetInstance().InsertAll(root.data.types);

                    if(root.data.values != null && root.data.values.Count > 0)
                    {
                        DbRaitingStudents.DeleteRaitingValueTable();
                    }

                    DbRepository.CreateTable("raitingvalue");
                    DbRepository.GetInstance().InsertAll(root.data.values);
                }
                else
                {
                    return false;
                }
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
