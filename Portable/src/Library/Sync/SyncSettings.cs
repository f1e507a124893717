/*
 * Fetches key/value settings from the post service and applies the recognised ones directly to
 * AppSettings during Download. Nothing is stored in the database, and SaveToDb only returns true.
 * The request carries a key field in its post data. The response holds a status, a message and a
 * list of setting rows.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Portable.Helpers;
using Portable.ORM.Model;
using Portable.WeClient;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Portable.Library.Sync
{
    public class SyncSettings : IBatchSync
    {
        /// <summary>
        /// One setting row as the service sends it; both the key and the value are strings.
        /// </summary>
        internal class Settings
        {
            public string setting_key { get; set; }
            public string setting_value { get; set; }
        }

        internal class Root
        {
            public int status { get; set; }
            public string message { get; set; }
            public List<Settings> data { get; set; }
        }

        Root root = new Root();

        public string Message()
        {
            return "Einstellungen";
        }

        public async Task<bool> Download()
        {
            var client = new PostserviceHttpClient("other", "settings");

            // Sent with the request as the post field "key".
            client.Add_post_data("key", "SETTINGS_API_KEY_PLACEHOLDER");

            var result = await client.Start_post_by_result(false);                    

            if(result == null)
                return false;

            try{
                
                // Status and message are parsed but never checked; only the data list decides the
                // result.
                this.root = JsonConvert.DeserializeAnonymousType(Encoding.UTF8.GetString(result, 0, result.Length), new Root());

                // Returns true only when at least one row arrived. A missing or empty list returns
                // false and changes no setting.
                if(root.data != null && root.data.Count > 0)
                {
                    foreach(Settings row in root.data)
                    {
                        // The switch compares keys exactly, including letter case. Unknown keys
                        // and null keys match no case and are ignored. If a key repeats, the last
                        // row wins.
                        switch(row.setting_key)
                        {
                            case "url_help":
                                AppSettings.ZohoUrl = row.setting_value;
                                break;
                            case "email_contact":
                                AppSettings.ContactEmail = row.setting_value;
                                break;
                            case "number_whatsapp":
                                AppSettings.WhatsAppNumber = row.setting_value;
                                break;
                        }
                    }
                    
                    return true;
                }
                else
                    return false;

            }catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncSettings.Download" } });
                return false;
            }
        }

        /// <summary>
        /// The settings were already applied in Download, so there is nothing left to persist.
        /// </summary>
        public bool SaveToDb()
        {
            return true;
        }
    }
}
