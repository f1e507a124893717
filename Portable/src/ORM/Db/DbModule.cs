/*
 * Static lookups and teardown for the Module table, each call taking the shared connection from
 * DbRepository.GetInstance(). Modules can be found by ModuleIdiom or ModuleId, listed in full,
 * checked for existence, or the whole table dropped. Every method catches any exception and
 * reports it through App Center Crashes with the current UserName attached. It then returns a
 * neutral value (false, null or an empty list), so callers never see the exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;

namespace Portable.ORM.Db
{
	public static class DbModule
	{
		/// <summary>
		/// Drops the table itself, not just its rows; true means the drop ran without throwing.
		/// </summary>
		public static bool DeleteModuleTable()
		{
			try
			{
				DbRepository.GetInstance().DropTable<Module>();
				return true;
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { {"UserName", AppSettings.UserName.ToString()} });
				return false;
			}
		}

		/// <summary>
		/// Returns the first row whose ModuleIdiom equals the argument, or null when none match or
		/// the query fails.
		/// </summary>
		public static Module GetModuleByIdiom(string modulIdiom)
		{
			try
			{
				return DbRepository.GetInstance().Query<Module>("SELECT * FROM Module where ModuleIdiom=?", modulIdiom).FirstOrDefault();
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { {"UserName", AppSettings.UserName.ToString()} });
				return null;
			}
		}

		public static Module GetModuleById(int modulId)
		{
			try
			{
				return DbRepository.GetInstance().Query<Module>("SELECT * FROM Module where ModuleId=?", modulId).FirstOrDefault();
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { {"UserName", AppSettings.UserName.ToString()} });
				return null;
			}
		}

		public static List<Module> GetAllModules()
		{
			try
			{
				return DbRepository.GetInstance().Query<Module>("SELECT * FROM Module");
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return new List<Module>();
			}
		}

		/// <summary>
		/// The lifted comparison makes a null list give false, so only a non-empty result yields
		/// true.
		/// </summary>
		public static bool HasThisModule(string modulIdiom)
		{
			try
			{
				var list = DbRepository.GetInstance().Query<Module>("SELECT * FROM Module where ModuleIdiom=?", modulIdiom);
				return list?.Count > 0;
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { { "UserName", AppSettings.UserName.ToString() } });
				return false;
			}
		}

		public static bool HasThisModule(int ModuleId)
		{
			try
			{
				var list = DbRepository.GetInstance().Query<Module>("SELECT * FROM Module where ModuleId=?", ModuleId);
				return list?.Count > 0;
			}
			catch (Exception e)
			{
				Crashes.TrackError(e, new Dictionary<string, string>() { {"UserName", AppSettings.UserName.ToString()} });
				return false;
			}
		}
	}
}
