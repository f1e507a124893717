/*
 * Static access to the rating tables through the shared DbRepository connection. RaitingCategory,
 * RaitingType and RaitingValue are read in full or dropped. RaitingCellHistory rows are read per
 * StudentClassId or per cell, deleted by DriveRatingId, or scanned for the highest DriveRatingId,
 * where a cell is the triple of StudentClassId, DriveRatingCategoryId and DriveRatingTypeId. Each
 * method catches exceptions and reports them to App Center Crashes with the UserName; readers then
 * return null, an empty list or 0, and the table drops return nothing, so a failed drop is
 * invisible to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;

namespace Portable.ORM.Db
{
	public static class DbRaitingStudents
	{
		public static List<RaitingCategory> GetRaitingCategories()
		{
			try
			{
				return DbRepository.GetInstance().Query<RaitingCategory>("Select * from RaitingCategory");
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return new List<RaitingCategory>();
			}
		}

		public static List<RaitingType> GetRaitingTypes()
		{
			try
			{
				return DbRepository.GetInstance().Query<RaitingType>("Select * from RaitingType");
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return new List<RaitingType>();
			}
		}
		
		public static List<RaitingValue> GetRaitingValues()
		{
			try
			{
				return DbRepository.GetInstance().Query<RaitingValue>("Select * from RaitingValue");
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return new List<RaitingValue>();
			}
		}

		/// <summary>
		/// Matches the id against the DriveRatingValue column and returns the first such row, or
		/// null.
		/// </summary>
		public static RaitingValue GetRaitingValueById(int id)
		{
			try
			{
				return DbRepository.GetInstance().Query<RaitingValue>("select * from RaitingValue where DriveRatingValue = ?",id).FirstOrDefault();
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return null;
			}
		}
		
		/// <summary>
		/// Drops the table and its schema rather than clearing rows; the void result gives no sign
		/// of success or failure.
		/// </summary>
		public static void DeleteRaitingCategoryTable()
		{
			try
			{
				DbRepository.GetInstance().DropTable<RaitingCategory>();
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
			}
		}

		public static void DeleteRaitingTypeTable()
		{
			try
			{
				DbRepository.GetInstance().DropTable<RaitingType>();
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
			}
		}
		
		public static void DeleteRaitingValueTable()
		{
			try
			{
				DbRepository.GetInstance().DropTable<RaitingValue>();
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
			}
		}
		
		public static void DeleteRaitingHistoryTableTable()
		{
			try
			{
				DbRepository.GetInstance().DropTable<RaitingCellHistory>();
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
			}
		}

		public static List<RaitingCellHistory> GetRaitingHistoryByStudentClassId(int studentClassId)
		{
			try
			{
				return DbRepository.GetInstance().Query<RaitingCellHistory>("Select * from RaitingCellHistory where StudentClassId = ? ",studentClassId);
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return new List<RaitingCellHistory>();
			}
		}

		/// <summary>
		/// All three keys must match, so the list holds the history of one cell for one student
		/// class; it is empty when none exist or the query fails.
		/// </summary>
		public static List<RaitingCellHistory> GetRaitingHistoryCell(int studentClassId,int catId, int typeId)
		{
			try
			{
				return DbRepository.GetInstance().Query<RaitingCellHistory>("Select * from RaitingCellHistory where StudentClassId = ? and DriveRatingCategoryId = ? and DriveRatingTypeId = ? ",studentClassId,catId,typeId);
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return new List<RaitingCellHistory>();
			}
		}
		
		/// <summary>
		/// True means the DELETE ran without throwing, not that a row with that DriveRatingId
		/// existed.
		/// </summary>
		public static bool DeleteHistoryById(int driveRatingId)
		{
			try
			{
				DbRepository.GetInstance().Query<RaitingCellHistory>("DELETE FROM RaitingCellHistory WHERE DriveRatingId=?", driveRatingId);
				return true;
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return false;
			}
		}

		/// <summary>
		/// The MAX aggregate is aliased to DriveRatingId so it maps onto a RaitingCellHistory
		/// object; for ids 3, 7 and 12 the result is 12, and when no row comes back or the query
		/// fails it is 0.
		/// </summary>
		public static int GetMaxCellId()
		{
			try
			{
				var raitingCellHistory = DbRepository.GetInstance().Query<RaitingCellHistory>(@"SELECT MAX(DriveRatingId) as DriveRatingId FROM RaitingCellHistory").FirstOrDefault();
				return raitingCellHistory?.DriveRatingId ?? 0;
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return 0;
			}
		}
	}
}
