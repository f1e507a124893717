/*
 * Keeps one shared SQLite connection and wraps schema setup, generic row writes and record
 * deletion for the local store, reporting caught failures to App Center instead of throwing them.
 * Constructing a DbRepository opens the database and stores the connection in a static property.
 * Every static method reads that property, so the constructor must run before any of them. Insert,
 * Update and Delete return a success flag and pass failures to RaportAppCenter, which attaches the
 * item as JSON. DeleteRecordAsync combines these with the upload queue: for the types it knows, it
 * cancels queued uploads or queues a server-side delete, adjusts related data, then deletes the
 * local row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Portable.Helpers;
using Portable.Library.Other;
using Newtonsoft.Json;
using Portable.ORM.Model;

using SQLite;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;

namespace Portable.ORM.Db
{
    /// <summary>
    /// Instances exist only to open the connection; all behaviour is static and uses the connection
    /// stored by the most recent successful constructor call.
    /// </summary>
    public class DbRepository
    {

        /// <summary>
        /// ReadWrite with Create opens the database file, or creates it when absent. FullMutex puts
        /// SQLite in serialized mode, so the single shared connection can be used from several
        /// threads. PrivateCache keeps this connection out of any shared cache.
        /// </summary>
        public const SQLiteOpenFlags Flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.PrivateCache;

        /// <summary>
        /// Shared by every static method and by all instances, and replaced by each successful
        /// constructor call. Until one succeeds it is null, so calls throw inside their try blocks
        /// and are only reported.
        /// </summary>
        static SQLiteConnection InstanceConnection { get; set; }

        public DbRepository(string path)
        {
            try
            {
                // The third argument tells sqlite-net to store DateTime values as ticks. The
                // connection is assigned only after opening succeeds, so a failure leaves the
                // previous value in place.
                var conn = new SQLiteConnection(path, Flags, true);
                InstanceConnection = conn;
            }
            catch (Exception e)
            {
                // Opening errors are reported, not rethrown, so callers get a constructed object
                // even when no connection exists.
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
            }
        }

        /// <summary>
        /// Gives callers the shared connection for raw sqlite-net calls such as Query, Insert or
        /// DropTable; it can be null as noted at the property.
        /// </summary>
        public static SQLiteConnection GetInstance()
        {
            return InstanceConnection;
        }


        /// <summary>
        /// sqlite-net CreateTable creates a missing table and adds missing columns to an existing
        /// one, keeping its rows, so this can run on every start. All calls share one try block, so
        /// the first failure skips the remaining tables and is only reported.
        /// </summary>
        public static void CreateAllTables()
        {
            try
            {
                InstanceConnection.CreateTable<Teacher>();
                InstanceConnection.CreateTable<Student>();
                InstanceConnection.CreateTable<Schclass>();
                InstanceConnection.CreateTable<StudentClass>();
                InstanceConnection.CreateTable<Log>();
                InstanceConnection.CreateTable<Lesson>();
                InstanceConnection.CreateTable<LessonDetail>();
                InstanceConnection.CreateTable<TestDetail>();
                InstanceConnection.CreateTable<Test>();
                InstanceConnection.CreateTable<ToUpload>();
                InstanceConnection.CreateTable<Price>();
                InstanceConnection.CreateTable<Calendar>();
                InstanceConnection.CreateTable<Filiale>();
                InstanceConnection.CreateTable<Courses>();
                InstanceConnection.CreateTable<CanSee>();
                InstanceConnection.CreateTable<PaymentTypes>();
                InstanceConnection.CreateTable<LogType>();
                InstanceConnection.CreateTable<TheoryClasses>();
                InstanceConnection.CreateTable<Vehicle>();
                InstanceConnection.CreateTable<VehicleClass>();
                InstanceConnection.CreateTable<VehicleEvents>();
                InstanceConnection.CreateTable<VehicleTeacher>();
                InstanceConnection.CreateTable<NativeCalendar>();
                InstanceConnection.CreateTable<ProfileFoto>();
                InstanceConnection.CreateTable<WorkingHours>();
                InstanceConnection.CreateTable<RaitingCategory>();
                InstanceConnection.CreateTable<RaitingValue>();
                InstanceConnection.CreateTable<RaitingType>();
                InstanceConnection.CreateTable<RaitingCellHistory>();
                InstanceConnection.CreateTable<BellNotification>();
                InstanceConnection.CreateTable<TerminanfrageStudents>();
                InstanceConnection.CreateTable<UserPermission>();
                InstanceConnection.CreateTable<Module>();
                InstanceConnection.CreateTable<KnowledgeArea>();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
            }
        }


        /// <summary>
        /// Empties the tables without dropping them. CreateAllTables runs first so each DeleteAll
        /// finds its table even on a fresh database. As there, one failing table stops the rest.
        /// </summary>
        public static void DeleteAllTables()
        {
            try
            {
                CreateAllTables();
                InstanceConnection.DeleteAll<Teacher>();
                InstanceConnection.DeleteAll<Student>();
                InstanceConnection.DeleteAll<Schclass>();
                InstanceConnection.DeleteAll<StudentClass>();
                InstanceConnection.DeleteAll<Log>();
                InstanceConnection.DeleteAll<LessonDetail>();
                InstanceConnection.DeleteAll<Lesson>();
                InstanceConnection.DeleteAll<TestDetail>();
                InstanceConnection.DeleteAll<Test>();
                InstanceConnection.DeleteAll<ToUpload>();
                InstanceConnection.DeleteAll<Price>();
                InstanceConnection.DeleteAll<Calendar>();
                InstanceConnection.DeleteAll<NativeCalendar>();
                InstanceConnection.DeleteAll<Filiale>();
                InstanceConnection.DeleteAll<Courses>();
                InstanceConnection.DeleteAll<CanSee>();
                InstanceConnection.DeleteAll<PaymentTypes>();
                InstanceConnection.DeleteAll<LogType>();
                InstanceConnection.DeleteAll<TheoryClasses>();
                InstanceConnection.DeleteAll<Vehicle>();
                InstanceConnection.DeleteAll<VehicleClass>();
                InstanceConnection.DeleteAll<VehicleEvents>();
                InstanceConnection.DeleteAll<VehicleTeacher>();
                InstanceConnection.DeleteAll<ProfileFoto>();
                InstanceConnection.DeleteAll<RaitingCategory>();
                InstanceConnection.DeleteAll<RaitingType>();
                InstanceConnection.DeleteAll<RaitingValue>();
                InstanceConnection.DeleteAll<RaitingCellHistory>();
                InstanceConnection.DeleteAll<BellNotification>();
                InstanceConnection.DeleteAll<TerminanfrageStudents>();
                InstanceConnection.DeleteAll<UserPermission>();
                InstanceConnection.DeleteAll<Module>();
                InstanceConnection.DeleteAll<KnowledgeArea>();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
            }
        }

        /// <summary>
        /// Drops and recreates the table for T, discarding its rows and schema. Drop errors are
        /// ignored so the create still runs; the result is true only when the create succeeds.
        /// </summary>
        public static bool RecreateTable<T>()
        {
            try { InstanceConnection.DropTable<T>(); }
            catch (Exception) { }

            try
            {
                InstanceConnection.CreateTable<T>();
                return true;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return false;
            }
        }

        /// <summary>
        /// Matches the lower-cased name against the case labels and creates that model's table; a
        /// name with no matching case does nothing. A null name throws inside the try and is
        /// reported together with the name entry.
        /// </summary>
        public static bool CreateTable(string tableName)
        {
            try
            {
                switch (tableName.ToLower())
                {
                    case "teacher":
                        InstanceConnection.CreateTable<Teacher>();
                        break;
                    case "cansee":
                        InstanceConnection.CreateTable<CanSee>();
                        break;
                    case "student":
                        InstanceConnection.CreateTable<Student>();
                        break;
                    case "schclass":
                        InstanceConnection.CreateTable<Schclass>();
                        break;
                    case "studentclass":
                        InstanceConnection.CreateTable<StudentClass>();
                        break;
                    case "log":
                        InstanceConnection.CreateTable<Log>();
                        break;
                    case "lessondetail":
                        InstanceConnection.CreateTable<LessonDetail>();
                        break;
                    case "lesson":
                        InstanceConnection.CreateTable<Lesson>();
                        break;
                    case "testdetail":
                        InstanceConnection.CreateTable<TestDetail>();
                        break;
                    case "test":
                        InstanceConnection.CreateTable<Test>();
                        break;
                    case "toupload":
                        InstanceConnection.CreateTable<ToUpload>();
                        break;
                    case "price":
                        InstanceConnection.CreateTable<Price>();
                        break;
                    case "calendar":
                        InstanceConnection.CreateTable<Calendar>();
                        break;
                    case "nativecalendar":
                        InstanceConnection.CreateTable<NativeCalendar>();
                        break;
                    case "filiale":
                        InstanceConnection.CreateTable<Filiale>();
                        break;
                    case "courses":
                        InstanceConnection.CreateTable<Courses>();
                        break;
                    case "studentcourses":
                        InstanceConnection.CreateTable<StudentCourses>();
                        break;
                    case "paymenttypes":
                        InstanceConnection.CreateTable<PaymentTypes>();
                        break;
                    case "logtype":
                        InstanceConnection.CreateTable<LogType>();
                        break;
                    case "theoryclasses":
                        InstanceConnection.CreateTable<TheoryClasses>();
                        break;
                    case "vehicle":
                        InstanceConnection.CreateTable<Vehicle>();
                        break;
                    case "vehicleteacher":
                        InstanceConnection.CreateTable<VehicleTeacher>();
                        break;
                    case "vehicleevents":
                        InstanceConnection.CreateTable<VehicleEvents>();
                        break;
                    case "vehicleclass":
                        InstanceConnection.CreateTable<VehicleClass>();
                        break;
                    case "profilefoto":
                        InstanceConnection.CreateTable<ProfileFoto>();
                        break;
                    case "workinghours":
                        InstanceConnection.CreateTable<WorkingHours>();
                        break;

                    case "raitingcategory":
                        InstanceConnection.CreateTable<RaitingCategory>();
                        break;
                    case "raitingtype":
                        InstanceConnection.CreateTable<RaitingType>();
                        break;
                    case "raitingvalue":
                        InstanceConnection.CreateTable<RaitingValue>();
                        break;
                    case "raitingcellhistory":
                        InstanceConnection.CreateTable<RaitingCellHistory>();
                        break;
                    case "bellnotification":
                        InstanceConnection.CreateTable<BellNotification>();
                        break;
                    case "terminanfragestudents":
                        InstanceConnection.CreateTable<TerminanfrageStudents>();
                        break;
                    case "userpermision":
                        InstanceConnection.CreateTable<UserPermission>();
                        break;
                    case "module":
                        InstanceConnection.CreateTable<Module>();
                        break;
                    case "knowledgearea":
                        InstanceConnection.CreateTable<KnowledgeArea>();
                        break;
                }
                return false;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Table Name:", tableName } });
                return false;
            }
        }

        //method to add any item to database
        public static bool Insert(object item)
        {
            try
            {
                // sqlite-net picks the table from the item's runtime type, so any mapped model can
                // be passed.
                InstanceConnection.Insert(item);
                return true;
            }
            catch (Exception ex)
            {
                // The failing item is passed along so the report shows the row that could not be
                // written.
                RaportAppCenter(item, "insert", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns LessonId as read from the item after the insert. sqlite-net writes a generated
        /// auto-increment key back into the object, so this is the new id when LessonId is that
        /// key; 0 signals failure.
        /// </summary>
        public static int InsertAndGetInsertedId(Lesson item)
        {
            try
            {
                InstanceConnection.Insert(item);
                return item.LessonId;
            }
            catch (Exception ex)
            {
                RaportAppCenter(item, "InsertAndGetInsertedId", ex);
                return 0;
            }
        }

        //method to update any item
        public static bool Update(object item)
        {
            // Updates the row whose primary key matches the item; failures are reported and give
            // false.
            try { InstanceConnection.Update(item); return true; }
            catch (Exception ex) { RaportAppCenter(item, "Update", ex); return false; }
        }

        /// <summary>
        ///method to delete any item, pass entity item as parameter
        ///mostly used for notes synced with server
        /// </summary>
        public static bool Delete(object item)
        {
            // sqlite-net deletes by the item's primary key, here through the same shared
            // connection that GetInstance returns.
            try { DbRepository.GetInstance().Delete(item); return true; }
            catch (Exception ex) { RaportAppCenter(item, "Delete", ex); return false; }
        }

        /// <summary>
        /// Sends the exception with the user name and "DbRepository." plus the caller's location as
        /// properties, and the item's JSON as a text attachment. A null item gives an empty
        /// attachment.
        /// </summary>
        public static void RaportAppCenter(object item, string location, Exception e)
        {
            try
            {
                string serializedItem = "";

                var properties = new Dictionary<string, string>();
                if (item != null)
                {
                    serializedItem = "Serialized Item: " + JsonConvert.SerializeObject(item);
                }

                properties.Add("Username", AppSettings.UserName);
                properties.Add("Location", "DbRepository." + location);

                // The attachment text is the "Serialized Item: " prefix plus the JSON, or empty
                // when there was no item.
                var attachments = new[] { ErrorAttachmentLog.AttachmentWithText(serializedItem, "error_log.txt"), };
                Crashes.TrackError(e, properties, attachments);
            }
            catch (Exception ex)
            {
                // Runs if building the report throws, for example when the item cannot be
                // serialized. The original exception goes out tagged location1 and the reporting
                // exception tagged location2, both without the item.
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "location1", "DbRepository.RaportAppCenter." + location } });
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "location2", "DbRepository.RaportAppCenter" } });
            }
        }
        //method to delete record async and then upload changes to server
        public static bool DeleteRecordAsync(object cirrList)
        {
            // Runs synchronously despite its name; only the native calendar removal runs on a
            // separate task. The argument is tested against five types and the first match wins;
            // any other type deletes nothing and still returns true. For Log, TestDetail and
            // Calendar, the Synced flag decides between cancelling the record's queued uploads and
            // queueing a ToUpload delete request. False means a refusal or a reported exception.
            try
            {
                var currLesson = cirrList as LessonDetail;
                var currTest = cirrList as TestDetail;
                var currCalend = cirrList as Calendar;
                var currToUpload = cirrList as ToUpload;
                var currLog = cirrList as Log;

                if (currLog != null)
                {
                    // A log whose LogBill converts to 1 is refused: nothing is queued or deleted
                    // and false is returned. A value that cannot be converted throws and is
                    // reported.
                    if (Convert.ToInt32(currLog.LogBill) == 1) return false;

                    if (currLog.Synced == false)
                    {
                        // Not yet synced: the queued studentservice entries for this log id are
                        // removed instead of queueing a delete.
                        DbToUpload.DeleteToUploadByOriginalId("studentservice", null, currLog.LogId);
                    }
                    else
                    {
                        var currentStd = DbStudent.GetStudentById(currLog.StudentId);


                        // Synced: queues a deletelog request with the log's type, its date and
                        // time in German format, and the student's text, or "Kunden" when the
                        // student is not found.
                        var toUploadDeleteLog = new ToUpload()
                        {
                            OriginalTableId = currLog.LogId,
                            Type = currLog.LogType.ToString(),
                            Controller = "studentservice",
                            Function = "deletelog",
                            StudentId = currLog.StudentId,
                            Date = PortableGlobalHelper.ToGermanDate(currLog.DateTime),
                            Time = PortableGlobalHelper.ToGermanTime(currLog.DateTime),
                            DateTime = currLog.DateTime,
                            Bemerkung = currentStd != null ? currentStd.ToString() : "Kunden"
                        };

                        // Inserted directly on the connection, so a failure throws to the outer
                        // catch and the log is neither re-counted nor deleted.
                        DbRepository.GetInstance().Insert(toUploadDeleteLog);
                    }

                    var logType = DbLogType.GetLogTypeById(currLog.LogType);
                    // For driving log types the log's minutes are subtracted from the student's
                    // class totals through UpdateMinutes with operation false. For example, a
                    // LogMin of "45" lowers the matching category counter by 45.
                    if (logType != null && logType.log_type_is_driving == 1)
                    {
                        DbSchclass.UpdateMinutes(currLog.StudentId, currLog.ClassId, currLog.LogMin, currLog.LogType, false);
                    }
                    // The local row is removed last, after the queue and minute changes.
                    DbRepository.Delete(currLog);
                }
                else if (currLesson != null)
                {
                    // Lessons have no bill or sync check and always queue a delete of type 9. If
                    // no student-class row is found, the StudentId access throws; the call is then
                    // reported, returns false and deletes nothing.
                    var studentid = DbLesson.GetStudentIdByStudentClassId(currLesson.StudentClassId);

                    var currentStd = DbStudent.GetStudentById(studentid.StudentId);
                    var toUploadDeleteLog = new ToUpload()
                    {
                        OriginalTableId = currLesson.LessonId,
                        Type = 9.ToString(),
                        Controller = "studentservice",
                        Function = "deletelog",
                        StudentId = studentid.StudentId,
                        Date = PortableGlobalHelper.ToGermanDate(currLesson.DateTime()),
                        Time = PortableGlobalHelper.ToGermanTime(currLesson.DateTime()),
                        DateTime = currLesson.DateTime(),
                        Bemerkung = currentStd != null ? currentStd.ToString() : "Kunden"
                    };

                    DbRepository.GetInstance().Insert(toUploadDeleteLog);
                    DbRepository.Delete(currLesson);
                }
                else if (currTest != null)
                {
                    // Same refusal rule as for logs, using TestBill.
                    if (Convert.ToInt32(currTest.TestBill) == 1) return false;

                    if (currTest.Synced == false)
                    {
                        // An unsynced test can have two queued testpt uploads, one per function;
                        // both are removed.
                        DbToUpload.DeleteToUploadByOriginalId("testpt", "insertstudentsfortp", currTest.TestDetailId);
                        DbToUpload.DeleteToUploadByOriginalId("testpt", "updatestatus", currTest.TestDetailId);
                    }
                    else
                    {
                        // TestType 0 maps to delete type "12"; any other value maps to "11".
                        var type = currTest.TestType == 0 ? "12" : "11";
                        var currentStd = DbStudent.GetStudentById(currTest.StudentId);

                        var toUploadDeleteTest = new ToUpload()
                        {
                            OriginalTableId = currTest.TestDetailId,
                            Type = type,
                            Controller = "studentservice",
                            Function = "deletelog",
                            StudentId = currTest.StudentId,
                            Date = PortableGlobalHelper.ToGermanDate(currTest.DateTime),
                            Time = PortableGlobalHelper.ToGermanTime(currTest.DateTime),
                            DateTime = currTest.DateTime,
                            Bemerkung = currentStd != null ? currentStd.ToString() : "Kunden"
                        };
                        DbRepository.GetInstance().Insert(toUploadDeleteTest);
                    }

                    DbRepository.Delete(currTest);
                }
                else if (currCalend != null)
                {
                    // An unsynced event only has its queued createevent upload removed.
                    if (currCalend.Synced == false)
                    {
                        DbToUpload.DeleteToUploadByOriginalId("services/calendar", "createevent", currCalend.CalendarId);
                    }
                    else
                    {
                        var stdId = 0;
                        // StudentId is stored as text. Null becomes 0, and a non-numeric value
                        // throws and is reported before anything is queued.
                        if (currCalend.StudentId != null) stdId = int.Parse(currCalend.StudentId);
                        // Pending update and, below, book requests for the event are removed, so
                        // only the deleteevent request stays queued for it.
                        DbToUpload.DeleteToUploadByOriginalId("services/calendar", "updateexistingevent", currCalend.CalendarId);

                        // Uses the tabcontent/calendar controller and carries the title in Type,
                        // the event type in LessonType and the booking flag as text.
                        var toUploadDeleteDriving = new ToUpload
                        {
                            OriginalTableId = currCalend.CalendarId,
                            Controller = "tabcontent/calendar",
                            Function = "deleteevent",
                            StudentId = stdId,
                            Date = PortableGlobalHelper.ToGermanDate(currCalend.StartDateTime),
                            Time = PortableGlobalHelper.ToGermanTime(currCalend.StartDateTime),
                            Type = currCalend.CalendarTitle,
                            DateTime = currCalend.StartDateTime,
                            LessonType = currCalend.EventType.ToString(),
                            IsBooked = currCalend.IsBooked.ToString()
                        };
                        DbToUpload.DeleteToUploadByOriginalId("services/calendar", "bookevent", currCalend.CalendarId);
                        // Goes through the Insert wrapper, which reports its own failures and
                        // returns false instead of throwing, unlike the direct inserts above.
                        Insert(toUploadDeleteDriving);
                    }

                    //delete the event from the native calendar
                    Task GetAllTask = new Task(async () =>
                    {
                        await PortableCalendarHepler.DeleteEventAsync(currCalend);
                    });
                    // The async lambda is taken as an Action, so this task completes at the
                    // lambda's first await and is not awaited. The local row below is deleted
                    // without waiting for the native event removal, and errors from that removal
                    // never reach this method's catch.
                    GetAllTask.Start();

                    DbRepository.Delete(currCalend);
                }
                else if (currToUpload != null)
                {
                    // Queue entries are only deleted, with no further bookkeeping.
                    DbRepository.Delete(currToUpload);
                }

                return true;
            }
            catch (Exception e)
            {
                // The original argument is reported, whichever type it turned out to be.
                RaportAppCenter(cirrList, "DeleteRecordAsync", e);
                return false;
            }
        }
    }
}
