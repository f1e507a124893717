/*
 * Reads Filiale rows through the shared DbRepository connection and can drop the whole table. Each
 * method catches any exception and sends it to App Center Crashes, tagged with the user name. It
 * then returns an empty list, null or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;
using SQLite;
using System.Linq;

namespace Portable.ORM.Db
{
    public static class DbFilaile
    {
        /// <summary>
        /// Deletes the FilialeTable.
        /// </summary>
        /// <returns><c>true</c>, if filiale table was deleted, <c>false</c> otherwise.</returns>
        public static bool DeleteFilialeTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<Filiale>();
                return true;
            }
            catch (Exception error)
            {
                Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });

                return false;
            }
        }

        public static List<Filiale> GetAllFiliales(bool onlyActives = true)
        {
            try
            {
                var connection = DbRepository.GetInstance();

                var lst = new List<Filiale>();
                // With the default true, only rows whose IsActive equals 1 are read. Passing false
                // reads every row through the Table query.
                if (onlyActives)
                {
                    lst = connection.Query<Filiale>("select * from Filiale where IsActive = ?", 1);
                }
                else
                {
                    lst = connection.Table<Filiale>().ToList();
                }

                return lst;

                
            }
            catch (Exception error)
            {
                Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });

                // To the caller, a failure looks the same as a table with no matching rows.
                return new List<Filiale>();
            }
        }

        public static Filiale GetFilialeById(int id)
        {
            try
            {
                var connection = DbRepository.GetInstance();

                var lstFi = connection.Query<Filiale>("select * from Filiale where FilialeId = ?", id).FirstOrDefault();

                // Null when no row has this FilialeId, and the same null comes back on error.
                return lstFi;


            }
            catch (Exception error)
            {
                Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });

                return null;
            }
        }



    }
}
