/*
 * Links the current teacher to the OneSignal push service and keeps a local record of received
 * notifications. DoOneSignalJobAsync looks up the current teacher. When one is found, it sets an
 * external user id and sends tags. Otherwise it calls Unsubscribe, which removes the external id
 * and then clears every tag through DeleteAllTagsAsync. HandlerNotification turns an incoming
 * notification into a stored bell notification, or marks an existing one read. Each method catches
 * exceptions from its body and reports them to AppCenter Crashes tagged with its own location
 * instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;

namespace Portable.Library.Other
{
    public static class OneSignalWrapper
    {

        /// <summary>
        /// Callers never receive an exception from the teacher lookup or the push calls; a failure
        /// is only reported, so the push state may be left as it was.
        /// </summary>
        public static async Task DoOneSignalJobAsync()
        {
            try
            {
                // With AppSettings.FirmaIdiom of abc and TeacherId 42, the external user id
                // becomes "abc_42"; only the tag values below are lowercased, not the id.
                Teacher teacher = DbTeacher.GetCurrenTeacher();

                // Wird der Benuter gefunden werden die Benutzerkennung in SP festgelegt
                if (teacher != null)
                {
                    // Die Benutzerkennung wird in SP festgelegt
                    OneSignal.Current.SetExternalUserId(AppSettings.FirmaIdiom + "_" + teacher.TeacherId);

                    // Tags werden an SP gesendet
                    OneSignal.Current.SendTags(new Dictionary<string, string> {
                        { "FirmaIdiom", AppSettings.FirmaIdiom.ToString().ToLower()},
                        { "Email", teacher.TeacherEmail.ToString().ToLower()}
                    });
                }
                else
                {
                    // Wird der Benutzer nicht gefunden, so wird davon ausgegangen das die Benutzerkennung noch nicht festgelgt worden war
                    // Daher dieser wird von SP ausgetragen
                    await Unsubscribe();
                }
            }
            catch (Exception exc)
            {
                // The Location entry names this method, so crash reports from the four catch
                // blocks can be told apart.
                Crashes.TrackError(exc, new Dictionary<string, string> {
                    { "UserName", AppSettings.UserName.ToString() },
                    { "Location", "OneSignalWrapper.DoOneSignalJobAsync" }
                });
            }
        }


        /// <summary>
        /// Collects every tag key currently on the device and removes them all with a single
        /// DeleteTags call.
        /// </summary>
        private static async Task DeleteAllTagsAsync()
        {
            try
            {
                var listEmpty = new List<string>();
                var tags = await OneSignal.Current.GetTagsAsync();

                // When tags is null, the lifted comparison yields false, so both a null and an
                // empty result skip the delete call.
                if (tags?.Count > 0)
                {
                    listEmpty.AddRange(tags.Select(tag => tag.Key));
                    OneSignal.Current.DeleteTags(listEmpty);
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc, new Dictionary<string, string> {
                    { "UserName", AppSettings.UserName.ToString() },
                    { "Location", "OneSignalWrapper.DeleteAllTagsAsync" }
                });
            }
        }

        /// <summary>
        /// The external id is removed before the tags; if that call throws, the catch ends the
        /// method and DeleteAllTagsAsync is not reached.
        /// </summary>
        public static async Task Unsubscribe()
        {
            try
            {
                // Die Benutzerkennung wird in SP entfernt
                OneSignal.Current.RemoveExternalUserId();

                // Löscht alle Tags in der SP
                await DeleteAllTagsAsync();
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc, new Dictionary<string, string> {
                    { "UserName", AppSettings.UserName.ToString() },
                    { "Location", "OneSignalWrapper.Unsubscribe" }
                });
            }
        }

        /// <summary>
        /// Deduplicates on payload.notificationID: the first sighting inserts a row with IsRead
        /// taken from isReaded, and a repeat only sets IsRead to true, so a repeat with false
        /// leaves the row unchanged.
        /// </summary>
        public static void HandlerNotification(OSNotification notification, bool isReaded)
        {
            try
            {
                var payload = notification.payload;

                // Only a well-formed absolute URL counts; a relative or empty launchURL makes the
                // row a plain Notification with ExternalLink null.
                bool isValidUrl = Uri.IsWellFormedUriString(payload.launchURL, UriKind.Absolute);

                var item = DbBellNotifications.GetByOrginalNotificationId(payload.notificationID);

                if (item == null)
                {
                    // NotificationTime is the local clock when this handler runs, not a time from
                    // the payload.
                    DbBellNotifications.Insert(new BellNotification
                    {
                        Title = payload.title,
                        Message = payload.body,
                        Type = isValidUrl ? BellNotificationType.ExternalLink : BellNotificationType.Notification,
                        IsRead = isReaded,
                        ExternalLink = isValidUrl ? payload.launchURL : null,
                        NotificationTime = DateTime.Now,
                        OrginalNotificationID = payload.notificationID,
                        Badge = payload.badge,
                        GroupKey = payload.groupKey,
                        GroupMessage = payload.groupMessage
                    });
                }
                else if (isReaded)
                {
                    item.IsRead = isReaded;
                    DbBellNotifications.Update(item);
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc, new Dictionary<string, string> {
                    { "UserName", AppSettings.UserName.ToString() },
                    { "Location", "OneSignalWrapper.HandlerNotification" }
                });
            }
        }
    }
}
