/*
 * Builds a settings screen inside a MainTabPage host, binding three switches to persisted
 * notification and sync flags in AppSettings and wiring buttons that start a sync, remove device
 * contacts or calendars, or open the failed-uploads list. Every host access goes through
 * GetContextActivity, which returns the stored context only when it is a MainTabPage and otherwise
 * schedules RestartApp. Button work runs on new threads that await a permission request first,
 * report progress into Acr.UserDialogs dialogs and hide them again on the UI thread. Exceptions
 * are reported to App Center Crashes instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Com.OneSignal;
using DraneLia.Activities;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Portable.Helpers;
using Portable.Library.Other;

namespace DraneLia.Fragments.TabFragments
{
	[Activity(Label = " Einstellungen", Theme ="@style/MyTheme", Icon = "@drawable/trans", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SettingsFragment: AndroidX.Fragment.App.Fragment
	{
		/// <summary>
		/// Kept as fields so the switch handlers can reset Checked after a permission result
		/// without looking the views up again.
		/// </summary>
		Switch notificationSwitch;
        Switch contactSwitch;
        Switch calendarSwitch;
		/// <summary>
		/// Host context given to the one-argument constructor; stays null when the parameterless
		/// constructor is used.
		/// </summary>
		Context context;

		public SettingsFragment(Context cont)
        {
			context = cont;
        }
        /// <summary>
        /// Android's fragment manager uses the public parameterless constructor when it restores a
        /// fragment, and on that path context is never set, so this constructor logs the call and
        /// schedules a restart.
        /// </summary>
        public SettingsFragment()
        {
            Analytics.TrackEvent("SettingsFragment() consturction called", new Dictionary<string, string> { { "UserName", AppSettings.UserName + "" }, { "Location", "SettingsFragment()" } });
            AppSettings.ResumePoint = 9;//For refreshing the main portrait activity
            RestartApp();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

      
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            View mainView = inflater.Inflate(Resource.Layout.layout_settings, container, false);
            // A failure anywhere in this setup is only reported; the possibly half-wired view is
            // still returned.
            try
            {
                // mark yourself as a subscriber of CrossCurrentActivity.Current
                CrossCurrentActivity.Current.Init((Activity)context, savedInstanceState);
                // UserDialogs needs the activity before the Progress and Toast calls below and in
                // the switch handlers.
                Acr.UserDialogs.UserDialogs.Init((Activity)context);
                notificationSwitch = mainView.FindViewById<Switch>(Resource.Id.notificationSwitch);
                contactSwitch = mainView.FindViewById<Switch>(Resource.Id.contactSwitch);
                calendarSwitch = mainView.FindViewById<Switch>(Resource.Id.calendarSwitch);
                Button syncContactsBtn = mainView.FindViewById<Button>(Resource.Id.syncContactsActivityBtn);
                Button removeCalendarBtn = mainView.FindViewById<Button>(Resource.Id.removeCalendarBtn);
                Button removeContactsBtn = mainView.FindViewById<Button>(Resource.Id.removeContactsBtn);
                Button syncronizationFailbtn = mainView.FindViewById<Button>(Resource.Id.syncronizationFailbtn);
                LinearLayout mainLayout = mainView.FindViewById<LinearLayout>(Resource.Id.mainLayout);

                int mFragmentWidth, mActionBarHeight, mFragmentHeight;
                //Gets the activities dimensions
                GetContextActivity().GetFragmentDimensions(out mFragmentWidth, out mActionBarHeight, out mFragmentHeight);
                mainLayout.SetPadding(0, mActionBarHeight, 0, 0);//set padding equal to actionbar height



                // Initial states are set before the handlers are attached below, so these
                // assignments don't fire permission requests or toasts.
                notificationSwitch.Checked = AppSettings.IsEnableNotifications;
                contactSwitch.Checked = AppSettings.ToSyncContacts;
                calendarSwitch.Checked = AppSettings.ToSyncCalendar;
               
                // Both dialogs start hidden; pbar shows no percentage and serves calendar removal,
                // while pbar2 is deterministic and tracks contact removal through PercentComplete.
                var pbar = Acr.UserDialogs.UserDialogs.Instance.Progress(new Acr.UserDialogs.ProgressDialogConfig()
                {
                    Title = "Bitte warten ...",
                    AutoShow = false,
                });
                var pbar2 = Acr.UserDialogs.UserDialogs.Instance.Progress(new Acr.UserDialogs.ProgressDialogConfig()
                {
                    Title = "Bitte warten ...",
                    AutoShow = false,
                    IsDeterministic = true
                });


                ActionBarTitleInstallize();


                notificationSwitch.CheckedChange += NotificationSwitch_CheckedChange;
                contactSwitch.CheckedChange += ContactSwitch_CheckedChange; ;
                calendarSwitch.CheckedChange += CalendarSwitch_CheckedChange; ;


  


                // The token is initialised on the UI thread before the background thread starts;
                // permissions are requested only for the kinds the user enabled, and their results
                // are not checked.
                syncContactsBtn.Click += (obj, arg) => {

                    //Requesting first token to be InstalizeTokens
                    Syncronization.InstalizeToken();

                    // The async lambda becomes an async void delegate, so the thread ends at the
                    // first incomplete await and the rest continues on whatever thread completes
                    // the awaited task.
                    new Thread(new ThreadStart(async () =>
                    {
                        RequestContactAndCalendarPermissions perrequest = new RequestContactAndCalendarPermissions();
                        if (AppSettings.ToSyncContacts)
                        {
                            Plugin.Permissions.Abstractions.PermissionStatus status = await perrequest.RequestContactPermissionAsync();
                        }
                        if (AppSettings.ToSyncCalendar)
                        {
                            Plugin.Permissions.Abstractions.PermissionStatus status1 = await perrequest.RequestCalendarPermissionAsync();
                        }


                        // Calendar sync is awaited, so contact sync starts only after it finishes.
                        await new Syncronization().StartCalendarSyncAsync(GetContextActivity());
                        new Syncronization().StartContactSync(GetContextActivity());
                    })).Start();
              

                };





                // Shows pbar2 at 0 percent, then removes contacts only if contact permission is
                // granted; the callback passes the removal's progress value m straight into the
                // dialog.
                removeContactsBtn.Click += (a, b) => {

                    //Requesting first token to be InstalizeTokens
                    Syncronization.InstalizeToken();
                    pbar2.Title = "Kontakte Entfernen";
                    pbar2.PercentComplete = 0;
                    pbar2.Show();
                    new Thread(new ThreadStart(async ()=> {
                        try
                        {
                            PermissionStatus status = await new RequestContactAndCalendarPermissions().RequestContactPermissionAsync();
                            if (status == PermissionStatus.Granted)
                            {
                                Analytics.TrackEvent("RemoveContacts", new Dictionary<string, string> { { "UserName", AppSettings.UserName + "" } });
                                await new SyncContacts().RemoveContacts((m) => { pbar2.PercentComplete = m; });
                                // Forces the bar to full after removal, e.g. when the last
                                // reported value was 97.
                                pbar2.PercentComplete = 100;
                            }
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName + "" }, { "Location", "SettingsFragment.removeContactsBtn.Click" } });
                        }
                        // Placed after the try/catch so the dialog is hidden whether permission
                        // was granted, denied or the removal threw.
                        GetContextActivity().RunOnUiThread(() => { pbar2.Hide(); });
                    })).Start();
                };


                removeCalendarBtn.Click += (a, b) => {

                    //Requesting first token to be InstalizeTokens
                    Syncronization.InstalizeToken();
                    // Calendar removal reports no progress, so the non-deterministic dialog is
                    // used with only a title.
                    pbar.Title = "Bitte warten ...";
                    pbar.Show();
                    new Thread(new ThreadStart(async () => {
                        try
                        {
                            PermissionStatus status1 = await new RequestContactAndCalendarPermissions().RequestCalendarPermissionAsync();
                            if (status1 == PermissionStatus.Granted)
                            {
                                Analytics.TrackEvent("RemoveCalendar", new Dictionary<string, string> { { "UserName", AppSettings.UserName + "" } });

                                await PortableCalendarHepler.RemoveAllCalendarAsync();
                            }
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName + "" }, { "Location", "SettingsFragment.removeCalendarBtn.Click" } });
                        }
                        GetContextActivity().RunOnUiThread(() => { pbar.Hide(); });
                    })).Start();
                };


                syncronizationFailbtn.Click += (arg, obj) => {


                    Analytics.TrackEvent("FailedUploadsActivity", new Dictionary<string, string> { { "UserName", AppSettings.UserName + "" } });

                    var activity2 = new Intent(GetContextActivity(), typeof(SyncUploadsActivity));
                    // The flag is passed as a string, so SyncUploadsActivity must read it with
                    // GetStringExtra rather than as a boolean or int.
                    activity2.PutExtra("isSyncronization", "0");
                    StartActivity(activity2);


                };
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName + "" }, { "Location", "SettingsFragment.OnCreateView" } });
            }


            return mainView;
            
        }

		/// <summary>
		/// Sets the host's action bar for this tab: fixed title, a click handler that does nothing,
		/// and the dropdown hidden.
		/// </summary>
		void ActionBarTitleInstallize()
		{
			GetContextActivity().SetActionBarTitle("Einstellungen");
			GetContextActivity().SetActionBarClickHandler(() =>
			{
			});
			GetContextActivity().SetActionBarDropdownVisibility(false);
		}

        //Because of uncertainty about referencing activity whether or not have been destoryed we have to take that into consideration
        //We have to still keep on checking if context activity igetnot not null or not destoryed

        MainTabPage GetContextActivity()
        {
            // When context is not a MainTabPage (including null), a restart is scheduled and a new
            // MainTabPage created with new is returned; such an instance is not started by
            // Android, but callers get a non-null object while the restart is pending.
            if (context is MainTabPage)
            {
                return (MainTabPage)context;
            }
            else
            {
                RestartApp();
              
                return new MainTabPage();
            }
        }


        //When Activity is destroyed but it continues to run i restart app
        void RestartApp()
        {

            //NEw thread restart app
            Task.Run(() =>
            {
                // Task.Run leaves the caller at once, and the Handler posts the launch onto the
                // main looper; the analytics event is sent from the pool thread and may go out
                // before the posted launch runs.
                new Handler(Looper.MainLooper).Post(() =>
                {
                    // Builds the launch intent from the application context's package manager and package
                    // name, so it targets this app's own entry activity.
                    var mystartActivity = Application.Context.PackageManager.GetLaunchIntentForPackage(Application.Context.PackageName);
                    // NewTask is required when starting an activity from the application context,
                    // and ClearTask removes the existing task's activities so the app starts
                    // fresh.
                    mystartActivity.AddFlags(ActivityFlags.ClearTask | ActivityFlags.ClearTop | ActivityFlags.NewTask);
                    Application.Context.StartActivity(mystartActivity);
                });
                Analytics.TrackEvent("AppRestarted SettingsFragment", new Dictionary<string, string> { { "UserName", AppSettings.UserName + "" } });

            });

        }


        /// <summary>
        /// Stores the flag, passes the same value to the OneSignal subscription, then picks the
        /// toast from the stored flag.
        /// </summary>
        private void NotificationSwitch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {

                AppSettings.IsEnableNotifications = e.IsChecked;
                OneSignal.Current.SetSubscription(e.IsChecked);
                if (AppSettings.IsEnableNotifications)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Toast("Benachrichtigungen sind aktiviert");
                }
                else
                {
                    Acr.UserDialogs.UserDialogs.Instance.Toast("Benachrichtigungen sind deaktiviert");
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName + "" }, { "Location", " SettingsFragment.NotificationSwitch_CheckedChange" } });
            }
        }

        /// <summary>
        /// Asigns the calendar property on read upon click or off
        /// </summary>
        private async void CalendarSwitch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                
                // Turning the switch on requires calendar permission; turning it off is stored
                // directly without any request.
                if (e.IsChecked)
                {
                    if ((await new RequestContactAndCalendarPermissions().RequestCalendarPermissionAsync()) == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {
                        AppSettings.ToSyncCalendar = e.IsChecked;
                    }
                    else
                    {
                        AppSettings.ToSyncCalendar = false;
                    }

                    // The handler is detached while Checked is reset, so switching it back off
                    // after a denial does not re-enter this method; e.g. tap on, permission
                    // denied, ToSyncCalendar becomes false, switch shows off, toast reports no
                    // sync.
                    calendarSwitch.CheckedChange -= CalendarSwitch_CheckedChange;
                    calendarSwitch.Checked = AppSettings.ToSyncCalendar;
                    calendarSwitch.CheckedChange += CalendarSwitch_CheckedChange;
                }
                else
                {
                    AppSettings.ToSyncCalendar = e.IsChecked;
                }
                
                // The toast reads AppSettings rather than e.IsChecked, so it reports the value
                // actually stored after the permission check.
                Toast.MakeText(GetContextActivity(), "Die Kalender werden " + (AppSettings.ToSyncCalendar? "synchronisiert!" : "nicht synchronisiert!"), ToastLength.Short).Show();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName + "" }, { "Location", " calendarSwitch.CheckedChange" } });
            }
        }
       
        private async void ContactSwitch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
        
            try
            {
                
                // Same flow as the calendar switch: enabling needs contact permission, disabling
                // is stored at once.
                if (e.IsChecked)
                {
                    if ((await new RequestContactAndCalendarPermissions().RequestContactPermissionAsync())== Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {
                        AppSettings.ToSyncContacts = e.IsChecked;

                    }
                    else
                    {
                        AppSettings.ToSyncContacts = false;
                    }


                    

                    // Detached during the reset so the programmatic change after a denied
                    // permission does not trigger another request.
                    contactSwitch.CheckedChange -= ContactSwitch_CheckedChange;
                    contactSwitch.Checked = AppSettings.ToSyncContacts;
                    contactSwitch.CheckedChange += ContactSwitch_CheckedChange;
                }
                else
                {
                    AppSettings.ToSyncContacts = e.IsChecked;
                }
     
                Toast.MakeText(GetContextActivity(),"Die Kontakte werden " + (AppSettings.ToSyncContacts ?"synchronisiert!": "nicht synchronisiert!"), ToastLength.Short).Show();
            }
            catch (Exception ex)
            {
               Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName + "" }, { "Location", " contactSwitch.CheckedChange" } });
            }
        }
      
        /// <summary>
        /// Forwards results to Plugin.Permissions so the permission tasks awaited in this fragment
        /// can complete; without it those awaits would not receive the user's answer.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {

            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);


        }
    }
}
