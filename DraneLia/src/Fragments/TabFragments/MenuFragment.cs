/*
 * Builds the main menu screen of the tabbed app and routes each entry. Service, theory and
 * settings swap fragments through the hosting MainTabPage. Sync and notifications open their own
 * activities, help opens a web page, and logout removes local data and returns to login.
 * OnCreateView only inflates the layout and wires click handlers. The badges and the user header
 * are filled in OnResume, so they refresh whenever the fragment becomes visible again. Handlers
 * reach the host through the context passed to the constructor, and GetContextActivity restarts
 * the app when that context is not a MainTabPage.
 */
using DraneLia.Library.Other;
using Acr.UserDialogs;
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using DraneLia.Activities;
using Plugin.Connectivity;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Portable.Library.Sync;
using Portable.ORM.Db;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Android.Net;
using Android.Graphics.Drawables;
using Portable.ORM.Model;
using System.IO;

namespace DraneLia.Fragments.TabFragments
{
    public class MenuFragment : AndroidX.Fragment.App.Fragment {
        /// <summary>
        /// Host passed in by the one-argument constructor; it stays null when Android recreates the
        /// fragment through the parameterless one.
        /// </summary>
        private Context context;
        /// <summary>
        /// Assigned in OnCreateView and read in OnResume; the badge methods check for null because
        /// an exception inside OnCreateView's try block can leave them unassigned.
        /// </summary>
        private TextView syncBadgeTv, notificationBadgeTv;
        private ImageView userImg;
        private TextView roletxt, usernameTxt;
        /// <summary>
        /// Current teacher, re-read from the database on every OnResume through LoadUserInfo.
        /// </summary>
        private Teacher teacher;

        public MenuFragment(Context cont)
        {
            this.context = cont;
        }

        /// <summary>
        /// Android calls the parameterless constructor when it recreates a fragment itself. No host
        /// context exists then, so the constructor logs the event, stores ResumePoint 4 and
        /// schedules a full app restart instead of building a usable menu.
        /// </summary>
        public MenuFragment()
        {
            Analytics.TrackEvent("MenuFragment() consturction called", new System.Collections.Generic.Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString() }, { "Location", "MenuFragment()" }
                    });
            AppSettings.ResumePoint = 4;
            // context is null at this point, so RestartApp works from the application context.
            RestartApp();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ContentMenu, container, false);

            try
            {
                // Both plugins are initialised with the host activity here; the help and logout
                // handlers use UserDialogs.Instance and depend on this having run first.
                CrossCurrentActivity.Current.Init(context as Activity, savedInstanceState);

                UserDialogs.Init(context as Activity);

                usernameTxt = view.FindViewById<TextView>(Resource.Id.usernameTxt);
                roletxt = view.FindViewById<TextView>(Resource.Id.roletxt);
                userImg = view.FindViewById<ImageView>(Resource.Id.userImg);
                TextView appversionTv = view.FindViewById<TextView>(Resource.Id.appversionTv);
                LinearLayout ServiceBtn = view.FindViewById<LinearLayout>(Resource.Id.ServiceBtn);
                LinearLayout TheroyBtn = view.FindViewById<LinearLayout>(Resource.Id.TheroyBtn);
                LinearLayout SyncBtn = view.FindViewById<LinearLayout>(Resource.Id.SyncBtn);
                LinearLayout NotificationBtn = view.FindViewById<LinearLayout>(Resource.Id.NotificationBtn);
                LinearLayout SettingsBtn = view.FindViewById<LinearLayout>(Resource.Id.SettingsBtn);
                LinearLayout HilfeBtn = view.FindViewById<LinearLayout>(Resource.Id.HilfeBtn);
                LinearLayout LogoutBtn = view.FindViewById<LinearLayout>(Resource.Id.LogoutBtn);
                syncBadgeTv = view.FindViewById<TextView>(Resource.Id.syncBadgeTv);
                notificationBadgeTv = view.FindViewById<TextView>(Resource.Id.notificationBadgeTv);
                appversionTv.Text = "ver. " + StaticGlobalHelper.GetAppVersion(context as Activity);

                // Each call to OnCreateView inflates new buttons, so these subscriptions are
                // attached to fresh views every time and do not accumulate on old ones.
                ServiceBtn.Click += ServiceBtn_Click;
                TheroyBtn.Click += TheroyBtn_Click;
                SyncBtn.Click += SyncBtn_Click;
                NotificationBtn.Click += NotificationBtn_Click;
                SettingsBtn.Click += SettingsBtn_Click;
                HilfeBtn.Click += HilfeBtn_Click;
                LogoutBtn.Click += LogoutBtn_Click;

            }
            catch (Exception ex)
            {
                // The exception is reported to App Center and the partly wired view is still
                // returned, so buttons after the failing line may have no handler.
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString() }, { "Location", "MenuFragment.OnCreateView" }
                    });
            }

            return view;
        }

        /// <summary>
        /// Fills the header from the database: the name comes from Teacher.ToString(), and the role
        /// is "Fahrlehrer" when IsTeacher is 1 and "Verwaltung" for any other value; both stay
        /// empty when there is no current teacher.
        /// </summary>
        private void LoadUserInfo()
        {
            try
            {
                teacher = DbTeacher.GetCurrenTeacher();
                if(usernameTxt != null)
                {
                    usernameTxt.Text = teacher != null ? teacher.ToString() : "";
                }
                if (roletxt != null)
                {
                    roletxt.Text = teacher != null ? (teacher?.IsTeacher == 1 ? "Fahrlehrer" : "Verwaltung") : "";
                }
                if (userImg!= null)
                {
                    // The default icon is set first so it stays when no ProfileFoto row with id 1
                    // exists; a stored photo then replaces it with the bitmap decoded from its
                    // bytes.
                    userImg.SetImageResource(Resource.Drawable.userIconBg);
                    ProfileFoto pf = Portable.ORM.Db.DbRepository.GetInstance().Query<ProfileFoto>("select * from ProfileFoto where id = 1").FirstOrDefault();
                    if(pf != null)
                    {
                        Bitmap bitmap = BitmapFactory.DecodeByteArray(pf.ImageBytes, 0, pf.ImageBytes.Length);
                        userImg.SetImageBitmap(bitmap);
                    } 
                }

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString() }, { "Location", "MenuFragment.LoadUserInfo" }
                    });
            }
        }

        private void ServiceBtn_Click(object sender, EventArgs e)
        {
            GetContextActivity().loadFragment(MainTabPage.Tab.Control);
        }

        /// <summary>
        /// Returns the host cast to MainTabPage. For any other context, including null after
        /// recreation, it schedules a restart and hands back a newly constructed MainTabPage, so
        /// callers still receive a non-null object while the restart is pending.
        /// </summary>
        private MainTabPage GetContextActivity()
        {
            if(context is MainTabPage)
            {
                return (MainTabPage)context;
            }
            RestartApp();
            return new MainTabPage();
        }

        /// <summary>
        /// Works only from the application context, so it runs even without a host activity. The
        /// work is queued on a pool thread and the activity start is posted back to the main
        /// looper.
        /// </summary>
        private void RestartApp()
        {
            // Main app restart
            Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    Intent mStartActivity = Application.Context.PackageManager.GetLaunchIntentForPackage(Application.Context.PackageName);
                    // NewTask is required when starting an activity from a non-activity context;
                    // combined with ClearTask, the launcher activity starts in a fresh task and
                    // replaces the existing one.
                    mStartActivity.AddFlags(ActivityFlags.ClearTask);
                    mStartActivity.AddFlags(ActivityFlags.ClearTop);
                    mStartActivity.AddFlags(ActivityFlags.NewTask);
                    Application.Context.StartActivity(mStartActivity);
                });

                // The analytics event is sent from the pool thread and does not wait for the
                // posted restart to run.
                Analytics.TrackEvent("AppRestarted MenuFragment", new System.Collections.Generic.Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString() }
                    });
            });
        }

        /// <summary>
        /// Shows the pending upload count: 150 becomes "99+", 7 becomes "7", and 0 or a null list
        /// hides the badge. A null list makes count null, which fails both comparisons. Only that
        /// last branch changes Visibility; the other two change the text alone. Any exception is
        /// swallowed and leaves the badge as it was.
        /// </summary>
        private void SyncNotificationBadge()
        {
            try
            {
                if (syncBadgeTv != null) { 
                    int? count = DbToUpload.GetAllUploads()?.Count;
                    if (count > 99)
                    {
                        syncBadgeTv.Text = "99+";
                    }
                    else if (count > 0)
                    {
                        syncBadgeTv.Text = count.ToString();
                    }
                    else
                    {
                        syncBadgeTv.Visibility = ViewStates.Gone;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the same capping as the sync badge with the unread notification count: above 99
        /// shows "99+", 1 to 99 shows the number, and 0 hides the badge.
        /// </summary>
        private void NotificationBadge()
        {
            try
            {
                if (notificationBadgeTv != null)
                {
                    int count = DbBellNotifications.GetUnReadedNotificationsCount();
                    if (count > 99)
                    {
                        notificationBadgeTv.Text = "99+";
                    }
                    else if (count > 0)
                    {
                        notificationBadgeTv.Text = count.ToString();
                    }
                    else
                    {
                        notificationBadgeTv.Visibility = ViewStates.Gone;
                    }
                }
            }
            catch
            {
            }
        }

        private void TheroyBtn_Click(object sender, EventArgs e)
        {
            GetContextActivity().loadFragment(MainTabPage.Tab.Theorie);
        }

        private void SyncBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // The extra isSyncronization is passed as the string "1", and request code 1 is
                // shared with the notification screen. OnActivityResult only calls the base, so
                // the badges update through OnResume when the menu returns to the foreground.
                Intent intent = new Intent(this.context, typeof(SyncUploadsActivity));
                intent.PutExtra("isSyncronization", "1");
                (context as Activity).StartActivityForResult(intent, 1);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString() }, { "Location", "MenuFragment.SyncBtn_Click" }
                    });
            }
        }

        private void NotificationBtn_Click(object sender, EventArgs e)
        {
            try
            {
                Intent intent = new Intent(this.context, typeof(NotificationActivity));
                (context as Activity).StartActivityForResult(intent, 1); // 1 - notification activity 
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString() }, { "Location", "MenuFragment.SyncBtn_Click" }
                    });
            }
        }

        private void SettingsBtn_Click(object sender, EventArgs e)
        {
            GetContextActivity().loadFragment(MainTabPage.Tab.Settings);
        }

        /// <summary>
        /// Opens the help page. When the device is online, settings are downloaded first through
        /// SyncSettings. The page at AppSettings.ZohoUrl opens if that download succeeded or a URL
        /// is already stored; otherwise an offline alert is shown.
        /// </summary>
        private async void HilfeBtn_Click(object sender, EventArgs e)
        {
            Activity This = context as Activity;
            Analytics.TrackEvent("Help", new System.Collections.Generic.Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString() }
                    });
            try
            {
                UserDialogs.Instance.ShowLoading("Wird geladen", null);

                bool isSuccess = false;
                if (CrossConnectivity.Current.IsConnected)
                {
                    isSuccess = await new SyncSettings().Download();
                }

                // Worked cases: offline with a stored URL opens the stored page; online with a
                // failed download and no stored URL shows the alert.
                if (isSuccess || AppSettings.ZohoUrl != string.Empty)
                {
                    UserDialogs.Instance.HideLoading();

                    This.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(AppSettings.ZohoUrl)));

                    
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.Alert("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", "Kein Internetzugriff!", "OK");
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Asks for confirmation before logging out. When offline, "Ja" only shows an alert and
        /// nothing is removed; "Nein" closes the dialog without action.
        /// </summary>
        private void LogoutBtn_Click(object sender, EventArgs e)
        {
            AppCompatActivity This = (AppCompatActivity)context;
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(This);
            alert.SetTitle("Abmelden?");
            alert.SetMessage("Sind Sie sicher, dass alle ihre persönlichen Daten vom Handy entfernt werden sollen?");
            alert.SetPositiveButton("Ja", (senderAlert, args2) =>
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    IProgressDialog pbar = UserDialogs.Instance.Progress(new ProgressDialogConfig()
                    {
                        Title = "App-Daten werden synchronisiert",
                        AutoShow = false, // Default - true
                    });
                    pbar.Show();

                    // The async delegate becomes an async-void ThreadStart, so the thread returns
                    // at the first incomplete await and the rest runs as continuations. Each step
                    // is still awaited before the next starts. Pending uploads are sent before
                    // DeSyncWholeApp runs, and the password is cleared and the login screen
                    // started only after every earlier step.
                    new Thread(new ThreadStart(async delegate ()
                    {
                        await StaticGlobalHelper.PefromContactAndCallendarDesyncAsync(This);

                        AndroidShortcuts androidShortcuts = new AndroidShortcuts();
                        androidShortcuts.RemoveShortcuts(This);

                        await SyncToUpload.To_uploadAsync(false);

                        SyncAdapter.DeSyncWholeApp();

                        pbar.Hide();

                        AppSettings.UserPassword = string.Empty;
                        context.StartActivity(typeof(LoginActivity));
                        This.Finish();
                    })).Start();
                }
                else
                {
                    UserDialogs.Instance.Alert("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", "Kein Internetzugriff!", "OK");
                }
            });
            alert.SetNegativeButton("Nein", (senderAlert, args2) =>
            {
            });

            Dialog dialog = alert.Create();
            dialog.Show();
        }

        /// <summary>
        /// Runs after OnCreateView and on each return to the fragment, refreshing both badges and
        /// the header from the database.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            SyncNotificationBadge();
            NotificationBadge();
            LoadUserInfo();
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
