/*
 * Lists the participants booked on one test and lets the teacher add, edit or delete them. The
 * test id arrives as a string extra and drives the title, the participant query and the capacity
 * check. OnCreate wires the toolbar, the add button and an item-click menu. OnResume reloads
 * _allTests and rebuilds the adapter, so changes made in WriteTestActivity or by a delete appear
 * when this screen is shown again. The click handlers index _allTests by list position, which
 * holds because the adapter is built from that same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraneLia.Library.Adapters;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Analytics;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Portable.Library.Other;

namespace DraneLia.Activities
{
    [Activity(Label = " Prüfungsteilnehmer", Icon = "@drawable/trans", Theme = "@style/MyTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PlannerDetailActivity : AppCompatActivity
    {
        /// <summary>
        /// Stays 0 when the testid extra is missing or is not an integer.
        /// </summary>
        private int _testid = 0;
        /// <summary>
        /// Holds the rows for the current test. It is replaced on every OnResume and read by
        /// position in the click handlers.
        /// </summary>
        private List<TestDetail> _allTests;
        private ListView _mainListView;
        private Button _addStudentButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PlannerDetail);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            // Read once here and captured by the delete handler, so a permission change is not
            // seen until the activity is created again.
            Teacher _currentTeacher = DbTeacher.GetCurrenTeacher();

            _addStudentButton = FindViewById<Button>(Resource.Id.btn_add_edit_test_detail);
            _addStudentButton.Click += _addStudentButton_Click;

            if (!int.TryParse(Intent.GetStringExtra("testid"), out _testid))
            {
                Finish();
            }

            _mainListView = FindViewById<ListView>(Resource.Id.plannerdetaillistview);
            var test = DbTest.GetTestById(_testid);

            //Set title to tuvinit
            if (test != null)
            {
                Title = test.TuvInit + " | " + test.TestText + " | " + test.DateTime.ToGermanDateShort() + " / " + test.DateTime.ToGermanTime() + "h";

                if (test.TestType == 1)
                {
                    FindViewById<TextView>(Resource.Id.tv_address).Text = "";
                }
            }

            _allTests = DbTest.GetTestByTestId(1, _testid);

            //Start WriteTestActivity for update if item is clicked
            _mainListView.ItemClick += (sender, args) =>
            {
                var items = new[] { "Bearbeiten", "Löschen" };

                AndroidX.AppCompat.App.AlertDialog.Builder schkeAlert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                // Which is the index into items: 0 edits the clicked row and 1 starts the delete
                // flow.
                schkeAlert.SetItems(items, (o, einside) =>
                {
                    switch (einside.Which)
                    {
                        case 0:
                            //Modify test details
                            var modifyTestDetailIntent = new Intent(this, typeof(WriteTestActivity));
                            modifyTestDetailIntent.PutExtra("testid", _testid.ToString());
                            // The edit intent sends isedit "1" and the clicked row's detail id,
                            // whereas the add button sends only testid.
                            modifyTestDetailIntent.PutExtra("isedit", "1");
                            modifyTestDetailIntent.PutExtra("testdetailid", _allTests[args.Position].TestDetailId.ToString());
                            //Start activity for update
                            StartActivity(modifyTestDetailIntent);
                            break;

                        case 1:
                            //Delete student from list

                            //Build delete alert dialog
                            var deleteBuilderoptions = new[] { "Ja", "Nein" };

                            //Has teacher previllages to delete other teachers log (atemd=short 1)
                            //OR the item has not been synced (was added offline)
                            var itemCanBeDeleted = true;
                            if (_allTests[args.Position] != null)
                            {
                                var item = _allTests[args.Position];
                                if (item != null)
                                {
                                    itemCanBeDeleted = item.Synced;
                                }
                            }

                            // itemCanBeDeleted ends up holding the row's Synced flag, so any
                            // teacher may delete an unsynced row, while a synced row needs
                            // CanDeleteOtherLogs == 1. Example: a synced row with a teacher whose
                            // flag is 0, or with no current teacher (the null check yields false),
                            // leads to the no-rights alert.
                            if ((_currentTeacher?.CanDeleteOtherLogs == 1) || !itemCanBeDeleted)
                            {
                                AndroidX.AppCompat.App.AlertDialog.Builder schkeAlert2 = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                                schkeAlert2.SetMessage("Möchten Sie den Datensatz löschen?");
                                schkeAlert2.SetNegativeButton("Nein", (senderAlert, args2) =>
                                {
                                });
                                schkeAlert2.SetPositiveButton("Ja", (senderAlert, args2) =>
                                {
                                    // DeleteRecordAsync returns a bool that is used directly. On
                                    // both outcomes OnResume is called directly to query the rows
                                    // again and rebuild the list.
                                    if (DbRepository.DeleteRecordAsync(_allTests[args.Position]))
                                    {
                                        OnResume();
                                    }
                                    else
                                    {
                                        //Alert can't delete
                                        var alert = new MyDialog(this, "Oops!", "Diese Leistung ist bereits abgerechnet und kann nicht gelöscht oder geändert werden. Bitte löschen/ändern Sie am PC!");
                                        alert.ShowDialog();
                                        OnResume();
                                    }
                                });

                                Dialog diag2 = schkeAlert2.Create();
                                diag2.Show();
                            }
                            else
                            {
                                //Alert no previlages
                                var alert = new MyDialog(this, "Achtung !", "Sie haben keine Rechte diese Leistung zu löschen!");
                                alert.ShowDialog();
                            }
                            break;
                    }
                });
                schkeAlert.Show();
            };
        }

        /// <summary>
        /// Runs on first show and after returning from WriteTestActivity or a delete. With no rows,
        /// the header and list are hidden and the empty text is shown; otherwise a new adapter is
        /// bound to the fresh list.
        /// </summary>
        protected override void OnResume()
        {
            _allTests = DbTest.GetTestByTestId(1, _testid);

            if (_allTests.Count == 0)
            {
                FindViewById<LinearLayout>(Resource.Id.header).Visibility = ViewStates.Gone;
                FindViewById<TextView>(Resource.Id.empty_plannerdetail).Visibility = ViewStates.Visible;
                _mainListView.Visibility = ViewStates.Gone;
            }
            else
            {
                FindViewById<LinearLayout>(Resource.Id.header).Visibility = ViewStates.Visible;
                FindViewById<TextView>(Resource.Id.empty_plannerdetail).Visibility = ViewStates.Gone;
                _mainListView.Visibility = ViewStates.Visible;

                _mainListView.Adapter = new PlannerDetailListViewAdapter(this, _allTests);
                System.GC.Collect();
            }

            base.OnResume();
        }

        private void _addStudentButton_Click(object sender, EventArgs e)
        {
            var currentTest = DbTest.GetTestById(_testid);

            // An empty Capacity means no limit; otherwise a place is free only while occupancy is
            // below the parsed capacity. Example: with Capacity "10", 9 booked opens
            // WriteTestActivity and 10 booked shows the full alert.
            if (String.IsNullOrEmpty(currentTest.Capacity) || DbTest.GetTestOccupancy(_testid) < int.Parse(currentTest.Capacity))
            {
                var writeTestIntent = new Intent(this, typeof(WriteTestActivity));
                writeTestIntent.PutExtra("testid", _testid.ToString());
                StartActivity(writeTestIntent);
            }
            else
            {
                var alert = new MyDialog(this, "Alle Prüfplätze sind besetzt!");
                alert.ShowDialog();
            }
        }
    }
}
