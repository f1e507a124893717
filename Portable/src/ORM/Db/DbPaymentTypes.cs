/*
 * Reads PaymentTypes rows through the shared DbRepository connection, filtering by the enabled
 * flag, by payment_method_id or by a name pattern, and can drop the table. Exceptions are reported
 * to App Center Crashes with the UserName and turned into false, null or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;

namespace Portable.ORM.Db
{
	public static class DbPaymentTypes
	{
		public static bool DeletePaymentTypesTable()
		{
			try
			{
				DbRepository.GetInstance().DropTable<PaymentTypes>();
				return true;
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return false;
			}
		}

		/// <summary>
		/// With the default true, only rows whose payment_method_enabled equals 1 are returned;
		/// passing false reads the whole table.
		/// </summary>
		public static List<PaymentTypes> GetAllPaymentTypes(bool getOnlyEnabled = true)
		{
			try
			{
				var connection = DbRepository.GetInstance();
				var list = new List<PaymentTypes>();
				if (getOnlyEnabled)
				{
					list = connection.Query<PaymentTypes>("SELECT * FROM PaymentTypes WHERE payment_method_enabled = 1");
				}
				else
				{
					list = connection.Table<PaymentTypes>().ToList();
				}
				return list;
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return new List<PaymentTypes>();
			}
		}

		public static PaymentTypes GetPaymentTypeById(int id)
		{
			try
			{
				List<PaymentTypes> list = DbRepository.GetInstance().Query<PaymentTypes>("SELECT * FROM PaymentTypes WHERE payment_method_id=?", id);

				return list.Count == 0 ? null : list.FirstOrDefault();
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return null;
			}
		}
		/// <summary>
		/// The name is bound as a LIKE pattern, so any % or _ in it act as wildcards; the first
		/// match is returned, or null when none match.
		/// </summary>
		public static PaymentTypes GetPaymentTypeByName(string name)
		{
			try
			{
				List<PaymentTypes> list = DbRepository.GetInstance().Query<PaymentTypes>("SELECT * FROM PaymentTypes WHERE payment_method_name LIKE ?", name);
				
				return list.Count == 0 ? null : list.FirstOrDefault();
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { {"UserName", AppSettings.UserName.ToString()} });
				return null;
			}
		}
	}
}
