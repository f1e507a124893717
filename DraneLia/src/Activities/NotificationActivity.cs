/*
 * Shows the stored bell notifications in a list, or a placeholder text when there are none.
 * OnCreate binds the views and toolbar, then hands off to ReloadNotifications, which reads every
 * notification from the local database and builds a fresh adapter. The adapter receives
 * ReloadNotifications as a callback, so it can rebuild the list through the same path. Failures in
 * either method are reported to crash tracking with the user name and a location string, and are
 * not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using DraneLia.Library.Adapters;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Db;

namespace DraneLia.Activities
{
    [Activity(Label = "Benachrichtigungen", Theme = "@style/MyTheme", Icon = "@drawable/trans", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NotificationActivity : AppCompatActivity
    {
        /// <summary>
        /// Both views are looked up once in OnCreate and switched against each other by
        /// ReloadNotifications, so after a successful load exactly one of them is visible.
        /// </summary>
        private RecyclerView notificationRecyclerView;
        private TextView emptyNotifications;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Any exception during setup is reported and swallowed, so the activity stays open
            // even if binding the layout failed.
            try
            {
                SetContentView(Resource.Layout.notification_list);
                notificationRecyclerView = FindViewById<RecyclerView>(Resource.Id.notificationRecyclerView);
                emptyNotifications = FindViewById<TextView>(Resource.Id.emptyNotifications);

                //Set toolbar
                var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);

                //Set Title
                Title = "Benachrichtigungen";

                // Lets the RecyclerView skip re-measuring itself when the adapter's contents
                // change.
                notificationRecyclerView.HasFixedSize = true;

                //Load all notifications
                ReloadNotifications();
            }
            catch (Exception ex)
            {
                var properties = new Dictionary<string, string>
                    {
                        { "UserName", AppSettings.UserName.ToString() },
                        { "Location", "NotificationActivity.OnCreate" }
                    };
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Each call replaces the layout manager and adapter instead of updating the existing ones,
        /// so the list mirrors the current database contents.
        /// </summary>
        private void ReloadNotifications()
        {
            try
            {
                //1.Load all notifications sent to the device
                LinearLayoutManager layoutManager = new LinearLayoutManager(this);
                notificationRecyclerView.SetLayoutManager(layoutManager);
                var notifications = DbBellNotifications.GetAllNotifications();
                var adapter = new NotificationRecyclerAdapter(this, notifications, ReloadNotifications);
                notificationRecyclerView.SetAdapter(adapter);

                //2.Update ui based on returned values
                if (notifications.Count > 0)
                {
                    emptyNotifications.Visibility = ViewStates.Gone;
                    notificationRecyclerView.Visibility = ViewStates.Visible;
                }
                else
                {
                    // With zero notifications, the placeholder is shown and the empty list is
                    // hidden.
                    emptyNotifications.Visibility = ViewStates.Visible;
                    notificationRecyclerView.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                //Log error
                var properties = new Dictionary<string, string>
                    {
                        { "UserName", AppSettings.UserName.ToString() },
                        { "Location", "NotificationActivity.ReloadNotifications" }
                    };
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// A thread-pool task queues the relaunch on the UI thread and then logs the event, so the
        /// analytics call may run before the new activity starts.
        /// </summary>
        private void RestartApp()
        {
            Task.Run(() =>
            {
                RunOnUiThread(
                    () =>
                    {
                        //Restart
                        var intent = BaseContext.PackageManager.GetLaunchIntentForPackage(BaseContext.PackageName);
                        // ClearTask together with NewTask clears the existing task before the
                        // launch activity starts, so the relaunched app begins with a fresh back
                        // stack.
                        intent.AddFlags(ActivityFlags.ClearTask);
                        intent.AddFlags(ActivityFlags.ClearTop);
                        intent.AddFlags(ActivityFlags.NewTask);
                        Android.App.Application.Context.StartActivity(intent);
                    }
                );

                //Log analytics
                Analytics.TrackEvent("AppRestarted " + "NotificationActivity", new Dictionary<string, string>
                    {
                        { "UserName", AppSettings.UserName.ToString() }
                    });
            });
        }
    }
}
