/*
 * Static access to the NativeCalendar table through the shared DbRepository connection. It can
 * drop or empty the table, list all rows, and find or delete rows by their ExternaCalendarlID
 * value. Failures are caught and reported to App Center Crashes with the UserName attached; void
 * methods then return silently, and the others return null or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Calendars;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;

namespace Portable.ORM.Db
{
	public static class DbNativeCalendar
	{
		public static bool DeleteCalendarTable()
		{
			try
			{
				DbRepository.GetInstance().DropTable<NativeCalendar>();
				return true;
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return false;
			}
		}

		/// <summary>
		/// The condition "where 1" is always true, so every row is deleted while the table and its
		/// schema stay, unlike DeleteCalendarTable, which drops the table.
		/// </summary>
		public static void ClearTable()
		{
			try
			{
				DbRepository.GetInstance().Query<NativeCalendar>("delete FROM NativeCalendar where 1 ");
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
			}
		}
		public static List<NativeCalendar> GetCalendarFL(int teachid)
		{
			try
			{
				return DbRepository.GetInstance().Query<NativeCalendar>("SELECT * FROM NativeCalendar ");
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return new List<NativeCalendar>();
			}
		}

		/// <summary>
		/// Issues the DELETE through Query, whose row result is discarded, so the caller gets no
		/// count of removed rows and cannot tell whether any matched.
		/// </summary>
		public static void DeleteByExternalId(string externaCalendarlID)
		{
			try
			{
				DbRepository.GetInstance().Query<NativeCalendar>("delete FROM NativeCalendar where ExternaCalendarlID = ? ",externaCalendarlID);
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
			}
		}
		public static NativeCalendar GetByExternalId(string externalID)
		{
			try
			{
				return DbRepository.GetInstance().Query<NativeCalendar>("select * from NativeCalendar where ExternaCalendarlID = ?",externalID).FirstOrDefault();
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return null;
			}
		}
	}
}
