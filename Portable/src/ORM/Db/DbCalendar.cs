/*
 * Assembles calendar entries for vehicles, teachers and students from the SQLite store returned by
 * DbRepository.GetInstance(), turning Lesson rows and driving-type Log rows into Calendar objects
 * beside the stored Calendar rows. The vehicle and teacher views share one pipeline: query
 * Calendar rows (teachers also get converted lessons), convert matching driving logs, rewrite
 * their titles, drop logs that match an entry already collected, append the rest and sort by start
 * time. Every public method catches any exception, reports it to App Center Crashes with the
 * current user name, and returns a fallback value (false, -1, null, an empty string or an empty
 * list) instead of throwing. The remaining methods cover holiday lookups, clipped vehicle events
 * and totals of planned student entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Model;
using SQLite;
using Microsoft.AppCenter.Crashes;

namespace Portable.ORM.Db
{
	public static class DbCalendar
	{
		/// <summary>
		/// Drops the whole Calendar table, returning false instead of throwing if the drop fails.
		/// </summary>
		public static bool DeleteCalendarTable()
		{
			try
			{
				var dbCon = DbRepository.GetInstance();
				dbCon.DropTable<Calendar>();
				return true;
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return false;
			}
		}

		public static int GetMaxCalId()
		{
			try
			{
				var dbCon = DbRepository.GetInstance();

				// SQL MAX returns a single NULL row on an empty table, so this reads at most one
				// row and yields 0 when there is no id.
				var result = dbCon
				 .Query<Calendar>(
				   "SELECT MAX(CalendarId) as CalendarId FROM Calendar")?.FirstOrDefault();

				return result?.CalendarId ?? 0;
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				// Returning -1 on failure lets callers tell an error apart from an empty table,
				// which gives 0.
				return -1;
			}
		}

		public static List<Calendar> GetVehicleCalendarByDate(int vehicleid, DateTime dt)
		{
			try
			{
				var dbCon = DbRepository.GetInstance();

				// The window spans the day of dt with both bounds inclusive, e.g. dt at 14:20
				// gives 00:00:00 to 23:59:00 of that day, so a start at 23:59:30 falls outside it.
				var dtStart = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
				var dtEnd = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 0);

				// The same id is bound twice so an entry matches whether the vehicle is its main
				// or its accompanying vehicle.
				var calendars = dbCon.Query<Calendar>("SELECT * FROM Calendar WHERE StartDateTime >= ? AND StartDateTime <= ?  and (VehicleId = ? or AccompanyingVehicleId = ?)  ", dtStart, dtEnd, vehicleid,vehicleid);
				// The IN list is spliced into the SQL text from DbLogType, so only logs of driving
				// types are read; the other values stay parameters.
				var fahrstundenCal = ConvertFahrstundesToCalendar(dbCon.Query<Log>("Select * FROM Log WHERE LogType IN ("+DbLogType.GetDrivingLogTypeIdsString()+") AND DateTime >= ? AND DateTime <= ?  and (VehicleId = ? or AccompanyingVehicleId = ?) ", dtStart, dtEnd, vehicleid,vehicleid));
				// Titles are rewritten before deduplication, which compares only times, StudentId
				// and IsBooked, so the new titles never affect matching.
				fahrstundenCal = RenameCalendarNames(fahrstundenCal);
				fahrstundenCal = RemoveDuplicateFahrstundes(calendars, fahrstundenCal);
				calendars.AddRange(fahrstundenCal);

				// Sorting interleaves stored entries and converted logs so the day reads in start
				// order.
				calendars = calendars.OrderBy(i => i.StartDateTime).ToList();

				return calendars;
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return new List<Calendar>();
			}
		}

		public static List<Calendar> GetTeacherCalendarByDate(int teaid, DateTime dt)
		{
			try
			{
				var dbCon = DbRepository.GetInstance();

				var dtStart = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
				var dtEnd = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 0);

				var calendars = dbCon.Query<Calendar>("SELECT * FROM Calendar WHERE TeacherId=? AND StartDateTime >= ? AND StartDateTime <= ?  ", teaid, dtStart, dtEnd);
				// Lessons are appended before the logs are deduplicated, so a lesson with the same
				// times, StudentId and IsBooked also suppresses a log.
				var lessons = ConvertLessonsToCalendar(dbCon.Query<Lesson>("SELECT * FROM Lesson WHERE LessonTeacherId=? AND LessonDateTime >= ? AND LessonDateTime <= ? ", teaid, dtStart, dtEnd));
				calendars.AddRange(lessons);
				
				// The FindAll repeats the SQL teacher and time filters in memory and adds a
				// per-row check that the log type's driving flag equals 1; any exception in this
				// chain discards the whole day and returns an empty list.
				var fahrstundenCal = ConvertFahrstundesToCalendar(dbCon.Query<Log>("Select * FROM Log WHERE LogType IN ("+DbLogType.GetDrivingLogTypeIdsString()+") AND TeacherId=? AND DateTime >= ? AND DateTime <= ? ", teaid, dtStart, dtEnd)).ToList().FindAll(r => r.TeacherId == teaid && r.StartDateTime >= dtStart && r.StartDateTime <= dtEnd && DbLogType.GetLogTypeById(Convert.ToInt32(r.LogType)).log_type_is_driving == 1);
				fahrstundenCal = RenameCalendarNames(fahrstundenCal);
				fahrstundenCal = RemoveDuplicateFahrstundes(calendars, fahrstundenCal);
				calendars.AddRange(fahrstundenCal);

				calendars = calendars.OrderBy(i => i.StartDateTime).ToList();

				return calendars;
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return new List<Calendar>();
			}
		}

		public static List<Calendar> GetStudentCalendars(int stuid)
		{
			try
			{
				var dbCon = DbRepository.GetInstance();
				// Sorting in memory after the query orders the student's entries by start time.
				var calendars = dbCon.Query<Calendar>("SELECT * FROM Calendar where StudentId=? ", stuid).OrderBy(i => i.StartDateTime).ToList();

				return calendars;
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return new List<Calendar>();
			}
		}

		public static Calendar GetById(int id)
		{
			try
			{
				var dbCon = DbRepository.GetInstance();
				var calendars = dbCon.Query<Calendar>("SELECT * FROM Calendar WHERE CalendarId=?", id);
				return calendars.Count == 0 ? null : calendars.FirstOrDefault();
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return null;
			}
		}

		public static Calendar GetCalendarByLessonId(int lessonid)
		{
			try
			{
				var dbCon = DbRepository.GetInstance();
				// The result is the lesson in Calendar form, with EventType 3 and CalendarId equal
				// to the LessonId.
				var calendars = ConvertLessonsToCalendar(dbCon.Query<Lesson>("SELECT * FROM Lesson WHERE LessonId=?", lessonid));
				return calendars.Count == 0 ? null : calendars.FirstOrDefault();
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return null;
			}
		}

		public static Calendar GetCalendarByLogId(int logid)
		{
			try
			{
				var dbCon = DbRepository.GetInstance();
				// A log outside the driving types gives null; unlike the list queries, the title
				// here is left as the raw log text.
				var calendars = ConvertFahrstundesToCalendar(dbCon.Query<Log>("Select * FROM Log WHERE LogType IN ("+DbLogType.GetDrivingLogTypeIdsString()+") AND LogId=?", logid));
				return calendars.Count == 0 ? null : calendars.FirstOrDefault();
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return null;
			}
		}

		public static string HolidayName(DateTime date)
		{
			try
			{
				var dbCon = DbRepository.GetInstance();
				// Holidays are Calendar rows without a teacher; all of them are loaded and
				// compared by year, month and day in memory, and the first match's title is
				// returned.
				var calendars = dbCon.Query<Calendar>("SELECT * FROM Calendar where TeacherId IS NULL");
				foreach (var cal in calendars)
				{
					if (cal.StartDateTime != null)
					{
						if (cal.StartDateTime.Value.Day == date.Day)
						{
							if (cal.StartDateTime.Value.Month == date.Month)
							{
								if (cal.StartDateTime.Value.Year == date.Year)
								{
									return cal.CalendarTitle;
								}
							}
						}
					}
				}
				// No holiday that day gives null, while a failure gives an empty string, so
				// callers can tell the two cases apart.
				return null;

			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return string.Empty;
			}
		}

		public static List<Calendar> GetHolidaysBetweenDates(DateTime start, DateTime stop)
		{
			try
			{
				var dbCon = DbRepository.GetInstance();
				var calendars = dbCon.Query<Calendar>("SELECT * FROM Calendar where TeacherId IS NULL AND StartDateTime >=?  AND StartDateTime <=? ", start, stop);
				var cals = new List<Calendar>();
				foreach (var cal in calendars)
				{
					// The row objects are changed in place to cover the whole day, e.g. a start at
					// 09:30 becomes 00:00:00 and the end 23:59:00 of that date; the end is built
					// from the already reset start.
					cal.StartDateTime = new DateTime(cal.StartDateTime.Value.Year, cal.StartDateTime.Value.Month, cal.StartDateTime.Value.Day, 0, 0, 0);
					cal.EndDateTime = new DateTime(cal.StartDateTime.Value.Year, cal.StartDateTime.Value.Month, cal.StartDateTime.Value.Day, 23, 59, 0);
					cals.Add(cal);
				}

				return cals;

			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return new List<Calendar>();
			}
		}

		public static string GetStudentPlanedManualCarHours(int studentid)
		{
			try
			{
				// Vehicles are loaded once and joined to the entries in memory below.
				var vehicles = DbVehicle.GetAllVehicles(false);
				var dbCon = DbRepository.GetInstance();
				var stuclasses = DbStudentClass.GetStudentClasses(studentid);
				var calendarss = new List<Calendar>();
				foreach (var item in stuclasses)
				{
					// Only classes for which PortableGlobalHelper reports a required vehicle
					// contribute entries; the log type filter excludes two types by number.
					if (PortableGlobalHelper.IsVehicleRequiredForClass(DbSchclass.ClassToString(item.ClassId)))
					{
						calendarss.AddRange(dbCon.Query<Calendar>("SELECT * FROM Calendar where StudentId=? and ClassId=? and LogType != 31 and LogType != 19 ", studentid, item.ClassId));
					}
				}

				// Entries join on VehicleId to vehicles whose vehicle_trans is 1 and count only
				// when IsBooked is 0; their durations in minutes are summed, e.g. 90 and 45 give
				// 135, and that total is passed with 45 to MinToHour for the returned string.
				return PortableGlobalHelper.MinToHour(calendarss.Join(vehicles, c => c.VehicleId, v => v.vehicle_id, (c, v) => new { c, v }).Where(a => (a.c.AccompanyingVehicleId.HasValue || a.c.VehicleId.HasValue) && a.v.vehicle_trans == 1 && a.c.IsBooked == 0).Sum(a => Convert.ToInt32((a.c.EndDateTime.Value - a.c.StartDateTime.Value).TotalMinutes)), 45);

			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return "";
			}
		}

		public static int StudentPlanedTestfahrtCount(int studentId)
		{
			try
			{
				var dbCon = DbRepository.GetInstance();
				var stuclasses = DbStudentClass.GetStudentClasses(studentId);
				var calendars = new List<Calendar>();
				foreach (var item in stuclasses)
				{
					if (PortableGlobalHelper.IsVehicleRequiredForClass(DbSchclass.ClassToString(item.ClassId)))
					{
						// Each unbooked entry of log type 31 in a vehicle-requiring class adds one
						// to the count.
						calendars.AddRange(dbCon.Query<Calendar>("SELECT * FROM Calendar where StudentId=? and ClassId=? and LogType = 31 and IsBooked = 0", studentId, item.ClassId));
					}
				}

				return calendars.Count;

			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return 0;
			}
		}

		public static List<Calendar> GetStudentCalendarsByClass(int studentId, int classId)
		{
			try
			{
				var dbCon = DbRepository.GetInstance();
				var calendars = dbCon.Query<Calendar>("SELECT * FROM Calendar where  StudentId=? AND ClassId=?", studentId, classId).OrderBy(i => i.StartDateTime).ToList();

				return calendars;
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return new List<Calendar>();
			}
		}

		public static List<Calendar> GetVehicleEventsFromTo(int vehicleid, DateTime from, DateTime to)
		{
			try
			{
				// Events come from DbVehicle and become Calendar objects that are never stored.
				var events = DbVehicle.GetVehicleEventsFromTo(vehicleid, from, to);
				var cals = new List<Calendar>();
				foreach (var ev in events)
				{
					// Each event is clipped to the requested window, e.g. an event from 08:00 to
					// 18:00 asked for 10:00 to 12:00 yields 10:00 to 12:00.
					var s = ev.vehicle_event_start.Value < from ? from : ev.vehicle_event_start.Value;
					var e = ev.vehicle_event_end.Value > to ? to : ev.vehicle_event_end.Value;
					// EventType 101 marks these as vehicle events, and the event colour travels in
					// CalendarDescript.
					cals.Add(new Calendar { CalendarTitle = ev.ToString(), EventType = 101, CalendarDescript = ev.vehicle_event_color, IsAllDay = 1, StartDateTime = s, EndDateTime = e });
				}

				return cals;
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return new List<Calendar>();
			}
		}

		/// <summary>
		/// Follows the same merge as GetVehicleCalendarByDate, but over the caller's window with
		/// both ends inclusive.
		/// </summary>
		public static List<Calendar> GetVehicleCalendarBetweenDates(int vehicleid, DateTime start, DateTime stop)
		{
			try
			{
				var dbCon = DbRepository.GetInstance();
				var calendars = dbCon.Query<Calendar>("SELECT * FROM Calendar WHERE StartDateTime >=?  AND StartDateTime <=? and (VehicleId = ? or AccompanyingVehicleId = ?) ", start, stop, vehicleid, vehicleid);
				var fahrstundenCal = ConvertFahrstundesToCalendar(dbCon.Query<Log>("Select * FROM Log WHERE LogType IN ("+DbLogType.GetDrivingLogTypeIdsString()+") AND  DateTime >=? AND DateTime <=?  and (VehicleId = ? or AccompanyingVehicleId = ?) ", start, stop, vehicleid, vehicleid));
				fahrstundenCal = RenameCalendarNames(fahrstundenCal);
				fahrstundenCal = RemoveDuplicateFahrstundes(calendars, fahrstundenCal);
				calendars.AddRange(fahrstundenCal);

				calendars = calendars.OrderBy(i => i.StartDateTime).ToList();

				return calendars;
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return new List<Calendar>();
			}
		}

		public static List<Calendar> GetTeacherCalendarBetweenDates(int teacherId, DateTime start, DateTime stop)
		{
			try
			{
				var dbCon = DbRepository.GetInstance();
				var calendars = dbCon.Query<Calendar>("SELECT * FROM Calendar WHERE TeacherId=? AND StartDateTime >=?  AND StartDateTime <=? ", teacherId, start, stop);
				var lessons = ConvertLessonsToCalendar(dbCon.Query<Lesson>("SELECT * FROM Lesson WHERE LessonTeacherId=? AND LessonDateTime >=? AND LessonDateTime <=? ", teacherId, start, stop));
				calendars.AddRange(lessons);
				
				// Unlike GetTeacherCalendarByDate, the logs are not filtered again in memory after
				// this query.
				var fahrstundenCal = ConvertFahrstundesToCalendar(dbCon.Query<Log>("Select * FROM Log WHERE LogType IN ("+DbLogType.GetDrivingLogTypeIdsString()+") AND TeacherId=? AND DateTime >=? AND DateTime <=? ", teacherId, start, stop));
				fahrstundenCal = RenameCalendarNames(fahrstundenCal);
				fahrstundenCal = RemoveDuplicateFahrstundes(calendars, fahrstundenCal);
				calendars.AddRange(fahrstundenCal);
				calendars = calendars.OrderBy(i => i.StartDateTime).ToList();

				return calendars;
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return new List<Calendar>();
			}
		}

		/// <summary>
		/// Maps driving logs to Calendar objects marked IsLog and booked; CalendarId holds the
		/// LogId, so IsLog is what tells these apart from stored rows with the same id.
		/// </summary>
		static List<Calendar> ConvertFahrstundesToCalendar(List<Log> logs)
		{
			try
			{
				return logs.Select(x => new Calendar
				{
					CalendarTitle = x.LogText,
					CalendarDescript = x.LogDescript,
					CalendarId = x.LogId,
					LogType = x.LogType.ToString(),
					StudentId = x.StudentId.ToString(),
					IsLog = true,
					FilialeId = null,
					TeacherId = Convert.ToInt32(x.TeacherId),
					StartDateTime = x.DateTime,
					EndDateTime = x.DateTime.Value.AddMinutes(Convert.ToInt32(x.LogMin)),
					EventType = 2,
					Chapter = null,
					ClassId = x.ClassId,
					ClassTypes = null,
					ExternaCalendarlID = x.ExternaCalendarlID,
					Synced = x.Synced,
					IsBooked = 1,
					VehicleId = x.VehicleId,
					VehicleKM = x.VehicleKM,
					AccompanyingVehicleId = x.AccompanyingVehicleId,
					AccompanyingVehicleKM = x.AccompanyingVehicleKM
				}).ToList();
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return new List<Calendar>();
			}
		}

		/// <summary>
		/// Lessons get a fixed title, EventType 3 and the class group as description, and are
		/// marked booked; no StudentId is set.
		/// </summary>
		static List<Calendar> ConvertLessonsToCalendar(List<Lesson> lessons)
		{
			try
			{
				return lessons.Select(x => new Calendar
				{
					CalendarTitle = "Theoriestunde",
					CalendarDescript = x.ClassGroup,
					CalendarId = x.LessonId,
					FilialeId = x.LessonFilialeId.ToString(),
					TeacherId = Convert.ToInt32((object)x.LessonTeacherId),
					StartDateTime = x.LessonDateTime,
					EndDateTime = x.LessonDateTime.Value.AddMinutes(Convert.ToInt32(x.LessonMin)),
					EventType = 3,
					Chapter = x.LessonChapter,
					ClassTypes = x.ClassGroup,
					ExternaCalendarlID = x.ExternaCalendarlID,
					Synced = x.Synced,
					IsBooked = 1,
					Note = x.LessonNote
				}).ToList();
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
				return new List<Calendar>();
			}
		}

		/// <summary>
		/// Removes from DeleteFrom in place every entry equal in start, end, StudentId and IsBooked
		/// to any CompareFrom entry, and returns that same list.
		/// </summary>
		static List<Calendar> RemoveDuplicateFahrstundes(List<Calendar> CompareFrom, List<Calendar> DeleteFrom)
		{
			foreach (var item in CompareFrom)
			{
				// A failure on one CompareFrom item is swallowed so the other items are still
				// compared.
				try
				{
					DeleteFrom.RemoveAll(r => r.StartDateTime == item.StartDateTime && r.StudentId == item.StudentId && r.EndDateTime == item.EndDateTime && r.IsBooked == item.IsBooked);
				}
				catch
				{
				}
			}
			return DeleteFrom;
		}
		/// <summary>
		/// Changes each item's title in place and returns a new list holding the same objects.
		/// </summary>
		static List<Calendar> RenameCalendarNames(List<Calendar> calendars)
		{
			var list = new List<Calendar>();
			foreach (var item in calendars)
			{
				string cls = "";
				string student = "";
				if (item.ClassId != null && item.ClassId != "")
				{
					// A ClassId that is not numeric throws here; nothing in this method catches
					// it, so the calling method's catch returns its fallback.
					cls = " (" + DbSchclass.ClassToString(Convert.ToInt32(item.ClassId)) + ") ";
				}
				if (item.StudentId != null && item.StudentId != "")
				{
					var s = DbStudent.GetStudentById(Convert.ToInt32(item.StudentId));
					// When no student is found for the id, the title carries no student name.
					if (s != null)
						student = s.StudentName + " " + (s.StudentSurname.Length > 0 ? s.StudentSurname[0].ToString() : "");
				}

				// The title becomes a checkmark, the translated shortcut of the old title, the
				// class in brackets, the student's first name with the surname's initial, and a
				// cart sign, e.g. shortcut S, class C and "Name Surname" give "✓ S (C) Name S 🛒".
				item.CalendarTitle = "✓ " + PortableTranslatorHelper.LessonTypeToCalendarShortcut(item.CalendarTitle) + cls + student + " 🛒";
				list.Add(item);
			}
			return list;
		}
	}
}
