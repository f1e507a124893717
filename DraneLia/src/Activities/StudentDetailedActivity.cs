/*
 * Shows one student, chosen by the "studentid" extra, under three header tabs: info, training
 * stats and a log. loadFragment places each tab as a fragment in the frame layout and colors the
 * underline of the active tab. Optional extras pick the starting tab, a filter for the log
 * fragment and a module number. A toolbar action opens the student's address in a maps app. Back
 * is blocked while the stats fragment reports it cannot go back.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using Portable.ORM.Model;
using Portable.ORM.Db;
using DraneLia.Fragments.StudentFragments;
using Android.Views;
using Android.Content.PM;
using Android.Net;
using DraneLia.Library.Other;
using Java.Net;
using Portable.Library.Other;
using Portable.Helpers;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;
using AndroidX.Core.Content;

namespace DraneLia.Activities
{
  [Activity(Label = " Info", Theme = "@style/MyTheme", Icon = "@drawable/trans", ScreenOrientation = ScreenOrientation.Portrait)]
  public class StudentDetailedActivity : AppCompatActivity
  {
    private Student _oneStudent;
    private string filter = "";
    private StudentStatsFragment secondFragment;
    private int _modul = 1;
    /// <summary>
    /// Null when no "pagenumber" extra is given, in which case the info tab (1) opens.
    /// </summary>
    private int? _pagenumber = null;
    private View infoLine;
    private View ausbildungLine;
    private View leistungenLine;
    private Android.Graphics.Color _primaryColor;

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      if (Intent.GetStringExtra("pagenumber") != null)
      {
        _pagenumber = Convert.ToInt32(Intent.GetStringExtra("pagenumber"));
      }

      if (Intent.GetStringExtra("filter") != null)
      {
        filter = Intent.GetStringExtra("filter");
      }

      if (Intent.GetStringExtra("modul") != null)
      {
        // Stays 1 when the extra is absent; a non-numeric value leaves 0, because TryParse writes
        // 0 on failure.
        int.TryParse(Intent.GetStringExtra("modul"), out _modul);
      }

      string myStringExtra = Intent.GetStringExtra("studentid");
      // Without an id, or when no student has that id, OnCreate returns before SetContentView, so
      // no layout is set and the tab fields stay unset.
      if (myStringExtra == null)
      {
        return;
      }
      // Read once so loadFragment can mark the active tab's line in this color.
      _primaryColor = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.primary));

      _oneStudent = DbStudent.GetStudentById(Convert.ToInt32(myStringExtra));

      if (_oneStudent == null)
      {
        return;
      }
      else
      {
        SetContentView(Resource.Layout.activity_student_detailed);
      }

      LinearLayout infoHeaderLayout = this.FindViewById<LinearLayout>(Resource.Id.modulTitle);
      LinearLayout ausbildungHeaderLayout = this.FindViewById<LinearLayout>(Resource.Id.ausbildungHeaderLayout);
      LinearLayout leistungenHeaderLayout = this.FindViewById<LinearLayout>(Resource.Id.leistungenHeaderLayout);


      infoLine = this.FindViewById<View>(Resource.Id.infoLine);
      ausbildungLine = this.FindViewById<View>(Resource.Id.ausbildungLine);
      leistungenLine = this.FindViewById<View>(Resource.Id.leistungenLine);

      Title = Portable.Library.Other.PortableGlobalHelper.StudentToTitle(_oneStudent);

      var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
      SetSupportActionBar(toolbar);

      infoHeaderLayout.Click += InfoHeaderLayout_Click;
      ausbildungHeaderLayout.Click += AusbildungHeaderLayout_Click;
      leistungenHeaderLayout.Click += LeistungenHeaderLayout_Click;

      // Example: a "pagenumber" of "2" opens the stats tab; any value outside 1 to 3 falls to the
      // default info tab.
      loadFragment(_pagenumber ?? 1);

    }

    private void LeistungenHeaderLayout_Click(object sender, System.EventArgs e)
    {
      loadFragment(3);
    }

    private void AusbildungHeaderLayout_Click(object sender, System.EventArgs e)
    {
      loadFragment(2);
    }

    private void InfoHeaderLayout_Click(object sender, System.EventArgs e)
    {
      loadFragment(1);
    }

    public override bool OnCreateOptionsMenu(IMenu menu)
    {
      MenuInflater.Inflate(Resource.Menu.studentdetailedactivity_actions, menu);
      menu.FindItem(Resource.Id.action_open_map).SetShowAsAction(ShowAsAction.Always);
      return base.OnCreateOptionsMenu(menu);
    }
    public bool loadFragment(int index)
    {
      try
      {
        AndroidX.Fragment.App.Fragment fragment = null;
        // Cleared on every switch and set only for the stats tab, so OnBackPressed consults it
        // only while that tab is shown.
        secondFragment = null;

        SupportActionBar.Show();
        // All three lines are reset to white so only the line of the chosen tab ends up colored.
        infoLine.SetBackgroundColor(Android.Graphics.Color.White);
        ausbildungLine.SetBackgroundColor(Android.Graphics.Color.White);
        leistungenLine.SetBackgroundColor(Android.Graphics.Color.White);

        switch (index)
        {
          case 1:
          // default shares case 1, so any index other than 2 or 3 shows the info tab.
          default:
            fragment = new StudentInfoFragment(_oneStudent, this, _modul);
            infoLine.SetBackgroundColor(_primaryColor);
            ausbildungLine.SetBackgroundColor(Android.Graphics.Color.White);
            leistungenLine.SetBackgroundColor(Android.Graphics.Color.White);
            break;
          case 2:
            // The stats fragment is also kept in secondFragment so OnBackPressed can read its
            // _canGoBack flag.
            fragment = secondFragment = new StudentStatsFragment(_oneStudent, this, _modul);
            infoLine.SetBackgroundColor(Android.Graphics.Color.White);
            ausbildungLine.SetBackgroundColor(_primaryColor);
            leistungenLine.SetBackgroundColor(Android.Graphics.Color.White);
            break;
          case 3:
            fragment = new StudentLogFragment(_oneStudent, this, filter, _modul);
            infoLine.SetBackgroundColor(Android.Graphics.Color.White);
            ausbildungLine.SetBackgroundColor(Android.Graphics.Color.White);
            leistungenLine.SetBackgroundColor(_primaryColor);
            break;
        }

        // Rebuilds the options menu so it is recreated after each tab change.
        InvalidateOptionsMenu();

        if (fragment != null)
        {
          AndroidX.Fragment.App.FragmentTransaction fragmentTransactionStudent = SupportFragmentManager.BeginTransaction();
          fragmentTransactionStudent.Replace(Resource.Id.frameLayout, fragment);
          fragmentTransactionStudent.Commit();
          return true;
        }

        return false;
      }
      catch (Exception ex)
      {
        Dictionary<string, string> properties = new Dictionary<string, string>
            {
                  {"Location:", "MainTabPage.loadFragment"},
                  {"Username", AppSettings.UserName}
            };

        // The error is reported and false is returned, so callers such as the header click
        // handlers see no exception.
        Crashes.TrackError(ex, properties);

        return false;
      }
    }

    public override bool OnOptionsItemSelected(IMenuItem item)
    {
      switch (item.ItemId)
      {
        case Resource.Id.action_open_map:
          OpenGoogleMap();
          return true;
      }
      return base.OnOptionsItemSelected(item);
    }

    void OpenGoogleMap()
    {

      try
      {
        // Example: postal code "12345" and street "Musterweg 2" become "Deutschland 12345
        // Musterweg 2", URL-encoded with spaces as "+".
        string neuestrasse = URLEncoder.Encode("Deutschland " + _oneStudent.StudentPlz + " " + _oneStudent.StudentStreet, "utf-8");
        // A geo URI with 0,0 and a q parameter asks the map app to search for the query text
        // instead of showing a coordinate.
        var geoUri = Android.Net.Uri.Parse("geo:0,0?q=" + neuestrasse);
        var mapIntent = new Intent(Intent.ActionView, geoUri);
        StartActivity(mapIntent);
      }
      catch (Exception ex)
      {
        // StartActivity throws when no app can handle the intent; the error is logged and the user
        // sees a dialog instead.
        Dictionary<string, string> properties = new Dictionary<string, string>
            {
                  {"UserName", AppSettings.UserName.ToString()}
                };

        Crashes.TrackError(ex, properties);

        MyDialog dialog = new MyDialog(this, "Wir können momentan nicht navigieren!", "Bitte überprüfen Sie Ihre Google Maps");
        dialog.ShowDialog();
      }
    }

    public override void OnBackPressed()
    {
      // While the stats fragment has _canGoBack set to false, back is swallowed; on the other tabs
      // secondFragment is null and back behaves normally.
      if (secondFragment != null && !secondFragment._canGoBack)
      {
        return; // exit from the back call here.
      }

      base.OnBackPressed(); // allow this back call to be completed     
    }
  }
}
