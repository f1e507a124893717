/*
 * Runs the calendar part of a sync. It stops early when the sync task has been cancelled. It turns
 * calendar syncing off in the settings when calendar permission is not granted. Otherwise it hands
 * the progress callback to the shared calendar sync. Any exception is reported to App Center with
 * the user name and location instead of being thrown to the caller.
 */
using System;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Portable.Library.Other;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;
using Portable.Helpers;

namespace DraneLia.Library.Other
{
    public class SyncCalendar
    {
        public async System.Threading.Tasks.Task SyncAsync(Action<int> Callback)
        {
            try
            {
                #region Permission
                // Returns before the permission check, so a cancelled sync makes no permission
                // call.
                if (Syncronization.CheckTaskIsCanceled())
                    return;

                var permission = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Calendar);
                if (permission != PermissionStatus.Granted)
                {
                    // A denied permission switches the setting off, so later syncs skip the
                    // calendar until it is enabled again.
                    AppSettings.ToSyncCalendar = false;
                    return;
                }
                #endregion

                await PortableCalendarHepler.CalendarSyncAsync(Callback, true);
            }
            catch (Exception ex)
            {
                var attributes = new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "SyncCalendar.SyncAsync" } };
                Crashes.TrackError(ex, attributes);
            }
        }
    }
}
