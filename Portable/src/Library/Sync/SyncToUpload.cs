/*
 * Uploads queued ToUpload records to a web service one at a time and turns each reply into either
 * a deletion from the queue or a stored failure. To_uploadAsync reads the whole queue and hands
 * every record to SyncToUploadItem. SyncToUploadItem picks the endpoint and form fields from the
 * record's Controller and Function, posts with up to three attempts, and reads a numeric status
 * from the JSON reply. CorrectResponse rewrites some statuses to 1; status 1 deletes the record,
 * and any other status goes through FailedMessage, which stores an error text, flags and a date on
 * the record and reports to App Center Crashes. The static fields _post, lastItem and syncDateTime
 * are shared by every call, and FailedMessage and CorrectResponse read the _post built for the
 * current item.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Plugin.Settings;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Portable.WeClient;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Portable.Library.Sync
{
    /// <summary>
    /// Static helper with no instance state; everything a sync run shares lives in the three static
    /// fields below.
    /// </summary>
    public static class SyncToUpload
    {
        /// <summary>
        /// Request for the item currently being sent. SyncToUploadItem replaces it per item, and
        /// FailedMessage, CorrectResponse and the catch block serialize its parameters into their
        /// crash attachments, so they describe whichever item last assigned it.
        /// </summary>
        private static PostserviceHttpClient _post;

        /// <summary>
        /// Set at the start of every SyncToUploadItem call so the outer catch block can attach the
        /// record that was being processed when the exception occurred.
        /// </summary>
        private static ToUpload lastItem = null;
        /// <summary>
        /// Timestamp of the current batch run. FailedMessage copies it into FailedDate, so all
        /// records that fail in one To_uploadAsync run carry the same date. A direct
        /// SyncToUploadItem call reuses whatever value the last batch left, or the DateTime default
        /// if no batch has run.
        /// </summary>
        private static DateTime syncDateTime = new DateTime();
        /// <summary>
        /// Synchronisert Termine nacheinander nach der Reihenfolge der ID zum Server
        /// </summary>
        /// <param name="returnmessage"></param>
        /// <returns></returns>
        public async static Task<string> To_uploadAsync(bool returnmessage)
        {
            // Holds the message of the most recent item that failed, and stays null if none failed.
            string failed_message = null;
            // Counts the items whose call returned a message; the final summary depends on whether
            // this is 0, 1 or more.
            int failed_count = 0;
            // Returned instead of an individual message once two or more items failed, so the
            // caller shows one text rather than only the last item's error.
            string multipleFailedMessage = "Einige Termine wurden nicht synchronisiert. Bitte überprüfen Sie diese in den Einstellungen - Fehlgeschlagene Uploads";

            // Captured once per batch, before any item is sent, so FailedMessage stamps every
            // failure of this run with the same time.
            syncDateTime = DateTime.Now;
            // Subtracts the whole seconds only, so 10:15:42.300 becomes 10:15:00.300; the
            // milliseconds part is left as it was.
            syncDateTime = syncDateTime.AddSeconds(-syncDateTime.Second);


            // Makes sure the queue table exists before it is read, so the first run on a fresh
            // database finds an empty queue rather than a missing table.
            DbRepository.CreateTable("ToUpload");
            // Records come back in the order DbToUpload.GetAllUploads returns them and are sent
            // strictly one after another in that order.
            var uploads = DbToUpload.GetAllUploads();
            // Outside a running sync (the logout flush) the shared token is missing or expired, which
            // would skip every item before DeSyncWholeApp empties the queue: give this run a fresh one.
            if (SyncAdapter.CheckTaskIsCanceled(true))
                SyncAdapter.InstalizeToken();
            // Any exception escaping the loop ends the whole batch with null, which a caller
            // cannot tell apart from "every item succeeded".
            try
            {
                // A null or empty queue skips the loop, and the method returns null without
                // sending anything.
                if (uploads != null && uploads.Count > 0)
                {
                    // Items are awaited one by one; a failed item does not stop the loop, so later
                    // items are still attempted.
                    foreach (ToUpload item in uploads)
                    {
                        // isFromSync is true so the cancellation check inside the retry loop
                        // applies, and getData is false so the result is always null on success or
                        // a failure message.
                        var item_message = await SyncToUploadItem(item, returnmessage, true, false);
                        // Only a non-null return counts as a failure. With returnmessage false,
                        // FailedMessage returns null, so failures may then go uncounted here.
                        if (item_message != null)
                        {
                            failed_message = item_message;
                            failed_count++;
                        }
                    }
                }

                // With two or more failures, staff see one summary text. Otherwise the caller gets
                // the message of the single failed item, or null if every item succeeded.
                if(returnmessage)
                    failed_message = (failed_count > 1) ? multipleFailedMessage : failed_message;
                // Example: items returning null, "A", null, "B" leave failed_count 2, so with
                // returnmessage the summary text is returned; with only "A" failing, "A" is
                // returned.
                return failed_message;

            }
            catch (Exception ex)
            {
                // The exception is swallowed, and null reports the batch as having no failures.
                return null;
            }
        }

        /// <summary>
        /// Builds, sends and evaluates one queued record. The Controller and Function pair picks
        /// one of the blocks below, each creating a new _post with its own endpoint path and form
        /// fields. After the post the reply is reduced to a status string, adjusted by
        /// CorrectResponse and parsed. With getData true and isFromSync false the method returns
        /// the reply's data as JSON, its message, or null; otherwise it returns null on success
        /// (after deleting the record) or FailedMessage's text. Any exception is logged and yields
        /// null.
        /// </summary>
        public static async Task<string> SyncToUploadItem(ToUpload item, bool returnmessage, bool isFromSync = false, bool getData = false)
        {
            // Stored before anything can throw, so the catch block at the end can attach this
            // record even if building the request fails.
            lastItem = item;
            // Passed to ConfigureAwait so the continuations after each post do not need to resume
            // on the calling context.
            var continueOnCapturedContext = false;
            // Chooses Start_post_by_result_long over Start_post_by_result for the request; only
            // the signature, screenshot and record-lesson blocks set it.
            bool send_screenshot = false;
            try
            {
                // Dispatch compares lowercased Controller and Function, so stored values match
                // regardless of case; FailedMessage later compares them without lowercasing.
                if (item.Controller.ToLower() == "studentservice")
                {
                    // Lesson entry: the student id goes into the endpoint path, and the remaining
                    // lesson fields go into the form body.
                    if (item.Function.ToLower() == "writelesson")
                    {
                        // Third constructor argument is appended to the request path; here the
                        // StudentId becomes that path part.
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower(), item.StudentId.ToString());
                        _post.Add_post_data("minute", item.Minute.ToString());
                        _post.Add_post_data("time", item.Time);
                        _post.Add_post_data("date", item.Date);
                        _post.Add_post_data("teacher", item.TeacherId.ToString());
                        _post.Add_post_data("lesontype", item.Type);
                        _post.Add_post_data("descript", item.Descript);
                        _post.Add_post_data("class", item.ClassId);
                        // IsNullOrDefalultInt decides whether a vehicle is attached. If it is not,
                        // both id and kilometres are sent as "0"; if it is, a null value still
                        // falls back to 0, so the server always receives both fields.
                        if (!item.VehicleId.IsNullOrDefalultInt())
                        {
                            _post.Add_post_data("vehicle_id", (item.VehicleId != null ? item.VehicleId.Value : 0).ToString());
                            _post.Add_post_data("vehicle_km", (item.VehicleKM != null ? item.VehicleKM.Value : 0).ToString());
                        }
                        else
                        {
                            _post.Add_post_data("vehicle_id", "0");
                            _post.Add_post_data("vehicle_km", "0");
                        }
                        // Same rule as the main vehicle, applied to the accompanying vehicle
                        // fields.
                        if (!item.AccompanyingVehicleId.IsNullOrDefalultInt())
                        {
                            _post.Add_post_data("vehicle_accmp_id", (item.AccompanyingVehicleId != null ? item.AccompanyingVehicleId.Value : 0).ToString());
                            _post.Add_post_data("vehicle_accmp_km", (item.AccompanyingVehicleKM != null ? item.AccompanyingVehicleKM.Value : 0).ToString());
                        }
                        else
                        {
                            _post.Add_post_data("vehicle_accmp_id", "0");
                            _post.Add_post_data("vehicle_accmp_km", "0");
                        }
                        // The signature is sent as Base64 text of the stored bytes and left out
                        // entirely when absent.
                        if (item.Signature != null)
                        {
                            var signature = Convert.ToBase64String(item.Signature);

                            _post.Add_post_data("signature", signature);
                        }
                    }
                    // Document entry: unlike writelesson, the teacher comes from the currently
                    // stored teacher, not from the record; with no current teacher the value is
                    // null.
                    if (item.Function.ToLower() == "writedocument")
                    {
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower(), item.StudentId.ToString());
                        _post.Add_post_data("date", item.Date);
                        _post.Add_post_data("text", item.Text);
                        _post.Add_post_data("teacher", DbTeacher.GetCurrenTeacher()?.TeacherId.ToString());
                    }
                    if (item.Function.ToLower() == "writepayment")
                    {
                        // The path part is the student id followed by "/1", e.g. student 57 gives
                        // "57/1".
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower(), item.StudentId.ToString()+"/1");
                        _post.Add_post_data("date", item.Date);
                        _post.Add_post_data("money", item.Text);
                        _post.Add_post_data("paymenttype", item.Type);
                        _post.Add_post_data("teacher", DbTeacher.GetCurrenTeacher()?.TeacherId.ToString());
                    }
                    if (item.Function.ToLower() == "deletelog")
                    {
                        // No path part here; the log to delete is named in the body by
                        // OriginalTableId and Type.
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower());
                        _post.Add_post_data("id", item.OriginalTableId.ToString());
                        _post.Add_post_data("type", item.Type);
                        _post.Add_post_data("teacherid", DbTeacher.GetCurrenTeacher()?.TeacherId.ToString());
                    }
                    if (item.Function.ToLower() == "writesingletest")
                    {
                        // Parameter is lowercased and used as the path part, so the record must
                        // carry a non-null Parameter; a null would throw and end in the catch
                        // block.
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower(), item.Parameter.ToLower());
                        _post.Add_post_data("time", item.Time);
                        _post.Add_post_data("date", item.Date);
                        _post.Add_post_data("testtype", item.Type);
                        _post.Add_post_data("class", item.Text);
                        _post.Add_post_data("teacherid", item.TeacherId.ToString());
                    }
                }

                // Calendar actions addressed to a different controller path than the
                // "services/calendar" block below.
                if (item.Controller.ToLower() == "tabcontent/calendar")
                {
                    if (item.Function.ToLower() == "unbookevent")
                    {
                        // Unbooking sends no body fields; the lowercased Parameter in the path
                        // carries everything.
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower(), item.Parameter.ToLower());
                    }
                    if (item.Function.ToLower() == "deleteevent")
                    {
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower());
                        _post.Add_post_data("eventid", item.OriginalTableId.ToString());
                        // Convert.ToInt32 turns a null LessonType into 0 and throws on non-numeric
                        // text. Lesson type 4 adds deleteonlogs, and CorrectResponse treats a
                        // reply of 2 as success only for this same type.
                        if (Convert.ToInt32(item.LessonType) == 4)
                        {
                            _post.Add_post_data("deleteonlogs", "1");
                        }
                    }
                }

                if (item.Controller.ToLower() == "services/calendar")
                {
                    // Create and update share one field set; which one applies is decided by the
                    // Function sent in the path.
                    if (item.Function.ToLower() == "updateexistingevent" || item.Function.ToLower() == "createevent")
                    {
                        // Uses null-conditional calls, so a null Parameter produces a null path
                        // part here instead of an exception.
                        _post = new PostserviceHttpClient(item.Controller?.ToLower(), item.Function?.ToLower(), item.Parameter?.ToLower());
                        _post.Add_post_data("date", item.Date);
                        _post.Add_post_data("time", item.Time);
                        _post.Add_post_data("minute", item.Minute.ToString());
                        _post.Add_post_data("teacher", item.TeacherId.ToString());
                        _post.Add_post_data("text", item.Text);
                        _post.Add_post_data("terminart", item.Type);
                        _post.Add_post_data("class", item.ClassId);
                        _post.Add_post_data("studentid", item.StudentId.ToString());
                        _post.Add_post_data("lesontype", item.LessonType);
                        _post.Add_post_data("mobilebooked", item.IsBooked);
                        _post.Add_post_data("descript", item.Descript);
                        if (!item.VehicleId.IsNullOrDefalultInt())
                        {
                            _post.Add_post_data("vehicle_id", (item.VehicleId != null ? item.VehicleId.Value : 0).ToString());
                            _post.Add_post_data("vehicle_km", (item.VehicleKM != null ? item.VehicleKM.Value : 0).ToString());
                        }
                        else
                        {
                            _post.Add_post_data("vehicle_id", "0");
                            _post.Add_post_data("vehicle_km", "0");
                        }
                        if (!item.AccompanyingVehicleId.IsNullOrDefalultInt())
                        {
                            _post.Add_post_data("vehicle_accmp_id", (item.AccompanyingVehicleId != null ? item.AccompanyingVehicleId.Value : 0).ToString());
                            _post.Add_post_data("vehicle_accmp_km", (item.AccompanyingVehicleKM != null ? item.AccompanyingVehicleKM.Value : 0).ToString());
                        }
                        else
                        {
                            _post.Add_post_data("vehicle_accmp_id", "0");
                            _post.Add_post_data("vehicle_accmp_km", "0");
                        }

                        // course falls back to Text when ClassTypes is null or empty.
                        if (string.IsNullOrEmpty(item.ClassTypes))
                            _post.Add_post_data("course", item.Text);
                        else
                            _post.Add_post_data("course", item.ClassTypes);

                        _post.Add_post_data("filiale", item.FilialeId);
                        // LessonType is sent twice, as lesontype above and as chapter here.
                        _post.Add_post_data("chapter", item.LessonType);

                        if (item.Signature != null)
                        {
                            var signature = Convert.ToBase64String(item.Signature);
                            _post.Add_post_data("signature", signature);
                        }

                        // Only sent when set, so the server receives the field only for records
                        // that name a calendar entry to remove.
                        if (!String.IsNullOrEmpty(item.CalendarDeleteId))
                        {
                            _post.Add_post_data("calendar_delete_id", item.CalendarDeleteId);
                        }

                    }
                    if (item.Function.ToLower() == "bookevent")
                    {
                        // Parameter serves twice: lowercased in the path and in its original case
                        // as the eventid field.
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower(), item.Parameter.ToLower());
                        _post.Add_post_data("eventid", item.Parameter);
                        _post.Add_post_data("notiz", item.Descript);
                        if (!item.VehicleId.IsNullOrDefalultInt())
                        {
                            _post.Add_post_data("vehicle_id", (item.VehicleId != null ? item.VehicleId.Value : 0).ToString());
                            _post.Add_post_data("vehicle_km", (item.VehicleKM != null ? item.VehicleKM.Value : 0).ToString());
                        }
                        else
                        {
                            _post.Add_post_data("vehicle_id", "0");
                            _post.Add_post_data("vehicle_km", "0");
                        }
                        if (!item.AccompanyingVehicleId.IsNullOrDefalultInt())
                        {
                            _post.Add_post_data("vehicle_accmp_id", (item.AccompanyingVehicleId != null ? item.AccompanyingVehicleId.Value : 0).ToString());
                            _post.Add_post_data("vehicle_accmp_km", (item.AccompanyingVehicleKM != null ? item.AccompanyingVehicleKM.Value : 0).ToString());
                        }
                        else
                        {
                            _post.Add_post_data("vehicle_accmp_id", "0");
                            _post.Add_post_data("vehicle_accmp_km", "0");
                        }
                        if (item.Signature != null)
                        {
                            var signature = Convert.ToBase64String(item.Signature);
                            _post.Add_post_data("signature", signature);
                        }
                    }
                }

                // Signature update; the long post variant is used only when a signature is
                // actually present.
                if (item.Controller.ToLower() == "services/log" && item.Function.ToLower() == "updatesignature")
                {
                    _post = new PostserviceHttpClient(item.Controller?.ToLower(), item.Function?.ToLower(), item.Parameter?.ToLower());
                    _post.Add_post_data("date", item.Date);
                    _post.Add_post_data("time", item.Time);
                    if (item.Signature != null)
                    {
                        var signature = Convert.ToBase64String(item.Signature);
                        _post.Add_post_data("signature", signature);
                        send_screenshot = true;
                    }
                }


                if (item.Controller.ToLower() == "testpt")
                {
                    if (item.Function.ToLower() == "insertstudentsfortp")
                    {
                        // The record's Type is appended to the function part of the path and Text
                        // becomes the path parameter, e.g. function "insertstudentsfortp/3" with
                        // Text as the last part.
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower() + "/" + item.Type, item.Text);
                        _post.Add_post_data("students", item.Parameter);

                    }
                    if (item.Function.ToLower() == "updatestatus")
                    {
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower());
                        // Parameter is sent as given in the std field.
                        _post.Add_post_data("std", item.Parameter);
                    }
                }
                if (item.Controller.ToLower() == "student")
                {
                    // Both signature functions share one field set; the flag is set before the
                    // request exists because it only affects which post method runs later.
                    if (item.Function.ToLower() == "uploadsignature" || item.Function.ToLower() == "uploaderfasungsignature")
                    {           
                        send_screenshot = true;
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower());
                        if (item.Signature != null)
                        {
                            var signature = Convert.ToBase64String(item.Signature);
                            _post.Add_post_data("signature", signature);
                        }
                        if (item.Screenshot != null)
                        {
                            // Screenshot bytes are Base64-encoded like the signature and omitted
                            // when absent.
                            var screenshot = Convert.ToBase64String(item.Screenshot);
                            _post.Add_post_data("screenshot", screenshot);
                        }
                        _post.Add_post_data("datetime", item.Date);
                        _post.Add_post_data("stdid", item.Parameter);
                        _post.Add_post_data("stdclassid", item.StudentClassId.ToString());
                        _post.Add_post_data("lessonid", item.LessonId.ToString());
                    }
                    // Generic single-field update: Parameter names the field and Text holds its
                    // new value.
                    if (item.Function.ToLower() == "update_student_detail")
                    {
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower());
                        _post.Add_post_data("key", item.Parameter);
                        _post.Add_post_data("value", item.Text);
                        _post.Add_post_data("stdid", item.StudentId.ToString());
                    }
                }

                if (item.Controller.ToLower() == "lesson")
                {
                    // Unlike the student signature uploads, the signature field is always present
                    // here, sent with a null value when the record has none.
                    if (item.Function.ToLower() == "inserterfasungstudent")
                    {
                        send_screenshot = true;
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower());
                        if (item.Signature != null)
                        {
                            var signature = Convert.ToBase64String(item.Signature);
                            _post.Add_post_data("signature", signature);
                        }
                        else
                        {
                            _post.Add_post_data("signature", null);
                        }
                        _post.Add_post_data("datetime", item.Date);
                        _post.Add_post_data("stdclassid", item.StudentClassId.ToString());
                        _post.Add_post_data("lessonid", item.LessonId.ToString());
                    }
                    if (item.Function.ToLower() == "deleteerfasungstudent")
                    {
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower());
                        _post.Add_post_data("stdclassid", item.StudentClassId.ToString());
                        _post.Add_post_data("lessonid", item.LessonId.ToString());
                    }
                    // Record-lesson creation. The array-like fields are sent as empty strings when
                    // null, so the server always receives every key.
                    if (item.Function.ToLower() == "write_record_lesson")
                    {
                        send_screenshot = true;
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower());
                        _post.Add_post_data("chapter", item.LessonType ?? "");
                        _post.Add_post_data("course", item.Course ?? "");
                        _post.Add_post_data("date", item.Date);
                        _post.Add_post_data("filiale", item.FilialeId);
                        _post.Add_post_data("minute", item.Minute.ToString());
                        _post.Add_post_data("module-belongs", "main-module");
                        _post.Add_post_data("teacher", item.TeacherId.ToString());
                        _post.Add_post_data("time", item.Time);
                        _post.Add_post_data("note", item.Descript);
                        _post.Add_post_data("students_registers_lesson_array", item.students_registers_lesson_array == null ? "" : item.students_registers_lesson_array);
                        _post.Add_post_data("students_register_lesson", item.students_register_lesson == null ? "" : item.students_register_lesson);
                        _post.Add_post_data("datetime_array", item.datetime_array == null ? "" : item.datetime_array);
                        _post.Add_post_data("signature_array", item.signature_array == null ? "" : item.signature_array);
                    }
                    // Updates go to the write_record_lesson endpoint; the extra student_lesson_id
                    // field is what separates them from a create. FailedMessage still sees the
                    // stored Function "update_record_lesson".
                    if (item.Function.ToLower() == "update_record_lesson")
                    {
                        send_screenshot = true;
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), "write_record_lesson");
                        _post.Add_post_data("chapter", item.LessonType ?? "");
                        _post.Add_post_data("course", item.Course ?? "");
                        _post.Add_post_data("date", item.Date);
                        _post.Add_post_data("filiale", item.FilialeId);
                        _post.Add_post_data("minute", item.Minute.ToString());
                        _post.Add_post_data("module-belongs", "main-module");
                        _post.Add_post_data("teacher", item.TeacherId.ToString());
                        _post.Add_post_data("time", item.Time);
                        _post.Add_post_data("note", item.Descript);
                        _post.Add_post_data("student_lesson_id", item.LessonId.ToString());
                        _post.Add_post_data("students_register_lesson", item.students_register_lesson == null ? "" : item.students_register_lesson);
                    }
                    // Deletion needs only the lesson id; CorrectResponse treats replies 0 and -5
                    // for this call as success.
                    if (item.Function.ToLower() == "delete_record_lesson")
                    {
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower());
                        _post.Add_post_data("student_lesson_id", item.LessonId.ToString());
                    }
                }

                // Drive-rating actions; savenewrating sends ids converted with ToString and the
                // record's Date as the rating time.
                if (item.Controller.ToLower() == "driveratings")
                {
                    if (item.Function.ToLower() == "savenewrating")
                    {
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower());
                        _post.Add_post_data("student_class_id", item.StudentClassIds.ToString());
                        _post.Add_post_data("drive_rating_value_id", item.DriveRatingValueId.ToString());
                        _post.Add_post_data("drive_rating_category_id", item.DriveRatingCategoryId.ToString());
                        _post.Add_post_data("drive_rating_type_id", item.DriveRatingTypeId.ToString());
                        _post.Add_post_data("drive_rating_datetime", item.Date);
                    }
                    if (item.Function.ToLower() == "deleterating")
                    {
                        _post = new PostserviceHttpClient(item.Controller.ToLower(), item.Function.ToLower());
                        _post.Add_post_data("drive_rating_id", item.DriveRatingId.ToString());
                    }
                }
                // Up to three attempts while the post returns null. Example: attempts one and two
                // return null, the third returns bytes, and the loop ends with result_counter 3;
                // three nulls leave byteResult null.
                byte[] byteResult = null;
                int result_counter = 0;
                while (byteResult == null && result_counter < 3)
                {
                    // Checked before every attempt, but only for batch calls; when
                    // CheckTaskIsCanceled(true) reports true, the item ends with the connection
                    // message without being marked failed or stored.
                    if (SyncAdapter.CheckTaskIsCanceled(true) && isFromSync)
                    {
                        //Log Failed
                        SyncAdapter.SyncFailedTrackError("Internetverbindung fehlgeschlagen! Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", "SyncToUpload.InternetDown");
                        return "Internetverbindung fehlgeschlagen! Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.";
                    }

                    // The long variant is used for the requests that set send_screenshot; the
                    // other variant also receives isFromSync.
                    if (send_screenshot)
                        byteResult = await _post.Start_post_by_result_long().ConfigureAwait(continueOnCapturedContext);
                    else
                        byteResult = await _post.Start_post_by_result(isFromSync).ConfigureAwait(continueOnCapturedContext);
                    // Counts attempts, not failures, so a successful first attempt also leaves it
                    // at 1.
                    result_counter++;
                }

                // A reply of null after all attempts becomes "-100". CorrectResponse leaves that
                // value alone, so it parses to -100, becomes the ErrorCode, and FailedMessage
                // keeps the record with IsFailed false.
                var result = byteResult != null ? System.Text.Encoding.UTF8.GetString(byteResult, 0, byteResult.Length) : "-100"; //-100 because of no internet at this point
                // Raw reply kept before result is reduced to the status, so FailedMessage can log
                // exactly what the server sent.
                var orginal_response = result;
                var ErrorMessageFromService = "";
                // Only JSON replies are read for status and message; any other text goes to
                // CorrectResponse and int.TryParse as it is.
                if (result.IsValidJSON())
                {
                    try
                    {
                        // Template for DeserializeAnonymousType: only status, Message and data are
                        // read from the reply, with status typed as int.
                        var defaultAnoonymousObject = new { status = 0, Message = "", data = new object() };
                        var anon = JsonConvert.DeserializeAnonymousType(result, defaultAnoonymousObject);
                        result = anon.status.ToString();
                        // The service message is both written to the record and kept separately,
                        // so FailedMessage can prefer it over its own texts.
                        item.ErrorMessage = ErrorMessageFromService = anon.Message;
                        // Data mode for direct callers. The data is returned as JSON without
                        // looking at status; if data is null, a non-empty message is returned
                        // instead; with neither, execution falls through to the status handling
                        // below.
                        if (getData && !isFromSync)
                        {
                            if (anon.data != null)
                            {
                                return JsonConvert.SerializeObject(anon.data);
                            }
                            else if (!String.IsNullOrEmpty(item.ErrorMessage))
                            {
                                return item.ErrorMessage;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        //error (tablet zu langsam um zu verarbeiten?, anderes problem?, etc.)
                        Crashes.TrackError(ex, new Dictionary<string, string>
                        {
                            { "UserName",AppSettings.UserName.ToString()},{"location:","SyncToUpload.DeserializeAnonymousType"}
                        });
                    }
                }

                //wenn der Code nicht korrekt funktioniert hat
                result = CorrectResponse(item, result);

                // On a parse failure result_status is 0, and isParsed records that the reply was
                // not numeric.
                var isParsed = int.TryParse(result, out int result_status);

                // In data mode nothing is deleted: status 1 returns null, and any other status is
                // passed to FailedMessage with saveToLocal false and returns the message stored on
                // the record.
                if (getData && !isFromSync)
                {
                    if (result_status == 1)
                        return null;
                    else
                    {
                        // The returned text is ignored here; item.ErrorMessage carries the result
                        // instead, because FailedMessage always sets it even when returnmessage
                        // suppresses its return value.
                        FailedMessage(item, returnmessage, result_status, orginal_response, ErrorMessageFromService, false);
                        return item.ErrorMessage;
                    }
                }

                // Numeric replies keep their own value as ErrorCode, overwriting the
                // pre-correction code CorrectResponse may have stored.
                if (isParsed)
                {
                    // After a correction this is "1", since result_status holds the corrected
                    // value.
                    item.ErrorCode = result_status.ToString();

                    //erfolgreich synchronisiert
                    if (result_status == 1)
                    {
                        // Success is the only path that removes the record from the queue; every
                        // other path leaves it stored for another run.
                        DbRepository.Delete(item);
                        return null;
                    }
                    else
                        return FailedMessage(item, returnmessage, result_status, orginal_response, ErrorMessageFromService);
                }
                else
                {
                    //-50 = etwas ist schief gelaufen auf dem Server nach return der 1
                    item.ErrorCode = "-50";
                    // Non-numeric reply: ErrorCode becomes "-50", but FailedMessage receives
                    // result_status 0. Its message therefore comes from the status-0 entries for
                    // that function, or the generic text, not from the -50 entry.
                    return FailedMessage(item, returnmessage, result_status, orginal_response, ErrorMessageFromService);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Serializes whatever request _post holds; if the exception occurred before
                    // any block assigned it in this call, that is the previous item's request.
                    var post_params = "Post Params: " + JsonConvert.SerializeObject(_post.GetParametets());
                    var username_deviceinfo = AppSettings.UserName + " - " + CrossDeviceInfo.Current.Model.ToString();
                    var upload_item = "";

                    Dictionary<string, string> properties = new Dictionary<string, string>();
                    // lastItem is this call's record, set on entry, so the attachment and Function
                    // property match the item that threw.
                    if (lastItem != null)
                    {
                        upload_item = "\nUpload Item: " + JsonConvert.SerializeObject(lastItem);
                        properties.Add("Function", lastItem?.Controller?.ToString() + "/" + lastItem?.Function?.ToString());
                    }
                    properties.Add("Username", AppSettings.UserName);
                    // Adds the line number parsed from the stack trace, or 0 when none can be
                    // read.
                    properties.Add("LineNo", GetLineNumber(ex).ToString());
                    properties.Add("Location", "SyncToUpload.to_uploadAsync");

                    var attachments = new[]
                    {
                        ErrorAttachmentLog.AttachmentWithText(post_params + upload_item, "error_log.txt")
                    };

                    // Wraps the original exception in a SyncFailedException whose text is the user
                    // name and device model, with the request and record attached as
                    // error_log.txt.
                    Crashes.TrackError(new SyncFailedException(username_deviceinfo, ex), properties, attachments);
                }
                catch (Exception ex1)
                {
                    // If building the detailed report itself throws, both that exception and the
                    // original are reported with plain properties.
                    Crashes.TrackError(ex1, new Dictionary<string, string>
                    {
                        { "UserName",AppSettings.UserName.ToString()},{"location1","SyncToUpload.to_uploadAsync"}
                    });
                    Crashes.TrackError(ex, new Dictionary<string, string>
                    {
                        { "UserName",AppSettings.UserName.ToString()},{"location2","SyncToUpload.to_uploadAsync"}
                    });
                }
                // Returning null here reports no failure to To_uploadAsync, and the record stays
                // in the queue unchanged.
                return null;
            }
        }

        /// <summary>
        /// Records a failed upload on the item and picks the text to show. A non-empty service
        /// message wins; otherwise a text is chosen from status_number and the item's Controller
        /// and Function. In that second case the record is updated once at the end of the branch,
        /// and again when saveToLocal is true. Every call also sends a SyncFailedException report
        /// to Crashes. Returns null when no service message came and returnmessage is false.
        /// </summary>
        private static string FailedMessage(ToUpload item, bool returnmessage, int status_number, string orginal_response, string ErrorMessageFromService, bool saveToLocal = true)
        {
            // Stays null only if no branch assigns it; both branches below set at least an empty
            // string.
            string Message = null;

            // The batch timestamp, not the current time, so failures from one run share one
            // FailedDate.
            var error_date = syncDateTime;

            item.FailedDate = error_date;
            // Only the "-100" code (no reply after all attempts) leaves IsFailed false; every
            // other code, including "-50", marks the record as failed.
            if (item.ErrorCode != null && item.ErrorCode == "-100")
            {
                item.IsFailed = false;
            }
            else
            {
                item.IsFailed = true;
            }

            // A missing Date is filled with today's date in German format before the record is
            // saved.
            if (item.Date == null)
                item.Date = PortableGlobalHelper.ToGermanDate(DateTime.Now);

            // A message sent by the server overrides the local texts below, and is returned even
            // when returnmessage is false.
            if (!String.IsNullOrEmpty(ErrorMessageFromService))
            {
                item.ErrorMessage = ErrorMessageFromService;
                Message = ErrorMessageFromService;
            }
            else
            {
                // Cleared first so the later IsNullOrEmpty check can detect that no rule matched.
                item.ErrorMessage = "";
                Message = "";

                //generell for all
                string send_report = "Die Synchronisierung konnte nicht abgeschlossen werden. Es wurde automatisch ein Bericht an das Support-Team gesendet. Wir entschuldigen uns für die Unannehmlichkeiten.";
                // Shared texts reused across several functions below.
                string teacherNotAvailable = "Der Fahrlehrer ist zu dieser Zeit nicht verfügbar.";
                string userNotAvailable = "Der Fahrschüler ist zu dieser Zeit nicht verfügbar.";
                string vehicleNotAvailable = "Das Fahrzeug ist zu dieser Zeit nicht verfügbar.";
                string AccompanyingVehicleNotAvailable = "Das Begleitfahrzeug ist zu dieser Zeit nicht verfügbar.";
                string eventAlreadyDirectedToLog = "Diese Leistung ist bereits gelöscht.";

                string pricelistGotNoEntryForThisClass = "In der Preisliste dieses Fahrschülers gibt es keinen Preis für diese Leistung.";

                string noConnectionToFSCServiceMessage = "Wir konnten keine Verbindung zum FSC-System herstellen. Bitte kontaktieren Sie das Support-Team für weitere Anweisungen.";
                string eventHasChanged = "Diese Leistung wurde im Web gelöscht oder bearbeitet. Bitte wenden Sie sich an das Büro, um dies zu klären.";

                //we need the -100 for new injected events / lesson. BUT: we check the internet in some (not all) other places
                if (status_number == -100)
                {
                    // Matches the "-100" status produced when no reply arrived.
                    Message = "Internetverbindung fehlgeschlagen! Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.";
                }

                // Applies only when a caller passes -50 as status_number; SyncToUploadItem passes
                // 0 for non-numeric replies.
                if (status_number == -50)
                {
                    Message = noConnectionToFSCServiceMessage;
                }

                // From here on Controller and Function are compared exactly as stored, unlike the
                // lowercased dispatch in SyncToUploadItem; a stored value in another case reaches
                // the generic fallback. Within a block the checks are independent ifs, but each
                // status matches at most one of them.
                if (item.Controller == "studentservice" && item.Function == "writelesson")
                {
                    if (status_number == -1)
                        Message = teacherNotAvailable;
                    if (status_number == -3)
                        Message = teacherNotAvailable;
                    if (status_number == -4)
                        Message = teacherNotAvailable;
                    // Same text as the -5 case of bookevent below, distinct from
                    // pricelistGotNoEntryForThisClass.
                    if (status_number == -5)
                        Message = "Der Datensatz konnte nicht synchronisiert werden, weil es dafür keinen Preis in der Preisliste gibt.";
                    if (status_number == -12)
                        Message = teacherNotAvailable;
                    if (status_number == -13)
                        Message = vehicleNotAvailable;
                    if (status_number == -14)
                        Message = AccompanyingVehicleNotAvailable;

                }

                //Synchronisiere im Statistikmodul: Sonderleistung eingeben
                if (item.Controller == "studentservice" && item.Function == "writedocument")
                {
                    // For writedocument only status 0 has its own text; every other status falls
                    // back to the generic message.
                    if (status_number == 0)
                        Message = noConnectionToFSCServiceMessage;
                }

                //Synchronisiere im Statistikmodul: Sonderleistung eingeben
                if (item.Controller == "studentservice" && item.Function == "writesingletest")
                {
                    // Status 0 maps to the text saying a report was sent, which matches the
                    // Crashes report made at the end of this method.
                    if (status_number == 0)
                        Message = send_report;
                    if (status_number == -1)
                        Message = "Diese Leistung konnte nicht eingefügt werden. Bitte klären Sie mit dem Büro, warum dies der Fall sein könnte.";
                }

                //Synchronisiere im Statistikmodul: Wenn Zahlung eingegeben
                if (item.Controller == "studentservice" && item.Function == "writepayment")
                {
                    if (status_number == 0)
                        Message = send_report;
                }

                //Synchronisiere im Statistikmodul: Wenn Log gelöscht wird
                if (item.Controller == "studentservice" && item.Function == "deletelog")
                {
                    if (status_number == 0)
                        Message = send_report;
                    // Statuses -5 and -6 for deletelog never get here because CorrectResponse
                    // turns them into success.
                    if (status_number == -3)
                        Message = "Diese Leistung kann nicht gelöscht werden, da sie bereits in Rechnung gestellt ist.";
                    if (status_number == -4)
                        Message = "Sie haben nicht alle erforderlichen Berechtigungen, um diese Aktion auszuführen.";
                    if (status_number == -5)
                        Message = eventAlreadyDirectedToLog;
                }

                //Synchronisiere im Kalendermodul: Stornieren (also , -> buchungsnummer, auf null setzen und termin frei ist)
                if (item.Controller == "tabcontent/calendar" && item.Function == "unbookevent")
                {
                    if (status_number == 0)
                        Message = send_report;
                }

                //Synchronisiere im Kalendermodul: Löschen (also auch von calendar_new)
                if (item.Controller == "tabcontent/calendar" && item.Function == "deleteevent")
                {
                    if (status_number == 0)
                        Message = send_report;
                    // Also normally turned into success by CorrectResponse, so the text is used
                    // only if that mapping no longer applies.
                    if (status_number == -5)
                        Message = eventAlreadyDirectedToLog;
                }

                //Synchronisiere im Kalendermodul: create event
                if (item.Controller == "services/calendar" && item.Function == "createevent")
                {
                    if (status_number == 0)
                        Message = send_report;
                    if (status_number == -3)
                        Message = teacherNotAvailable;
                    if (status_number == -4)
                        Message = teacherNotAvailable;
                    if (status_number == -5)
                        Message = pricelistGotNoEntryForThisClass;
                    // Same text is used for record lessons below.
                    if (status_number == -6)
                        Message = "Der Fahrschüler kann nicht innerhalb von 1 Jahr in dieses Modul eingefügt werden!";
                    if (status_number == -10)
                        Message = userNotAvailable;
                    if (status_number == -11)
                        Message = userNotAvailable;
                    if (status_number == -12)
                        Message = teacherNotAvailable;
                    if (status_number == -13)
                        Message = vehicleNotAvailable;
                    if (status_number == -14)
                        Message = AccompanyingVehicleNotAvailable;
                    // -15 for createevent, updateexistingevent and bookevent is likewise rewritten
                    // to 1 by CorrectResponse before reaching here.
                    if (status_number == -15)
                        Message = eventAlreadyDirectedToLog;
                }

                //Synchronisiere im Kalendermodul: update existing event
                if (item.Controller == "services/calendar" && item.Function == "updateexistingevent")
                {
                    if (status_number == 0)
                        Message = send_report;
                    if (status_number == -3)
                        Message = teacherNotAvailable;
                    if (status_number == -4)
                        Message = teacherNotAvailable;
                    if (status_number == -10)
                        Message = userNotAvailable;
                    if (status_number == -11)
                        Message = userNotAvailable;
                    if (status_number == -12)
                        Message = teacherNotAvailable;
                    if (status_number == -13)
                        Message = vehicleNotAvailable;
                    if (status_number == -14)
                        Message = AccompanyingVehicleNotAvailable;
                    if (status_number == -15)
                        Message = eventAlreadyDirectedToLog;
                }

                //Synchronisiere im Kalendermodul: Book Event
                if (item.Controller == "services/calendar" && item.Function == "bookevent")
                {
                    if (status_number == 0)
                        Message = send_report;
                    if (status_number == -1)
                        Message = userNotAvailable;
                    if (status_number == -3)
                        Message = teacherNotAvailable;
                    if (status_number == -4)
                        Message = teacherNotAvailable;
                    if (status_number == -5)
                        Message = "Der Datensatz konnte nicht synchronisiert werden, weil es dafür keinen Preis in der Preisliste gibt.";
                    // bookevent -9 is rewritten to success by CorrectResponse as well.
                    if (status_number == -9)
                        Message = "Diese Leistung ist bereits gebucht.";
                    // For bookevent -10 means the event changed on the server, not that the
                    // student is unavailable as in the create/update blocks.
                    if (status_number == -10)
                        Message = eventHasChanged;
                    if (status_number == -12)
                        Message = teacherNotAvailable;
                    if (status_number == -15)
                        Message = eventAlreadyDirectedToLog;
                }

                //Synchronisiere im Prüfungsmodul: Datensätze einfügen
                if (item.Controller == "testpt" && item.Function == "insertstudentsfortp")
                {
                    // Test-registration statuses mapped here are 0 and -3 only.
                    if (status_number == 0)
                        Message = send_report;
                    if (status_number == -3)
                        Message = teacherNotAvailable;
                }

                //Synchronisiere im Prüfungsmodul: Karte als bestanden markieren
                if (item.Controller == "testpt" && item.Function == "updatestatus")
                {
                    if (status_number == 0)
                        Message = send_report;

                }

                //upload Unterschrift
                if (item.Controller == "student" && item.Function == "uploadsignature")
                {
                    if (status_number == 0)
                        Message = send_report;
                }

                //upload Unterschrift
                if (item.Controller == "student" && item.Function == "uploaderfasungsignature")
                {
                    if (status_number == 0)
                        Message = send_report;
                }

                //update_student_detail
                if (item.Controller == "student" && item.Function == "update_student_detail")
                {
                    if (status_number == 0)
                        Message = send_report;
                }

                //inserterfasungstudent
                if (item.Controller == "lesson" && item.Function == "inserterfasungstudent")
                {
                    if (status_number == 0)
                        Message = send_report;
                }

                //deleteerfasungstudent
                if (item.Controller == "lesson" && item.Function == "deleteerfasungstudent")
                {
                    if (status_number == 0)
                        Message = send_report;
                }

                // && binds tighter than ||, so this reads as (lesson and write_record_lesson) or
                // update_record_lesson.
                if (item.Controller == "lesson" && item.Function == "write_record_lesson" || item.Function == "update_record_lesson")
                {
                    if (status_number == 0)
                        Message = send_report;
                    if (status_number == -3)
                        Message = teacherNotAvailable;
                    if (status_number == -4)
                        Message = teacherNotAvailable;
                    if (status_number == -5)
                        Message = pricelistGotNoEntryForThisClass;
                    if (status_number == -6)
                        Message = "Der Fahrschüler kann nicht innerhalb von 1 Jahr in dieses Modul eingefügt werden!";
                    if (status_number == -12)
                        Message = teacherNotAvailable;
                }

                if (item.Controller == "lesson" && item.Function == "delete_record_lesson")
                {
                    if (status_number == 0)
                        Message = send_report;
                    // delete_record_lesson replies of 0 and -5 are rewritten to success, so only
                    // -1 and other codes get here.
                    if (status_number == -1)
                        Message = "Diese Leistung kann nicht gelöscht werden, weil Fahrschüler in dieser Leistung angemeldet sind.";
                }

                // Any status without a rule, e.g. -7 for createevent, ends with the generic
                // support text.
                if (String.IsNullOrEmpty(Message))
                {
                    Message = "Ups. Es ist ein Fehler passiert. Bitte kontaktieren Sie unser Support-Team für weitere Schritte.";
                }



                // The chosen text is stored even when returnmessage later clears the return value,
                // so it stays visible on the record.
                item.ErrorMessage = Message;
                // Saved through DbRepository.Update regardless of saveToLocal, so data-mode calls
                // also persist failures that have no service message.
                DbRepository.Update(item);

                //Don't show Message because allready showed in Toast
                if(!returnmessage)
                    Message = null;

            }

            // Second save; in data mode (saveToLocal false) only the update above can have stored
            // the record.
            if (saveToLocal)
            {
                // Saved through the repository instance rather than the static Update used above.
                DbRepository.GetInstance().Update(item);
            }


            //1. Post Params and ToUpload Item
            //2. Username and Deviceinfo

            try
            {
                //SyncFailedException
                var post_params = "Post Params: "+JsonConvert.SerializeObject(_post.GetParametets());
                // The record is serialized after all fields above were set, so the attachment
                // shows the final ErrorCode, ErrorMessage, IsFailed and FailedDate.
                var upload_item = "\nUpload Item: " + JsonConvert.SerializeObject(item);
                var username_deviceinfo = AppSettings.UserName + " - " + CrossDeviceInfo.Current.Model.ToString();

                // Properties filter the report in Crashes; Message is null here whenever
                // returnmessage cleared it, even though the record holds the text.
                Dictionary<string, string> properties = new Dictionary<string, string>();
                properties.Add("Username", AppSettings.UserName);
                properties.Add("Location", "SyncToUpload.FailedMessage");
                properties.Add("Error Code", item?.ErrorCode?.ToString());
                properties.Add("Function", item?.Controller?.ToString() + "/" + item?.Function?.ToString());
                properties.Add("Error Message", Message?.ToString());
                // The untouched reply, which still holds the full JSON or raw text before it was
                // reduced to a status.
                properties.Add("Orginal Response", orginal_response);

                
                var attachments = new[]
                {
                    ErrorAttachmentLog.AttachmentWithText(post_params + upload_item, "error_log.txt")
                };

                // Sent for every failure, including the "-100" case where the record stays
                // unflagged.
                Crashes.TrackError(new SyncFailedException(username_deviceinfo), properties, attachments);
            }
            catch (Exception ex1)
            {
                // Reporting errors are caught so a failing report never changes the returned
                // message.
                Crashes.TrackError(ex1, new Dictionary<string, string>
                {
                    { "UserName",AppSettings.UserName.ToString()},{"location1","SyncToUpload.FailedMessage"}
                });
            }
            // Null, empty or a text; To_uploadAsync counts only non-null values as failures, which
            // includes "".
            return Message;
        }


        /// <summary>
        /// welche der Exception hat den Fehler ausgelöst?
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static int GetLineNumber(Exception ex)
        {
            // Stays 0 when the trace has no ":line " marker or the text after it is not a plain
            // number.
            int lineNumber = 0;
            const string lineSearch = ":line ";
            // The last marker is used, i.e. the outermost frame listed that carries line
            // information.
            var index = ex.StackTrace.LastIndexOf(lineSearch);
            if (index != -1)
            {
                string lineNumberText = ex.StackTrace.Substring(index + lineSearch.Length);
                int.TryParse(lineNumberText, out lineNumber);
            }
            return lineNumber;
        }


        /// <summary>
        /// Änderung der Response ohne echter Änderung des Responses im PHP Script
        /// </summary>
        /// <param name="tu"></param>
        /// <param name="current_status"></param>
        /// <returns></returns>
        private static string CorrectResponse(ToUpload tu, string current_status)
        {
            // Starts as the unchanged status; each rule below can replace it with "1", the success
            // code, so the caller deletes the record.
            string new_result = current_status;

            //EINGABE VON FAHRTEN: nicht angemeldet aber wird gelöscht
            if (tu.Controller?.ToLower() == "tabcontent/calendar" && (tu.Function?.ToLower() == "deleteevent" && Convert.ToInt32(tu.LessonType) == 4 && current_status =="2"))
            {
                // Example: deleteevent with LessonType "4" and reply "2" becomes "1", matching the
                // deleteonlogs flag sent for that same lesson type.
                new_result = "1";
            }

            //EINGABE VON FAHRTEN: leistung bereits gelöscht und wird gelöscht
            if (tu.Controller?.ToLower() == "tabcontent/calendar" && (tu.Function?.ToLower() == "deleteevent" && current_status == "-5"))
            {
                // deleteevent reply -5 (already deleted) counts as done regardless of lesson type.
                new_result = "1";
            }
            //Module "Fahrschüler": Fahrschüler in Leistung löschen wenn Leistung diesisch ist aber nicht fehlgeschalagen (Fahrschüler steht nicht im Log)
            if (tu.Controller?.ToLower() == "lesson" && (tu.Function?.ToLower() == "delete_record_lesson" && current_status == "0"))
            {
                // delete_record_lesson replies 0 and -5 both count as done, so the delete is not
                // retried.
                new_result = "1";
            }

            //Module "Fahrschüler": Fahrschüler in Leistung löschen wenn Leistung bereits gelöscht ist
            if (tu.Controller?.ToLower() == "lesson" && (tu.Function?.ToLower() == "delete_record_lesson" && current_status == "-5"))
            {
                new_result = "1";
            }

            //StatistikModul: "Leistung löschen - Leistung wurde bereits gelöscht"
            if (tu.Controller?.ToLower() == "studentservice" && (tu.Function?.ToLower() == "deletelog" && current_status == "-5"))
            {
                // deletelog -5 is rewritten here and -6 further down; both end as success.
                new_result = "1";
            }

            //Kalendermodul: "Update Event - Leistung wurde bereits gelöscht"
            if (tu.Controller?.ToLower() == "services/calendar" && (tu.Function?.ToLower() == "updateexistingevent" && current_status == "-15"))
            {
                // -15 from createevent, updateexistingevent and bookevent is treated as done by
                // the three rules below.
                new_result = "1";
            }

            //Kalendermodul: "Create Event - Leistung wurde bereits gelöscht"
            if (tu.Controller?.ToLower() == "services/calendar" && (tu.Function?.ToLower() == "createevent" && current_status == "-15"))
            {
                new_result = "1";
            }

            //Kalendermodul: "Book Event - Leistung wurde bereits gelöscht"
            if (tu.Controller?.ToLower() == "services/calendar" && (tu.Function?.ToLower() == "bookevent" && current_status == "-15"))
            {
                new_result = "1";
            }

            //Kalendermodul: "Book Event - Leistung wurde bereits gebucht"
            if (tu.Controller?.ToLower() == "services/calendar" && (tu.Function?.ToLower() == "bookevent" && current_status == "-9"))
            {
                // bookevent -9 (already booked) also counts as success.
                new_result = "1";
            }

            //StatistikModul: "Löschung der Leistung - Leistung wurde bereits gelöscht"
            if (tu.Controller?.ToLower() == "studentservice" && (tu.Function?.ToLower() == "deletelog" && current_status == "-6"))
            {
                new_result = "1";
            }

            //Synchronisierung geht nur wenn auch in PHP Script das gleiche steht

            if (new_result != current_status)
            {
                // The original status is kept in ErrorCode for this report; SyncToUploadItem
                // overwrites it with the corrected value after parsing.
                tu.ErrorCode = current_status;
                try
                {
                    //SyncFailedException
                    var post_params = "Post Params: " + JsonConvert.SerializeObject(_post.GetParametets());
                    // The request and record are attached so each rewritten status can be traced
                    // in Crashes.
                    var upload_item = "\nUpload Item: " + JsonConvert.SerializeObject(tu);
                    var username_deviceinfo = AppSettings.UserName + " - " + CrossDeviceInfo.Current.Model.ToString();

                    Dictionary<string, string> properties = new Dictionary<string, string>();
                    properties.Add("Username", AppSettings.UserName);
                    properties.Add("Location", "SyncToUpload.CorrectResponse");
                    properties.Add("Error Code", tu?.ErrorCode?.ToString());
                    properties.Add("Function", tu?.Controller?.ToString() + "/" + tu?.Function?.ToString());
                    // Logs the replacement value next to the original code in "Error Code".
                    properties.Add("Status Changed with", new_result);

                    var attachments = new[]
                    {
                    ErrorAttachmentLog.AttachmentWithText(post_params + upload_item, "error_log.txt")
                };

                    // Reported through the same SyncFailedException type as real failures, even
                    // though the item then counts as successful.
                    Crashes.TrackError(new SyncFailedException(username_deviceinfo), properties, attachments);
                }
                catch (Exception ex3)
                {
                    // A failing report is caught so the corrected status is still returned.
                    Crashes.TrackError(ex3, new Dictionary<string, string>
                    {
                        { "UserName",AppSettings.UserName.ToString()},{"location3","SyncToUpload.CorrectResponse"}
                    });
                }
            }
            
            // Either the reply unchanged or "1"; the caller parses this string, not the original
            // reply.
            return new_result;

        }
    }
}
