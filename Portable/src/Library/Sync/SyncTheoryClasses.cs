/*
 * Fetches the theory lesson groups from the server and stores them in the local theoryclasses
 * table as one batch-sync step. Download parses the UTF-8 JSON array into the theoryClasses field,
 * and SaveToDb later writes that field to the database, so it must run after Download. Errors are
 * sent to AppCenter and reported as false.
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
    class SyncTheoryClasses : IBatchSync
    {
        /// <summary>
        /// Starts as an empty list, so calling SaveToDb before Download skips the delete step.
        /// </summary>
        private List<TheoryClasses> theoryClasses = new List<TheoryClasses>();

        /// <summary>
        /// Gibt das Synchronisationsobjekt im Klartext aus.
        /// </summary>        
        public string Message()
        {
            return "Theoriestundendetails";
        }

        /// <summary>
        /// Lädt Daten vom Server
        /// </summary>        
        public async Task<bool> Download()
        {
            PostserviceHttpClient client = new PostserviceHttpClient("lesson", "all_lesson_groups");
            byte[] byteArray = await client.Start_post_by_result(true);
            if (byteArray == null)
            {
                return false;
            }
            try
            {
                // Unlike the test sync, there is no status flag or null check here. Any reply that
                // parses counts as success, and a JSON null body leaves the field null.
                theoryClasses = JsonConvert.DeserializeObject<List<TheoryClasses>>(Encoding.UTF8.GetString(byteArray, 0, byteArray.Length));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncTheoryClasses.TheoryClasses_download_complete" } });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Speichert Theorie-Unterrichtseinheiten-Daten in der lokalen Datenbank.
        /// </summary>        
        public bool SaveToDb()
        {
            try
            {
                if (theoryClasses != null && theoryClasses.Count > 0)
                {
                    DBTheoryClasses.DeleteTheoryClassesTable();
                }
                DbRepository.CreateTable("theoryclasses");
                DbRepository.GetInstance().InsertAll(theoryClasses, true);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncTheoryClasses.RegisterToDB" } });
                return false;
            }
            return true;
        }

    }
}
