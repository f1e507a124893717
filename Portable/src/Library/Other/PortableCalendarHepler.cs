using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Plugin.Calendars;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;
using NativeCalendarOfPhone = Plugin.Calendars.Abstractions.Calendar;
using NativeEvent = Plugin.Calendars.Abstractions.CalendarEvent;

namespace Portable.Library.Other
{
    /// <summary>
    /// Mirrors the app's calendar entries into the app's own calendar on the phone while the
    /// calendar sync is switched on. NativeCalendar keeps which phone event belongs to which entry.
    /// </summary>
    public static class PortableCalendarHepler
    {
        /// <summary>
        /// Finds the app's calendar on the phone, or creates it when asked to.
        /// </summary>
        static async Task<NativeCalendarOfPhone> GetAppCalendarAsync(bool create)
        {
            var calendars = await CrossCalendars.Current.GetCalendarsAsync();
            var calendar = calendars.FirstOrDefault(c => c.Name == AppStrings.CalendarName);
            if (calendar == null && create)
            {
                calendar = new NativeCalendarOfPhone { Name = AppStrings.CalendarName, Color = AppStrings.CalendarColor };
                await CrossCalendars.Current.AddOrUpdateCalendarAsync(calendar);
            }
            return calendar;
        }

        /// <summary>
        /// Returns the external id of the phone event, or the stored one unchanged when the sync is
        /// off or fails.
        /// </summary>
        public static async Task<string> CreateOrUpdateEventAsync(Calendar cal)
        {
            if (cal == null || !AppSettings.ToSyncCalendar)
                return cal?.ExternaCalendarlID;
            try
            {
                var calendar = await GetAppCalendarAsync(true);
                var externalId = ExternalIdOf(cal);
                var existing = string.IsNullOrEmpty(externalId) ? null : await CrossCalendars.Current.GetEventByIdAsync(externalId);
                var nativeEvent = new NativeEvent
                {
                    ExternalID = existing?.ExternalID,
                    Name = cal.CalendarTitle,
                    Description = cal.CalendarDescript,
                    Start = cal.StartDateTime ?? DateTime.Now,
                    End = cal.EndDateTime ?? cal.StartDateTime ?? DateTime.Now,
                    AllDay = cal.IsAllDay == 1
                };
                await CrossCalendars.Current.AddOrUpdateEventAsync(calendar, nativeEvent);

                var mapping = DbNativeCalendar.GetByExternalId(nativeEvent.ExternalID) ?? new NativeCalendar { ExternaCalendarlID = nativeEvent.ExternalID };
                mapping.CalendarId = cal.CalendarId;
                mapping.Name = nativeEvent.Name;
                mapping.Description = nativeEvent.Description;
                mapping.Start = nativeEvent.Start;
                mapping.End = nativeEvent.End;
                if (mapping.Id == 0)
                    DbRepository.Insert(mapping);
                else
                    DbRepository.Update(mapping);
                return nativeEvent.ExternalID;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "PortableCalendarHepler.CreateOrUpdateEventAsync" } });
                return cal.ExternaCalendarlID;
            }
        }

        /// <summary>
        /// The entry's phone event id; a download rewrites the Calendar table without it (a sync
        /// that skips the calendar sync), so then the mapping of the same entry and start gives it.
        /// </summary>
        static string ExternalIdOf(Calendar cal) => !string.IsNullOrEmpty(cal.ExternaCalendarlID) ? cal.ExternaCalendarlID
            : DbNativeCalendar.GetCalendarFL(0).FirstOrDefault(m => m.CalendarId == cal.CalendarId && m.Start == cal.StartDateTime)?.ExternaCalendarlID;

        public static async Task DeleteEventAsync(Calendar cal)
        {
            var externalId = cal == null ? null : ExternalIdOf(cal);
            if (string.IsNullOrEmpty(externalId))
                return;
            try
            {
                var calendar = await GetAppCalendarAsync(false);
                var nativeEvent = await CrossCalendars.Current.GetEventByIdAsync(externalId);
                if (calendar != null && nativeEvent != null)
                    await CrossCalendars.Current.DeleteEventAsync(calendar, nativeEvent);
                DbNativeCalendar.DeleteByExternalId(externalId);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "PortableCalendarHepler.DeleteEventAsync" } });
            }
        }

        /// <summary>
        /// Mirrors every calendar entry of the current teacher and reports the percentage done.
        /// With renew the phone calendar is emptied first, so entries deleted meanwhile go too.
        /// </summary>
        public static async Task CalendarSyncAsync(Action<int> progress, bool renew)
        {
            try
            {
                var teacher = DbTeacher.GetCurrenTeacher();
                if (teacher == null)
                    return;
                if (renew)
                    await RemoveAllCalendarAsync();

                var entries = DbCalendar.GetTeacherCalendarBetweenDates(teacher.TeacherId, DateTime.MinValue, DateTime.MaxValue);
                for (int i = 0; i < entries.Count; i++)
                {
                    var entry = entries[i];
                    if (renew)
                        entry.ExternaCalendarlID = null;
                    var externalId = await CreateOrUpdateEventAsync(entry);
                    if (externalId != entry.ExternaCalendarlID && !entry.IsLog && entry.EventType != (int)EventTypes.Theoriestunde)
                    {
                        entry.ExternaCalendarlID = externalId;
                        DbRepository.Update(entry);
                    }
                    progress?.Invoke((i + 1) * 100 / entries.Count);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "PortableCalendarHepler.CalendarSyncAsync" } });
            }
        }

        /// <summary>
        /// Removes the app's calendar with all its events from the phone.
        /// </summary>
        public static async Task RemoveAllCalendarAsync()
        {
            try
            {
                var calendar = await GetAppCalendarAsync(false);
                if (calendar != null)
                    await CrossCalendars.Current.DeleteCalendarAsync(calendar);
                DbNativeCalendar.ClearTable();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "PortableCalendarHepler.RemoveAllCalendarAsync" } });
            }
        }
    }
}
