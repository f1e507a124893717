/*
 * Hosts the app's main screen: a toolbar and a bottom navigation bar whose selection swaps one
 * fragment into the content frame. loadFragment builds a fresh fragment for a Tab value and
 * records it in tabIndex and the matching field. The activity then forwards activity results,
 * options-menu creation, menu clicks and back presses to whichever fragment tabIndex names.
 * Several Tab values share one bottom-bar item, and back navigation walks sub-pages to their
 * parent tab. OnCreate wires the toolbar, tab bar and push-notification handlers, then starts
 * background work that may offer an update dialog, while a badge on the menu tab counts pending
 * uploads plus unread notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using AndroidX.AppCompat.App;
using Google.Android.Material.BottomNavigation;
using Plugin.CurrentActivity;
using Com.OneSignal;
using DraneLia.Fragments.TabFragments;
using DraneLia.Library.Other;
using AndroidX.Fragment.App;
using Android.Content.PM;
using Plugin.Settings;
using Acr.UserDialogs;

using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.FloatingActionButton;
using Plugin.Connectivity;
using Java.Net;
using Java.IO;
using Microsoft.AppCenter.Analytics;
using Portable.ORM.Model;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.Helpers;
using Portable.WeClient;
using Microsoft.AppCenter.Crashes;
namespace DraneLia {
    /// <summary>
    /// Portrait-only activity; Exported = true lets components outside the app start it.
    /// </summary>
    [Activity(Label = "fahrschulcockpit", Theme = "@style/Theme.DesignDemo", Name = "de.fahrschulcockpit.app",
        ScreenOrientation = ScreenOrientation.Portrait,
        Icon = "@drawable/ic_launcher",
        RoundIcon = "@drawable/ic_round_launcher",
        Exported = true)]
    public class MainTabPage : AppCompatActivity, BottomNavigationView.IOnNavigationItemSelectedListener {

        /// <summary>
        /// Toolbar title view, assigned in OnCreate, so SetActionBarTitle must not run before
        /// OnCreate.
        /// </summary>
        TextView actionBarTitle;
        ImageView dropDownIcon;
        /// <summary>
        /// Callback supplied by the current fragment through SetActionBarClickHandler; while it is
        /// null, a tap on the title does nothing.
        /// </summary>
        Action TitleClickHandler;

        void ActionBarTitle_Click(object sender, System.EventArgs e) {
            TitleClickHandler?.Invoke();
        }

        /// <summary>
        /// A null title leaves the previous text in place rather than clearing it.
        /// </summary>
        public void SetActionBarTitle(string title) {
            if (title != null) {
                actionBarTitle.Text = title;
            }
        }

        /// <summary>
        /// Only one handler is kept: each call replaces the previous one, and passing null disables
        /// title taps.
        /// </summary>
        public void SetActionBarClickHandler(Action action) {
            TitleClickHandler = action;
        }

        public void SetActionBarDropdownVisibility(bool visibility) {
            if (dropDownIcon != null) {
                dropDownIcon.Visibility = visibility ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Returns the physical screen height, the height left below the status bar and action bar,
        /// and the action bar height as the top offset. Example: a 2000 px screen with a 63 px
        /// status bar and a 147 px action bar gives Height 1790 and TopSpacing 147. On any
        /// exception all three outputs are 0, so callers must cope with zero.
        /// </summary>
        public void GetFragmentDimensions(out int Height, out int TopSpacing, out int ScreenHeight) {
            try {
                DisplayMetrics displaymetrics = new DisplayMetrics();
                // GetRealMetrics includes system decoration areas, so ScreenHeight is the full
                // display height rather than the app window height.
                WindowManager.DefaultDisplay.GetRealMetrics(displaymetrics);
                ScreenHeight = displaymetrics.HeightPixels;

                var a = GetStatusBarHeight() + GetActionBarHeight();
                Height = Convert.ToInt32(ScreenHeight - a);
                TopSpacing = GetActionBarHeight();
            }
            catch (Exception) {
                ScreenHeight = 0;
                Height = 0;
                TopSpacing = 0;
            }
        }

        /// <summary>
        /// Reads the theme's actionBarSize attribute in pixels, truncated to int; the default
        /// passed to GetDimension makes it 0 if the theme does not define the attribute.
        /// </summary>
        public int GetActionBarHeight() {
            var styledAttributes = this.Theme.ObtainStyledAttributes(new int[] { Android.Resource.Attribute.ActionBarSize });
            var toolbarHeight = (int)styledAttributes.GetDimension(0, 0);
            return toolbarHeight;
        }

        /// <summary>
        /// Looks up the platform's status_bar_height dimension by name; GetIdentifier returns 0
        /// when it is not found, and the result then stays 0.
        /// </summary>
        public int GetStatusBarHeight() {
            int result = 0;
            int resourceId = Resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (resourceId > 0) {
                result += Resources.GetDimensionPixelOffset(resourceId);
            }
            return result;
        }

        /// <summary>
        /// Screens the content frame can show. There are more values than bottom-bar items:
        /// WeekView and Mcalendar share the calendar item, PlannerTheory and PlannerPractice share
        /// the planner item, and Menu, Control, Theorie and Settings share the menu item.
        /// </summary>
        public enum Tab {
            Home,
            Kunden,
            WeekView,
            PlannerTheory,
            Menu,
            Mcalendar,
            PlannerPractice,
            Control,
            Theorie,
            Settings
        }

        /// <summary>
        /// Each field holds the most recently created fragment of its kind. loadFragment replaces
        /// it with a new instance on every visit, and the dispatch methods below reach the active
        /// one through tabIndex.
        /// </summary>
        HomeFragment homeFragment;
        StudentFragment studentActivity;
        WeekViewFragment weekViewActivity;
        MCalendarFragment mCalendar;
        PlannerTheoryFragment plannerTheoryFragment;
        PlannerPracticeFragment plannerPracticeFragment;
        ControlFragment controlFragment;
        TheorieFragment theorieFragment;
        SettingsFragment settingsFragment;
        MenuFragment menuFragment;
        /// <summary>
        /// The Tab currently shown; it decides which fragment receives results, menu calls and back
        /// presses.
        /// </summary>
        Tab tabIndex;

        /// <summary>
        /// Lets a fragment push a result through the activity as request code 1 with result code -1
        /// (Android's RESULT_OK), which then reaches the active tab.
        /// </summary>
        public void FragmentResult(Intent data) {
            OnActivityResult(1, (Result)(-1), data);
        }

        /// <summary>
        /// Forwards the result only to the fragment of the current tab, always passing -1 as the
        /// result code whatever resultCode was. It then refreshes the menu-tab badge, since the
        /// returning screen may have changed uploads or notifications. Errors are reported to App
        /// Center with the user name and a location tag.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) {
            base.OnActivityResult(requestCode, resultCode, data);
            try {
                switch (tabIndex) {
                    case Tab.Home:
                        homeFragment?.OnActivityResult(requestCode, -1, data);
                        break;
                    case Tab.Kunden:
                        studentActivity?.OnActivityResult(requestCode, -1, data);
                        break;
                    case Tab.WeekView:
                        weekViewActivity?.OnActivityResult(requestCode, -1, data);
                        break;
                    case Tab.PlannerTheory:
                        plannerTheoryFragment?.OnActivityResult(requestCode, -1, data);
                        break;
                    case Tab.Menu:
                        menuFragment?.OnActivityResult(requestCode, -1, data);
                        break;
                    case Tab.Mcalendar:
                        mCalendar?.OnActivityResult(requestCode, -1, data);
                        break;
                    case Tab.PlannerPractice:
                        plannerPracticeFragment?.OnActivityResult(requestCode, -1, data);
                        break;
                    case Tab.Control:
                        controlFragment?.OnActivityResult(requestCode, -1, data);
                        break;
                    case Tab.Theorie:
                        theorieFragment?.OnActivityResult(requestCode, -1, data);
                        break;
                    case Tab.Settings:
                        settingsFragment?.OnActivityResult(requestCode, -1, data);
                        break;
                    default:
                        break;
                }
				SetMenuTabNotificationBadge();
			}
            catch (Exception ex) {
                var properties = new Dictionary<string, string>();
                properties.Add("UserName", AppSettings.UserName.ToString());
                properties.Add("Location", "MainTabPage.OnActivityResult");
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Lets the active fragment add its items before the base call; PlannerTheory,
        /// PlannerPractice, Menu and Settings add none here. loadFragment calls
        /// InvalidateOptionsMenu, so this runs again after each tab change.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu) {
            switch (tabIndex) {
                case Tab.Home:
                    homeFragment?.CreateMenu(menu);
                    break;
                case Tab.Kunden:
                    studentActivity?.CreateMenu(menu);
                    break;
                case Tab.WeekView:
                    weekViewActivity?.CreateMenu(menu);
                    break;
                case Tab.Mcalendar:
                    mCalendar?.CreateMenu(menu);
                    break;
                case Tab.Control:
                    controlFragment?.CreateMenu(menu);
                    break;
                case Tab.Theorie:
                    theorieFragment?.CreateMenu(menu);
                    break;
                default:
                    break;
            }
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Forwards the selection to the same six tabs that build menus; the base result is
        /// returned whatever the fragment did with the item.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item) {
            switch (tabIndex) {
                case Tab.Home:
                    homeFragment?.MenuSelected(item);
                    break;
                case Tab.Kunden:
                    studentActivity?.MenuSelected(item);
                    break;
                case Tab.WeekView:
                    weekViewActivity?.MenuSelected(item);
                    break;
                case Tab.Mcalendar:
                    mCalendar?.MenuSelected(item);
                    break;
                case Tab.Control:
                    controlFragment?.MenuSelected(item);
                    break;
                case Tab.Theorie:
                    theorieFragment?.MenuSelected(item);
                    break;
                default:
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Home closes through the base behaviour. Control, Theorie and Settings go back to the
        /// Menu tab, and Mcalendar goes back to the week view. Any other tab selects the Home bar
        /// item, which reaches Home through OnNavigationItemSelected.
        /// </summary>
        public override void OnBackPressed() {
            switch (tabIndex) {
                case Tab.Home:
                    base.OnBackPressed();
                    break;
                case Tab.Control:
                    loadFragment(Tab.Menu);
                    break;
                case Tab.Theorie:
                    loadFragment(Tab.Menu);
                    break;
                case Tab.Mcalendar:
                    loadFragment(Tab.WeekView);
                    break;
                case Tab.Settings:
                    loadFragment(Tab.Menu);
                    break;
                default:
                    // tabbar is null only before OnCreate assigns it.
                    if (tabbar != null) {
                        tabbar.SelectedItemId = Resource.Id.tab_home;
                    }
                    else {
                        base.OnBackPressed();
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps a Tab to the bottom-bar item that represents it, for example Tab.Mcalendar to
        /// tab_calendar; Home and any unlisted value map to tab_home.
        /// </summary>
        private int GetMenuSelectedName(Tab index) {
            switch (index) {
                case Tab.Kunden:
                    return Resource.Id.tab_kunden;
                case Tab.WeekView:
                case Tab.Mcalendar:
                    return Resource.Id.tab_calendar;
                case Tab.PlannerTheory:
                case Tab.PlannerPractice:
                    return Resource.Id.tab_planner;
                case Tab.Menu:
                case Tab.Control:
                case Tab.Theorie:
                case Tab.Settings:
                    return Resource.Id.tab_menu;
                default:
                    return Resource.Id.tab_home;
            }
        }

        /// <summary>
        /// Each bar item opens the first screen of its group: the calendar item always opens
        /// WeekView, and the planner item always opens PlannerTheory. An unknown item id keeps the
        /// current tab and reloads it. Returning loadFragment's result lets the bar refuse the
        /// selection when nothing was loaded, for example Kunden with no assigned students.
        /// </summary>
        public bool OnNavigationItemSelected(IMenuItem item) {
            Tab selectedTab = tabIndex;
            switch (item.ItemId) {
                case Resource.Id.tab_home:
                    selectedTab = Tab.Home;
                    break;
                case Resource.Id.tab_kunden:
                    selectedTab = Tab.Kunden;
                    break;
                case Resource.Id.tab_calendar:
                    selectedTab = Tab.WeekView;
                    break;
                case Resource.Id.tab_planner:
                    selectedTab = Tab.PlannerTheory;
                    break;
                case Resource.Id.tab_menu:
                    selectedTab = Tab.Menu;
                    break;
            }
            // Refreshing here makes the badge follow every tab change.
            SetMenuTabNotificationBadge();
            return loadFragment(selectedTab);
        }

        /// <summary>
        /// Bottom navigation bar; stays null until OnCreate assigns it.
        /// </summary>
        BottomNavigationView tabbar = null;

        /// <summary>
        /// Order matters: the current-activity and dialog plugins are set up before anything can
        /// show dialogs, and the layout is set before FindViewById. The navigation listener is
        /// registered before SelectedItemId is assigned at the end, so that assignment runs
        /// OnNavigationItemSelected and loads the first fragment.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            UserDialogs.Init(this);
            AndroidShortcuts.LoadDbForShortcutsIfNotLoaded(Intent);
            SetContentView(Resource.Layout.activity_main_tab);

            SetSupportActionBar(FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar));
            actionBarTitle = FindViewById<TextView>(Resource.Id.toolbar_title);
            dropDownIcon = FindViewById<ImageView>(Resource.Id.toolbar_dropdown);
            actionBarTitle.Click += ActionBarTitle_Click;

            tabbar = FindViewById<BottomNavigationView>(Resource.Id.tabbar);
            tabbar.InflateMenu(Resource.Menu.bottom_navigation);
            // Adjusts item layout through reflection; see BottomNavigationViewHelper.
            BottomNavigationViewHelper.RemoveShiftMode(tabbar);
            tabbar.SetOnNavigationItemSelectedListener(this);

            // Registers push-notification callbacks; the received and opened handlers both go to
            // the same OneSignalWrapper call and differ only in its flag.
            OneSignal.Current.StartInit(AppStrings.OneSignalId)
                .HandleNotificationReceived(HandleNotificationReceived)
                .HandleNotificationOpened(HandleNotificationOpened)
                .EndInit();
            // Starts the what's-new and version checks off the UI thread so OnCreate is not held
            // up.
            lw();

            // A launcher shortcut names the tab to open; otherwise the app starts on Home.
            tabbar.SelectedItemId = Intent.GetStringExtra("shortcut") == "calendar" ? Resource.Id.tab_calendar : Resource.Id.tab_home;
        }

        /// <summary>
        /// Runs ShowWhatIsNew and then CheckNewVersion on a new thread; CheckNewVersion only queues
        /// its work on the thread pool and returns at once.
        /// </summary>
        private void lw() {
            new System.Threading.Thread(new System.Threading.ThreadStart(async delegate {
                ShowWhatIsNew();
                CheckNewVersion();
            })).Start();
        }

        /// <summary>
        /// Cached views for the menu-tab badge, created on the first badge update and reused
        /// afterwards.
        /// </summary>
        BottomNavigationItemView notificationsTab;
        View badge;
        TextView _notificationBadgeTextView;

		/// <summary>
		/// Shows pending uploads plus unread bell notifications on the menu tab. Counts above 99
		/// show "99+", counts from 1 to 99 show the number, and zero hides the badge. If the upload
		/// list is null the sum is null, which compares false against both limits, so the badge is
		/// hidden. Example: 95 uploads and 7 notifications give 102, shown as "99+".
		/// </summary>
		public void SetMenuTabNotificationBadge()
		{
			try
			{ 
				if (tabbar != null)
				{ 

					int? notificationCount = DbToUpload.GetAllUploads()?.Count + DbBellNotifications.GetUnReadedNotificationsCount();

					// The badge view is inflated and attached only once; attaching it again would
					// stack a second badge on the tab.
					if (notificationsTab == null || badge == null || _notificationBadgeTextView == null)
					{
						notificationsTab = tabbar.FindViewById<BottomNavigationItemView>(Resource.Id.tab_menu);
						badge = LayoutInflater.From(this).Inflate(Resource.Layout.menu_tab_notification, notificationsTab, false);
						_notificationBadgeTextView = badge.FindViewById<TextView>(Resource.Id.notification_badge);

						notificationsTab.AddView(badge);
					}
					// Made visible first, so a badge hidden by an earlier zero count reappears
					// when the count rises.
					_notificationBadgeTextView.Visibility = ViewStates.Visible;

					if (notificationCount > 99) 
						_notificationBadgeTextView.Text = "99+";
					else if (notificationCount> 0)
						_notificationBadgeTextView.Text = notificationCount.ToString();
					else 					
						_notificationBadgeTextView.Visibility = ViewStates.Gone;
				}
			}
			catch (Exception ex)
			{
                var properties = new Dictionary<string, string>();
                properties.Add("UserName", AppSettings.UserName.ToString());
                properties.Add("Location", "MainTabPage.SetMenuTabNotificationBadge");
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, properties);
			}
		}

        /// <summary>
        /// Builds a new fragment for the requested tab, puts it in the content frame and returns
        /// true. It returns false when nothing was loaded or an exception was caught. The action
        /// bar is shown for every tab except Menu. Kunden loads only when at least one student is
        /// found; otherwise a toast says no customers are assigned. Values outside the switch fall
        /// to Home through the default label.
        /// </summary>
        public bool loadFragment(Tab index) {
            try {
                // tabIndex is set before the fragment is created and restored when no fragment
                // is loaded and false is returned.
                Tab previousTab = tabIndex;
                tabIndex = index;
                AndroidX.Fragment.App.Fragment fragment = null;
                // Shown first, so leaving the Menu tab, which hides the bar, brings it back.
                SupportActionBar.Show();

                switch (tabIndex) {
                    default:
                    case Tab.Home:
                        homeFragment = new HomeFragment(this);
                        fragment = homeFragment;
                        break;
                    case Tab.Kunden:
                        DbRepository.CreateTable("student");
                        if (DbStudent.GetAllStudents(1, false).Any()) {
                            studentActivity = new StudentFragment(this);
                            fragment = studentActivity;
                        }
                        else {
                            Toast.MakeText(this, "Ihnen sind keine Kunden zugewiesen. Bitten Sie Ihren Administrator, Ihnen neue Kunden zuzuweisen.", ToastLength.Short).Show();
                        }
                        break;
                    case Tab.WeekView:
                        weekViewActivity = new WeekViewFragment(this);
                        fragment = weekViewActivity;
                        break;
                    case Tab.PlannerTheory:
                        plannerTheoryFragment = new PlannerTheoryFragment(this);
                        fragment = plannerTheoryFragment;
                        break;
                    case Tab.Menu:
                        SupportActionBar.Hide();
                        menuFragment = new MenuFragment(this);
                        fragment = menuFragment;
                        break;
                    case Tab.Mcalendar:
                        mCalendar = new MCalendarFragment(this);
                        fragment = mCalendar;
                        break;
                    case Tab.PlannerPractice:
                        plannerPracticeFragment = new PlannerPracticeFragment(this);
                        fragment = plannerPracticeFragment;
                        break;
                    case Tab.Control:
                        controlFragment = new ControlFragment(this);
                        fragment = controlFragment;
                        break;
                    case Tab.Theorie:
                        theorieFragment = new TheorieFragment(this);
                        fragment = theorieFragment;
                        break;
                    case Tab.Settings:
                        settingsFragment = new SettingsFragment(this);
                        fragment = settingsFragment;
                        break;
                }
                // Forces OnCreateOptionsMenu to run again so the toolbar menu matches the new
                // tabIndex; this happens even when loading fails.
                this.InvalidateOptionsMenu();
                if (fragment != null) {
                    FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                    ft.Replace(Resource.Id.content_frame, fragment);
                    ft.Commit();
                    return true;
                }
                else {
                    // On failure the previous tab is restored. If that tab was Menu, the action
                    // bar is hidden again, because SupportActionBar.Show already ran before the
                    // switch.
                    tabIndex = previousTab;
                    if (tabIndex == Tab.Menu) {
                        SupportActionBar.Hide();
                    }
                    return false;
                }
            }
            catch (Exception ex) {
                var properties = new Dictionary<string, string>();
                properties.Add("Location:", "MainTabPage.loadFragment");
                properties.Add("Username", AppSettings.UserName);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, properties);
                return false;
            }
        }

        /// <summary>
        /// Clears the what's-new flag if it is set; any error while reading or writing the setting
        /// is ignored.
        /// </summary>
        private void ShowWhatIsNew() {
            try {
                if (AppSettings.ShouldShowWhatsNew) {
                    AppSettings.ShouldShowWhatsNew = false;
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Queues two independent steps on the thread pool, each with its own error reporting.
        /// First, when the start intent carries "fromlogin" equal to 1, it runs the price-list
        /// check. Then, if the device is online, it compares the installed version with the one the
        /// server returns and shows an update dialog on the UI thread when the server's number is
        /// higher.
        /// </summary>
        private void CheckNewVersion() {
            System.Threading.Tasks.Task.Run(async () => {

                try {
                    // TryParse leaves loginint at 0 for a missing or non-numeric extra, so only a
                    // value that parses as 1 passes.
                    int.TryParse(Intent.GetStringExtra("fromlogin"), out var loginint);
                    if (Intent.GetStringExtra("fromlogin") != null && loginint == 1) {
                        StaticGlobalHelper.InfoIfAllStudentsNoPriceList();
                    }
                }
                catch (Exception ex) {
                    var properties = new Dictionary<string, string>();
                    properties.Add("UserName", AppSettings.UserName.ToString());
                    properties.Add("Location", "MainActivity.InfoIfAllStudentsNoPriceList");
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, properties);
                }

                try {
                    if (CrossConnectivity.Current.IsConnected) {
                        PackageInfo pInfo = PackageManager.GetPackageInfo(PackageName, (PackageInfoFlags)0);
                        String version = pInfo.VersionName;
                        var mobileVersion = version;
                        var ver = pInfo.VersionName;
                        // Versions are compared as integers after lowercasing and removing dots
                        // and commas. For example "2.4.1" becomes 241 and a server reply of
                        // "2.5.0" becomes 250, which is higher, so the dialog appears. Text that
                        // does not parse gives 0, so an empty or unreadable server reply does not
                        // exceed a normal installed version.
                        ver = ver.ToLower().Replace(".", "")
                            .Replace(",", "");

                        // Posts the package name to the server and reads the reply bytes as UTF-8
                        // text; a null or empty reply leaves webversion empty.
                        PostserviceHttpClient PostserviceHttpClient = new PostserviceHttpClient("other", "playstorever");
                        PostserviceHttpClient.Add_post_data("app", PackageName);
                        var rr = await PostserviceHttpClient.Start_post_by_result(false);
                        var webversion = "";
                        if (rr != null && rr.Length != 0)
                            webversion = Encoding.UTF8.GetString(rr);

                        // The raw reply is kept so the dialog can show both versions as written.
                        var webversionWithOutText = webversion;
                        if (!string.IsNullOrEmpty(webversion)) {
                            webversion = webversion.ToString().ToLower().Replace(".", "")
                               .Replace(",", "");
                        }
                        int.TryParse(webversion, out var f);
                        int.TryParse(ver, out var t);
                        if (f > t) {
                            // Dialogs must be built on the UI thread, so this part is posted there
                            // from the background task.
                            RunOnUiThread(() => {
                                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                                alert.SetTitle("Ein neues Update ist verfügbar!");
                                alert.SetMessage("Möchten Sie die App aktualisieren?\n📱 " + mobileVersion + " → 🏬" + webversionWithOutText);
                                // "Ja" starts a synchronization on a new thread when online, and
                                // otherwise shows a no-internet alert; errors are reported and
                                // shown to the user.
                                alert.SetPositiveButton("Ja", (senderAlert, args) => {
                                    try {
                                        if (CrossConnectivity.Current.IsConnected) {
                                            new System.Threading.Thread(new System.Threading.ThreadStart(async delegate {
                                                Syncronization sync = new Syncronization();
                                                sync.StartSyncronization(this, "MainActivity.CheckNewVersion", false);
                                            })).Start();

                                        }
                                        else {
                                            Acr.UserDialogs.UserDialogs.Instance.Alert("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", "Kein Internetzugriff!");
                                        }
                                    }
                                    catch (Exception ex) {
                                        var prop = new Dictionary<string, string>();
                                        prop.Add("UserName", AppSettings.UserName.ToString());
                                        prop.Add("location", "MainActivity.VersionUpdate.Yes");
                                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, prop);
                                        Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message, "Fehler !");
                                    }
                                });
                                // "Nein" only dismisses the dialog.
                                alert.SetNegativeButton("Nein", (senderAlert, args) => {
                                });
                                Dialog dialog = alert.Create();
                                dialog.Show();
                            });
                        }
                    }
                }
                catch (Exception ex) {
                    var properties = new Dictionary<string, string>();
                    properties.Add("UserName", AppSettings.UserName.ToString());
                    properties.Add("Location", "MainActivity.TaskRun");
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, properties);
                }
            }
            );
        }

        public async void GotoUpdateApp(string result) {
            if (result == null) {
                StaticGlobalHelper.InfoIfAllStudentsNoPriceList();
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + PackageName)));
            }
        }

        /// <summary>
        /// Permission results go first to the permissions plugin so its pending requests complete,
        /// then to the settings fragment if one has been created, then to the base class.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (settingsFragment != null) {
                settingsFragment?.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Received and opened notifications both go to OneSignalWrapper; the flag is true only
        /// when the user opened the notification.
        /// </summary>
        private static void HandleNotificationReceived(Com.OneSignal.Abstractions.OSNotification notification) {
            OneSignalWrapper.HandlerNotification(notification, false);
        }

        private static void HandleNotificationOpened(Com.OneSignal.Abstractions.OSNotificationOpenedResult result) {
            OneSignalWrapper.HandlerNotification(result.notification, true);
        }

        /// <summary>
        /// Turns off the bottom bar's shifting mode by writing the private field mShiftingMode
        /// through Java reflection. It then sets both label sizes of each item to 11 and reapplies
        /// the item's checked state so the change shows. Any exception inside the try, such as the
        /// field not existing in the Material library in use, stops the adjustment at that point
        /// and is ignored.
        /// </summary>
        internal class BottomNavigationViewHelper {

            internal static void RemoveShiftMode(BottomNavigationView view) {
                // This cast runs before the try, so an exception here reaches OnCreate.
                Google.Android.Material.BottomNavigation.BottomNavigationMenuView menuView = (Google.Android.Material.BottomNavigation.BottomNavigationMenuView)view.GetChildAt(0);
                try {

                    Java.Lang.Reflect.Field shiftingMode = menuView.Class.GetDeclaredField("mShiftingMode");
                    shiftingMode.Accessible = true;
                    shiftingMode.SetBoolean(menuView, false);
                    shiftingMode.Accessible = false;

                    for (int i = 0; i < menuView.ChildCount; i++) {
                        Google.Android.Material.BottomNavigation.BottomNavigationItemView item = (Google.Android.Material.BottomNavigation.BottomNavigationItemView)menuView.GetChildAt(i);
                        var mLargeLabel = (TextView)item.FindViewById(Resource.Id.largeLabel);
                        var mSmallLabel = (TextView)item.FindViewById(Resource.Id.smallLabel);

                        // set your font size  
                        mLargeLabel.TextSize = mSmallLabel.TextSize = 11f;
                        // Setting the item's current checked state again refreshes its appearance
                        // after the label changes.
                        item.SetChecked(item.ItemData.IsChecked);
                    }
                }
                catch (Exception) { }
            }
        }
    }
}  
