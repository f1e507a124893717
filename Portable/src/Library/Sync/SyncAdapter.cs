/*
 * Runs a full two-way sync between the local database and the server, and also clears all local
 * data on sign-out. SyncWholeAppAsync first uploads local changes (except during login) and
 * commits them. It then starts every IBatchSync download at once, retries failed ones, and writes
 * each table inside a second transaction. Each IBatchSync object keeps its downloaded rows in a
 * field between Download and SaveToDb, so Download must run first on the same instance. The shared
 * static token source and cancel counter govern cancellation across both phases, and failures are
 * reported to App Center Crashes and Analytics.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Portable.WeClient;
using Portable.Library.Sync;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Portable.Library.Sync
{
    /// <summary>
    /// All state is static, so only one token source and one cancel counter exist at a time, and
    /// concurrent sync runs would overwrite each other's token.
    /// </summary>
    public static class SyncAdapter
    {
        /// <summary>
        /// Holds the current token source, which cancels itself two minutes after creation; it is
        /// null until InstalizeToken or GetToken first runs, and each InstalizeToken call replaces
        /// it.
        /// </summary>
        static CancellationTokenSource tokenSource;
        /// <summary>
        /// Counts CancelTasks calls since the last reset; SyncWholeAppAsync sets it back to 0
        /// whenever it creates a new token.
        /// </summary>
        static int CancelRequested = 0;
        /// <summary>
        /// Cancels only once the counter exceeds 3. From a reset, calls one to three leave the
        /// token alone and the fourth call cancels it. The null-conditional call does nothing if no
        /// token source exists yet.
        /// </summary>
        public static void CancelTasks()
        {
            CancelRequested++;
            if (CancelRequested > 3)
            {
                tokenSource?.Cancel();
            }
        }

        /// <summary>
        /// The two-minute timeout means any phase using this token is cancelled when that window
        /// ends, even if CancelTasks is never called.
        /// </summary>
        public static void InstalizeToken()
        {
            tokenSource = new CancellationTokenSource(new TimeSpan(hours: 0, minutes: 2, seconds: 0));
        }
        /// <summary>
        /// Creates the source on first use, so callers always get a token even before a sync has
        /// started.
        /// </summary>
        public static CancellationToken GetToken()
        {
            if (tokenSource == null)
            {
                InstalizeToken();
            }
            return tokenSource.Token;
        }

        private static async Task<bool> CheckInternetAndServerIsAvailable()
        {
            return true;

        }

        /// <summary>
        /// With onlyCanceledCheck false, availability is checked first by blocking on the async
        /// result; if it reports unavailable, one cancel request is counted and true is returned.
        /// In every other case the answer comes from the token alone.
        /// </summary>
        public static bool CheckTaskIsCanceled(bool onlyCanceledCheck = false)
        {
            if (!onlyCanceledCheck)
            {
                if(!CheckInternetAndServerIsAvailable().Result)
                {
                    CancelTasks();
                    return true;
                }
            }
            // A missing token source counts as cancelled, so callers stop rather than proceed
            // without a token.
            return tokenSource == null || tokenSource.IsCancellationRequested;

        }

        /// <summary>
        /// CallBack receives progress text and finally null when the run ends. The return value is
        /// messageForUser when isFromLogin is set, otherwise upload_err when returnmessage is set,
        /// otherwise null.
        /// </summary>
        public static async Task<string> SyncWholeAppAsync(Action<string> CallBack, string currTeacher = null, bool returnmessage = false, bool isFromLogin = false)//isFromLogin true is for login process, to stop showing user error messages while login. Because at login we inform through snack.
        {
            string messageForAppCenter = null;
            string messageForUser = null;
            string upload_err = null;
            try
            {
                // A fresh token and a zeroed counter per run keep cancellations from an earlier
                // run from affecting this one.
                InstalizeToken();
                CancelRequested = 0;
                CancellationToken token = tokenSource.Token;
                // Runs when this token is cancelled, either by the two-minute timeout or by a
                // fourth CancelTasks call, and shows the user the connection-wait message.
                token.Register(() =>
                {
                    CallBack.Invoke("Keine Internetverbindung. Warten auf Wiederherstellung der Verbindung.");
                });

                // messageForAppCenter records the current phase so the catch block can say where
                // the failure happened.
                messageForAppCenter = "BeforeBeginTransaction: ";
                // Commits any transaction left open by earlier work, so the BeginTransaction below
                // starts a new one instead of meeting an open one.
                if (DbRepository.GetInstance().IsInTransaction)
                {
                    DbRepository.GetInstance().Commit();
                }
                DbRepository.GetInstance().BeginTransaction();

                messageForAppCenter = "Herunterladen";

                if (!isFromLogin)
                {
                    CallBack.Invoke("Daten werden Hochgeladen");
                    messageForAppCenter = "OnUpload: ";
                    // The upload result text is kept in upload_err and may be null; it becomes the
                    // preferred error text for the rest of the run.
                    string upload = await SyncToUpload.To_uploadAsync(returnmessage);
                    upload_err = upload;
                }

                CallBack.Invoke("Daten werden Heruntergeladen");

                // Committing here makes the upload phase permanent before downloading starts, so a
                // later rollback of the download transaction cannot undo it.
                if (DbRepository.GetInstance().IsInTransaction)
                {
                    DbRepository.GetInstance().Commit();
                }

                // The full check runs here. If the run is cancelled, the upload's own message is
                // returned when there is one, otherwise the generic connection message.
                if (CheckTaskIsCanceled())
                {
                    SyncFailedTrackError(upload_err ?? "Internetverbindung fehlgeschlagen! Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", $"After ToUpload Commit");
                    return upload_err ?? "Internetverbindung fehlgeschlagen! Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.";
                }

                // Every table write below happens in this transaction. It is committed at the end,
                // or rolled back by the retry-cancel path or the catch block.
                DbRepository.GetInstance().BeginTransaction();

                // Downloads run concurrently, but SaveToDb later runs in this list order. Every
                // element must implement IBatchSync, or the typed foreach casts throw
                // InvalidCastException.
                List<object> downloadList = new List<object>{
                    new SyncTeacher(currTeacher),new SyncStudent(),new SyncSchClass(),new SyncStudentClass(),new SyncPrice(),new SyncLog(),new SyncLesson(),new SyncLessonDetails(),new SyncTest(),new SyncCalendar(),
                    new SyncCourses() ,new SyncFiliale(),new SyncPaymentTypes(),new SyncLogType(),new SyncTheoryClasses(), new SyncVehicle(), new SyncRaiting(), new SyncStudentRaiting(), new SyncTerminanfrageStudents(-1),
                    new SyncKnowledgeArea(),
                };

                // Every download is started before any is awaited; results[i] lines up with
                // downloadList[i] because Task.WhenAll keeps input order.
                var tasks = new List<Task<bool>>();

                foreach (IBatchSync item in downloadList)
                {
                    tasks.Add(item.Download());
                }

                // If any download throws instead of returning false, this await rethrows and
                // control moves to the catch block, which rolls back the transaction.
                var results = await Task.WhenAll(tasks);

                int failedDownloadCount = 0;

                // Cleared so the failure report built below lists only failed items.
                messageForAppCenter = "";

                // The first-phase source is disposed and replaced, giving retries and saving their
                // own two-minute window and a counter back at 0.
                tokenSource.Dispose();
                InstalizeToken();
                CancelRequested = 0;
                token = tokenSource.Token;

                // This registration does nothing, so cancellation during retries or saving shows
                // no progress message.
                token.Register(() =>
                {
                    return;
                });

                // Each failed item gets up to three more attempts and stops at the first success.
                // For example, an item that fails initially, fails retry one and succeeds on retry
                // two is not counted as failed.
                for (int i = 0; i < results.Length; i++)
                {
                    if (!results[i])
                    {
                        for (int j = 0; j < 3; j++) // try 3 times if it failed
                        {
                            CallBack.Invoke(((IBatchSync)downloadList[i]).Message() + " werden synchronisiert.");
                            // Before each retry only the token is checked, not server
                            // availability. On cancellation the whole download transaction is
                            // rolled back and nothing is saved.
                            if (CheckTaskIsCanceled(true))
                            {
                                SyncFailedTrackError("Internetverbindung fehlgeschlagen! Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", $"Retrying Download Task");
                                if (DbRepository.GetInstance().IsInTransaction)
                                {
                                    DbRepository.GetInstance().Rollback();
                                }  
                                return "Internetverbindung fehlgeschlagen! Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.";
                            }
                            results[i] = await ((IBatchSync)downloadList[i]).Download();
                            if (results[i])
                            {
                                break;
                            }
                        }
                        // Reached only when all three retries failed.
                        if (!results[i])
                        {
                            failedDownloadCount++;
                            // The first failure fills both outputs when there is no upload error,
                            // so callers asking for returnmessage also see it.
                            if (upload_err == null)
                            {
                                messageForUser = upload_err = GetErrorMessage(((IBatchSync)downloadList[i]).Message());
                            }
                            // Covers the case where upload_err already held upload text. For
                            // example, with an upload message "X", upload_err stays "X" and
                            // messageForUser takes this table's error text.
                            if (messageForUser == null)
                            {
                                messageForUser = GetErrorMessage(((IBatchSync)downloadList[i]).Message());
                            }
                            messageForAppCenter += "\nFailed Downloads: " + ((IBatchSync)downloadList[i]).Message() + ", ";
                        }
                    }
                }
                CallBack.Invoke("Speichern");
                int failed_register_to_db_count = 0;
                // Every item is saved, including those whose download failed. Such an item still
                // holds its initial empty list, so its SaveToDb skips the delete and leaves the
                // existing rows in place.
                foreach (IBatchSync item in downloadList)
                {
                    if (!item.SaveToDb())
                    {
                        failed_register_to_db_count++;
                        if (upload_err == null)
                        {
                            messageForUser = upload_err = GetErrorMessage(item.Message());
                        }
                        if (messageForUser == null)
                        {
                            messageForUser = GetErrorMessage(item.Message());
                        }
                        messageForAppCenter += "\nFailed Register to DB: " + item.Message() + ", ";
                    }
                }

                // LastSyncIsSuccessful becomes true only when nothing failed; SyncFailedTrackError
                // sets it to false otherwise. The commit below runs in both cases, so tables that
                // were saved are kept even when others failed.
                if (failedDownloadCount > 0 || failed_register_to_db_count > 0)
                {
                    SyncFailedTrackError(messageForAppCenter, $"SyncAdapter.FailedMessages");
                }
                else
                {
                    AppSettings.LastSyncIsSuccessful = true;
                }
                DbRepository.GetInstance().Commit();
                Analytics.TrackEvent("Synchronisation Successful", new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                // Runs after the commit, so it sees the saved data.
                await OneSignalWrapper.DoOneSignalJobAsync();
                return isFromLogin ? messageForUser : (returnmessage ? upload_err : null);
            }
            catch (Exception e)
            {
                // Undoes every table write from the download transaction. The report combines the
                // phase, the upload text and the exception message.
                if (DbRepository.GetInstance().IsInTransaction)
                {
                    DbRepository.GetInstance().Rollback();
                }
                string message = $"{messageForAppCenter ?? ""} {upload_err ?? ""}" + "\n" + e.Message;
                // With no upload text, both outputs get the generic "Oops" message; the method
                // then falls through to the return after finally.
                messageForUser = upload_err = string.IsNullOrEmpty(upload_err) ? "Oops...Etwas ist schief gelaufen. Bitte versuchen Sie es später wieder." : upload_err;
                SyncFailedTrackError(message, $"SyncAdapter.CatchError");
            }
            finally
            {
                // Runs on every exit, including the early returns, so the caller always receives
                // the final null callback.
                CallBack.Invoke(null);
                if (DbRepository.GetInstance().IsInTransaction)
                {
                    DbRepository.GetInstance().Commit();
                }
            }
            return isFromLogin ? messageForUser : (returnmessage ? upload_err : null);

        }
        /// <summary>
        /// Puts the item's Message() label into a fixed sentence; for example "Termine" yields "Bei
        /// der Synchronisierung der Termine ist ein Fehler aufgetreten."
        /// </summary>
        private static string GetErrorMessage(string m)
        {
            return $"Bei der Synchronisierung der {m} ist ein Fehler aufgetreten.";
        }
        /// <summary>
        /// Marks the last sync as failed and reports a SyncFailedException without throwing it. The
        /// exception text is the user name plus the device model, the message goes in a text
        /// attachment named error_logs.txt, and the same properties go with an Analytics event.
        /// </summary>
        public static void SyncFailedTrackError(string message, string breakLocation)
        {
            AppSettings.LastSyncIsSuccessful = false;
            string version = AppSettings.UserName + " - " + CrossDeviceInfo.Current.Model.ToString();
            var errorProps = new Dictionary<string, string> { { "Username", AppSettings.UserName }, { "Location", $"SyncAdapter.SyncFailedTrackError" }, { "BreakLocation", breakLocation } };
            var errorAttachmet = ErrorAttachmentLog.AttachmentWithText(message, "error_logs.txt");
            ErrorAttachmentLog[] errorAttachments = new ErrorAttachmentLog[] { errorAttachmet };
            Crashes.TrackError(new SyncFailedException(version), errorProps, errorAttachments);
            Analytics.TrackEvent("Synchronisation UnSuccessfull", errorProps);
        }
        /// <summary>
        /// Returns an empty string on success or the exception message on failure. If a step
        /// throws, the settings after it keep their old values.
        /// </summary>
        public static string DeSyncWholeApp()
        {
            try
            {
                DbRepository.DeleteAllTables();
                AppSettings.ApiKeyFl = string.Empty;
                AppSettings.ApiKeyTc = string.Empty;
                // This must run before UserName is cleared, so the previous user name is kept and
                // the catch block can still report it.
                AppSettings.LastUserName = AppSettings.UserName;
                AppSettings.UserName = string.Empty;
                AppSettings.TeacherId = 0;
                AppSettings.UserPassword = string.Empty;
                AppSettings.IsBeta = false;
                AppSettings.ProfileImageUrl = string.Empty;
                AppSettings.LastSelectedStudentId = string.Empty;
                OneSignalWrapper.Unsubscribe();

                return string.Empty;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.LastUserName.ToString() }, { "Message", "DeSyncWholeApp" } });
                return ex.Message;
            }
        }
    }

    /// <summary>
    /// Download fetches and deserializes the server list into the field, and SaveToDb replaces the
    /// table with it. Download returns false on a null response or bad JSON, and leaves the field
    /// unchanged in both cases. Exceptions thrown by the HTTP call itself are not caught here.
    /// </summary>
    public class SyncCalendar : IBatchSync
    {
        List<Calendar> calendars = new List<Calendar>();

        public string Message()
        {
            return "Termine";
        }

        public async Task<bool> Download()
        {
            PostserviceHttpClient client_email = new PostserviceHttpClient("other", "allcalendars");
            byte[] obj = await client_email.Start_post_by_result(true);
            if (obj == null)
            {
                return false;
            }
            try
            {
                // JSON "null" yields a null list, which the null check in SaveToDb guards against.
                calendars = JsonConvert.DeserializeObject<List<Calendar>>(Encoding.UTF8.GetString(obj, 0, obj.Length));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncCalendar.Calendar_download_complete" } });
                return false;
            }
            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                // The table is deleted only when there are new rows, so an empty or failed
                // download keeps the existing rows; this also means a successful empty download
                // keeps the old rows.
                if (calendars != null && calendars.Count > 0)
                {
                    DbCalendar.DeleteCalendarTable();
                }

                // CreateTable runs every time before InsertAll, so the insert has a table even
                // right after the delete above.
                DbRepository.CreateTable("calendar");

                DbRepository.GetInstance().InsertAll(calendars);

            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncCalendar.RegisterToDB" } });
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Follows the same download-then-save pattern as SyncCalendar, using the course endpoint.
    /// </summary>
    internal class SyncCourses : IBatchSync
    {
        List<Courses> courses = new List<Courses>();

        public string Message()
        {
            return "Kurse";
        }

        public async Task<bool> Download()
        {
            PostserviceHttpClient client_email = new PostserviceHttpClient("course", "allcourses/0/1");

            byte[] obj = await client_email.Start_post_by_result(true);

            if (obj == null)
            {
                return false;
            }
            try
            {
                courses = JsonConvert.DeserializeObject<List<Courses>>(Encoding.UTF8.GetString(obj, 0, obj.Length));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncCourses.Courses_download_complete" } });
                return false;
            }
            return true;
        }

        public bool SaveToDb()
        {
            try
            {

                if (courses != null && courses.Count > 0)
                {
                    DbCourses.DeleteCoursesTable();
                }

                DbRepository.CreateTable("courses");


                DbRepository.GetInstance().InsertAll(courses);


            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncCourses.RegisterToDB" } });
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Carries the text built in SyncFailedTrackError, so crash reports are grouped under one
    /// exception type.
    /// </summary>
    public class SyncFailedException : Exception
    {
        public SyncFailedException()
        {
        }
        public SyncFailedException(string message) : base (message)
        { 
        }
        public SyncFailedException(string message, Exception inner) : base (message, inner)
        {
        }
    }

    /// <summary>
    /// Follows the same download-then-save pattern as SyncCalendar for the "allfiliales" endpoint.
    /// </summary>
    internal class SyncFiliale : IBatchSync
    {
        List<Filiale> filiales = new List<Filiale>();

        public string Message()
        {
            return "Filialen";
        }

        public async Task<bool> Download()
        {

            PostserviceHttpClient client_email = new PostserviceHttpClient("other", "allfiliales");

            byte[] obj = await client_email.Start_post_by_result(true);

            if (obj == null)
            {
                return false;
            }
            try
            {
                filiales = JsonConvert.DeserializeObject<List<Filiale>>(Encoding.UTF8.GetString(obj, 0, obj.Length));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncFiliale.Filiale_download_complete" } });
                return false;
            }
            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                if (filiales != null && filiales.Count > 0)
                {
                    DbFilaile.DeleteFilialeTable();
                }

                DbRepository.CreateTable("filiale");

                DbRepository.GetInstance().InsertAll(filiales);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncFiliale.RegisterToDB" } });
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Follows the same download-then-save pattern as SyncCalendar; it deletes only through
    /// DbKnowledgeArea.DeleteTable when rows arrived.
    /// </summary>
    internal class SyncKnowledgeArea : IBatchSync
    {
        List<KnowledgeArea> areas = new List<KnowledgeArea>();

        public string Message()
        {
            return "Kenntnisbereich";
        }

        public async Task<bool> Download()
        {
            PostserviceHttpClient client_email = new PostserviceHttpClient("lesson", "all_knowledge_areas");
            byte[] obj = await client_email.Start_post_by_result(true);
            if (obj == null)
            {
                return false;
            }
            try
            {
                areas = JsonConvert.DeserializeObject<List<KnowledgeArea>>(Encoding.UTF8.GetString(obj, 0, obj.Length));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncKnowledgeArea.Filiale_download_complete" } });
                return false;
            }
            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                if (areas != null && areas.Count > 0)
                {
                    DbKnowledgeArea.DeleteTable();
                }

                DbRepository.CreateTable("knowledgearea");

                DbRepository.GetInstance().InsertAll(areas);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncKnowledgeArea.RegisterToDB" } });
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Follows the same download-then-save pattern as SyncCalendar; the order of its methods in the
    /// source has no effect, since SyncWholeAppAsync calls Download before SaveToDb.
    /// </summary>
    internal class SyncLesson : IBatchSync
    {
        List<Lesson> lessons = new List<Lesson>();

        public string Message()
        {
            return "Theoriestunden";
        }

        public bool SaveToDb()
        {
            try
            {
                if (lessons != null && lessons.Count > 0)
                {
                    DbLesson.DeleteLessonTable();
                }

                DbRepository.CreateTable("lesson");

                DbRepository.GetInstance().InsertAll(lessons);

            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncLesson.RegisterToDB" } });
                return false;
            }
            return true;
        }

        public async Task<bool> Download()
        {
            PostserviceHttpClient client_email = new PostserviceHttpClient("lesson", "all_lesson");
            byte[] obj = await client_email.Start_post_by_result(true);

            if (obj == null)
            {
                return false;
            }
            try
            {
                string s = Encoding.UTF8.GetString(obj, 0, obj.Length);

                lessons = JsonConvert.DeserializeObject<List<Lesson>>(s);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncLesson.Lesson_download_complete" } });
                return false;
            }

            return true;
        }
    }
    /// <summary>
    /// Its delete goes through DbLesson, which also handles the lesson table used by SyncLesson.
    /// </summary>
    internal class SyncLessonDetails : IBatchSync
    {
        List<LessonDetail> lessonDetail = new List<LessonDetail>();

        public string Message()
        {
            return "Theorielektionen";
        }

        public async Task<bool> Download()
        {
            PostserviceHttpClient client_email = new PostserviceHttpClient("lesson", "all_lesson_details");
            byte[] obj = await client_email.Start_post_by_result(true);

            if (obj == null)
            {
                return false;
            }
            try
            {
                string s = Encoding.UTF8.GetString(obj, 0, obj.Length);

                lessonDetail = JsonConvert.DeserializeObject<List<LessonDetail>>(s);

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncLesson.Lesson_detail_download_complete" } });
                return false;
            }
            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                if (lessonDetail != null && lessonDetail.Count > 0)
                {
                    DbLesson.DeleteLessonDetailTable();
                }

                DbRepository.CreateTable("lessondetail");

                DbRepository.GetInstance().InsertAll(lessonDetail);

            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncLesson.RegisterToDBDetails" } });
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Follows the same download-then-save pattern as SyncCalendar for the "alllogs" endpoint.
    /// </summary>
    internal class SyncLog : IBatchSync
    {
        List<Log> logs = new List<Log>();

        public string Message()
        {
            return "Leistungen";
        }

        public async Task<bool> Download()
        {
            PostserviceHttpClient client_email = new PostserviceHttpClient("log", "alllogs");
            byte[] obj = await client_email.Start_post_by_result(true);

            if (obj == null)
            {
                return false;
            }
            try
            {
                logs = JsonConvert.DeserializeObject<List<Log>>(Encoding.UTF8.GetString(obj, 0, obj.Length));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncLog.Log_download_complete" } });
                return false;
            }
            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                if (logs != null && logs.Count > 0)
                {
                    DbLog.DeleteLogTable();
                }

                DbRepository.CreateTable("log");

                DbRepository.GetInstance().InsertAll(logs);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncLog.RegisterToDB" } });
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Unlike the others, the response is an object wrapping the list in a data field.
    /// </summary>
    internal class SyncLogType : IBatchSync
    {
        List<LogType> logTypes = new List<LogType>();

        public string Message()
        {
            return "Leistungesarten";
        }

        public async Task<bool> Download()
        {
            PostserviceHttpClient client_email = new PostserviceHttpClient("log", "allloginfo");

            byte[] obj = await client_email.Start_post_by_result(true);

            if (obj == null)
            {
                return false;
            }
            try
            {

                // Only data is used and success is ignored. A missing data field keeps the
                // previous list and still returns true, so SaveToDb then skips the delete.
                var r = JsonConvert.DeserializeAnonymousType(Encoding.UTF8.GetString(obj, 0, obj.Length), new { success = 0, data = new List<LogType>() });
                if (r != null && r.data != null)
                {
                    logTypes = r.data;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncLogType.LogTypes_download_complete" } });
                return false;
            }
            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                if (logTypes != null && logTypes.Count > 0)
                {
                    DbLogType.DeleteLogTypeTable();
                }

                DbRepository.CreateTable("logtype");

                DbRepository.GetInstance().InsertAll(logTypes);

             }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncLogType.RegisterToDB" } });
                return false;
            }
            return true;

        }
    }
}
