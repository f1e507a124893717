/*
 * Shows the upload queue in two tabs: records still waiting to be uploaded, and records whose
 * upload failed, both read from the local database through DbToUpload. OnCreate reads an intent
 * extra to pick the starting tab and, in sync mode, starts a Syncronization run in the background.
 * The list is first filled when OnResume checks for a current teacher and calls reloadList.
 * reloadList goes through ShowPage, which refills the list, sets the tab underlines, counters and
 * empty view, and rebuilds the menu. Tapping an item opens an action sheet whose actions write
 * through DbRepository and reload the list, and SyncSuccsessfulReturnBack closes the screen only
 * when it was opened for a sync run.
 */
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Acr.UserDialogs;
using DraneLia.Library.Adapters;
using Portable.Helpers;
using Portable.ORM.Db;
using AndroidX.Core.Content;
using Portable.ORM.Model;
using Portable.Library.Other;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Diacritics.Extensions;
using DraneLia.Library.Other;
using SQLite;
using Debug = System.Diagnostics.Debug;
using File = System.IO.File;
using Console = System.Console;

namespace DraneLia.Activities
{
    /// <summary>
    /// Portrait-only screen whose list is filled from OnResume, not OnCreate, so nothing is shown
    /// until the activity has been resumed.
    /// </summary>
    [Activity(Label = " Synchronisierung", Theme = "@style/MyTheme", Icon = "@drawable/trans"
        ,ScreenOrientation = ScreenOrientation.Portrait
    )]
    public class SyncUploadsActivity : AppCompatActivity
    {
        //0=>Zum Hochladen, 1=>Fehlgeschlagen
        int _showPage = 0;
        ListView _SyncUploadsListView;
        /// <summary>
        /// Rebuilt on every refill and bound to the list of the current tab, so click positions
        /// index into that same list.
        /// </summary>
        FailedUploadsViewAdapter adapter;
        /// <summary>
        /// Pending records sorted by Id; both fill methods reload it, so the upload counter stays
        /// current on either tab.
        /// </summary>
        List<ToUpload> _allUploads;
        /// <summary>
        /// Failed records plus in-memory header rows, one per minute; header rows have IsHeader set
        /// and are never written to the database.
        /// </summary>
        List<ToUpload> _allFailedUploads;
        LinearLayout _terminHeaderLayout, _practiceHeaderLayout , _titles;
        TextView _emptyView;
        TextView _toupload_text, _failed_text;
        View _toUploadLine, _failedLine;
        Color _primaryColor;
        /// <summary>
        /// Number of real failed records, taken before header rows are added, so the tab label does
        /// not count headers.
        /// </summary>
        int _failedCount = 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activitysync_uploads);
            _SyncUploadsListView = FindViewById<ListView>(Resource.Id.failed_uploads_list);
            _terminHeaderLayout = FindViewById<LinearLayout>(Resource.Id.termine_header_layout);
            _practiceHeaderLayout = FindViewById<LinearLayout>(Resource.Id.practice_header_layout);

            //line
            _toUploadLine = FindViewById<View>(Resource.Id.toUploadLine);
            _failedLine = FindViewById<View>(Resource.Id.failedLine);
            _titles = FindViewById<LinearLayout>(Resource.Id.titles);
            _emptyView = FindViewById<TextView>(Resource.Id.emptyView);
            _toupload_text = FindViewById<TextView>(Resource.Id.toupload_text);
            _failed_text = FindViewById<TextView>(Resource.Id.failed_text);
            _primaryColor = new Color(ContextCompat.GetColor(this, Resource.Color.myPrimaryDarkColor));

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            // Without the extra, isSyncronization stays false and the screen opens on the failed
            // tab; only the exact value "1" turns on sync mode.
            if (Intent.GetStringExtra("isSyncronization") != null)
            {
                isSyncronization = Intent.GetStringExtra("isSyncronization") == "1";
            }

            if (isSyncronization == false)
            {
                _showPage = 1;
                Title = "Fehlgeschlagene Uploads";
            }
            else
            {
                Title = " Synchronisierung";
            }

            _SyncUploadsListView.ItemClick += _failedUploadsListView_ItemClick;


            _terminHeaderLayout.Click += async (sender, e) =>
            {
                ShowPage(0);
            };
            _practiceHeaderLayout.Click += async (sender, e) =>
            {
                ShowPage(1);
            };
            // In sync mode the screen closes itself after a successful sync via
            // SyncSuccsessfulReturnBack; the run starts on a pool thread after a short delay, and
            // any exception it throws there is caught and dropped.
            if (isSyncronization)
            {
                AfterSyncReturnBackActivity = true;
                Task.Run(async () =>
                {
                    try
                    {
                        await Task.Delay(20);
                        Syncronization syncronization = new Syncronization();
                        syncronization.StartSyncronization(this, "SyncUploadsActivity", true);
                    }
                    catch (Exception)
                    {
                    }
                });
            }

            GC.Collect();
        }

        IMenu Menu;
        /// <summary>
        /// The two items swap by tab: page 1 shows remove_failed_uploads and page 0 shows
        /// reset_failed_uploads; ShowPage calls InvalidateOptionsMenu, so this runs again after
        /// every tab change.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            Menu = menu;
            MenuInflater.Inflate(Resource.Menu.menu_sync_uploads, menu);
            if (_showPage == 1)
            {
                Menu.FindItem(Resource.Id.reset_failed_uploads).SetVisible(false);
                var itemIcon = Menu.FindItem(Resource.Id.remove_failed_uploads);
                itemIcon.SetVisible(true);
                itemIcon.SetShowAsAction(ShowAsAction.Always);
            }
                
            else
            {
                var itemIcon = Menu.FindItem(Resource.Id.reset_failed_uploads);
                itemIcon.SetVisible(true);
                itemIcon.SetShowAsAction(ShowAsAction.Always);
                Menu.FindItem(Resource.Id.remove_failed_uploads).SetVisible(false);
            }

            return base.OnCreateOptionsMenu(menu);
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Both items share one path. On the failed tab every failed record is first reset
                // (IsFailed false, message cleared) so the sync picks it up again; on either tab a
                // sync then starts with AfterSyncReturnBackActivity false, so the screen stays
                // open afterwards.
                case Resource.Id.reset_failed_uploads:
                case Resource.Id.remove_failed_uploads:
                    if (_showPage == 1)
                    {
                        List<ToUpload> allErrors = DbToUpload.GetAllErrors();
                        foreach (ToUpload todo in allErrors)
                        {
                            todo.IsFailed = false;
                            todo.ErrorMessage = "";
                            DbRepository.Update(todo);
                        }
                    }

                    AfterSyncReturnBackActivity = false;
                    Syncronization syncronization = new Syncronization();
                    syncronization.StartSyncronization(this, "SyncUploadsActivity", false);
                    break;

                default:
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Reloads both lists and the failed count but binds only the pending list. Called on the
        /// UI thread, RunOnUiThread runs the body at once, and the lambda has no await, so the
        /// lists are set before ShowPage checks their counts.
        /// </summary>
        void FillSyncList()
        {
            RunOnUiThread(async () =>
            {
                try
                {
                    _allUploads = DbToUpload.GetAllUploads();
                    _allFailedUploads = DbToUpload.GetAllErrors();
                    _failedCount = _allFailedUploads.Count();
                    _allUploads = _allUploads.OrderBy(r => r.Id).ToList();
                    int _rowHeight = 70;
                    // The 70 dp row height is converted to pixels for the adapter; on a screen
                    // with density 3.0 this gives 210.
                    int _rowHeightPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, _rowHeight, Resources.DisplayMetrics);

                    adapter = new FailedUploadsViewAdapter(this, _allUploads, _rowHeightPixels, Resources.DisplayMetrics.WidthPixels);
                    _SyncUploadsListView.Adapter = adapter;
                    adapter.NotifyDataSetChanged();
                }
                catch (Exception)
                {

                }

            });
        }

        /// <summary>
        /// Builds the failed tab: times are cut to the minute, one header row is added per minute,
        /// and the list is sorted newest first so each header sits above its own records.
        /// </summary>
        void FillFailedList()
        {
            RunOnUiThread(async () =>
            {
                try
                {
                    _allUploads = DbToUpload.GetAllUploads();
                    _allFailedUploads = DbToUpload.GetAllErrors();
                    _failedCount = _allFailedUploads.Count();
                    foreach (var item in _allFailedUploads)
                    {
                        // Records without a failure time get midnight at the start of yesterday;
                        // at 14:30 on any day the value becomes 00:00:00 of the day before. The
                        // change is only in memory.
                        if (item.FailedDate == null)
                        {
                            item.FailedDate = DateTime.Now.AddDays(-1);
                            item.FailedDate = item.FailedDate.Value.AddHours(-item.FailedDate.Value.Hour).AddMinutes(-item.FailedDate.Value.Minute).AddSeconds(-item.FailedDate.Value.Second).AddMilliseconds(-item.FailedDate.Value.Millisecond);
                        }

                        // Drops seconds and milliseconds, so 10:15:42.300 becomes 10:15:00.000 and
                        // records from the same minute share one grouping key.
                        item.FailedDate = item.FailedDate.Value.Subtract(new TimeSpan(0, 0, 0, item.FailedDate.Value.Second, item.FailedDate.Value.Millisecond));
                    }
                    _allFailedUploads = _allFailedUploads.OrderBy(s => s.FailedDate.Value).ToList();
                    //the grouping code
                    var dateGroups = _allFailedUploads.GroupBy(x => new { x.FailedDate.Value.Year, x.FailedDate.Value.Month, x.FailedDate.Value.Day, x.FailedDate.Value.Hour, x.FailedDate.Value.Minute })
                                            .Select(g => new { cnt = g.Count(), strDate = g.Key });

                    foreach (var g in dateGroups)
                    {
                        // Headers take second 59 of their minute, so in the descending sort below,
                        // a header at 10:15:59 lands above its records at 10:15:00 and below any
                        // record from 10:16.
                        _allFailedUploads.Add(new ToUpload() { FailedDate = new DateTime(g.strDate.Year, g.strDate.Month, g.strDate.Day, g.strDate.Hour, g.strDate.Minute, 59), IsHeader = true });
                    }

                    // The final order is FailedDate descending; because LINQ ordering is stable,
                    // ties within a minute keep the order given by the first sort.
                    _allFailedUploads = _allFailedUploads.OrderByDescending(r => PortableGlobalHelper.GetObjectPropertyDateTime(r)).OrderByDescending(d => d.FailedDate).ToList();
                    int _rowHeight = 70;
                    int _rowHeightPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, _rowHeight, Resources.DisplayMetrics);

                    adapter = new FailedUploadsViewAdapter(this, _allFailedUploads, _rowHeightPixels, Resources.DisplayMetrics.WidthPixels);
                    _SyncUploadsListView.Adapter = adapter;
                    adapter.NotifyDataSetChanged();
                }
                catch (Exception)
                {

                }

            });
        }


        /// <summary>
        /// Set from the intent extra in OnCreate; true means the screen was opened to run a sync
        /// and starts on the pending tab.
        /// </summary>
        bool isSyncronization;




        /// <summary>
        /// The position indexes the list of the current tab, which matches the bound adapter. A
        /// position past its end is caught and ignored, and header rows open nothing.
        /// </summary>
        void _failedUploadsListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ToUpload selectedFailedUpload = null;
            try
            {
                if (_showPage == 0 && _allUploads?.Count > 0)
                    selectedFailedUpload = _allUploads[e.Position];
                else if (_showPage == 1 && _allFailedUploads?.Count > 0)
                    selectedFailedUpload = _allFailedUploads[e.Position];
            }
            catch
            {

            }

            if (selectedFailedUpload != null && !selectedFailedUpload.IsHeader)
            {
                ActionSheetConfig setup = new ActionSheetConfig();

                // Actions are added only when they apply: details need an error message, and
                // requeueing needs the failed flag. Delete is always offered and asks for
                // confirmation first.
                if (!string.IsNullOrEmpty(selectedFailedUpload.ErrorMessage))
                {
                    setup.Add("Weitere Infos", async () =>
                    {
                        UserDialogs.Instance.Alert(selectedFailedUpload.ErrorMessage, "Warnung");
                    });
                }
                if (selectedFailedUpload.IsFailed)
                {
                    setup.Add("Zum Hochladen schicken", async () =>
                    {
                        // Only the flag is cleared here, so the stored error message stays, unlike
                        // the bulk reset from the menu.
                        selectedFailedUpload.IsFailed = false;
                        DbRepository.Update(selectedFailedUpload);
                        reloadList();
                    });
                }
                setup.Add("Löschen", async () =>
                {
                    var confirmConfig = new ConfirmConfig
                    {
                        Message = "Möchten Sie den Datensatz löschen?",
                        OkText = "Ja",
                        CancelText = "Nein"
                    };

                    if (await UserDialogs.Instance.ConfirmAsync(confirmConfig))
                    {
                        DbRepository.Delete(selectedFailedUpload);
                        reloadList();
                    }
                });

                UserDialogs.Instance.ActionSheet(setup);
            }
        }

        /// <summary>
        /// Public entry point that refills whichever tab is current.
        /// </summary>
        public void reloadList()
        {
            ShowPage(_showPage);
        }
        /// <summary>
        /// Switches tab: underlines it with the primary colour, refills its list, and shows either
        /// the list or the empty text. It then updates both counters and rebuilds the menu. Any
        /// page number other than 1 is treated as the pending tab.
        /// </summary>
        private void ShowPage(int page)
        {
            _showPage = page;
            if (_showPage == 1)
            {
                Title = "Fehlgeschlagene Uploads";
                _toUploadLine.SetBackgroundColor(Color.White);
                _failedLine.SetBackgroundColor(_primaryColor);
                FillFailedList();

                if (_allFailedUploads?.Count > 0)
                {
                    _titles.Visibility = ViewStates.Visible;
                    _SyncUploadsListView.Visibility = ViewStates.Visible;
                    _emptyView.Visibility = ViewStates.Gone;
                }
                else
                {
                    _titles.Visibility = ViewStates.Gone;
                    _SyncUploadsListView.Visibility = ViewStates.Gone;
                    _emptyView.Visibility = ViewStates.Visible;
                    _emptyView.Text = "Fehlgeschlagene Uploads ist leer";
                }
            }
            else
            {
                Title = "Synchronisierung";
                _toUploadLine.SetBackgroundColor(_primaryColor);
                _failedLine.SetBackgroundColor(Color.White);
                FillSyncList();

                if (_allUploads?.Count > 0)
                {
                    _titles.Visibility = ViewStates.Visible;
                    _SyncUploadsListView.Visibility = ViewStates.Visible;
                    _emptyView.Visibility = ViewStates.Gone;
                }
                else
                {
                    _titles.Visibility = ViewStates.Gone;
                    _SyncUploadsListView.Visibility = ViewStates.Gone;
                    _emptyView.Visibility = ViewStates.Visible;
                    _emptyView.Text = "Zum Hochladen ist leer";
                }
            }

            // The pending count comes from _allUploads and the failed count from _failedCount,
            // both set by either fill method, so both labels are current whichever tab was filled;
            // a null list shows (0).
            _toupload_text.Text = "Hochladen" + (!(_allUploads?.Count > 0) ? " (0)" : " (" + _allUploads?.Count + ")");
            _failed_text.Text = "Fehlges. (" + _failedCount + ")";
            InvalidateOptionsMenu();
        }

        Teacher _currentTeacher;
        /// <summary>
        /// The teacher is looked up once and cached. With no current teacher the app is restarted,
        /// but the list below is still reloaded.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (_currentTeacher == null)
                _currentTeacher = DbTeacher.GetCurrenTeacher();
            if (_currentTeacher == null)
            {
                RestartApp();
            }
            reloadList();
        }

        /// <summary>
        /// Starts the app's own launch activity in a new, cleared task, dropping the existing
        /// activity stack, and logs an analytics event with the user name.
        /// </summary>
        void RestartApp()
        {
            Task.Run(() =>
            {
                RunOnUiThread(() =>
                {
                    Intent intent = BaseContext.PackageManager.GetLaunchIntentForPackage(BaseContext.PackageName);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.ClearTask);
                    intent.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(intent);
                });
                Analytics.TrackEvent("AppRestarted SyncUploadsActivity", new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
            });

        }


        /// <summary>
        /// True only for a screen opened in sync mode; a manual sync from the menu sets it to
        /// false.
        /// </summary>
        bool AfterSyncReturnBackActivity;
        /// <summary>
        /// Closes the screen after a sync only when it was opened for one, returning to the
        /// previous activity.
        /// </summary>
        public void SyncSuccsessfulReturnBack()
        {
            if (AfterSyncReturnBackActivity)
            {
                Finish();
            }

        }


    }
}
