/*
 * Shows a bottom sheet listing the students attached to one calendar entry, lets the user pick one
 * and opens a FahrstundeFragment prefilled from that entry. SetupDialog first binds the list
 * stored locally for the calendar. When online, it then downloads a fresh list through
 * SyncTerminanfrageStudents, saves it and rebinds; pull-to-refresh and the redownload button run
 * the same refresh. The adapter's callback stores the picked student id, which the save button
 * resolves to a Student. The parameterless constructor relaunches the app instead, leaving context
 * null so SetupDialog adds no content.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CalendarModel = Portable.ORM.Model.Calendar;
using Google.Android.Material.BottomSheet;
using System.Collections.Generic;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Java.Util;
using DraneLia.Library.Adapters;
using Microsoft.AppCenter.Crashes;
using Portable.ORM.Model;
using Portable.ORM.Db;
using DraneLia.Fragments.BottomSheetFragmants;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using DraneLia.Library.Other;
using AndroidX.SwipeRefreshLayout.Widget;
using Xamarin.Essentials;
using Portable.Library.Sync;

namespace DraneLia.Fragments.EventFragments
{
    [Android.App.Activity(Label = "Terminanfrage")]
    public class TerminanfrageStudentsFragment : BottomSheetDialogFragment
    {
        Android.Content.Context context;


        /// <summary>
        /// Reloaded from the local database in SetupDialog and after each refresh, so the list
        /// passed to the constructor is not what gets displayed.
        /// </summary>
        List<TerminanfrageStudents> _list;
        private CalendarModel _calendar;
        /// <summary>
        /// Set by the adapter callback and kept across refreshes; it stays 0 until a student is
        /// picked.
        /// </summary>
        private int SelectedStudentId;

        Action ReloadCalback = () => { };
        string _title = "";
        SwipeRefreshLayout swipteToDownload;
        private ListView terminanfrageLV;
        private RelativeLayout emptyView;
        private ImageView swipedownImg;

        /// <summary>
        /// calendar may be null for the title, but SetupDialog reads its CalendarId. A null
        /// calendar therefore ends in that method's catch, which logs the error and closes the
        /// sheet.
        /// </summary>
        public TerminanfrageStudentsFragment(Context cont, CalendarModel calendar, List<TerminanfrageStudents> list, Action reloadCalback)
        {
            this.context = cont;
            _list = list;
            _title = calendar?.CalendarTitle ?? "";
            ReloadCalback = reloadCalback;
            _calendar = calendar;
        }
        /// <summary>
        /// Runs when the fragment is created without arguments, so calendar, list and callback are
        /// missing; it logs the event and restarts the app.
        /// </summary>
        public TerminanfrageStudentsFragment()
        {
            Analytics.TrackEvent("TerminanfrageStudentsFragment() consturction called", new Dictionary<string, string>{
                    { "UserName", AppSettings.UserName + "" },
                    { "Location", "TerminanfrageStudentsFragment()" }
                });
            RestartApp();

        }
        private void RestartApp()
        {
            Task.Run(() =>
            {
                // The intent is started on the main thread, while the analytics event is sent from
                // the background task, possibly before the relaunch.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    var intent = Application.Context.PackageManager?.GetLaunchIntentForPackage(Application.Context.PackageName);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.NewTask);
                    intent.AddFlags(ActivityFlags.SingleTop);
                    Application.Context.StartActivity(intent);
                });
                Analytics.TrackEvent("AppRestarted TerminanfrageStudentsFragment", new Dictionary<string, string>{
                    {"UserName",AppSettings.UserName + "" } ,
                });
            });
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // Failures here are swallowed so the base view is still returned; the visible
                // content is set on the dialog in SetupDialog.
                inflater.Inflate(Resource.Layout.TerminanfrageStudents, container, true);
                this.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.AppTheme);
                // Registers the host with the CurrentActivity and UserDialogs plugins, which
                // relies on context being an Activity.
                CrossCurrentActivity.Current.Init((Activity)context, savedInstanceState);
                Acr.UserDialogs.UserDialogs.Init((Activity)context);
            }
            catch
            {
            }
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void SetupDialog(Android.App.Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);
            // Null only after the parameterless constructor, in which case the dialog gets no
            // content.
            if (context == null)
            {
                return;
            }

            View contentView = Android.Views.LayoutInflater.From(context).Inflate(Resource.Layout.TerminanfrageStudents, null);
            try
            {
                ImageView CloseBtn = contentView.FindViewById<ImageView>(Resource.Id.CloseBtn);
                TextView titleOfBar = contentView.FindViewById<TextView>(Resource.Id.titleOfBar);
                ImageView SaveBtn = contentView.FindViewById<ImageView>(Resource.Id.SaveBtn);
                emptyView = contentView.FindViewById<RelativeLayout>(Resource.Id.emptyView);
                swipteToDownload = contentView.FindViewById<SwipeRefreshLayout>(Resource.Id.swipteToDownload);
                terminanfrageLV = contentView.FindViewById<ListView>(Resource.Id.terminanfrageLV);
                Button reDownloadbtn = contentView.FindViewById<Button>(Resource.Id.reDownloadbtn);

                swipteToDownload.SetColorSchemeResources(
                    Android.Resource.Color.HoloBlueLight,
                    Android.Resource.Color.HoloGreenLight,
                    Android.Resource.Color.HoloOrangeLight,
                    Android.Resource.Color.HoloRedLight);
                swipteToDownload.Refresh += SwipteToDownload_Refresh;
                // Binds whatever is stored locally first, so the sheet has content before any
                // download finishes.
                _list = DbTerminanfrageStudents.GetTerminanfrageStudents(_calendar.CalendarId);
                Setadapter();


                titleOfBar.Text = _title;

                CloseBtn.Click += CloseBtn_Click;
                SaveBtn.Click += SaveBtn_Click;
                reDownloadbtn.Click += ReDownloadbtn_Click;
                // Pull-to-refresh is enabled only while the first row is the top visible one.
                // Swiping down inside a scrolled list therefore scrolls it instead of refreshing.
                terminanfrageLV.ScrollChange += (o, a) =>
                {
                    if (terminanfrageLV.FirstVisiblePosition == 0)
                    {
                        swipteToDownload.Enabled = true;
                    }
                    else
                    {
                        swipteToDownload.Enabled = false;
                    }
                };
                // The bottom sheet container comes from this layout. Its behavior opens it fully
                // expanded, makes it impossible to hide and sets SkipCollapsed.
                LinearLayout mch = contentView.FindViewById<LinearLayout>(Resource.Id.design_bottom_sheet);

                mch.OffsetTopAndBottom(0);
                BottomSheetBehavior mBehaviors = BottomSheetBehavior.From(mch);
                mBehaviors.State = BottomSheetBehavior.StateExpanded;
                mch.NestedScrollingEnabled = true;
                mBehaviors.Hideable = false;
                mBehaviors.SkipCollapsed = true;
                MyBottomSheetCallBack mbscb = new MyBottomSheetCallBack();
                mBehaviors.SetBottomSheetCallback(mbscb);
                dialog.SetContentView(contentView);
                // Runs one refresh automatically once the content is set, but only with internet
                // access; offline, the stored list stays and no toast is shown.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    SwipteToDownload_Refresh(swipteToDownload, new EventArgs());
                }

            }
            catch (Exception e)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>();
                properties.Add("Username", AppSettings.UserName);
                properties.Add("Location:", "TerminanfrageStudentsFragment.SetupDialog");

                Crashes.TrackError(e, properties);
                CloseDialog();
            }
        }

        private void ReDownloadbtn_Click(object sender, EventArgs e)
        {
            SwipteToDownload_Refresh(swipteToDownload, new EventArgs());
        }

        /// <summary>
        /// Shows either the list or the empty view, depending on _list.Count, and always binds a
        /// new adapter. A null _list throws at Count, and the catch leaves the views as they were.
        /// </summary>
        private void Setadapter()
        {
            try
            {
                if (_list.Count > 0)
                {
                    emptyView.Visibility = ViewStates.Gone;
                    terminanfrageLV.Visibility = ViewStates.Visible;
                }
                else
                {
                    emptyView.Visibility = ViewStates.Visible;
                    terminanfrageLV.Visibility = ViewStates.Gone;
                }

                // The adapter reports the chosen student's id, which only SaveBtn_Click reads.
                terminanfrageLV.Adapter = new TerminanfrageStudentsAdapter(context, _list, (stdid) =>
                {
                    SelectedStudentId = stdid;
                });
            }
            catch { }

        }

        /// <summary>
        /// Async void handler shared by pull-to-refresh, the redownload button and the automatic
        /// refresh in SetupDialog. It does nothing before SetupDialog has assigned
        /// swipteToDownload.
        /// </summary>
        private async void SwipteToDownload_Refresh(object sender, EventArgs e)
        {
            try
            {
                if (swipteToDownload != null)
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        // Refreshing stays true across the download, the save and the reload;
                        // SaveBtn_Click checks it and ignores saves in the meantime.
                        swipteToDownload.Refreshing = true;

                        // Downloads the calendar's students, writes them to the local database,
                        // then rereads them so the list shows the stored data.
                        SyncTerminanfrageStudents sync = new SyncTerminanfrageStudents(_calendar.CalendarId);
                        await sync.Download();
                        sync.SaveToDb();
                        _list = DbTerminanfrageStudents.GetTerminanfrageStudents(_calendar.CalendarId);
                        Setadapter();
                        Toast.MakeText((Activity)context, "Die liste wird aktualisiert", ToastLength.Long).Show();

                        swipteToDownload.Refreshing = false;
                    }
                    else
                    {
                        // Offline, the spinner started by the pull gesture is stopped and the user
                        // is asked to check the connection.
                        swipteToDownload.Refreshing = false;
                        Toast.MakeText((Activity)context, "Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", ToastLength.Long).Show();
                    }

                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Ignored while a refresh runs. Otherwise it resolves the picked id to a Student and, if
        /// found, opens FahrstundeFragment with the calendar's start time, teacher and length, asks
        /// the caller to reload and dismisses this sheet. With no matching student it shows a toast
        /// and stays open.
        /// </summary>
        private void SaveBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (!swipteToDownload.Refreshing)
                {
                    Student stdebt = DbStudent.GetStudentById(SelectedStudentId);

                    // TeacherId and the start and end times must have values; a missing one throws
                    // into the catch below.
                    Teacher instructor = DbTeacher.GetTeacherById(_calendar.TeacherId.Value);
                    if (stdebt != null)
                    {
                        // Length in minutes: 10:00 to 11:30 gives 90.
                        TimeSpan diff = _calendar.EndDateTime.Value - _calendar.StartDateTime.Value;
                        // context must be a MainTabPage here; it is passed to FahrstundeFragment,
                        // and its SupportFragmentManager hosts the new sheet.
                        FahrstundeFragment fahrstundeFragment = new FahrstundeFragment((MainTabPage)context, _calendar.StartDateTime.Value, ReloadCalback, instructor)
                        {
                            _selecteStudent = stdebt,
                            duration = Convert.ToInt32(diff.TotalMinutes),
                            terminanfragen = _calendar
                        };
                        fahrstundeFragment.SetStyle((int)Android.App.DialogFragmentStyle.Normal, Resource.Style.DialogFragmentTheme);
                        fahrstundeFragment.Show(((MainTabPage)context).SupportFragmentManager, "modalMenu");
                        ReloadCalback.Invoke();
                        CloseDialog();
                    }
                    else
                    {
                        Toast.MakeText((Activity)context, "Es wurde kein Kunden ausgewählt!", ToastLength.Long).Show();
                    }
                }
            }
            catch
            {
                // Any failure reloads the caller and closes this sheet without opening the lesson
                // sheet or showing a message.
                ReloadCalback.Invoke();
                CloseDialog();
            }
        }

        private void CloseDialog()
        {
            Dialog?.Dismiss();
        }
        private void CloseBtn_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }
        public override Android.App.Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState)
        {
            return base.OnCreateDialog(savedInstanceState);
        }
        /// <summary>
        /// Keeps the sheet open. OnSlide does nothing, and OnStateChanged forces the expanded state
        /// whenever the reported state is 1.
        /// </summary>
        public class MyBottomSheetCallBack : BottomSheetBehavior.BottomSheetCallback
        {
            public override void OnSlide(View bottomSheet, float slideOffset)
            {
            }

            public override void OnStateChanged(View bottomSheet, int newState)
            {
                if (newState == 1)
                {
                    BottomSheetBehavior.From(bottomSheet).State = BottomSheetBehavior.StateExpanded;
                }
            }
        }
    }
}
