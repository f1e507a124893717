/*
 * Runs the student contact sync once per start and then stops. OnStartCommand returns at once
 * while the async sync runs, and it is skipped when the setting is off.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;

namespace DraneLia.Services
{
    /// <summary>
    /// Syncs the students into the phone's contacts in the background when contact syncing is
    /// switched on, then stops itself.
    /// </summary>
    [Service(Exported = false)]
    public class ContactService : Service
    {
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            SyncContactsAsync();
            // NotSticky means the system does not restart the service after it is killed.
            return StartCommandResult.NotSticky;
        }

        private async void SyncContactsAsync()
        {
            try
            {
                if (AppSettings.ToSyncContacts)
                    await new SyncContacts().SyncAsync(progress => { });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName }, { "Location", "ContactService.SyncContactsAsync" }, { "Line", ex.GetLineNumber().ToString() } });
            }
            finally
            {
                // In finally, the service stops whether the sync ran, was skipped or failed.
                StopSelf();
            }
        }
    }
}
