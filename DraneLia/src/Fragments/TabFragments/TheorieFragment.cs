/*
 * Shows a date-filtered list of theory lessons in two tabs, reloading the list from the local
 * database whenever the range, the tab or the fragment's resume state changes. The DateTo setter
 * is the single reload point: it queries DbLesson for the current range and tab and rebuilds the
 * list adapter, so TabClicked, OnResume and the date pickers all work by reassigning DateTo.
 * Picking a range is a chain: the calendar menu item asks for confirmation, the start picker sets
 * DateFrom, whose setter opens the end picker, whose result sets DateTo and reloads. The host
 * activity is reached through the stored context cast to MainTabPage, and when that cast or the
 * current teacher is unavailable the app relaunches itself.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DraneLia.Fragments.BottomSheetFragmants;
using DraneLia.Fragments.EventFragments;
using DraneLia.Fragments.OtherFragmants;
using DraneLia.Library.Adapters;
using Microsoft.AppCenter.Analytics;
using Java.Util;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Portable.ORM.Db;
using Calendar = Portable.ORM.Model.Calendar;
using System.Threading.Tasks;

namespace DraneLia.Fragments.TabFragments
{
    [Activity(Label = "Theorie", Icon = "@drawable/trans", Theme = "@style/MyTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TheorieFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Its row positions match allLessons, because both the adapter and the click handler read
        /// the same list.
        /// </summary>
        private ListView _erfassungListView;
        /// <summary>
        /// Replaced on every DateTo assignment; item clicks index into it by position.
        /// </summary>
        private List<Portable.ORM.Model.Lesson> allLessons;
        private Portable.ORM.Model.Teacher _currenTeacher;
        private Context context;
        /// <summary>
        /// Header of the fourth list column, relabelled per tab.
        /// </summary>
        private TextView col4name_tv_el;
        private View tab1Line;
        private View tab2Line;
        /// <summary>
        /// Cached options menu, set by the first CreateMenu call; while it is null CreateMenu
        /// inflates the menu resource.
        /// </summary>
        private IMenu _menu;

        /// <summary>
        /// Default range spans one month either side of today at midnight, e.g. today 15 March
        /// gives 15 February to 15 April.
        /// </summary>
        DateTime _dateFrom = DateTime.Today.AddMonths(-1);
        DateTime _dateTo = DateTime.Today.AddMonths(1);

        public DateTime DateFrom
        {
            get => _dateFrom;
            set
            {
                _dateFrom = value;
                // Setting the start date immediately opens the end-date picker, so choosing a
                // range is one continuous flow.
                DateSelectTo();
            }
        }

        public DateTime DateTo
        {
            get => _dateTo;
            set
            {
                _dateTo = value;
                // The tab number (1 or 2) is passed as its string form, so the same query serves
                // both tabs.
                allLessons = DbLesson.GetAllLessonsFromTo(DateFrom, DateTo, _tab.ToString());
                // The setter can run before OnCreateView has found the list view; the lessons are
                // still loaded, and the adapter is attached later.
                if (_erfassungListView != null)
                {
                    _erfassungListView.Adapter = new ErfassungListViewAdapter((Activity) context, allLessons, _tab);
                }

                GC.Collect();
            }
        }

        /// <summary>
        /// Selected tab: 1 shows chapters ("Kapitel"), 2 shows modules ("Modul") and hides the add
        /// button.
        /// </summary>
        private int _tab = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="TheorieFragment" /> class.
        /// </summary>
        /// <param name="cont">The cont.</param>
        public TheorieFragment(Context cont)
        {
            context = cont;
        }

        /// <summary>
        /// The parameterless constructor is only used when the fragment is created without a
        /// context. It records the event, stores the resume point and restarts the app. Since
        /// context is null on this path, RestartApp uses the application context instead.
        /// </summary>
        public TheorieFragment()
        {

            Analytics.TrackEvent("TheorieFragment() consturction called", new Dictionary<string, string> { { "UserName", $"{AppSettings.UserName}" }, { "Location", $"TheorieFragment()" } });
            AppSettings.ResumePoint = 8;
            RestartApp();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Use this to return your custom view for this Fragment
#pragma warning disable CS0618 // Typ oder Element ist veraltet

            var view = inflater.Inflate(Resource.Layout.TheorieLayout, container, false);


            try
            {
                // Both libraries are given the host activity here, before any dialog or picker is
                // shown from this fragment.
                CrossCurrentActivity.Current.Init((Activity) context, savedInstanceState);
                UserDialogs.Init((Activity) context);

                _currenTeacher = DbTeacher.GetCurrenTeacher();

                _erfassungListView = view.FindViewById<ListView>(Resource.Id.erfassungListView);

                var main = view.FindViewById<LinearLayout>(Resource.Id.Main);
                var tabLayout = view.FindViewById<LinearLayout>(Resource.Id.layoutTabs);
                var tab1 = view.FindViewById<LinearLayout>(Resource.Id.tab1);
                var tab2 = view.FindViewById<LinearLayout>(Resource.Id.tab2);

                col4name_tv_el = view.FindViewById<TextView>(Resource.Id.col4name_tv_el);

                tab1Line = view.FindViewById<View>(Resource.Id.tab1_line);
                tab2Line = view.FindViewById<View>(Resource.Id.tab2_line);

                // Without module 2 there is nothing to switch between, so the tab strip and both
                // underlines are hidden.
                if (!DbModule.HasThisModule(2))
                {
                    tab1Line.Visibility = tab2Line.Visibility = tabLayout.Visibility = ViewStates.Gone;
                }

                // Only the action bar height is kept; it becomes the top padding so the content
                // starts below the bar.
                GetContextActivity().GetFragmentDimensions(out _, out var actionbarH, out _);

                main.SetPadding(0, actionbarH, 0, 0);

                ActionBarTitleInstallize();

                // Loads the initial list and sets the header and underline for the default tab 1
                // before click handlers are attached.
                TabClicked();

                tab1.Click += TheoryTab1_Click;
                tab2.Click += TheoryTab2_Click;

                _erfassungListView.ItemClick += _erfassungListView_ItemClick;
            }
            catch (Exception ex)
            {
                // Failures are only reported; the inflated view is returned anyway, possibly
                // without handlers or data.
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "UserName", $"{AppSettings.UserName}" },
                    { "Location", "TheorieFragment.OnCreateView" }
                });
            }

            return view;
        }

        private void TheoryTab1_Click(object sender, EventArgs e)
        {
            _tab = 1;

            TabClicked();
        }

        private void TheoryTab2_Click(object sender, EventArgs e)
        {
            _tab = 2;

            TabClicked();
        }

        /// <summary>
        /// Tabs the clicked.
        /// </summary>
        private void TabClicked()
        {
            try
            {
                // Assigning DateTo to itself runs its setter, which reloads the lessons for the
                // newly selected tab.
                var cd = DateTo;
                DateTo = cd;

                if (_tab == 1)
                {
                    col4name_tv_el.Text = "Kapitel";
                    tab1Line.Visibility = ViewStates.Visible;
                    tab2Line.Visibility = ViewStates.Invisible;
                }
                else
                {
                    col4name_tv_el.Text = "Modul";
                    tab1Line.Visibility = ViewStates.Invisible;
                    tab2Line.Visibility = ViewStates.Visible;
                }

                // Checked again after the tab branch so the underline visibility set above does
                // not reappear when module 2 is absent.
                if (!DbModule.HasThisModule(2))
                {
                    tab1Line.Visibility = tab2Line.Visibility = ViewStates.Gone;
                }

                // Refreshes the add button's visibility for the current tab.
                CreateMenu(_menu);
            }
            catch
            {}
        }

        private void RestartApp()
        {
            // The relaunch is posted to the main looper because starting an activity from the
            // background task would be off the UI thread; the analytics event is sent from the
            // background thread after posting.
            Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    // The application context is used instead of the stored context, which can be
                    // null on the parameterless-constructor path.
                    var appContext = global::Android.App.Application.Context;
                    var mStartActivity = appContext.PackageManager.GetLaunchIntentForPackage(appContext.PackageName);
                    // ClearTop, NewTask and ClearTask together start the launch activity in a
                    // fresh task, dropping the current activity stack.
                    mStartActivity.AddFlags(ActivityFlags.ClearTop);
                    mStartActivity.AddFlags(ActivityFlags.NewTask);
                    mStartActivity.AddFlags(ActivityFlags.ClearTask);
                    global::Android.App.Application.Context.StartActivity(mStartActivity);
                });

                Analytics.TrackEvent("AppRestarted TheorieFragment", new Dictionary<string, string> { { "UserName", $"{AppSettings.UserName}" } });
            });
        }

        public override void OnResume()
        {
            base.OnResume();
            // Reassigning DateTo reloads the list, so lessons added or edited in a bottom sheet
            // appear on return.
            var cd = DateTo;
            DateTo = cd;

            if (_currenTeacher == null)
            {
                _currenTeacher = DbTeacher.GetCurrenTeacher();
            }

            // Still no teacher after a fresh database lookup means the app cannot show lessons, so
            // it relaunches.
            if (_currenTeacher == null)
            {
                RestartApp();
            }
        }

        private void _erfassungListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes allLessons directly, relying on the adapter being built from that
            // same list.
            var cal = DbCalendar.GetCalendarByLessonId(allLessons[e.Position].LessonId);

#pragma warning disable CS0184 // Der Operand der IS-Operands ist immer vom gleichen Typ
            if (context is MainTabPage)
#pragma warning restore CS0184 // Der Operand der IS-Operands ist immer vom gleichen Typ
            {
                // OnResume is passed as the callback so the list reloads after the sheet changes a
                // lesson.
                var modalBtnSheet = new TheoriestundeClick((MainTabPage)context, cal, OnResume);
                modalBtnSheet.SetStyle(AndroidX.Fragment.App.DialogFragment.StyleNormal, Resource.Style.CustomBottomSheetDialogFragmentTheme);
                modalBtnSheet.Show(((FragmentActivity)context).SupportFragmentManager, "modalMenu");
            }
            else
                RestartApp();
        }

        private void ActionBarTitleInstallize()
        {
            GetContextActivity().SetActionBarTitle("Theorie");
            // An empty handler keeps this tab's title from reacting to taps, and the dropdown is
            // hidden as this view has no dropdown choice.
            GetContextActivity().SetActionBarClickHandler(() => { });
            GetContextActivity().SetActionBarDropdownVisibility(false);
        }

        /// <summary>
        /// Gets the context activity.
        /// </summary>
        /// <returns></returns>
        private MainTabPage GetContextActivity()
        {
#pragma warning disable CS0184 // Der Operand der IS-Operands ist immer vom gleichen Typ
            if (context is MainTabPage activity)
#pragma warning restore CS0184 // Der Operand der IS-Operands ist immer vom gleichen Typ
                return activity;

            // When the context is not MainTabPage the app is relaunched and a new, unattached
            // MainTabPage is returned so callers can continue without a null check.
            RestartApp();
            return new MainTabPage();
        }

        /// <summary>
        /// ersfassung activity create menu
        /// </summary>
        /// <param name="menu">The menu.</param>
        public void CreateMenu(IMenu menu)
        {

            // Inflation happens only while no menu is cached; later calls reuse the existing items
            // and only update their flags.
            if (_menu == null)
                GetContextActivity().MenuInflater.Inflate(Resource.Menu.erfassungmenu, menu);

            var fab = menu.FindItem(Resource.Id.fab);
            fab.SetShowAsAction(ShowAsAction.Always);
            // The add button is shown on tab 1 only.
            fab.SetVisible(!(_tab == 2));


            var icon = menu.FindItem(Resource.Id.calendar);
            icon.SetShowAsAction(ShowAsAction.Always);

            // Cached so TabClicked can refresh visibility later without a menu argument from the
            // activity.
            _menu = menu;

        }

        /// <summary>
        /// erfassung activity options menu
        /// </summary>
        /// <param name="item">The item.</param>
        public bool MenuSelected(IMenuItem item)
        {
            var id = item.ItemId;

            if (id == Resource.Id.fab)
            {
                var actDateTime5 = DateTime.Now;
                // Rounds the start time down to a multiple of five minutes, e.g. 10:37 gives
                // remainder 2 and a start of 10:35; seconds are left unchanged.
                var rest5 = (actDateTime5.Minute % 5);
                actDateTime5 = actDateTime5.AddMinutes(-rest5);

                var modalBtnSheet = new TheoriestundeFragment(context, actDateTime5, OnResume, _currenTeacher);
                modalBtnSheet.SetStyle(AndroidX.Fragment.App.DialogFragment.StyleNormal, Resource.Style.CustomBottomSheetDialogFragmentThemeShadow);
                modalBtnSheet.Show(((FragmentActivity)context).SupportFragmentManager, "modalMenu");
            }
            else if (id == Resource.Id.calendar)
            {
                // A confirmation comes first because two pickers follow in a row; cancelling
                // leaves the range unchanged.
                UserDialogs.Instance.Confirm(new ConfirmConfig
                {
                    Message = "Bitte wählen Sie das Start- und Enddatum aus, um die Theorie anzuzeigen.",
                    OkText = "Weiter",
                    CancelText = "Abbrechen",
                    OnAction = b =>
                    {
                        if (!b) return;

                        try
                        {
                            DateSelectFrom();
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", $"{AppSettings.UserName}" } });
                        }
                    }
                });
            }

            // Every item, handled or not, is passed on to the base handler, whose result is
            // returned.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Datums the select from.
        /// </summary>
        private void DateSelectFrom()
        {
            try
            {
                DatePickerFragment.NewInstance(time =>
                    {
                        // Hour and minute come from the picker and seconds are zeroed; assigning
                        // DateFrom then opens the end-date picker.
                        DateFrom = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0);
                    }
                    , DateFrom)
                    .Show(((Activity) context).FragmentManager,
                        "EfasungDateFromTag");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "UserName", $"{AppSettings.UserName}" },
                    { "Location", "ErfasungActivity.DateSelectFrom" }
                });
            }
        }

        /// <summary>
        /// Datums the select to.
        /// </summary>
        private void DateSelectTo()
        {
            try
            {
                DatePickerFragment.NewInstance(time =>
                    {
                        // The picked end day counts whole.
                        DateTo = new DateTime(time.Year, time.Month, time.Day, 23, 59, 59);
                    }
                    , DateTo)
                    .Show(((Activity) context).FragmentManager,
                        "EfasungDateToTag");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "UserName", $"{AppSettings.UserName}" },
                    { "Location", "ErfasungActivity.DateSelectTo" }
                });
            }
        }

        /// <summary>
        /// Reloads the list and rechecks the teacher after any activity started from this fragment
        /// returns, whatever the result code.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            OnResume();
        }
    }
}
