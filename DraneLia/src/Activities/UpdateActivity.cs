/*
 * Update screen: tapping the button clears recorded upload errors and starts a Syncronization,
 * passing this activity and its type name. RedirectPage is public so code outside the class can
 * call it. It creates all tables, records the app version, and routes to MainTabPage with
 * shortcuts added, or to LoginActivity with shortcuts removed. NoHistory keeps this screen out of
 * the back stack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Db;

namespace DraneLia.Activities
{
    [Activity(Label = "fahrschulcockpit", Theme = "@style/MyTheme", NoHistory = true, Icon = "@drawable/icon", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class UpdateActivity : Activity
    {
        private Button updateBtn;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_update);
            UserDialogs.Init(this);

            updateBtn = FindViewById<Button>(Resource.Id.updateBtn);

            updateBtn.Click += UpdateBtn_Click;
        }

        private void UpdateBtn_Click(object sender, EventArgs e)
        {
            DbToUpload.DeleteAllErrors();
            var rp = new DbRepository(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "fsm.db3"));
            var syncronization = new Library.Other.Syncronization();
            // The second argument is the class name "UpdateActivity".
            syncronization.StartSyncronization(this, GetType().Name, false);
        }

        public void RedirectPage()
        {
            try
            {

                // Hidden first, so it stays hidden even if a later step throws and the activity
                // stays open.
                updateBtn.Visibility = ViewStates.Gone;

                DbRepository.CreateAllTables();
                var l = DbTeacher.GetAllTeachers();

                AppSettings.AppVersion = StaticGlobalHelper.GetAppVersion(this);

                // Both conditions are needed. With zero teachers, the login screen opens even if
                // an API key is stored.
                if (l.Count > 0 && !string.IsNullOrEmpty(AppSettings.ApiKeyFl))
                {
                    var shortcuts = new AndroidShortcuts();
                    shortcuts.AddShortcuts(this);
                    StartActivity(typeof(MainTabPage));
                }
                else
                {
                    var shortcuts = new AndroidShortcuts();
                    shortcuts.RemoveShortcuts(this);

                    StartActivity(typeof(LoginActivity));
                }
                Finish();
            }
            catch (Exception ex)
            {
                // The error is only reported with the user name. No alert appears, and the screen
                // stays with the button hidden.
                var propertiesDict = new Dictionary<string, string>();
                propertiesDict.Add("UserName", AppSettings.UserName.ToString());
                Crashes.TrackError(ex, propertiesDict, Array.Empty<ErrorAttachmentLog>());
            }

        }
    }
}
