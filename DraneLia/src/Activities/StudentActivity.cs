/*
 * Lists students from the local database with a name search that ignores case and diacritics, plus
 * optional filtering through FilterActivity. Tapping a student opens the detail screen, or, when
 * the "rowcklikable" extra is "false", returns the student's id to the caller and closes. OnCreate
 * reads the extras and wires up the search view. OnResume reloads the current teacher, restarting
 * the app if there is none, and then calls Populate. Populate rebuilds AllstudensList unless a
 * filter is active, copies it into _filteredStudentList and attaches a new adapter and click
 * handler. Click positions index _filteredStudentList, so that list must match what the adapter
 * shows.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Portable.ORM.Model;
using Portable.ORM.Db;
using System.Collections.Generic;
using DraneLia.Library.Adapters;
using DraneLia.Library.Other;
using AndroidX.AppCompat.App;
using Diacritics.Extensions;
using System;
using System.Linq;
using DraneLia.Fragments.BottomSheetFragmants;
using Android.Views;
using Android.Content.PM;
using System.Threading.Tasks;
using Portable.Helpers;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using SearchView = Android.Widget.SearchView;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DraneLia.Activities
{
  [Activity(Label = "Kunden", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/trans", Name = "de.zalmelin.fahrschule.StudentActivity", Exported = true)]
  public class StudentActivity : AppCompatActivity
  {
    /// <summary>
    /// Public and static, so it is visible outside this activity; while true, Populate keeps
    /// AllstudensList as it is instead of reloading it from the database.
    /// </summary>
    public static bool IsFiltered = false;
    /// <summary>
    /// The full, unsearched list the search runs against; being static, it outlives a single
    /// instance of this activity.
    /// </summary>
    public static List<Student> AllstudensList;
    /// <summary>
    /// The rows the adapter shows; item-click positions index into this list, so it has to be
    /// replaced together with the adapter.
    /// </summary>
    List<Student> _filteredStudentList;
    SearchView _searchView;
    ListView _studentListView;
    /// <summary>
    /// Stays 1 when the "modul" extra is absent; a present but non-numeric extra leaves it 0,
    /// because TryParse writes 0 on failure.
    /// </summary>
    int _modul = 1;
    bool _rowclickable = true;
    Teacher _currentTeacher;
    /// <summary>
    /// Static, so the last scroll position carries over to a new instance and Populate restores it
    /// with SetSelection.
    /// </summary>
    static int _currentscrollposition;


    public override bool OnCreateOptionsMenu(IMenu menu)
    {
      MenuInflater.Inflate(Resource.Menu.studentactivity_actions, menu);

      IMenuItem currentMenuItem = menu.FindItem(Resource.Id.action_filtering);
      // The filter and remove-filter actions are shown one at a time depending on IsFiltered;
      // Populate calls InvalidateOptionsMenu so this runs again after every reload.
      currentMenuItem.SetVisible(!IsFiltered);
      currentMenuItem.SetShowAsAction(ShowAsAction.Always);

      IMenuItem removeFilter = menu.FindItem(Resource.Id.action_remove_student_filters);
      removeFilter.SetVisible(IsFiltered);
      removeFilter.SetShowAsAction(ShowAsAction.Always);

      return base.OnCreateOptionsMenu(menu);
    }

    public override bool OnOptionsItemSelected(IMenuItem item)
    {
      switch (item.ItemId)
      {
        case Resource.Id.action_remove_student_filters:
          IsFiltered = false;
          // The scroll position is reset before reloading so the unfiltered list opens at the top.
          _currentscrollposition = 0;
          Populate();
          break;
        case Resource.Id.action_filtering:
          _currentscrollposition = 0;
          Intent intent = new Intent(this, typeof(FilterActivity));
          // When this activity comes back to the front, OnResume runs Populate again with whatever
          // filter state is then set.
          StartActivityForResult(intent, 0);
          break;
      }

      return base.OnOptionsItemSelected(item);
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      SetContentView(Resource.Layout.activity_student);

      AndroidShortcuts.LoadDbForShortcutsIfNotLoaded(Intent);

      // Reset on every creation so that a filter flag left in the static field by an earlier
      // instance is not applied.
      IsFiltered = false;

      var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

      LinearLayout bottomButtons = FindViewById<LinearLayout>(Resource.Id.bottomColoredButtonsLayout);
      View bottomButtonsBorder = FindViewById<View>(Resource.Id.bottomColoredButtonsLayoutBorder);
      View topBorder = FindViewById<View>(Resource.Id.topBorder);

      _searchView = FindViewById<SearchView>(Resource.Id.SearchView);
      bottomButtons.Visibility = bottomButtonsBorder.Visibility = topBorder.Visibility = ViewStates.Gone;

      // Any value other than the exact string "false", including a missing extra, keeps rows
      // clickable and the toolbar visible.
      _rowclickable = Intent.GetStringExtra("rowcklikable") != "false";

      if (!_rowclickable)
      {
        toolbar.Visibility = ViewStates.Gone;
      }
      else
      {
        SetSupportActionBar(toolbar);
      }

      Convert.ToBoolean(Intent.GetStringExtra("showallstudents"));


      if ((Intent.GetStringExtra("modul") != null))
      {
        int.TryParse(Intent.GetStringExtra("modul"), out _modul);
      }

      _searchView.Visibility = ViewStates.Visible;
      _searchView.QueryTextChange += SearchView_QueryTextChange;
      _searchView.Click += _searchView_Click;
      // Ensures the student table exists before Populate queries students in OnResume.
      DbRepository.CreateTable("student");
      _currentTeacher = DbTeacher.GetCurrenTeacher();

    }

    private void _searchView_Click(object sender, EventArgs e)
    {
      _searchView.OnActionViewExpanded();
    }

    void SearchView_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
    {
      try
      {
        if (e != null)
        {
          string text = e?.NewText;
          // For empty text the cleared list is replaced by a fresh copy of AllstudensList, so
          // every student is shown again.
          _filteredStudentList.Clear();

          if (string.IsNullOrEmpty(text))
          {
            _filteredStudentList = new List<Student>(AllstudensList);
          }
          else
          {
            // Both name fields and the query have diacritics removed and are lowered; example: the
            // query "Müll" becomes "mull" and matches the surname "Müller", which becomes
            // "muller".
            foreach (Student student in AllstudensList)
            {
              string lowerStudentName = student.StudentName.RemoveDiacritics().ToLower();
              string lowerStudentSurname = student.StudentSurname.RemoveDiacritics().ToLower();
              string UpperInput = text.RemoveDiacritics().ToLower();

              if (lowerStudentName.Contains(UpperInput.ToLower()) || lowerStudentSurname.Contains(UpperInput))
              {
                _filteredStudentList.Add(student);
              }
            }
          }

          // A new adapter is built on every text change, keeping the adapter and
          // _filteredStudentList in step.
          _studentListView.Adapter = new StudentListViewAdapter(this, _filteredStudentList, _modul);
          System.GC.Collect();
        }
      }
      catch (Exception ex)
      {
        // On failure the filtered list falls back to all students, or to an empty list if none are
        // loaded, so it is never left null.
        if (AllstudensList != null)
        {
          _filteredStudentList = new List<Student>(AllstudensList);
        }
        else
        {
          _filteredStudentList = new List<Student>();
        }

        Crashes.TrackError(ex, new Dictionary<string, string> {
                                                        { "UserName", AppSettings.UserName.ToString()},
                                                        { "Location", "searchView_QueryTextChange"},
                                                        { "Line", ex.GetLineNumber().ToString()} });
      }
    }

    void StudentListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
    {
      // Remembered so that returning from the detail screen restores this row.
      _currentscrollposition = e.Position;

      Intent intent = new Intent(this, typeof(StudentDetailedActivity));
      intent.PutExtra("studentid", _filteredStudentList[e.Position].StudentId.ToString());

      StartActivity(intent);
    }

    void StudentListView_ReturnResult(object sender, AdapterView.ItemClickEventArgs e)
    {
      _currentscrollposition = e.Position;

      // The intent only carries the "studentid" extra back through SetResult; Finish then closes
      // this picker.
      Intent intent = new Intent(this, typeof(FahrstundeFragment));
      intent.PutExtra("studentid", _filteredStudentList[e.Position].StudentId.ToString());

      SetResult(Result.Ok, intent);
      Finish();
    }

    void RestartApp()
    {
      // Relaunches the package's launcher activity with ClearTask and NewTask, dropping the
      // current task so the start flow runs again; the launch is posted to the UI thread while the
      // analytics event is sent from the background task.
      Task.Run(() =>
      {
        RunOnUiThread(() =>
        {
          Intent intent = BaseContext.PackageManager.GetLaunchIntentForPackage(BaseContext.PackageName);
          intent.AddFlags(ActivityFlags.ClearTask);
          intent.AddFlags(ActivityFlags.ClearTop);
          intent.AddFlags(ActivityFlags.NewTask);

          Application.Context.StartActivity(intent);
        });

        Analytics.TrackEvent("AppRestarted StundentActivity", new Dictionary<string, string> {
                                                         { "UserName", AppSettings.UserName.ToString() }
                                                         });
      });
    }

    protected override void OnResume()
    {
      base.OnResume();

      // The teacher is looked up again in case it was missing at creation; if it is still null the
      // app restarts, and Populate runs regardless.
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

    void Populate()
    {

      // A filter that produced no students shows a notice and clears IsFiltered, so the block
      // below reloads the full list from the database.
      if (IsFiltered && (AllstudensList.Count < 1))
      {
        AlertDialog.Builder alert1 = new AlertDialog.Builder(this);
        alert1.SetTitle("Keine Kunden mit dieser Filtereinstellung gefunden.");
        alert1.SetNeutralButton("OK", (senderAlert, args2) =>
        {
        });
        alert1.Create().Show();

        IsFiltered = false;
      }

      if (!IsFiltered)
      {
        // Convert.ToBoolean returns false for a null string, so a missing "showallstudents" extra
        // takes the second branch.
        if (Convert.ToBoolean(Intent.GetStringExtra("showallstudents")))
        {
          AllstudensList = new List<Student>(DbStudent.GetAllStudents(1, true));
        }
        else
        {
          AllstudensList = new List<Student>(DbStudent.GetAllStudents(1, false));
        }
      }

      // With no students, OK on the dialog closes the activity and the list view is not set up in
      // this call.
      if ((AllstudensList == null) || (!AllstudensList.Any()))
      {
        AlertDialog.Builder alert2 = new AlertDialog.Builder(this);
        alert2.SetTitle("Ihnen sind keine Kunden zugewiesen.");
        alert2.SetMessage("Bitten Sie Ihren Vorgesetzten, Ihnen neue Studenten zuzuweisen");

        alert2.SetNeutralButton("OK", (senderAlert, args2) =>
        {
          this.Finish();
        });

        alert2.Create().Show();
      }
      else
      {
        _filteredStudentList = new List<Student>(AllstudensList);

        _studentListView = FindViewById<ListView>(Resource.Id.studentListView1);
        _studentListView.FastScrollEnabled = true;
        _studentListView.Adapter = new StudentListViewAdapter(this, _filteredStudentList, _modul);
        System.GC.Collect();

        if (_rowclickable)
        {
          // Removing before adding keeps one subscription, although Populate runs on every resume.
          _studentListView.ItemClick -= StudentListView_ItemClick;
          _studentListView.ItemClick += StudentListView_ItemClick;
        }
        else
        {
          _studentListView.ItemClick -= StudentListView_ReturnResult;
          _studentListView.ItemClick += StudentListView_ReturnResult;
        }
      }

      try
      {
        // _studentListView is still null if no Populate call has yet reached the branch that looks
        // it up.
        if (_studentListView != null)
        {
          _studentListView.Scroll += _studentListView_Scroll;
          _studentListView.SetSelection(_currentscrollposition); // scroll to position
        }
      }
      catch (Exception ex)
      {
        Dictionary<string, string> properties = new Dictionary<string, string>
            {
                  {"UserName", AppSettings.UserName.ToString()}
            };

        Crashes.TrackError(ex, properties);
      }

      InvalidateOptionsMenu();
    }

    private void _studentListView_Scroll(object sender, AbsListView.ScrollEventArgs e)
    {
      // Tracks the top visible row so the next Populate can restore it with SetSelection.
      _currentscrollposition = e.FirstVisibleItem;
    }
  }
}
