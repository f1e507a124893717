/*
 * Sends calendar requests to the server straight away through SyncToUpload instead of queueing
 * them, and returns either null for success or a message to show. Convert reads the server's
 * answer as a Calendar. If a local event already holds that id, the local event is moved to a
 * fresh id first, and any pending create upload is pointed at the new id. The server event is then
 * stored, and both callbacks report the changes to the caller. DeleteAsync drops any queued update
 * for the event and sends a delete request.
 */
using System;
using System.Threading.Tasks;

using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Portable.Library.Other;
using Portable.Library.Sync;
using Portable.ORM.Db;
using Portable.ORM.Model;

namespace Portable.Helpers
{
    public static class TerminanfrageHelper
    {
        /// <summary>
        /// Returns null when the server answered with a calendar event, the raw response when that
        /// response is not such an event, and SomethingWentWrong when there was no response or an
        /// exception occurred.
        /// </summary>
        public static async Task<string> Convert(ToUpload dataToUpload, Action<Calendar> ReturnDeletedItem, Action<Calendar> ReturnInsertedItem)
        {
            try
            {
                var response = await SyncToUpload.SyncToUploadItem(dataToUpload, true, false, true);

                if (response != null)
                {
                    Calendar responseObj = null;

                    try
                    {
                        // A response that is not Calendar JSON leaves responseObj null. That case
                        // is handled below by passing the response text back as the message.
                        responseObj = JsonConvert.DeserializeObject<Calendar>(response);
                    }
                    catch (Exception)
                    {
                    }

                    if (responseObj != null)
                    {
                        var item = DbCalendar.GetById(responseObj.CalendarId);
                        if (item != null)
                        {
                            // The local event that holds the server's id is moved to a fresh id.
                            // If the highest local id is 120, the old row is reinserted as 121,
                            // freeing its id for the server's event.
                            int maxId = DbCalendar.GetMaxCalId() + 1;
                            DbRepository.Delete(item);

                            // A pending "createevent" upload for the moved event still refers to
                            // the old id, so it is pointed at the new one. Otherwise it would
                            // refer to the server's event instead.
                            var upload = DbToUpload.GetToUploadByOriginalId("services/calendar", "createevent", item.CalendarId);
                            if (upload != null)
                            {
                                upload.OriginalTableId = maxId;
                                DbRepository.Update(upload);
                            }


                            item.CalendarId = maxId;
                            DbRepository.Insert(item);

                            // The callback receives the moved event, which already carries its new
                            // id.
                            ReturnDeletedItem(item);
                        }

                        // The server's event is stored under its own CalendarId, which the step
                        // above freed if it was taken.
                        DbRepository.Insert(responseObj);
                        ReturnInsertedItem(responseObj);
                    }
                    else
                    {
                        return response;
                    }
                }
                else
                {
                    return StaticStrings.SomethingWentWrong;
                }

                // Null tells the caller the request succeeded.
                return null;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "MakeTemrinAppointment()" } });

                return StaticStrings.SomethingWentWrong;
            }
        }

        public static async Task<string> DeleteAsync(Calendar cal)
        {
            try
            {
                // Any queued "updateexistingevent" for this event is removed first, so it is not
                // sent after the delete.
                DbToUpload.DeleteToUploadByOriginalId("services/calendar", "updateexistingevent", cal.CalendarId);
                // The delete is sent immediately and the server's response string is returned as
                // is. The local calendar row is not removed here.
                return await SyncToUpload.SyncToUploadItem(new ToUpload
                {
                    OriginalTableId = cal.CalendarId,
                    Controller = "tabcontent/calendar",
                    Function = "deleteevent",
                    Date = PortableGlobalHelper.ToGermanDate(cal.StartDateTime),
                    Time = PortableGlobalHelper.ToGermanTime(cal.StartDateTime),
                    Type = cal.CalendarTitle,
                    DateTime = cal.StartDateTime,
                    LessonType = cal.EventType.ToString(),
                    IsBooked = cal.IsBooked.ToString()
                }, true, false, true);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "MakeTemrinAppointment()" } });

                return StaticStrings.SomethingWentWrong;
            }
        }
    }
}
