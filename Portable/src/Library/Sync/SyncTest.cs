/*
 * Fetches the test catalogue from the server and stores it locally as one batch-sync step.
 * Download parses the UTF-8 JSON reply into a Root and keeps it in the root field, and SaveToDb
 * writes both lists from that field. SaveToDb must therefore follow a successful Download, or it
 * sees the empty starting Root. Failures are sent to AppCenter and returned as false.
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
    public class SyncTest : IBatchSync
    {

        /// <summary>
        /// Shape of the server reply. The lowercase property names match the JSON keys, and status
        /// must be 1 for the reply to count.
        /// </summary>
        public class Root
        {
            public List<Test> test { get; set; }
            public int status { get; set; }
            public List<TestDetail> test_detail { get; set; }
        }

        private Root root = new Root();

        /// <summary>
        /// Gibt das Synchronisationsobjekt im Klartext aus.
        /// </summary>        
        public string Message()
        {
            return "Prüfungen";
        }

        /// <summary>
        /// Lädt Testdaten vom Server
        /// </summary>        
        public async Task<bool> Download()
        {
            PostserviceHttpClient client = new PostserviceHttpClient("log", "alltests");
            byte[] byteArray = await client.Start_post_by_result(true);
            if (byteArray == null)
            {
                return false;
            }
            try
            {
                // The instance argument only fixes the target type. Root is replaced before the
                // checks below, so a rejected reply still stays in the field.
                root = JsonConvert.DeserializeAnonymousType(Encoding.UTF8.GetString(byteArray, 0, byteArray.Length), new Root());
                if (root.status != 1 || root.test == null || root.test_detail == null)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncTest.Test_download_complete" } });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Speichert Testdaten in der lokalen Datenbank.
        /// </summary>        
        public bool SaveToDb()
        {
            try
            {
                // The delete call is skipped when the test list is null or empty, so an empty
                // download does not clear the table first.
                if (root.test != null && root.test.Count > 0)
                {
                    DbTest.DeleteTestTable();
                }
                DbRepository.CreateTable("testdetail");
                DbRepository.CreateTable("test");
                DbRepository.GetInstance().InsertAll(root.test_detail, true);
                DbRepository.GetInstance().InsertAll(root.test, true);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncTest.RegisterToDB" } });
                return false;
            }
            return true;
        }
    }
}
