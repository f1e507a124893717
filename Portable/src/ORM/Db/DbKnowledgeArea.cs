/*
 * Gives read access to the KnowledgeArea table, either listing all rows or fetching one by its ID,
 * and can also drop the table. Every method swallows exceptions after reporting them to App Center
 * Crashes with the current user name. Callers therefore get false, an empty list or null rather
 * than an exception.
 */
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portable.ORM.Db
{
    public static class DbKnowledgeArea
    {
        public static bool DeleteTable()
        {
            try
            {
                // Removes the table itself, not only its rows; true just means the call did not
                // throw.
                DbRepository.GetInstance().DropTable<KnowledgeArea>();
                return true;
            }
            catch (Exception error)
            {
                Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });

                return false;
            }
        }

        /// <summary>
        /// Gets all knowledge areas.
        /// </summary>
        /// <returns>The all.</returns>
        public static List<KnowledgeArea> GetAll()
        {
            try
            {
                var query = "SELECT * FROM KnowledgeArea";

                // No ordering is requested, so rows come back in whatever order SQLite returns
                // them.
                var knowArea = DbRepository.GetInstance().Query<KnowledgeArea>(query);

                return knowArea;
            }
            catch (Exception error)
            {
                Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });

                return new List<KnowledgeArea>();
            }
        }

        /// <summary>
        /// Gets by identifier.
        /// </summary>
        /// <returns>The by identifier.</returns>
        /// <param name="knowledgeAreaId">Knowledge area identifier.</param>
        public static KnowledgeArea GetById(int knowledgeAreaId)
        {
            try
            {
                var query = "SELECT * FROM KnowledgeArea where KnowledgeAreaId=?";

                // The null-conditional operator keeps FirstOrDefault from running on a null list.
                // An unknown ID yields null, the same as a failure.
                var knowArea = DbRepository.GetInstance().Query<KnowledgeArea>(query,knowledgeAreaId)?.FirstOrDefault();

                return knowArea;
            }
            catch (Exception error)
            {
                Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });

                return null;
            }
        }
    }
}
