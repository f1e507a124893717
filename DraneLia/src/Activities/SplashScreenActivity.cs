/*
 * Decides at launch which screen to open. It first sets German as the culture for both .NET and
 * Android and starts App Center analytics and crash reporting, then runs a background task. That
 * task opens the update screen when the stored app version differs from the installed one and an
 * API key is stored. Otherwise it makes sure the database tables exist, then opens the main tab
 * page with shortcuts added when teachers exist and a key is stored, or the login screen with
 * shortcuts removed. Errors in either stage go to Crashes with the user name.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using System.IO;
using Portable.Helpers;
using Portable.ORM.Db;
using Java.Util;
using DraneLia.Library.Other;
using System.Collections.Generic;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using Android.Runtime;
using System.Threading;


namespace DraneLia.Activities
{
  /// <summary>
  /// NoHistory keeps this activity out of the back stack, so pressing back from the screen it opens
  /// does not return here.
  /// </summary>
  [Activity(Label = "zalmelin",
           MainLauncher = true,
           NoHistory = true,
           ScreenOrientation = ScreenOrientation.Portrait,
            Theme = "@style/SplashTheme.Splash")]
  public class SplashScreenActivity : Activity
  {
    public override void OnCreate(Android.OS.Bundle savedInstanceState, Android.OS.PersistableBundle persistentState)
    {
      base.OnCreate(savedInstanceState, persistentState);
    }

    protected override void OnResume()
    {
      base.OnResume();

      // The task is only created here; it starts at the end of the try block below, after culture
      // and App Center setup, so an exception during that setup skips navigation entirely.
      Task startupWork = new Task(async () => {

        DbRepository repo = new DbRepository(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "fsm.db3"));

        // Example: a stored version "1.2", an installed "1.3" and a non-empty API key lead to the
        // update screen; an empty key skips this branch even when the versions differ.
        if (string.CompareOrdinal(AppSettings.AppVersion, StaticGlobalHelper.GetAppVersion(this)) != 0 && !string.IsNullOrEmpty(AppSettings.ApiKeyFl))
        {
          AppSettings.ShouldShowWhatsNew = true;

          StartActivity(typeof(UpdateActivity));
        }
        else
        {
          try
          {
            // Tables are created before the teacher query so that the query has a table to read on
            // a first launch.
            DbRepository.CreateAllTables();

            if (DbTeacher.GetAllTeachers().Count > 0 && !string.IsNullOrEmpty(AppSettings.ApiKeyFl))
            {
              AndroidShortcuts androidShortcuts = new AndroidShortcuts();
              androidShortcuts.AddShortcuts(this);

              StartActivity(typeof(MainTabPage));
            }
            else
            {
              AndroidShortcuts androidShortcuts = new AndroidShortcuts();
              androidShortcuts.RemoveShortcuts(this);

              StartActivity(typeof(LoginActivity));
            }
          }
          catch (Exception ex)
          {
            Dictionary<string, string> properties = new Dictionary<string, string>
            {
                  {"UserName", AppSettings.UserName.ToString()}
            };

            Crashes.TrackError(ex, properties);
          }
        }
      });

      try
      {
        Locale germanLocale = new Locale("de");
        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("de");
        Thread.CurrentThread.CurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentCulture = culture;

        // The Java default locale and the resource configuration are switched as well, so
        // Android-side formatting and resources follow German, not just .NET code.
        Java.Util.Locale.Default = germanLocale;
        Resources.Configuration.Locale = Java.Util.Locale.Default;


        Android.Content.Res.Configuration configuration = this.BaseContext.Resources.Configuration;
        configuration.SetLocale(germanLocale);

        var dd = this.CreateConfigurationContext(configuration).Resources;

        // Started before startupWork runs, so the event below and any error the task tracks go
        // through a started SDK.
        AppCenter.Start("YOUR_APPCENTER_APP_ID", typeof(Analytics), typeof(Crashes));

        Analytics.TrackEvent("AppStarted ", new Dictionary<string, string> {
                                                         { "Username:", AppSettings.UserName } });

        startupWork.Start();
      }
      catch (Exception ex)
      {
        Dictionary<string, string> properties = new Dictionary<string, string>
            {
                  {"UserName", AppSettings.UserName.ToString()}
            };

        Crashes.TrackError(ex, properties);
      }
    }
  }
}
