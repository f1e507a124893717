using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using DraneLia.Activities;
using Portable.Helpers;
using Portable.ORM.Db;

namespace DraneLia.Library.Other
{
    /// <summary>
    /// The launcher's dynamic shortcuts: added after login or update, removed on logout.
    /// </summary>
    public class AndroidShortcuts
    {
        /// <summary>
        /// Extra set on the intents of the shortcuts, so the opened screen knows it was started
        /// from the launcher and not through the splash screen.
        /// </summary>
        public const string ShortcutExtra = "fromshortcut";

        public void AddShortcuts(Activity activity)
        {
            var manager = (ShortcutManager)activity.GetSystemService(Context.ShortcutService);
            if (manager == null)
            {
                return;
            }

            var students = new Intent(activity, typeof(StudentActivity));
            students.SetAction(Intent.ActionView);
            students.PutExtra(ShortcutExtra, "1");
            students.PutExtra("modul", "1");

            var calendar = new Intent(activity, typeof(MainTabPage));
            calendar.SetAction(Intent.ActionView);
            calendar.PutExtra(ShortcutExtra, "1");
            calendar.PutExtra("shortcut", "calendar");

            manager.SetDynamicShortcuts(new List<ShortcutInfo>
            {
                new ShortcutInfo.Builder(activity, "students").SetShortLabel("Kunden").SetLongLabel("Kunden anzeigen").SetIntent(students).SetRank(0).Build(),
                new ShortcutInfo.Builder(activity, "calendar").SetShortLabel("Kalender").SetLongLabel("Kalender öffnen").SetIntent(calendar).SetRank(1).Build()
            });
        }

        public void RemoveShortcuts(Activity activity)
        {
            var manager = (ShortcutManager)activity.GetSystemService(Context.ShortcutService);
            manager?.RemoveAllDynamicShortcuts();
        }

        /// <summary>
        /// Makes sure the database exists when a screen is opened straight from a shortcut (the
        /// splash screen, which normally does it, did not run).
        /// </summary>
        public static void LoadDbForShortcutsIfNotLoaded(Intent intent)
        {
            if (intent?.GetStringExtra(ShortcutExtra) == null)
            {
                return;
            }

            if (DbRepository.GetInstance() == null)
            {
                new DbRepository(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), StaticStrings.DbName));
            }
            DbRepository.CreateAllTables();
        }
    }
}
