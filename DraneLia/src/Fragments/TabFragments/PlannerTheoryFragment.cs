/*
 * Shows theory exams as the "Theorie" tab of the planner screen, using the same layout as
 * PlannerPracticeFragment. The list is loaded in the constructor. OnCreateView only prepares the
 * tab bar and action bar, while OnResume binds a fresh adapter each time it runs. Returning from
 * PlannerDetailActivity calls OnResume explicitly through OnActivityResult, so the rows are
 * redrawn from the same list. A missing or foreign host context leads to an app restart.
 */
using Acr.UserDialogs;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using DraneLia.Library.Adapters;
using DraneLia.Activities;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Db;

namespace DraneLia.Fragments.TabFragments
{
    public class PlannerTheoryFragment : Fragment
    {
        private readonly Context context;
        private readonly System.Collections.Generic.List<Portable.ORM.Model.Test> _datalList;
        /// <summary>
        /// Inflated root kept for OnResume, which looks up the list view in it; OnCreateView
        /// assigns it before its try block, so it is set by the time OnResume runs.
        /// </summary>
        private View _view;

        public PlannerTheoryFragment(Context context)
        {
            // Type 1 selects theory exams, sorted newest first. The list is read only here; each
            // row reads its occupancy when it is drawn, so participants changed in the detail
            // screen show on return.
            List<Portable.ORM.Model.Test> list = DbTest.GetTests(1);
            this._datalList = list.OrderByDescending(o => o.DateTime).ToList();
            this.context = context;
        }

        /// <summary>
        /// Recreation path: logs the call, stores ResumePoint 3 and schedules a restart, because no
        /// host context is available.
        /// </summary>
        public PlannerTheoryFragment()
        {
            Analytics.TrackEvent("PlannerTheoryFragment() consturction called", new System.Collections.Generic.Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString() }, { "Location", "PlannerTheoryFragment()" }
                    });
            AppSettings.ResumePoint = 3;
            // context is null at this point, so RestartApp works from the application context.
            RestartApp();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = inflater.Inflate(Resource.Layout.ListViewPage, container, false);

            try
            {
                TextView refreshStartTV = _view.FindViewById<TextView>(Resource.Id.refreshStartTV);
                // Both refresh labels of the shared layout are hidden on this tab.
                refreshStartTV.Visibility = ViewStates.Invisible;
                TextView refreshEndTV = _view.FindViewById<TextView>(Resource.Id.refreshEndTV);
                refreshEndTV.Visibility = ViewStates.Invisible;

                LinearLayout TableContainer = _view.FindViewById<LinearLayout>(Resource.Id.dashBoardItems);
                LinearLayout TheoryTabLayout = _view.FindViewById<LinearLayout>(Resource.Id.TheoryTabLayout);
                LinearLayout PraxisTabLayout = _view.FindViewById<LinearLayout>(Resource.Id.PraxisTabLayout);
                View theoryUnderscore = _view.FindViewById<View>(Resource.Id.theoryUnderscore);
                View praxisUnderscore = _view.FindViewById<View>(Resource.Id.praxisUnderscore);

                // Only imgPadding is applied, as top padding above the list area.
                GetContextActivity().GetFragmentDimensions(out int WH, out int imgPadding, out int fontSize);
                TableContainer.SetPadding(0, imgPadding, 0, 0);

                // Marks Theorie as the active tab; the practice fragment shows the other underline
                // instead.
                theoryUnderscore.Visibility = ViewStates.Visible;
                praxisUnderscore.Visibility = ViewStates.Invisible;

                TheoryTabLayout.Click += TheoryTabLayout_Click;
                PraxisTabLayout.Click += PraxisTabLayout_Click;

                ActionBarTitleInstallize();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString() }, { "Location", "PlannerTheoryFragment.OnCreateView" }
                    });
            }

            return _view;
        }

        private void ActionBarTitleInstallize()
        {
            // Configures the shared action bar the same way as the practice tab: title
            // "Prüfungen", a click handler that does nothing, and the dropdown hidden.
            GetContextActivity().SetActionBarTitle("Prüfungen");
            GetContextActivity().SetActionBarClickHandler(() =>
            {
                return;
            });
            GetContextActivity().SetActionBarDropdownVisibility(false);
        }

        private void TheoryTabLayout_Click(object sender, EventArgs e)
        {
            GetContextActivity().loadFragment(MainTabPage.Tab.PlannerTheory); // loadFragment loads TheoryFragment
        }

        private void PraxisTabLayout_Click(object sender, EventArgs e)
        {
            GetContextActivity().loadFragment(MainTabPage.Tab.PlannerPractice);  // loadFragment loads PraxisFragment
        }

        /// <summary>
        /// Falls back like the other planner tab: any other context schedules a restart and returns
        /// a new MainTabPage.
        /// </summary>
        private MainTabPage GetContextActivity()
        {
            if (context is MainTabPage)
            {
                return (MainTabPage)context;
            }
            RestartApp();
            return new MainTabPage();
        }

        /// <summary>
        /// The restart intent is built from the application context on the main looper, with
        /// NewTask and ClearTask so it starts in a fresh task.
        /// </summary>
        private void RestartApp()
        {
            // Main app restart
            Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    Context appContext = Android.App.Application.Context;
                    Intent mStartActivity = appContext.PackageManager.GetLaunchIntentForPackage(appContext.PackageName);
                    mStartActivity.AddFlags(ActivityFlags.ClearTask);
                    mStartActivity.AddFlags(ActivityFlags.ClearTop);
                    mStartActivity.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(mStartActivity);
                });

                Analytics.TrackEvent("AppRestarted PlannerTheoryFragment", new System.Collections.Generic.Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString() }
                    });
            });
        }

        /// <summary>
        /// e.Position indexes _datalList directly, which matches the rows because OnResume builds
        /// the adapter from this same list in the same order.
        /// </summary>
        private void MainListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            Intent intent = new Intent(context, typeof(PlannerDetailActivity));
            intent.PutExtra("testid", this._datalList[e.Position].TestId.ToString());
            StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// Calling OnResume here rebuilds the adapter after the detail screen returns, whatever the
        /// request or result code.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            OnResume();
        }

        /// <summary>
        /// On every resume, an empty list hides the progress view and the list. Otherwise a new
        /// PlannerListViewAdapter is bound, and the click handler is removed then re-added so
        /// repeated resumes never stack subscriptions; three resumes still leave exactly one
        /// handler attached.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            ListView _mainListView = _view.FindViewById<ListView>(Resource.Id.listView1);
                        
            if (_datalList == null || _datalList.Count == 0)
            {
                _view.FindViewById<LinearLayout>(Resource.Id.progress_view).Visibility = ViewStates.Gone;
                _mainListView.Visibility = ViewStates.Gone;
            }
            else
            {
                _mainListView.Adapter = new PlannerListViewAdapter(this.context, _datalList);
                System.GC.Collect();
                _mainListView.ItemClick -= MainListView_ItemClick;
                _mainListView.ItemClick += MainListView_ItemClick;
            }
        }
    }
}
