using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;

namespace DraneLia.Library.Other
{
    /// <summary>
    /// Downloads the teacher's profile picture (AppSettings.ProfileImageUrl, set at login) into the
    /// single ProfileFoto row (id 1) that the menu shows.
    /// </summary>
    public static class DownloadUserProfileImage
    {
        public static async Task Download()
        {
            var url = AppSettings.ProfileImageUrl;
            var conn = DbRepository.GetInstance();
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    conn.Execute("DELETE FROM ProfileFoto WHERE Id = ?", 1);
                    return;
                }

                // With a replacement server set, the picture comes from it as well.
                if (!string.IsNullOrEmpty(AppSettings.ServerHost) && Uri.TryCreate(url, UriKind.Absolute, out var uri))
                {
                    url = AppSettings.ServerHost.TrimEnd('/') + uri.PathAndQuery;
                }

                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                {
                    var bytes = await client.GetByteArrayAsync(url);
                    conn.InsertOrReplace(new ProfileFoto { Id = 1, ImageBytes = bytes, ImageUrl = AppSettings.ProfileImageUrl });
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName }, { "Location", "DownloadUserProfileImage.Download" }, { "Line", ex.GetLineNumber().ToString() } });
            }
        }
    }
}
