/*
 * Shows the list of practical exams (DbTest.GetTests(0)) newest first, as the "Praxis" half of a
 * two-tab planner screen shared with PlannerTheoryFragment. The list is read once in the
 * constructor and bound to the ListView in OnCreateView. Tapping a row opens PlannerDetailActivity
 * for that test's id. The tab bar swaps fragments through the hosting MainTabPage, and a missing
 * or foreign host triggers an app restart.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DraneLia.Library.Adapters;
using DraneLia.Activities;
using System.Collections.Generic;
using System.Linq;
using Portable.ORM.Db;
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;

namespace DraneLia.Fragments.TabFragments
{
    public class PlannerPracticeFragment : Fragment
    {
        private readonly Context context;
        /// <summary>
        /// Fixed for the fragment's life; the adapter and the item click both index into this list,
        /// so row positions match list positions.
        /// </summary>
        private readonly System.Collections.Generic.List<Portable.ORM.Model.Test> _datalList;
        private ListView _mainListView;

        public PlannerPracticeFragment(Context context)
        {
            List<Portable.ORM.Model.Test> list = DbTest.GetTests(0);
            this._datalList = list.OrderByDescending(o => o.DateTime).ToList();
            this.context = context;
        }

        /// <summary>
        /// Android uses this constructor when it recreates the fragment without a host context; it
        /// records ResumePoint 6 and schedules a restart.
        /// </summary>
        public PlannerPracticeFragment()
        {
            Analytics.TrackEvent("PlannerPracticeFragment() consturction called", new System.Collections.Generic.Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString() }, { "Location", "PlannerPracticeFragment()" }
                    });
            AppSettings.ResumePoint = 6;
            // context is null at this point, so RestartApp works from the application context
            // instead.
            RestartApp();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.ListViewPage, container, false);

            try
            {
                TextView _updateTv = view.FindViewById<TextView>(Resource.Id.updateTv);
                _updateTv.Visibility = ViewStates.Invisible;

                TextView emptytextView = view.FindViewById<TextView>(Resource.Id.emptyDates);
                // A zero width with weight 40 lets the parent LinearLayout size the empty-state
                // text from its share of the spare space instead of from its content.
                LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent);
                param.Weight = 40;
                emptytextView.LayoutParameters = param;

                LinearLayout TableContainer = view.FindViewById<LinearLayout>(Resource.Id.dashBoardItems);
                LinearLayout TheoryTabLayout = view.FindViewById<LinearLayout>(Resource.Id.TheoryTabLayout);
                LinearLayout PraxisTabLayout = view.FindViewById<LinearLayout>(Resource.Id.PraxisTabLayout);
                View theoryUnderscore = view.FindViewById<View>(Resource.Id.theoryUnderscore);
                View praxisUnderscore = view.FindViewById<View>(Resource.Id.praxisUnderscore);
                theoryUnderscore.Visibility = ViewStates.Invisible;
                // The underline under Praxis marks this tab as active; the theory fragment sets
                // the opposite pair.
                praxisUnderscore.Visibility = ViewStates.Visible;
                TheoryTabLayout.Click += TheoryTabLayout_Click;
                PraxisTabLayout.Click += PraxisTabLayout_Click;

                // Only imgPadding is used, as the top padding of the item container.
                GetContextActivity().GetFragmentDimensions(out int WH, out int imgPadding, out int fontSize);
                TableContainer.SetPadding(0, imgPadding, 0, 0);

                _mainListView = view.FindViewById<ListView>(Resource.Id.listView1);

                // With no exams, the progress view and the list are hidden and no adapter is set.
                if (_datalList == null || _datalList.Count == 0)
                {
                    view.FindViewById<LinearLayout>(Resource.Id.progress_view).Visibility = ViewStates.Gone;
                    _mainListView.Visibility = ViewStates.Gone;
                }
                else
                {
                    _mainListView.Adapter = new PlannerListViewAdapter(this.context, _datalList);
                    System.GC.Collect();
                    // Removing the handler before adding it keeps a single subscription if this
                    // path runs again on the same ListView.
                    _mainListView.ItemClick -= _mainListView_ItemClick;
                    _mainListView.ItemClick += _mainListView_ItemClick;
                }
                ActionBarTitleInstallize();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString() }, { "Location", "PlannerPracticeFragment.OnCreateView" }
                    });
            }

            return view;
        }

        private void ActionBarTitleInstallize()
        {
            // Configures the shared action bar: title "Prüfungen", a click handler that does
            // nothing, and no dropdown.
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
        /// A non-MainTabPage context, including null, schedules a restart and yields a new
        /// MainTabPage so the calls that follow have a non-null target.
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
        /// Restarts from the application context on the main looper; NewTask with ClearTask starts
        /// the launcher activity in a fresh task.
        /// </summary>
        private void RestartApp()
        {
            // Main app restart
            Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    Intent mStartActivity = Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(Android.App.Application.Context.PackageName);
                    mStartActivity.AddFlags(ActivityFlags.ClearTask);
                    mStartActivity.AddFlags(ActivityFlags.ClearTop);
                    mStartActivity.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(mStartActivity);
                });

                Analytics.TrackEvent("AppRestarted PlannerPracticeFragment", new System.Collections.Generic.Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString() }
                    });
            });
        }

        /// <summary>
        /// The tapped position indexes _datalList directly: position 3, for example, opens the
        /// fourth newest exam. Its TestId is sent as a string extra with request code 0.
        /// </summary>
        private void _mainListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            Intent intent = new Intent(context, typeof(PlannerDetailActivity));
            intent.PutExtra("testid", this._datalList[e.Position].TestId.ToString());
            StartActivityForResult(intent, 0);
        }
    }
}
