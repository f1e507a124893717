/*
 * Shows the current teacher's students in a list with two tabs, a name search and a filter or
 * reset menu, inside a MainTabPage host. OnCreateView sets up the layout and tabs, and TabClicked,
 * OnResume and the reset item all call Populate. Populate reloads AllstudensList from DbStudent
 * unless IsFiltered is set, copies it into _filteredStudentList for the adapter, and re-applies
 * any search query. A row click opens StudentDetailedActivity, or in pick mode returns the chosen
 * student id to the host and finishes it. The static fields IsFiltered, AllstudensList and the
 * scroll position are shared across instances, and a usable instance needs the Context
 * constructor, since GetContextActivity restarts the app when context is not a MainTabPage.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.Widget;

using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content.PM;
using Android.Widget;
using Diacritics.Extensions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DraneLia.Activities;
using DraneLia.Fragments.BottomSheetFragmants;
using static Android.Widget.AdapterView;
using Portable.ORM.Db;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Analytics;
using Plugin.CurrentActivity;
using Microsoft.AppCenter.Crashes;
using Portable.ORM.Model;
using Portable.Helpers;
using DraneLia.Library.Adapters;

namespace DraneLia.Fragments.TabFragments
{
    [Activity(Label = "Kunden", Icon = "@drawable/trans", ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/MyTheme")]
    public class StudentFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// True opens the student's details on row click. False is pick mode, where the click
        /// returns the student id to the calling activity.
        /// </summary>
        private bool _rowclickable = true;
        /// <summary>
        /// While true, Populate keeps the current AllstudensList instead of reloading it from the
        /// database. It is cleared on view creation, tab change, the reset item, and when a
        /// filtered list turns out empty.
        /// </summary>
        public static bool IsFiltered = false;
        /// <summary>
        /// Backs the adapter, and item clicks index into it by position, so it must always match
        /// what the list view shows.
        /// </summary>
        private List<Student> _filteredStudentList;
        public static List<Student> AllstudensList;
        private AndroidX.AppCompat.Widget.SearchView _searchView;
        /// <summary>
        /// Either 1 or 2. It selects the module passed to GetAllStudents, the adapter, the detail
        /// intent's "modul" extra and FilterActivity._modul.
        /// </summary>
        int _tab = 1;
        private LinearLayout mainLayout;
        private ListView _studentListView;
        private Teacher _currentTeacher;
        /// <summary>
        /// Static, so the last scroll or click position carries across fragment instances and is
        /// restored with SetSelection in Populate.
        /// </summary>
        private static int _currentscrollposition = 0;
        /// <summary>
        /// Must be a MainTabPage; every host call goes through GetContextActivity, which restarts
        /// the app otherwise.
        /// </summary>
        private Context context;
        View view;
        private IMenu _menu;
        private View tab1Line; View tab2Line;

        public StudentFragment(Context cntx)
        {
            context = cntx;
        }

        public StudentFragment()
        {
            // Without a context this instance cannot reach its host, so the parameterless path
            // only logs, sets ResumePoint to 1 and restarts the app.
            Analytics.TrackEvent("StudentFragment() consturction called",
                            new Dictionary<string, string> {
                                { "UserName", AppSettings.UserName.ToString() },
                                { "Location", "StudentFragment()" }
                            });
            AppSettings.ResumePoint = 1;
           RestartApp();
        }

        public override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // Inflated before the try block, so the view is still returned even if any of the
            // setup below throws.
            view = inflater.Inflate(Resource.Layout.fragment_theory4, container, false);

            try
            {
                AndroidShortcuts.LoadDbForShortcutsIfNotLoaded(GetContextActivity().Intent);

                IsFiltered = false;
                // Only the exact string "false" turns on pick mode. A missing extra gives null,
                // which keeps rows clickable.
                _rowclickable = GetContextActivity().Intent.GetStringExtra("rowcklikable") == "false" ? false : true;

                if (!_rowclickable)
                {
                    GetContextActivity().RequestWindowFeature(WindowFeatures.NoTitle);
                }

                CrossCurrentActivity.Current.Init(GetContextActivity(), savedInstanceState);
                UserDialogs.Init(GetContextActivity());



                mainLayout = view.FindViewById<LinearLayout>(Resource.Id.mainlayout);
                var toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
                var tableLayoutTabs = view.FindViewById<LinearLayout>(Resource.Id.tablayoutTheory);
                var tab1 = view.FindViewById<LinearLayout>(Resource.Id.theoryTab1);
                var tab2 = view.FindViewById<LinearLayout>(Resource.Id.theoryTab2);

                tab1Line = view.FindViewById<View>(Resource.Id.theoryTab1_Line);
                tab2Line = view.FindViewById<View>(Resource.Id.theoryTab2_Line);

                // Without the THEORY module both underlines and the whole tab strip are hidden,
                // leaving a single list.
                if (!DbModule.HasThisModule(Module.THEORY))
                {
                    tab1Line.Visibility = tab2Line.Visibility = tableLayoutTabs.Visibility = ViewStates.Gone;
                }
                toolbar.Visibility = ViewStates.Gone;

                


                // Only height is used: it becomes the top padding so the list starts below the
                // host's action bar area.
                GetContextActivity().GetFragmentDimensions(out var width, out var height, out var statusHeight);
                GetContextActivity().SetActionBarClickHandler(() =>
                {
                    
                });
                GetContextActivity().SetActionBarDropdownVisibility(false);

                GetContextActivity().SetActionBarTitle("Kunden");


                mainLayout.SetPadding(0, height, 0, 0);

                // Loads the list for tab 1 right away. OnResume runs after OnCreateView and calls
                // Populate again, so the first show queries twice.
                TabClicked();




                tab1.Click += TheoryTab1_Click;
                tab2.Click += TheoryTab2_Click;

                // Creates the "student" table through the repository.
                DbRepository.CreateTable("student");

                _currentTeacher = DbTeacher.GetCurrenTeacher();


            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>() {
                  { "UserName", AppSettings.UserName.ToString() },
                  { "Location", "StudentFragment.OnCreateView" }
                 });

            }
            return view;
        }

        /// <summary>
        /// Switches to module 1 and reloads, which also resets the filter and scroll position.
        /// </summary>
        void TheoryTab1_Click(object sender, EventArgs e)

        {

            _tab = 1;
            TabClicked();
        }

        /// <summary>
        /// Switches to module 2 and reloads the same way as tab 1.
        /// </summary>
        void TheoryTab2_Click(object sender, EventArgs e)
        {

            _tab = 2;

            TabClicked();
        }

        /// <summary>
        /// Reloads the list for _tab, then moves the underline. Invisible rather than Gone keeps
        /// the inactive tab's line taking up space, so the tabs don't shift.
        /// </summary>
        private void TabClicked()

        {
            try
            {
                IsFiltered = false;
                _currentscrollposition = 0;
                Populate();



                if (!DbModule.HasThisModule(Module.THEORY))
                {
                    tab1Line.Visibility = ViewStates.Gone;
                    tab2Line.Visibility = ViewStates.Gone;
                        
                }
                else
                {
                    if (_tab == 1)
                    {
                        tab1Line.Visibility = ViewStates.Visible;
                        tab2Line.Visibility = ViewStates.Invisible;

                    }

                    else
                    {
                        tab1Line.Visibility = ViewStates.Invisible;
                        tab2Line.Visibility = ViewStates.Visible;
                    }

                }


            }


            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>() {
                  { "UserName", AppSettings.UserName.ToString() },
                  { "Location", "StudentFragment.TabClicked" },
                  { "Line", StaticGlobalHelper.GetLineNumber(e).ToString() }
                 });
            }
        }

        /// <summary>
        /// Matches a substring of either first name or surname after removing diacritics and
        /// lowercasing both sides. For example, "jose" finds "José Ruiz" because both reduce to
        /// "jose". An empty or null query shows a full copy of AllstudensList.
        /// </summary>
        private void Search(string text)
        {
            try
            {
                _filteredStudentList.Clear();

                if (string.IsNullOrEmpty(text))
                {
                    _filteredStudentList = new List<Student>(AllstudensList);
                }
                else
                {

                    foreach (var item in AllstudensList)
                    {

                        var firstName = item.StudentName.RemoveDiacritics().ToLower();
                        var lastName = item.StudentSurname.RemoveDiacritics().ToLower();
                        var searchableValue = text.RemoveDiacritics().ToLower();

                        if (firstName.Contains(searchableValue.ToLower()) || lastName.Contains(searchableValue))
                        {
                            _filteredStudentList.Add(item);
                        }



                    }

                }

                // A fresh adapter is built on every keystroke so the list view reflects the new
                // _filteredStudentList instance.
                _studentListView.Adapter = new StudentListViewAdapter(GetContextActivity(), _filteredStudentList, _tab);

            }


            catch (Exception e)
            {
                // On any error the filtered list falls back to a full copy of all students.
                _filteredStudentList = new List<Student>(AllstudensList);

                Crashes.TrackError(e, new Dictionary<string, string>() {
                  { "UserName", AppSettings.UserName.ToString() },
                  { "Location", "Search" },
                  { "Line", StaticGlobalHelper.GetLineNumber(e).ToString() }
                 });
            }
        }

        /// <summary>
        /// Remembers the clicked position so returning to the list scrolls back to it. The id comes
        /// from _filteredStudentList, so it is correct while a search is active.
        /// </summary>
        private void StudentListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            _currentscrollposition = e.Position;
            Intent intent = new Intent(GetContextActivity(), typeof(StudentDetailedActivity));
            intent.PutExtra("studentid", _filteredStudentList[e.Position].StudentId.ToString());
            intent.PutExtra("modul", _tab.ToString());
            StartActivity(intent);
        }

        /// <summary>
        /// Pick-mode handler. It puts the clicked student's id on the result intent, sets Result.Ok
        /// on the host activity and finishes it, so nothing is opened here.
        /// </summary>
        private void StudentListView_ReturnResult(object sender, ItemClickEventArgs e)
        {
            _currentscrollposition = e.Position;
            var intent = new Intent(GetContextActivity(), typeof(FahrstundeFragment));
            intent.PutExtra("studentid", _filteredStudentList[e.Position].StudentId.ToString());

            GetContextActivity().SetResult(Result.Ok, intent);
            GetContextActivity().Finish();
        }

        /// <summary>
        /// Restarts from the package launch intent with ClearTop, ClearTask and NewTask, so the
        /// existing back stack is discarded. It uses the application context, so it works without
        /// the Context from the constructor.
        /// </summary>
        void RestartApp()
        {
            // The launch is posted to the main looper from a background task. The analytics event
            // is sent from that task and can fire before the restart intent starts.
            Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    var appContext = Android.App.Application.Context;
                    var intent = appContext.PackageManager.GetLaunchIntentForPackage(appContext.PackageName);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.ClearTask);
                    intent.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(intent);



                  
                });

                Analytics.TrackEvent("AppRestarted StudentFragment",
                new Dictionary<string, string> {
                { "UserName", AppSettings.UserName.ToString() },
                
                });
            });
        }
        /// <summary>
        /// Tries to load the current teacher again if none was found during view creation. If there
        /// is still none, the app restarts, but Populate below runs regardless.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();


            if (_currentTeacher == null)
            {
                _currentTeacher = DbTeacher.GetCurrenTeacher();
            }
            if (_currentTeacher == null)
            {
                RestartApp();
            }

            Populate();
        }


        /// <summary>
        /// Filtered path: an empty filtered result shows a notice and clears IsFiltered, so the
        /// same call falls through to a full database reload. A null AllstudensList makes "?.Count
        /// &lt; 1" false, so that case skips the notice and reaches the later null check instead.
        /// </summary>
        private void Populate()
        {

            try
            {
                if (IsFiltered)
                {
                    if (AllstudensList?.Count < 1)
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(GetContextActivity());
                        alert.SetTitle("Keine Kunden mit dieser Filtereinstellung gefunden.");
                        alert.SetNeutralButton("OK", (senderAlert, args2) => { });

                        Dialog dialog = alert.Create();

                        dialog.Show();

                        IsFiltered = false;
                    }
                }

                if (!IsFiltered)
                {
                    // Convert.ToBoolean returns false for a missing extra and true for "true" in
                    // any case. Any other text throws a FormatException, which the outer catch
                    // logs, leaving the list unloaded.
                    if (Convert.ToBoolean(GetContextActivity().Intent.GetStringExtra("showallstudents")))
                    {
                        AllstudensList = new List<Student>(DbStudent.GetAllStudents(_tab, true));
                    }
                    else
                    {
                        AllstudensList = new List<Student>(DbStudent.GetAllStudents(_tab, false));
                    }
                }



                // With no students, OK on the dialog finishes the host activity, and the list view
                // is left without an adapter.
                if (AllstudensList == null || !AllstudensList.Any())
                {
                    AlertDialog.Builder alert = new AlertDialog.Builder(GetContextActivity());
                    alert.SetTitle("Ihnen sind keine Kunden zugewiesen.");
                    alert.SetMessage("Bitten Sie Ihren Vorgesetzten, Ihnen neue Studenten zuzuweisen");
                    alert.SetNeutralButton("OK", (senderAlert, args2) => { GetContextActivity().Finish(); });

                    Dialog dialog = alert.Create();

                    dialog.Show();
                }
                else
                {
                    _filteredStudentList = new List<Student>(AllstudensList);
                    _studentListView = view.FindViewById<ListView>(Resource.Id.studentlist);
                    _studentListView.FastScrollEnabled = true;


                    // Once the menu exists, the current query is re-applied, so a reload after
                    // filtering or a tab change keeps the search text in effect.
                    if (_searchView != null)
                    {
                        Search(_searchView.Query);
                    }
                    else
                    {

                        _studentListView.Adapter = new StudentListViewAdapter(GetContextActivity(), _filteredStudentList, _tab);
                    }
                    GC.Collect();

                    if (_rowclickable)
                    {
                        // Removing the handler before adding it keeps repeated Populate calls from
                        // attaching it several times, which would fire the click more than once.
                        _studentListView.ItemClick -= StudentListView_ItemClick;
                        _studentListView.ItemClick += StudentListView_ItemClick;
                    }
                    else
                    {

                        // Same remove-then-add pattern for the pick-mode handler.
                        _studentListView.ItemClick -= StudentListView_ReturnResult;
                        _studentListView.ItemClick += StudentListView_ReturnResult;
                    }
                }
                try
                {
                    if (_studentListView != null)
                    {
                        _studentListView.Scroll += _studentListView_Scroll;

                        // Restores the saved position, which is 0 after a tab change, a reset or a
                        // new filter.
                        _studentListView.SetSelection(_currentscrollposition);
                    }

                }

                catch (Exception e)
                {
                    Crashes.TrackError(e, new Dictionary<string, string>()
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                    });

                }
                // Refreshes the filter and reset items, since IsFiltered may have been cleared
                // above.
                InvalidateOptionsMenu();
            }


            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>() {
                  { "UserName", AppSettings.UserName.ToString() },
                  { "Location", "StudentFragment.Populate" },
                  { "Line", StaticGlobalHelper.GetLineNumber(e).ToString() }
                 });
            }
        }

        /// <summary>
        /// Shows exactly one of the two items: filter when unfiltered, reset when filtered. Both
        /// stay in the action bar. Nothing happens before CreateMenu has stored the menu.
        /// </summary>
        private void InvalidateOptionsMenu()
        {
            try
            {
                if (_menu != null)
                {
                    var filter = _menu.FindItem(Resource.Id.action_filterstudent);
                    filter.SetVisible(!IsFiltered);

                    var unfilter = _menu.FindItem(Resource.Id.itemreset);
                    unfilter.SetVisible(IsFiltered);

                    filter.SetShowAsAction(ShowAsAction.Always);
                    unfilter.SetShowAsAction(ShowAsAction.Always);
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>() {
                  { "UserName", AppSettings.UserName.ToString() },
                  { "Location", "StudentFragment.InvalidateOptionsMenu" },
                  { "Line", StaticGlobalHelper.GetLineNumber(e).ToString() }
                 });
            }

        }


        private void _studentListView_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {

            // Tracks the first visible row so Populate can scroll back to it after a reload or on
            // return from another activity.
            _currentscrollposition = e.FirstVisibleItem;
         
        }

        /// <summary>
        /// Called by the host with its menu. It inflates teacher_menu, keeps the menu for
        /// InvalidateOptionsMenu, and hooks the search view so every text change runs Search.
        /// </summary>
        public void CreateMenu(IMenu menu)
        {
            try
            {
                GetContextActivity().MenuInflater.Inflate(Resource.Menu.teacher_menu, menu);
                _menu = menu;
                var searchStudent = menu.FindItem(Resource.Id.action_id_search_student);
                _searchView = (AndroidX.AppCompat.Widget.SearchView)AndroidX.Core.View.MenuItemCompat.GetActionView(searchStudent);

                _searchView.QueryTextChange += (object sender, AndroidX.AppCompat.Widget.SearchView.QueryTextChangeEventArgs e) =>
                {
                    Search(e?.NewText);
                };

                InvalidateOptionsMenu();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>() {
                  { "UserName", AppSettings.UserName.ToString() },
                  { "Location", "StudentFragment.CreateMenu" },
                  { "Line", StaticGlobalHelper.GetLineNumber(e).ToString() }
                 });
            }

        }

        /// <summary>
        /// Reset reloads all students from the database. Filter stores the module in
        /// FilterActivity's static _modul before starting it for a result on the host with request
        /// code 0, with the scroll position reset ahead of the next load.
        /// </summary>
        public void MenuSelected(IMenuItem item)
        {
            Intent intent;
            switch (item.ItemId)
            {


                case Resource.Id.itemreset:

                    IsFiltered = false;
                    _currentscrollposition = 0;
                    Populate();

                    break;

                case Resource.Id.action_filterstudent:
                    _currentscrollposition = 0;
                    intent = new Intent(GetContextActivity(), typeof(FilterActivity));
                    FilterActivity._modul = _tab;

                    GetContextActivity().StartActivityForResult(intent, 0);
                    break;

            }

        }

        /// <summary>
        /// Returns the constructor's context as a MainTabPage. Otherwise it triggers an app restart
        /// and returns a new MainTabPage, so callers still receive a non-null object.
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
    }
}
