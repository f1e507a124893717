/*
 * Reads Log rows through the shared SQLite connection from DbRepository.GetInstance and derives
 * per-student figures from them. These cover money paid and owed, counts and minutes of logs in
 * classes that need a vehicle, and per-day lesson lists for a student, teacher or vehicle. The
 * methods are independent of each other and need no call order; SQL narrows rows by id or type,
 * and date filters run in memory on the returned list. Every method catches any exception, reports
 * it to App Center Crashes tagged with the current user name, and returns a neutral value (null,
 * zero, an empty list, an empty string or false), so callers see a failure the same way as an
 * empty result.
 */
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portable.ORM.Db
{
    public static class DbLog
    {
        /// <summary>
        /// Gets the log by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Log.</returns>
        public static Log GetLogById(int id)
        {
            try
            {
                // Returns the first row whose LogId matches, or null when none does; the ?
                // placeholder is bound to id by the SQLite library, and string.Format with no
                // arguments leaves the query text as written.
                return DbRepository.GetInstance().Query<Log>(string.Format("select * from Log where LogId = ?"), id)
                    .FirstOrDefault();
            }
            catch (Exception e)
            {
                // The error is sent with the current user name attached and turned into null, so a
                // database failure looks to the caller like a missing row.
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }
        /// <summary>
        /// Gets the log by calendar identifier.
        /// </summary>
        /// <param name="calid">The calid.</param>
        /// <returns>Log.</returns>
        public static Log GetLogByCalendarId(int calid)
        {
            try
            {
                // If several logs point at the same calendar entry, only the first row SQLite
                // returns is used.
                return DbRepository.GetInstance().Query<Log>(string.Format("select * from Log where CalendarId = ?"), calid)
                    .FirstOrDefault();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        /// <summary>
        /// Calculates the payed.
        /// </summary>
        /// <param name="studentid">The studentid.</param>
        /// <returns>decimal.</returns>
        public static decimal CalculatePayed(int studentid)
        {
            try
            {
                // Totals the payment strings on the student's logs; an empty list from
                // GetStudentLogs falls straight through to zero.
                List<Log> studentLogs = GetStudentLogs(studentid);
                if (studentLogs != null && studentLogs.Count > 0)
                {
                    // Logs with a null or empty LogPayment are skipped before conversion; for
                    // example payments "20", "" and "30" sum to 50, given that
                    // PortableGlobalHelper.StringToDecimal reads the two non-empty strings as 20
                    // and 30.
                    return studentLogs.Where(log => !string.IsNullOrEmpty(log.LogPayment))
                        .Sum(log => PortableGlobalHelper.StringToDecimal(log.LogPayment));
                }

                return decimal.Zero;
            }
            catch (Exception e)
            {
                // Any exception, including one thrown while converting a payment string, discards
                // the partial sum and yields zero.
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return decimal.Zero;
            }
        }

        /// <summary>
        /// Calculates the borc.
        /// </summary>
        /// <param name="studentid">The studentid.</param>
        /// <returns>decimal.</returns>
        public static decimal CalculateBorc(int studentid)
        {
            try
            {
                // The owed amount is the LogCost total over the student's logs plus the TestCost
                // total over the student's tests from DbTest; each part starts at zero so a
                // student with only logs or only tests still gets the other part.
                decimal toReturnLogs = decimal.Zero;
                decimal toReturnTests = decimal.Zero;
                List<Log> studentLogs = GetStudentLogs(studentid);
                List<TestDetail> studentTests = DbTest.GetStudentTests(studentid);

                if (studentLogs != null && studentLogs.Count > 0)
                {
                    // Empty cost strings are left out of both sums; log costs "40" and "25" plus a
                    // test cost "100" give 65 + 100 = 165.
                    toReturnLogs = studentLogs.Where(log => !string.IsNullOrEmpty(log.LogCost))
                        .Sum(log => PortableGlobalHelper.StringToDecimal(log.LogCost));
                }

                if (studentTests != null && studentTests.Count > 0)
                {
                    toReturnTests = studentTests.Where(log => !string.IsNullOrEmpty(log.TestCost))
                        .Sum(log => PortableGlobalHelper.StringToDecimal(log.TestCost));
                }

                decimal toReturn = toReturnLogs + toReturnTests;
                return toReturn;
            }
            catch (Exception e)
            {
                // A failure in either lookup or in any conversion returns zero for the whole
                // total, not only for the failing part.
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return decimal.Zero;
            }
        }

        /// <summary>
        /// Gets the student logs.
        /// </summary>
        /// <param name="studentid">The studentid.</param>
        /// <returns>List&lt;Log&gt;.</returns>
        public static List<Log> GetStudentLogs(int studentid)
        {
            try
            {
                // Returns every log of the student in the order SQLite yields them, or an empty
                // list on failure.
                return DbRepository.GetInstance()
                    .Query<Log>("SELECT * FROM Log where StudentId=?", studentid);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<Log>();
            }
        }

        /// <summary>
        /// Students the testfahrt count.
        /// </summary>
        /// <param name="studentid">The studentid.</param>
        /// <returns>int.</returns>
        public static int StudentTestfahrtCount(int studentid)
        {
            try
            {
                // Counts logs of type 31, but only within those of the student's classes whose
                // name from DbSchclass.ClassToString is accepted by
                // PortableGlobalHelper.IsVehicleRequiredForClass.
                SQLiteConnection conn = DbRepository.GetInstance();
                List<StudentClass> currSCs = DbStudentClass.GetStudentClasses(studentid);
                List<Log> toReturn = new List<Log>();
                // One query runs per qualifying class and its rows are appended; a ClassId that
                // appears in two StudentClass rows is queried twice, so its logs are counted
                // twice.
                foreach (StudentClass currsc in currSCs)
                {
                    if (PortableGlobalHelper.IsVehicleRequiredForClass(DbSchclass.ClassToString(currsc.ClassId)))
                    {
                        toReturn.AddRange(conn.Query<Log>(
                                        "SELECT * FROM Log where StudentId=? and ClassId=? and LogType = 31",
                                        studentid, currsc.ClassId)
                                        );
                    }
                }

                // Only the number of collected rows is returned; the rows themselves are
                // discarded.
                return toReturn.Count;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return 0;
            }
        }

        /// <summary>
        /// Gets the student manual car hours.
        /// </summary>
        /// <param name="studentid">The studentid.</param>
        /// <returns>System.String.</returns>
        public static string GetStudentManualCarHours(int studentid)
        {
            try
            {
                // Vehicles are loaded up front so each log can be matched to its vehicle's
                // vehicle_trans value in memory.
                List<Vehicle> vehicles = DbVehicle.GetAllVehicles(false);
                SQLiteConnection conn = DbRepository.GetInstance();
                List<StudentClass> currSCs = DbStudentClass.GetStudentClasses(studentid);
                List<Log> toReturn = new List<Log>();
                // Collects the logs of vehicle-requiring classes, leaving out log types 31 and 19,
                // with one query per class as StudentTestfahrtCount does.
                foreach (StudentClass currsc in currSCs)
                {

                    if (PortableGlobalHelper.IsVehicleRequiredForClass(DbSchclass.ClassToString(currsc.ClassId)))
                    {
                        toReturn.AddRange(conn.Query<Log>(
                                      "SELECT * FROM Log where StudentId=? and ClassId=? and LogType != 31 AND LogType != 19 ",
                                      studentid, currsc.ClassId)
                                      );
                    }
                }
                // The inner join on VehicleId drops logs whose VehicleId is null or matches no
                // loaded vehicle, so a log with only AccompanyingVehicleId set adds nothing. Of
                // the rest, only logs on a vehicle with vehicle_trans equal to 1 and with a
                // non-null LogMin count. Their minutes are summed with Convert.ToInt32, for
                // example 30 + 90 = 120. That total and 45 are passed to
                // PortableGlobalHelper.MinToHour, which produces the returned string.
                return PortableGlobalHelper.MinToHour(
                    toReturn.Join(vehicles,
                         c => c.VehicleId,
                         v => (int?)v.vehicle_id,
                         (c, v) => new { c, v })
                     .Where(a => (a.c.AccompanyingVehicleId != null || a.c.VehicleId != null) &&
                         a.v.vehicle_trans == 1 &&
                         a.c.LogMin != null)
                     .Sum(a => Convert.ToInt32(a.c.LogMin)),
                    45
                 );
            }
            catch (Exception e)
            {
                // On failure the caller gets an empty string instead of a value from MinToHour.
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return "";
            }
        }

        /// <summary>
        /// Gets the maximum log identifier.
        /// </summary>
        /// <returns>int.</returns>
        public static int GetMaxLogId()
        {
            try
            {
                // The aggregate is aliased to LogId so the one-column result maps onto a Log
                // object; if no row comes back, the ?. and ?? turn the result into 0.
                return DbRepository.GetInstance()
                    .Query<Log>("SELECT MAX(LogId)  as LogId FROM Log")
                    .FirstOrDefault()?.LogId
                    ?? 0;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return 0;
            }
        }

        /// <summary>
        /// Deletes the log table.
        /// </summary>
        /// <returns><c>true</c> if the table was dropped, <c>false</c> otherwise.</returns>
        public static bool DeleteLogTable()
        {
            try
            {
                // Drops the whole Log table; true only means that no exception was thrown.
                DbRepository.GetInstance().DropTable<Log>();
                return true;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return false;
            }
        }

        /// <summary>
        /// Gets the teachert logs.
        /// </summary>
        /// <param name="teacherId">The teacher identifier.</param>
        /// <param name="date">The date.</param>
        /// <returns>List&lt;Log&gt;.</returns>
        public static List<Log> GetTeachertLogs(int? teacherId, DateTime date)
        {
            try
            {
                SQLiteConnection conn = DbRepository.GetInstance();
                // A null teacherId loads every log; otherwise only that teacher's logs are loaded.
                // Dates are compared on their date part in memory, so with date at 14:30 a log at
                // 08:00 on the same day matches, and logs without a DateTime are skipped.
                List<Log> timeList = (teacherId == null ?
                        conn.Query<Log>("SELECT * FROM Log ") : conn.Query<Log>("SELECT * FROM Log where TeacherId=?", teacherId))
                    .Where(log => log.DateTime.HasValue && log.DateTime.Value.Date == date.Date).ToList();
                return timeList;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<Log>();
            }
        }

        /// <summary>
        /// Gets the student fahrstunde.
        /// </summary>
        /// <param name="studentId">The student identifier.</param>
        /// <param name="date">The date.</param>
        /// <returns>List&lt;Log&gt;.</returns>
        public static List<Log> GetStudentFahrstunde(int studentId, DateTime date)
        {
            try
            {
                // Keeps the student's logs whose type is below 6 or equal to 17 or 19, then
                // filters to the given day in memory as GetTeachertLogs does.
                List<Log> timeList = DbRepository.GetInstance().Query<Log>("SELECT * FROM Log where StudentId=? AND (LogType < 6 OR LogType = 17 OR LogType = 19)", studentId)
                    .Where(log => log.DateTime.HasValue && log.DateTime.Value.Date == date.Date).ToList();
                return timeList;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<Log>();
            }
        }
        /// <summary>
        /// Gets the teacher fahrstunde.
        /// </summary>
        /// <param name="teacherId">The teacher identifier.</param>
        /// <param name="date">The date.</param>
        /// <returns>List&lt;Log&gt;.</returns>
        public static List<Log> GetTeacherFahrstunde(int teacherId, DateTime date)
        {
            try
            {
                // Uses the same type filter as GetStudentFahrstunde, for a teacher, and also
                // leaves out ClassId 6; rows with a NULL ClassId also fail that SQL comparison and
                // are dropped.
                List<Log> timeList = DbRepository.GetInstance().Query<Log>("SELECT * FROM Log where TeacherId=? AND ClassId != 6 AND (LogType < 6 OR LogType = 17 OR LogType = 19)", teacherId)
                    .Where(log => log.DateTime.HasValue && log.DateTime.Value.Date == date.Date).ToList();
                return timeList;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<Log>();
            }
        }
        /// <summary>
        /// Gets the vehcile fahrstunde.
        /// </summary>
        /// <param name="vehicleId">The vehicle identifier.</param>
        /// <param name="date">The date.</param>
        /// <returns>List&lt;Log&gt;.</returns>
        public static List<Log> GetVehcileFahrstunde(int vehicleId, DateTime date)
        {
            try
            {

                // The vehicle is not part of the SQL, so every log of the matching types and
                // classes is read, for all students and teachers. The rows are then narrowed in
                // memory to the day and to logs that use the vehicle as either the main or the
                // accompanying vehicle; a log that uses it in both places is returned once.
                List<Log> timeList = DbRepository.GetInstance().Query<Log>("SELECT * FROM Log where ClassId != 6 AND (LogType < 6 OR LogType = 17 OR LogType = 19)")
                    .Where(log => log.DateTime.HasValue && log.DateTime.Value.Date == date.Date &&
                    ((log.VehicleId.HasValue && log.VehicleId.Value == vehicleId) ||
                     (log.AccompanyingVehicleId.HasValue && log.AccompanyingVehicleId.Value == vehicleId))).ToList();
                return timeList;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return new List<Log>();
            }
        }
        /// <summary>
        /// Gets the calendar from log.
        /// </summary>
        /// <param name="oneLog">The one log.</param>
        /// <returns>Calendar.</returns>
        public static Calendar GetCalendarFromLog(Log oneLog)
        {
            try
            {
                // A log without a calendar link returns null without a query; a null oneLog throws
                // inside the try and is reported, which also gives null.
                if (!oneLog.CalendarId.HasValue)
                {
                    return null;
                }
                // SQLite treats == like = here, so this is an ordinary equality match on
                // CalendarId.
                return DbRepository.GetInstance()
.Query<Calendar>("SELECT * FROM Calendar where CalendarId == ?", oneLog.CalendarId.Value)
.FirstOrDefault();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }

        /// <summary>
        /// Gets the by identifier.
        /// </summary>
        /// <param name="toInt32">To int32.</param>
        /// <returns>Log.</returns>
        public static Log GetById(int toInt32)
        {
            try
            {
                // Runs the same query as GetLogById and gives the same result: the first log with
                // that LogId, or null.
                return DbRepository.GetInstance().Query<Log>(string.Format("select * from Log where LogId = ?"), toInt32)
                    .FirstOrDefault();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }
        /// <summary>
        /// Gets the log from calendar.
        /// </summary>
        /// <param name="currItem">The current item.</param>
        /// <returns>Log.</returns>
        public static Log GetLogFromCalendar(Calendar currItem)
        {
            try
            {
                // Returns the first log linked to the calendar entry; a null currItem throws here
                // and is reported, giving null, while GetLogByCalendarId does the same lookup from
                // a bare id.
                return DbRepository.GetInstance().Query<Log>("SELECT * FROM Log where CalendarId == ?", currItem.CalendarId)
                    .FirstOrDefault();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                return null;
            }
        }
    }
}
