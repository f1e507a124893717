/*
 * Shows a home tab with two switchable pages: the current teacher's calendar entries from today
 * through three months ahead, and the teacher's theory and practical exams. Each list is grouped
 * by day with a midnight placeholder entry per date. OnCreateView wires the views and handlers,
 * then refill_events shows the progress dialog and goes through Fill_todays_events, which on the
 * UI thread runs FillTermins, optionally FillPrufungs, and then ShowPage to pick the visible
 * panel. OnActivityResult applies returned changes to the appointment list in place through
 * RefreshEvent or DeleteEvent, and falls back to a full reload through the static reloadevents
 * flag that OnResume checks. The public static lastSelectedPosition is the index those edits act
 * on, and _mCalendar is kept in step with uniList.mItems so one index addresses both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.RecyclerView.Widget;
using Plugin.Permissions;
using Acr.UserDialogs;
using Plugin.Messaging;
using Plugin.CurrentActivity;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Plugin.Messaging.Abstractions;
using Plugin.Permissions.Abstractions;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using _Microsoft.Android.Resource.Designer;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Diagnostics.Contracts;
using DraneLia.Library.Adapters;
using DraneLia.Library.Other;
using DraneLia.Activities;
using SupportFragment = AndroidX.Fragment.App.Fragment;
using SupportFragmentManager = AndroidX.Fragment.App.FragmentManager;
using DraneLia.Fragments.EventFragments;
using AndroidX.AppCompat.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

namespace DraneLia.Fragments.TabFragments
{
    [Activity(Label = "fahrschulcockpit", Icon = "@drawable/ic_launcher", Theme = "@style/Theme.DesignDemo", ScreenOrientation = (Android.Content.PM.ScreenOrientation.Portrait), RoundIcon = "@drawable/ic_round_launcher")]
    public class HomeFragment : SupportFragment
    {
        #region Fields
        /// <summary>
        /// Current teacher, loaded lazily from DbTeacher in several places; the appointment and
        /// exam loaders only query the database when it is non-null.
        /// </summary>
        Teacher _teacher;
        RecyclerView.Adapter _theoryAdapter;
        RecyclerView.Adapter _praxisAdapter;
        /// <summary>
        /// Calendar entries on the first page, placeholder entries included; DeleteEvent and
        /// RefreshEvent index it and uniList.mItems with the same lastSelectedPosition, so both
        /// lists must stay in the same order.
        /// </summary>
        List<Portable.ORM.Model.Calendar> _mCalendar;

        View _terminLine;
        View _prufungLine;
        RecyclerView.LayoutManager _terminLayoutManager;
        RecyclerView.LayoutManager _theroyLayoutManager;
        RecyclerView.LayoutManager _praxisLayoutManager;
        LinearLayout _eventsLayout, _theroyPracticeLayout, _terminHeaderLayout, _practiceHeaderLayout;
        LinearLayout _emptyTerminsView;
        /// <summary>
        /// Pixel heights recomputed by FillPrufungs: the fixed header part of the screen, and the
        /// remaining space that the exam lists share.
        /// </summary>
        double _staticContentsH, _flexContentsH;
        
        /// <summary>
        /// Created in OnCreateView with AutoShow off; refill_events shows it and Fill_todays_events
        /// hides it once the lists are rebuilt.
        /// </summary>
        IProgressDialog proBar;


        RecyclerView _recycleTermines, _recyleTheory, _recylePractice;


        /// <summary>
        /// _mTest holds the teacher's exams as read from the database; theoryList and praxisList
        /// are its splits by TestType, each with one placeholder entry added per exam day.
        /// </summary>
        List<Test> _mTest, praxisList, theoryList;
        TextView _secondText, _thirdText, _emptyTerminsText, _EmptyTheorie, _EmptyPraxis;
        Button _AddTerminBtn, _needSyncBtn;
        Android.Graphics.Color _primaryColor;
        /// <summary>
        /// Selected page, 0 for appointments and 1 for exams; Fill_todays_events re-applies it
        /// after a reload so reloading never switches pages.
        /// </summary>
        int _showPage;

        /// <summary>
        /// Wrapper whose mItems list backs the appointments adapter; entries are added, positioned
        /// with Updated and removed by index.
        /// </summary>
        UniversalRecycler<Portable.ORM.Model.Calendar> uniList;
        /// <summary>
        /// Number of real appointments, taken before placeholders are added, shown in the page
        /// header and adjusted by DeleteEvent and RefreshEvent.
        /// </summary>
        int terminCount = 0;
        SwipeRefreshLayout _swipeRefreshLayout;
        /// <summary>
        /// Host supplied through the constructor; GetContextActivity accepts it only when it is a
        /// MainTabPage.
        /// </summary>
        Context context;
        #endregion

        /// <summary>
        /// The only constructor that stores a host context, which every view and dialog call below
        /// reaches through GetContextActivity.
        /// </summary>
        public HomeFragment(Context cntx)
        { 
            context = cntx;
        }


        /// <summary>
        /// The fragment framework uses the parameterless constructor when it recreates a fragment,
        /// and no context is stored on this path; it logs the event, resets AppSettings.ResumePoint
        /// to 0 and relaunches the app.
        /// </summary>
        public HomeFragment()
        {
            Analytics.TrackEvent("HomeFragment() consturction called", new Dictionary<string, string>
            {
                { "UserName", AppSettings.UserName.ToString() },{ "Location","HomeFragment()"}
            });

            AppSettings.ResumePoint = 0;
            RestartApp();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater,
           ViewGroup container, Bundle savedInstanceState)
        {


            var view = inflater.Inflate(Resource.Layout.home_tab_fragment, container, false);

            #region Initialize
            try
            {

                // Both plugins are pointed at the host activity before the progress dialog further
                // down is created through UserDialogs.
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(GetContextActivity(), savedInstanceState);
                UserDialogs.Init(GetContextActivity());

                // Read once here; OnResume, FillPrufungs and refill_events retry the lookup while
                // it is still null.
                _teacher = DbTeacher.GetCurrenTeacher();
         
                _recycleTermines = view.FindViewById<RecyclerView>(Resource.Id.recycler_event_list);
                _recylePractice = view.FindViewById<RecyclerView>(Resource.Id.recycler_practice);
                _recyleTheory = view.FindViewById<RecyclerView>(Resource.Id.recycler_theory);
                _theroyPracticeLayout = view.FindViewById<LinearLayout>(Resource.Id.layout_theory_practice);
                _secondText = view.FindViewById<TextView>(Resource.Id.second_text);
                _thirdText = view.FindViewById<TextView>(Resource.Id.third_text);
                _terminLine = view.FindViewById<View>(Resource.Id.view_terminLine);
                _prufungLine = view.FindViewById<View>(Resource.Id.view_practice);
                _eventsLayout = view.FindViewById<LinearLayout>(Resource.Id.layout_event_todays);
                _terminHeaderLayout = view.FindViewById<LinearLayout>(Resource.Id.layout_termin);
                _practiceHeaderLayout = view.FindViewById<LinearLayout>(Resource.Id.layout_practice);
                var content = view.FindViewById<CoordinatorLayout>(Resource.Id.CoordinatorLayout);
                var appToolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
                // Resolved once; ShowPage uses it to colour the underline of the active tab
                // header.
                _primaryColor = new Android.Graphics.Color(ContextCompat.GetColor(GetContextActivity(), Resource.Color.colorPrimary));
                _emptyTerminsView = view.FindViewById<LinearLayout>(Resource.Id.layout_empty_termins);
                _AddTerminBtn = view.FindViewById<Button>(Resource.Id.btn_add);
                _emptyTerminsText = view.FindViewById<TextView>(Resource.Id.text_empty);
                _swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
                _needSyncBtn = view.FindViewById<Button>(Resource.Id.btn_need_sync);
                _EmptyTheorie = view.FindViewById<TextView>(Resource.Id.text_empty_theory);
                _EmptyPraxis = view.FindViewById<TextView>(Resource.Id.text_empty_praxis);




                int toolBarHeight, statusBarHeight, navigationBarHeight;
                // Bar heights come from the host activity; only the status bar height is used in
                // this first estimate.
                GetContextActivity().GetFragmentDimensions(out toolBarHeight, out statusBarHeight, out navigationBarHeight);
                // Initial values only; FillPrufungs recomputes both heights before it sizes the
                // theory list.
                _staticContentsH = statusBarHeight + _terminHeaderLayout.LayoutParameters.Height;
                _flexContentsH = Convert.ToInt32(_staticContentsH);

                // Start on the appointments page with the exam panel hidden, matching the default
                // _showPage of 0.
                _recycleTermines.Visibility = ViewStates.Visible;
                _theroyPracticeLayout.Visibility = ViewStates.Gone;
                // Reset the shared action bar for this tab: a no-op click action, no dropdown and
                // a fixed title.
                GetContextActivity().SetActionBarClickHandler(() => { });
                GetContextActivity().SetActionBarDropdownVisibility(false);
                GetContextActivity().SetActionBarTitle("fahrschulcockpit");

                // AutoShow is false so the dialog stays hidden until refill_events calls Show.
                proBar = UserDialogs.Instance.Progress(new ProgressDialogConfig()
                {
                    Title = "Wird geladen",
                    AutoShow = false,
                });

                #endregion
                // The first load builds both pages; the header taps below only switch between them
                // and do not reload.
                refill_events();
                // Header taps switch pages through ShowPage, which also recolours the two
                // underlines.
                _terminHeaderLayout.Click += new EventHandler(async delegate (object sender, EventArgs e)
                {
                    ShowPage(0);

                });
                _practiceHeaderLayout.Click += new EventHandler(async delegate (object sender, EventArgs e)
                {
                   ShowPage(1);
                });


                // Pull-to-refresh stops the spinner at once and leaves the progress dialog to show
                // the work; passing true reloads appointments only and keeps the exam lists as
                // loaded.
                _swipeRefreshLayout.Refresh += (sender, e) =>
                {
                    if (_swipeRefreshLayout != null)
                    {
                        _swipeRefreshLayout.Refreshing = false;

                    }
                    refill_events(true);

                };
                // Opens the sync screen in synchronisation mode with request code 1; any exception
                // while starting it is swallowed.
                _needSyncBtn.Click += (sender, args) =>
                {
                    try
                    {
                        Intent i = new Intent(GetContextActivity(), typeof(SyncUploadsActivity));
                        i.PutExtra("isSyncronization", "1");
                        GetContextActivity().StartActivityForResult(i, 1);
                    }
                    catch (Exception) { }
                };
                // The add button on the empty appointments page opens a new-appointment dialog for
                // the current time and teacher, and its callback reloads appointments only.
                _AddTerminBtn.Click += (sender, arg) =>
                {
                    var getActivity = GetContextActivity();
                    new TerminEventClick(getActivity, null, () => { Fill_todays_events(true); }).New_appointment(DateTime.Now, _teacher?.TeacherId, false);
                };
            }
            catch (Exception e)
            {
                // A failure while wiring the view is reported to crash tracking, and the partly
                // initialised view is still returned.
                Crashes.TrackError(e, new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName.ToString() },{ "Location","HomeFragment.OnCreateView"}
                });
            }
            return view;
        }
        /// <summary>
        /// Rebuilds the appointment list, and the exam lists unless onlyTermins is true, then
        /// re-applies the selected page and hides the progress dialog. The view work is posted from
        /// a background task to the UI thread; if posting throws, the catch still hides the dialog.
        /// </summary>
        public void Fill_todays_events(bool onlyTermins)
        {
            Task.Run(() =>
            {
                try
                {
                    GetContextActivity().RunOnUiThread(() =>
                    {
                        FillTermins();
                        if (!onlyTermins)
                        {
                            FillPrufungs();
                        }
                        // Re-apply the selected page because the fill calls above may have changed
                        // which lists have content.
                        ShowPage(_showPage);
                        GetContextActivity().RunOnUiThread(() =>
                        {
                            proBar?.Hide();
                        });

                    });
                }
                catch
                {
                    GetContextActivity().RunOnUiThread(() =>
                    {
                        proBar?.Hide();
                    });
                }
            });
        }
        /// <summary>
        /// Shows page 1 (exams) or, for any other value, page 0 (appointments). Each page shows
        /// either its list or the shared empty view with a page-specific message, and the active
        /// header's underline gets the primary colour while the other turns white.
        /// </summary>
        void ShowPage(int page)
        {
            _showPage = page;
            if (_showPage == 1)
            {
                // The lifted comparison is false when _mTest is null, so a missing exam list shows
                // the empty view just like an empty one.
                if (_mTest?.Count > 0)
                {
                    _recycleTermines.Visibility = ViewStates.Gone;
                    _swipeRefreshLayout.Visibility = ViewStates.Gone;
                    _theroyPracticeLayout.Visibility = ViewStates.Visible;
                    _emptyTerminsView.Visibility = ViewStates.Gone;
                    _terminLine.SetBackgroundColor(Android.Graphics.Color.White);
                    _prufungLine.SetBackgroundColor(_primaryColor);

                    // Per-type empty labels mark a split with no exams while the other split has
                    // some; placeholders only exist for days with exams, so an empty split has a
                    // count of 0.
                    if (theoryList?.Count == 0)
                    {
                        _EmptyTheorie.Visibility = ViewStates.Visible;
                    }
                    if (praxisList?.Count == 0)
                    {
                        _EmptyPraxis.Visibility = ViewStates.Visible;
                    }

                }
                else
                {
                    _recycleTermines.Visibility = ViewStates.Gone;
                    _swipeRefreshLayout.Visibility = ViewStates.Gone;
                    _theroyPracticeLayout.Visibility = ViewStates.Gone;
                    _emptyTerminsView.Visibility = ViewStates.Visible;
                    _terminLine.SetBackgroundColor(Android.Graphics.Color.White);
                    _prufungLine.SetBackgroundColor(_primaryColor);
                    // The empty view is shared with the appointments page, which shows this add
                    // button, so it is hidden for exams.
                    _AddTerminBtn.Visibility = ViewStates.Gone;
                    _emptyTerminsText.Text = "Es gibt keine Prüfungen.";
                    _EmptyTheorie.Visibility = ViewStates.Gone;
                    _EmptyPraxis.Visibility = ViewStates.Gone;
                }

            }
            else
            {
                if (_mCalendar?.Count > 0)
                {
                    _recycleTermines.Visibility = ViewStates.Visible;
                    _swipeRefreshLayout.Visibility = ViewStates.Visible;
                    _theroyPracticeLayout.Visibility = ViewStates.Gone;
                    _emptyTerminsView.Visibility = ViewStates.Gone;
                    _terminLine.SetBackgroundColor(_primaryColor);
                    _prufungLine.SetBackgroundColor(Android.Graphics.Color.White);
                }
                else
                {
                    _recycleTermines.Visibility = ViewStates.Gone;
                    _swipeRefreshLayout.Visibility = ViewStates.Gone;
                    _theroyPracticeLayout.Visibility = ViewStates.Gone;
                    _emptyTerminsView.Visibility = ViewStates.Visible;
                    _terminLine.SetBackgroundColor(_primaryColor);
                    _prufungLine.SetBackgroundColor(Android.Graphics.Color.White);
                    _AddTerminBtn.Visibility = ViewStates.Visible;
                    _emptyTerminsText.Text = "Sie haben keine Termine.";
                }
            }

            // The sync button and the top padding are refreshed on every page switch so they
            // follow the last sync result and the current status bar height.
            GetContextActivity().RunOnUiThread(() =>
            {
                if (AppSettings.LastSyncIsSuccessful == true)
                {
                    _needSyncBtn.Visibility = ViewStates.Gone;
                }
                else
                {
                    _needSyncBtn.Visibility = ViewStates.Visible;
                }

                int toolBarHeight, statusBarHeight, navigationBarHeight;
                GetContextActivity().GetFragmentDimensions(out toolBarHeight, out statusBarHeight, out navigationBarHeight);
                _eventsLayout.SetPadding(_eventsLayout.PaddingLeft, statusBarHeight, _eventsLayout.PaddingRight, _eventsLayout.PaddingBottom);
            });
        }
        /// <summary>
        /// Loads the teacher's exams, splits them by TestType with per-day placeholders, sizes the
        /// theory list and binds adapters for both lists. Any exception is swallowed.
        /// </summary>
        public void FillPrufungs()
        {
            try
            {
                
                if (_teacher == null)
                {
                    _teacher = DbTeacher.GetCurrenTeacher();
                }
 
                if (_teacher != null)
                {
                    // After a successful bind _praxisAdapter is non-null, so later calls skip the
                    // database unless reloadprufungs is set; while the teacher has no exams the
                    // adapter stays null and every call queries again.
                    if (_praxisAdapter == null || reloadprufungs)
                    {
                        _mTest = DbTest.GetTeacherTestsDate(_teacher.TeacherId);


                        if (_mTest?.Count > 0)
                        {
                            theoryList = _mTest.FindAll(t => t.TestType == (int)Test.TestTypes.Theory).ToList();
                            praxisList = _mTest.FindAll(t => t.TestType == (int)Test.TestTypes.Praxis).ToList();

                            //add fake entry to mark prufung day
                            foreach (var x in theoryList.GroupBy(x => x.DateTime.Value.Date).Select(x => new { Count = x.Count(), Date = x.Key }).ToList())
                                theoryList.Add(new Test() { DateTime = new DateTime(x.Date.Year, x.Date.Month, x.Date.Day, 0, 0, 0) });

                            // Sorting after appending puts each day's midnight placeholder with
                            // that day's exams: exams at 09:00 and 14:00 on one day end up as
                            // placeholder, 09:00, 14:00.
                            theoryList = theoryList.OrderBy(d => d.DateTime).ToList();

                            // Same grouping for practical exams: one placeholder per distinct
                            // date, however many exams fall on it.
                            foreach (var x in praxisList.GroupBy(x => x.DateTime.Value.Date).Select(x => new { Count = x.Count(), Date = x.Key }).ToList())
                                praxisList.Add(new Test() { DateTime = new DateTime(x.Date.Year, x.Date.Month, x.Date.Day, 0, 0, 0) });

                            praxisList = praxisList.OrderBy(d => d.DateTime).ToList();



                            // The count comes from _mTest, so placeholder entries never inflate
                            // the header.
                            _thirdText.Text = "Prüfungen (" + _mTest.Count.ToString() + ")";

                            int toolBarHeight, statusBarHeight, navigationBarHeight;
                            GetContextActivity().GetFragmentDimensions(out toolBarHeight, out statusBarHeight, out navigationBarHeight);

                            // A 40 dp strip is reserved for the sync button whenever the last sync
                            // did not succeed.
                            var lastsyncHeight = AppSettings.LastSyncIsSuccessful == true ? 0 : DpToPixels(40);

                            _staticContentsH = statusBarHeight + lastsyncHeight + _terminHeaderLayout.LayoutParameters.Height;
                            // The space left for the exam lists is toolBarHeight minus the fixed
                            // parts; for example status bar 72, header 150 and sync strip 120 give
                            // 342, and a toolBarHeight of 1800 leaves 1458.
                            _flexContentsH = Convert.ToInt32(toolBarHeight - _staticContentsH);

                            int elementHeight = DpToPixels(40);
                            // Each list's share is half the remaining space less one 40 dp row;
                            // with 1458 px at density 3 that is 729 - 120 = 609.
                            int theoryHeight = (int)(_flexContentsH / 2 - elementHeight);
                            int praxisHeight = (int)(_flexContentsH / 2 - elementHeight);

                            if (theoryList.Count >= 0)
                            {
                                // The theory list shrinks to its rows when they need less than its
                                // share: 5 rows of 120 px give 600, below the 609 cap, while 6
                                // rows would be capped at 609.
                                theoryHeight = (theoryList.Count * elementHeight) > theoryHeight ? theoryHeight : (theoryList.Count * elementHeight);
                            }

                            if (theoryHeight < praxisHeight)
                            {
                                praxisHeight = praxisHeight + (praxisHeight - theoryHeight);
                            }

                            _theroyLayoutManager = new LinearLayoutManager(GetContextActivity());
                            _praxisLayoutManager = new LinearLayoutManager(GetContextActivity());

                            _recyleTheory.Visibility = ViewStates.Visible;
                            _recyleTheory.HasFixedSize = true;


                            // Only the theory list receives an explicit height; HasFixedSize tells
                            // the recycler that adapter changes do not resize it.
                            _recyleTheory.LayoutParameters.Height = theoryHeight;
                            _recyleTheory.SetLayoutManager(_theroyLayoutManager);
                            _theoryAdapter = new RecyclerAdapterPrufunge(theoryList, GetContextActivity());
                            _recyleTheory.SetAdapter(_theoryAdapter);

                            _recylePractice.Visibility = ViewStates.Visible;
                            _recylePractice.HasFixedSize = true;
                            _recylePractice.SetLayoutManager(_praxisLayoutManager);
                            _praxisAdapter = new RecyclerAdapterPrufunge(praxisList, GetContextActivity());
                            _recylePractice.SetAdapter(_praxisAdapter);



                            GC.Collect();
                        }
                        else
                        {
                            _thirdText.Text = "Prüfungen (0)";

                        }

                        // Cleared after any reload attempt, even one that found no exams, so a
                        // reload request set elsewhere is consumed once.
                        reloadprufungs = false;
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Loads the teacher's calendar from today through three months ahead, adds the per-day
        /// placeholders and binds a fresh adapter through uniList. Exceptions outside the inner
        /// block are swallowed without reporting.
        /// </summary>
        public void FillTermins()
        {
            try
            {
                if (_teacher != null)
                {
                    // The window is measured in calendar days from DateTime.Today, so entries
                    // earlier today are still included.
                    _mCalendar =
                    DbCalendar.GetTeacherCalendarBetweenDates(_teacher.TeacherId,
                        DateTime.Today, DateTime.Today.AddMonths(3));
                }

                if (_mCalendar?.Count > 0)
                {
                    _recycleTermines.Visibility = ViewStates.Visible;
                    _terminLayoutManager = new LinearLayoutManager(GetContextActivity());
                    // Taken before placeholders are appended, so terminCount counts real entries
                    // only.
                    terminCount = _mCalendar.Count;

                    _recycleTermines.HasFixedSize = true;
                    _recycleTermines.SetLayoutManager(_terminLayoutManager);

                    // When called from Fill_todays_events this already runs on the UI thread,
                    // where RunOnUiThread executes the block at once; its own catch reports any
                    // failure to crash tracking.
                    GetContextActivity().RunOnUiThread(() =>
                    {
                        try
                        {
                            //add fake entry to mark fake date
                            foreach (var x in _mCalendar.GroupBy(x => x.StartDateTime.Value.Date).Select(x => new { Count = x.Count(), Date = x.Key }).ToList())
                                _mCalendar.Add(new Portable.ORM.Model.Calendar() { StartDateTime = new DateTime(x.Date.Year, x.Date.Month, x.Date.Day, 0, 0, 0) });

                            // For example, entries on one day at 10:00 and 15:00 and the next day
                            // at 09:00 become: placeholder, 10:00, 15:00, placeholder, 09:00.
                            _mCalendar = _mCalendar.OrderBy(d => d.StartDateTime).ToList();
                            uniList = new UniversalRecycler<Portable.ORM.Model.Calendar>();
                            // The adapter's change callback reloads appointments only, like the
                            // add button.
                            uniList.Adapter = new RecyclerAdapterTermine(uniList, GetContextActivity(), () => { Fill_todays_events(true); });
                            _recycleTermines.SetAdapter(uniList.Adapter);

                            // Items are added in sorted order so uniList.mItems matches _mCalendar
                            // index for index, which the edit and delete paths rely on.
                            for (var i = 0; i < _mCalendar.Count; i++)
                            {
                                uniList.Add(_mCalendar[i], 0);
                            }


                        }
                        catch (Exception e)
                        {
                            Crashes.TrackError(e, new Dictionary<string, string>
                            {
                                { "UserName", AppSettings.UserName.ToString() },{ "Location","MainActivity.FillTermins.asyncTask"}
                            });

                        }

                    });
                }
                // Shows the real entry count; with no entries loaded, terminCount keeps its
                // current value.
                _secondText.Text = "Termine (" + terminCount.ToString() + ")";
            }
            catch
            {

            }
        }
        #region Đfunctions
        /// <summary>
        /// Set when a returned change could not be applied in place; OnResume then runs
        /// refill_events, which clears it once the reload has been posted.
        /// </summary>
        public static bool reloadevents = false;
        /// <summary>
        /// Forces FillPrufungs to query again even when the exam adapters already exist.
        /// </summary>
        public static bool reloadprufungs = false;
        /// <summary>
        /// Index in _mCalendar and uniList.mItems of the entry that DeleteEvent and the edit path
        /// of RefreshEvent act on; -1 means none is selected.
        /// </summary>
        public static int lastSelectedPosition = -1;
        /// <summary>
        /// Retries loading the teacher. If there still is none and the two-minute check against
        /// AppRestartedDateTime passes, it stores the current time and relaunches the app. A
        /// pending reloadevents flag then triggers a full reload.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            //should restart only if teacher is null and app is not restarted in last 2 min
            if (_teacher == null)
            {
                _teacher = DbTeacher.GetCurrenTeacher();
            }
              

            if (_teacher == null && DateTime.Now.AddMinutes(-2).ToUniversalTime() > AppSettings.AppRestartedDateTime)
            {
                AppSettings.AppRestartedDateTime = DateTime.Now;
                RestartApp();
            }

            if (reloadevents)
            {
                refill_events();
            }

        }

        /// <summary>
        /// Hides the progress dialog so it is not left on screen after the fragment is destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            GetContextActivity().RunOnUiThread(() =>
            {
                proBar?.Hide();
            });
        }
        /// <summary>
        /// Relaunches the app by starting its launch intent with ClearTask and NewTask, which
        /// closes the current task's activities and starts a fresh task. The start is posted to the
        /// main looper from a background task, and the restart is logged to analytics.
        /// </summary>
        void RestartApp()
        {
            Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    Intent i = Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(Android.App.Application.Context.PackageName);
                    i.AddFlags(ActivityFlags.ClearTask | ActivityFlags.ClearTop |
                          ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(i);
                });

                Analytics.TrackEvent("AppRestarted HomeFragment", new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName.ToString() }
                });
            });
        }
        /// <summary>
        /// Returns the stored context as MainTabPage; for any other context it schedules an app
        /// relaunch and returns a newly constructed MainTabPage so callers still receive an object.
        /// </summary>
        private MainTabPage GetContextActivity()
        {
            if (context is MainTabPage)
            {
                return ((MainTabPage)context);
            }
            else
            {
                RestartApp();
                return new MainTabPage();
            }
        }
        #endregion
        #region UpdateEvents
        /// <summary>
        /// Removes the entry at lastSelectedPosition from both _mCalendar and uniList, together
        /// with its day's placeholder when it was the only real entry on that date. With no
        /// selection or no list it falls back to a full appointment reload, and it does the same
        /// after reporting any exception.
        /// </summary>
        public void DeleteEvent()
        {
            try
            {
                if (uniList?.Adapter != null && _mCalendar != null && lastSelectedPosition!=-1)
                {
                    var currItem = _mCalendar[lastSelectedPosition];
                    // The count includes the placeholder, so 2 means the selected entry is the
                    // only real one on its date: a day holding placeholder and 10:00 gives 2, and
                    // both rows go.
                    var day = _mCalendar.Count(r => r.StartDateTime.Value.Date == currItem.StartDateTime.Value.Date);

                    _mCalendar.RemoveAt(lastSelectedPosition);
                    uniList.Remove(lastSelectedPosition);
                    if (day <= 2) //there is to cal of this day, also fake test need to remove
                    {
                        // A lone entry sits directly below its placeholder, so after the entry is
                        // removed the placeholder is at lastSelectedPosition - 1.
                        _mCalendar.RemoveAt(lastSelectedPosition - 1);
                        uniList.Remove(lastSelectedPosition - 1);
                    }
                    lastSelectedPosition = -1;
                    // Only the one real entry is subtracted, and the count never drops below zero.
                    terminCount = terminCount > 0 ? terminCount - 1 : 0;
                    UpdateTermineText();
                }
                else
                    refill_events(true);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName.ToString() },{ "Location","MainActivity.DeleteEvent"}
                });
                refill_events(true);
            }
        }
        /// <summary>
        /// Updates the header count; when no real entries remain it also clears the leftover
        /// placeholders and shows the empty appointments page.
        /// </summary>
        void UpdateTermineText()
        {
            GetContextActivity().RunOnUiThread(() =>
            {
                _secondText.Text = "Termine (" + terminCount.ToString() + ")";
            });

            if (terminCount == 0)
            {
                _mCalendar?.Clear();
                GetContextActivity().RunOnUiThread(() =>
                {
                    ShowPage(0);
                });

            }
        }

        /// <summary>
        /// Applies one added or edited appointment to the list without a full reload. It returns
        /// true when the list is consistent afterwards, including when the item is skipped because
        /// it belongs to another teacher or lies in the past, and false when the record cannot be
        /// found or an exception occurs; callers store the negation in reloadevents.
        /// </summary>
        bool RefreshEvent(DateTime dateToRefresh, bool isNew, int minusIds, int eventType, bool isLog)
        {
            try
            {
                if (uniList?.Adapter != null && _mCalendar != null)
                {
                    if (isNew)
                    {
                        // A new entry is found as the highest id in its source table: the log
                        // table, the lesson table, or the calendar itself.
                        Portable.ORM.Model.Calendar lastInsertedItem = null;
                        if (isLog)
                        {
                            var logId = DbLog.GetMaxLogId();
                            if (PortableGlobalHelper.IsNullOrDefalultInt(logId))
                                return false;

                            lastInsertedItem = DbCalendar.GetCalendarByLogId(logId);
                        }
                        else if (eventType == (int)Portable.ORM.Model.Calendar.EventTypeEnum.Lesson)
                        {
                            var lessonId = DbLesson.GetMaxLessonId();
                            if (PortableGlobalHelper.IsNullOrDefalultInt(lessonId))
                                return false;

                            lastInsertedItem = DbCalendar.GetCalendarByLessonId(lessonId);
                        }
                        else
                        {
                            var calId = DbCalendar.GetMaxCalId();
                            if (PortableGlobalHelper.IsNullOrDefalultInt(calId))
                                return false;
                            // minusIds counts back from the newest calendar id for a batch: with
                            // three dates and a highest id of 57, OnActivityResult passes 2, 1 and
                            // 0, reading ids 55, 56 and 57 in that order.
                            calId -= minusIds;
                            lastInsertedItem = DbCalendar.GetById(calId);
                        }


                        if (lastInsertedItem == null)
                            return false;

                        if (lastInsertedItem.TeacherId != _teacher.TeacherId)
                            return true;

                        if (lastInsertedItem.StartDateTime.Value.Date < DateTime.Today)
                            return true;


                        #region inserted
                        // nd is the first item starting at or after the new one, so inserting
                        // there keeps the time order: with items at 10:00 and 15:00, a new 12:00
                        // gives nd 1.
                        int nd = uniList.mItems.FindIndex(s => s.StartDateTime.Value >= lastInsertedItem.StartDateTime.Value);
                        // The item is appended at the end, then passed to Updated with its end
                        // index and nd; when nothing starts later it stays at the end and nd
                        // becomes its index.
                        uniList.Add(lastInsertedItem, 0);
                        if (nd == -1)
                        {
                            nd = uniList.mItems.Count - 1;
                        }
                        else
                            uniList.Updated(uniList.mItems.Count - 1, nd, lastInsertedItem);



                        //date change adjust
                        var day = uniList.mItems.Count(r => r.StartDateTime.Value.Date == lastInsertedItem.StartDateTime.Value.Date);
                        // A count of 1 means the new entry is alone on its date with no
                        // placeholder yet, so a midnight placeholder is appended and placed at nd,
                        // directly ahead of the entry.
                        if (day == 1)
                        {
                            var fakeItem = new Portable.ORM.Model.Calendar() { StartDateTime = lastInsertedItem.StartDateTime.Value.Date };
                            uniList.Add(fakeItem, 0);
                            uniList.Updated(uniList.mItems.Count - 1, nd, fakeItem);

                        }

                        #endregion

                        // Only the real entry is counted, never the placeholder added above.
                        terminCount++;
                        UpdateTermineText();
                    }
                    else if (lastSelectedPosition != -1)
                    {
                        // Edit path: the selected entry is read again by its CalendarId, through
                        // the lookup for logs, for lessons, or for the other event types.
                        var currItem = _mCalendar[lastSelectedPosition];
                        Portable.ORM.Model.Calendar updatedItem = null;
                        if (currItem.IsLog)
                        {
                            updatedItem = DbCalendar.GetCalendarByLogId(currItem.CalendarId);
                        }
                        else if (currItem.EventType == (int)Portable.ORM.Model.Calendar.EventTypeEnum.Lesson)
                        {
                            updatedItem = DbCalendar.GetCalendarByLessonId(currItem.CalendarId);
                        }
                        else if (currItem.EventType == (int)Portable.ORM.Model.Calendar.EventTypeEnum.Termin ||
                                currItem.EventType == (int)Portable.ORM.Model.Calendar.EventTypeEnum.Bueroevent ||
                                currItem.EventType == (int)Portable.ORM.Model.Calendar.EventTypeEnum.Test)
                        {
                            updatedItem = DbCalendar.GetById(currItem.CalendarId);
                        }

                        // An event type not matched above also leaves updatedItem null, so the
                        // caller falls back to a full reload.
                        if (updatedItem == null)
                            return false;


                        // An entry moved into the past or to another teacher leaves this list
                        // through DeleteEvent, which also drops a placeholder left alone on its
                        // date.
                        if (updatedItem.StartDateTime.Value.Date < DateTime.Today)
                        {
                            DeleteEvent();
                            return true;
                        }

                        if (updatedItem.TeacherId != _teacher.TeacherId)
                        {
                            DeleteEvent();
                            return true;
                        }


                        // The target position uses dateToRefresh from the result, not
                        // updatedItem's own start time; when nothing starts later the target is
                        // the end of the list.
                        int nd = uniList.mItems.FindIndex(s => s.StartDateTime.Value >= dateToRefresh);
                        if (nd == -1)
                            nd = uniList.mItems.Count;

                        // Moving an item down shifts the items after it up by one, so the target
                        // drops by one: an item at index 1 placed before the item at index 4 ends
                        // up at 3.
                        if (lastSelectedPosition < nd)
                            nd = nd - 1;

                        uniList.Updated(lastSelectedPosition, nd, updatedItem);

                        // When the date changed, a placeholder left alone on the old date is
                        // removed, and a new placeholder is added if the moved entry is now alone
                        // on its new date.
                        if (currItem.StartDateTime.Value.Date != updatedItem.StartDateTime.Value.Date)
                        {
                            var day = uniList.mItems.Count(r => r.StartDateTime.Value.Date == currItem.StartDateTime.Value.Date);
                            if (day == 1)
                            {
                                nd = uniList.mItems.FindIndex(s => s.StartDateTime.Value.Date == currItem.StartDateTime.Value.Date);
                                uniList.Remove(nd);
                            }

                            day = uniList.mItems.Count(r => r.StartDateTime.Value.Date == dateToRefresh.Date);
                            if (day == 1)
                            {
                                nd = uniList.mItems.FindIndex(s => s.StartDateTime.Value >= dateToRefresh);
                                var fakeItem = new Portable.ORM.Model.Calendar() { StartDateTime = dateToRefresh.Date };
                                uniList.Add(fakeItem, 0);
                                uniList.Updated(uniList.mItems.Count - 1, nd, fakeItem);
                            }
                        }
                    }

                    // _mCalendar is rebuilt from uniList.mItems so later index lookups see the
                    // same order as the screen.
                    _mCalendar.Clear();
                    _mCalendar.AddRange(uniList.mItems);

                    return true;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName.ToString() },{ "Location","weekViewActity.RefreshEvent"}
                });
            }

            return false;
        }
        #endregion
        /// <summary>
        /// Full reload entry point: loads the teacher if missing, shows the progress dialog, and
        /// posts Fill_todays_events to the UI thread from a background task, clearing reloadevents
        /// once the fill has been started. onlyTermins skips the exam reload.
        /// </summary>
        public void refill_events(bool onlyTermins=false)
        {
            if (_teacher == null)
            {
                _teacher = DbTeacher.GetCurrenTeacher();
            }
            
            GetContextActivity().RunOnUiThread(() =>
            {
                try
                {
                    if (proBar != null && !proBar.IsShowing)
                        proBar.Show();
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e, new Dictionary<string, string>
                {
            { "UserName", AppSettings.UserName.ToString() },{ "Location","MainActivity.refill_events.RunOnIuThread.ShowDialog"}
                });
                }
            });
            Task.Run( async delegate
            {
                GetContextActivity().RunOnUiThread(() =>
                {
                    try
                    {
                        Fill_todays_events(onlyTermins);
                        reloadevents = false;
                    }
                    catch (Exception e)
                    {
                        Crashes.TrackError(e, new Dictionary<string, string>
                        {
                        { "UserName", AppSettings.UserName.ToString() },{ "Location","MainActivity.refill_events.RunOnIuThread.Fill_todays_events"}
                        });
                    }
                });
            });
        }
        /// <summary>
        /// Converts dp to pixels with the display density, rounding to the nearest pixel: 40 dp at
        /// density 1.33 gives 53.2, plus 0.5 is 53.7, truncated to 53. A reported density of 0 is
        /// replaced by 3.
        /// </summary>
        private int DpToPixels(int measuere)
        {
            var factor = this.Resources?.DisplayMetrics?.Density;
            if (factor == 0.0f)
                factor = 3.0f;

            return (int)((measuere * factor) + 0.5f);
        }

        /// <summary>
        /// Applies results from started screens in place. A dateTimes array means a batch of new
        /// calendar entries; otherwise the date, time, isNew and deletedItem extras choose a delete
        /// or a single RefreshEvent. Any change that cannot be applied sets reloadevents, and the
        /// closing OnResume call then runs the full reload.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                DateTime? refreshDate = null;

                if (data != null)
                {
                    reloadevents = false;
                    if (data.GetStringArrayExtra("dateTimes") != null && data.GetStringArrayExtra("dateTimes").Length > 0)
                    {
                        // Duplicate date strings are dropped, and the loop runs from the last
                        // index down, so the minusIds values read the batch from the oldest id to
                        // the newest.
                        var dateTimes = data.GetStringArrayExtra("dateTimes").Distinct().ToArray();
                        for (int i = dateTimes.Length - 1; i >= 0; i--)
                        {
                            var strDate = dateTimes[i];
                            if (strDate != null)
                            {
                                if (DateTime.TryParse(strDate, out DateTime date))
                                {
                                    reloadevents = !RefreshEvent(date, true, i, 2, false);
                                }
                                else
                                {
                                    reloadevents = true;
                                }
                            }

                            // The first failure stops the batch and returns before the OnResume
                            // call below, leaving reloadevents set for the next resume.
                            if (reloadevents == true)
                                return;
                        }
                    }
                    else
                    {
                        var strDate = data.GetStringExtra("date");
                        var strTime = data.GetStringExtra("time");
                        var isNew = data.GetStringExtra("isNew");
                        var deletedItem = data.GetStringExtra("deletedItem");
                        var eventType = data.GetIntExtra("eventType", 0);
                        // isLog is true only when the extra is exactly 1; a missing extra defaults
                        // to -1.
                        var isLog = data.GetIntExtra("isLog", -1) == 1;
                        if (strDate != null && strTime != null)
                        {
                            // Date and time are joined into one string for the helper; without
                            // both extras refreshDate stays null and nothing is applied.
                            refreshDate = PortableGlobalHelper.GermanLongStingToDateTime(strDate + " " + strTime);
                        }

                        if (refreshDate != null)
                        {
                            if (deletedItem == "1")
                            {
                                DeleteEvent();
                            }
                            else
                            {
                                reloadevents = !RefreshEvent(refreshDate.Value, isNew == "1", 0, eventType, isLog);
                            }
                        }
                    }

                    // Calling OnResume re-checks the teacher and runs the full reload if
                    // reloadevents was set above.
                    OnResume();
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>
            {
                { "UserName", AppSettings.UserName.ToString() },{ "Location","weekViewActity.OnActivityResult"}
            });
            }
        }


        /// <summary>
        /// Forwards permission results to the permissions plugin so its pending requests can
        /// complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }




        /// <summary>
        /// Inflates the home menu into the given menu, pins the performance documentation and new
        /// event items to the action bar, and hides the online item.
        /// </summary>
        public IMenu CreateMenu(IMenu menu)
        {
            var activity = GetContextActivity();
            activity.MenuInflater.Inflate(Resource.Menu.home_menu, menu);


            IMenuItem leistung = menu.FindItem(Resource.Id.action_leistungsdoku);
            leistung.SetShowAsAction(ShowAsAction.Always);

            IMenuItem action_online = menu.FindItem(Resource.Id.action_online);
            action_online.SetVisible(false);


            IMenuItem kalender = menu.FindItem(Resource.Id.action_newevent);
            kalender.SetShowAsAction(ShowAsAction.Always);


            return menu;
        }
        /// <summary>
        /// The new event item opens the appointment dialog with an appointments-only reload
        /// callback; both documentation items open the same full-screen dialog, which receives
        /// OnResume as its callback.
        /// </summary>
        public void MenuSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_newevent:
                    {
                        new TerminEventClick(GetContextActivity(), null, () => { Fill_todays_events(true); }).New_appointment(DateTime.Now, _teacher?.TeacherId, false);
                        break;
                    }
                case Resource.Id.action_leistungsdoku:
                case Resource.Id.action_dka:
                    {
                        var ved = new NewLeistungClick(GetContextActivity(), DateTime.Now, OnResume, null);
                        ved.SetStyle(AndroidX.Fragment.App.DialogFragment.StyleNormal, Resource.Style.AppBaseThemeCompat);
                        ved.Show(GetContextActivity().SupportFragmentManager, "modalMenu");
                        break;
                    }
            }
        }
    }
}
