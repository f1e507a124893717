/*
 * Downloads the payment types from the post service and replaces the stored "paymenttypes" rows
 * with them. Download must run before SaveToDb, because SaveToDb writes only what the last
 * successful Download left in the paymentTypes field. Both methods send failures to crash tracking
 * and return false rather than throwing.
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
    class SyncPaymentTypes : IBatchSync
    {
        /// <summary>
        /// Starts empty, so a SaveToDb before any Download deletes nothing.
        /// </summary>
        private List<PaymentTypes> paymentTypes = new List<PaymentTypes>();

        public string Message()
        {
            return "Zahlungsarten";
        }

        public async Task<bool> Download()
        {
            var client = new PostserviceHttpClient("student", "payment_types");
            // A null result means there is no response body, so the method stops before parsing
            // and leaves the field untouched.
            var result = await client.Start_post_by_result();

            if(result == null)
                return false;

            try
            {
                // If parsing throws, this assignment never completes and the previous list stays
                // in the field.
                this.paymentTypes = JsonConvert.DeserializeObject<List<PaymentTypes>>(Encoding.UTF8.GetString(result, 0, result.Length));
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncPaymentTypes.SyncPaymentTypes_download_complete" } });
                return false;
            }

            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                // clean up tables (for UPDATE, not for INSERT)
                if(this.paymentTypes != null && this.paymentTypes.Count > 0)
                {
                    // The delete runs only when the download delivered rows, so an empty response
                    // keeps the stored payment types instead of wiping them.
                    DbPaymentTypes.DeletePaymentTypesTable();
                }

                // CreateTable runs on both branches, so InsertAll has a table to write to whether
                // or not the delete ran.
                DbRepository.CreateTable("paymenttypes");
                DbRepository.GetInstance().InsertAll(this.paymentTypes);
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncPaymentTypes.RegisterToDB" } });
                return false;
            }

            return true;
        }
    }
}
