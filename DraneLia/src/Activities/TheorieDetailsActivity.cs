/*
 * Shows the participant list of one lesson, whose id comes as the "lessonid" string extra, and
 * lets the user add students, collect signatures and delete rows. Each change goes through
 * ErfassungHelper and is followed by Fill_table, which reloads allLessonDetails from DbLesson and
 * rebuilds the adapter. Both OnActivityResult and the delete dialog index into that list by a
 * saved position, so they rely on it matching the rows on screen. Lessons whose LessonFWModule
 * equals VerkehrskundeModule are read-only: the add button is hidden, and taps and long presses do
 * nothing.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraneLia.Library.Adapters;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;

namespace DraneLia.Activities
{
    [Activity(Label = "Teilnehmerliste", Theme = "@style/MyTheme", Icon = "@drawable/trans", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TheorieDetailsActivity : AppCompatActivity
    {
        /// <summary>
        /// Request codes passed to StartActivityForResult. VerkehrskundeModule is a module number
        /// compared with LessonFWModule, not a request code, even though it shares the value 2.
        /// </summary>
        private const int OpenStudentSelection = 0;
        private const int OpenStudentSignatureCollection = 2;
        private const int VerkehrskundeModule = 2;

        private Button _addStudentButton;
        private ListView _erfassungDetailsListView;
        private List<LessonDetail> allLessonDetails;

        /// <summary>
        /// _clickPositin keeps the tapped row index until the signature result arrives in
        /// OnActivityResult.
        /// </summary>
        private int _lessonID;
        private int _clickPositin;
        private Lesson _lesson;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A missing or non-numeric extra makes TryParse fail and calls Finish.
            if (!int.TryParse(Intent.GetStringExtra("lessonid"), out _lessonID))
                Finish();

            SetContentView(Resource.Layout.activity_theorie_details);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            _addStudentButton = FindViewById<Button>(Resource.Id.addStudentButton);
            _erfassungDetailsListView = FindViewById<ListView>(Resource.Id.erfassungen_detail_list);
            _erfassungDetailsListView.ItemLongClick += _erfassungDetailsListView_ItemLongClick;
            _erfassungDetailsListView.ItemClick += _erfassungDetailsListView_ItemClick;

            _lesson = DbLesson.GetLessonByLessonId(_lessonID);

            // A missing lesson or module 2 hides the add button. For example, LessonFWModule 3
            // keeps it visible.
            if (_lesson == null || _lesson?.LessonFWModule == VerkehrskundeModule)
                _addStudentButton.Visibility = ViewStates.Gone;
            _addStudentButton.Click += _addStudentButton_Click;
            Fill_table();
        }

        private void _erfassungDetailsListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Saved here because the signature pad answers later, in OnActivityResult, which reads
            // the row at this index.
            _clickPositin = e.Position;

            if (_lesson != null)
                if (_lesson?.LessonFWModule != VerkehrskundeModule)
                {
                    var intent = new Intent(this, typeof(SignaturePadActivity));
                    intent.PutExtra("caller", "theorie");
                    // The literal 2 equals OpenStudentSignatureCollection, so the result is
                    // handled by the signature branch of OnActivityResult.
                    StartActivityForResult(intent, 2);
                }
        }

        private void _erfassungDetailsListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            if (_lesson != null)
                if (_lesson?.LessonFWModule != VerkehrskundeModule)
                {
                    var items = new string[] { "Löschen" };
                    var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                    // The only item is "Löschen", so Which 0 is the delete choice.
                    builder.SetItems(items, (o, einside) =>
                    {
                        UserDialogs.Init(this);
                        if(einside.Which == 0)
                        {
                        try
                        {
                            // The row is taken from allLessonDetails at the long-pressed position,
                            // and its StudentClassId and LessonId identify what to delete.
                            // Reloading afterwards keeps the list and the positions in step.
                            ErfassungHelper.DeletionProcess(allLessonDetails[e.Position].StudentClassId, allLessonDetails[e.Position].LessonId);
                            UserDialogs.Instance.Toast("Der Datensatz wurde erfolgreich gelöscht!");
                            Fill_table();
                        }
                        catch (Exception ex)
                        {
                            // Failures are reported to App Center with the user name attached,
                            // then shown as a generic alert. The list is not reloaded.
                            var propertiesDict = new Dictionary<string, string>();
                            propertiesDict.Add("UserName", AppSettings.UserName.ToString());
                            Crashes.TrackError(ex, propertiesDict, Array.Empty<ErrorAttachmentLog>());
                            UserDialogs.Instance.Alert("Ein unerwarteter Fehler ist aufgetreten.", "Fehler!", "OK");
                        }

                        }

                    });
                    builder.Show();
                }
        }

        #region Methods

        private void Fill_table()
        {
            allLessonDetails = DbLesson.GetLessonDetails(_lessonID);

            // With no rows, the header layout and list are hidden and beErrorText is shown
            // instead.
            if(allLessonDetails.Count == 0)
            {
                FindViewById<LinearLayout>(Resource.Id.linearLayoutStudentAdded).Visibility = ViewStates.Gone;
                _erfassungDetailsListView.Visibility = ViewStates.Gone;
                FindViewById<TextView>(Resource.Id.beErrorText).Visibility = ViewStates.Visible;
                return;
            }

            FindViewById<TextView>(Resource.Id.beErrorText).Visibility = ViewStates.Gone;
            _erfassungDetailsListView.Visibility = ViewStates.Visible;
            // A new adapter is built over the freshly loaded list on every call, so positions
            // always refer to the current allLessonDetails.
            _erfassungDetailsListView.Adapter = new ErfassungDetailsListViewAdapter(this, allLessonDetails);
            GC.Collect();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        private void _addStudentButton_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(StudentActivity));
            intent.PutExtra("rowcklikable", "false");
            intent.PutExtra("showallstudents", "true");
            StartActivityForResult(intent, OpenStudentSelection);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok && requestCode == OpenStudentSelection)
                try
                {
                    // The chosen student's id comes back as the "studentid" string extra. Judging
                    // by the alerts, -2 means the student is already listed and -1 means the class
                    // is unavailable. The table is reloaded before either alert is shown.
                    var insertResult = ErfassungHelper.InsertionProcess(DbStudent.GetStudentById(int.Parse(data.GetStringExtra("studentid"))), _lessonID);
                    Fill_table();
                    UserDialogs.Init(this);
                    if (insertResult == -2)
                        UserDialogs.Instance.Alert("Kunden bereits in der Liste vorhanden!", "Oops!", "OK");
                    else if (insertResult == -1)
                        UserDialogs.Instance.Alert("Klasse nicht verfügbar!", "Oops!", "OK");
                }
                catch (Exception ex)
                {
                    var propertiesDict = new Dictionary<string, string>();
                    propertiesDict.Add("UserName", AppSettings.UserName.ToString());
                    Crashes.TrackError(ex, propertiesDict, Array.Empty<ErrorAttachmentLog>());
                    UserDialogs.Instance.Alert("Ein unerwarteter Fehler ist aufgetreten.", "Fehler!", "OK");
                }

            if (resultCode == Result.Ok && requestCode == OpenStudentSignatureCollection)
            {
                // The row is looked up at the position saved by the tap, and its StudentClassId
                // gives the student.
                var row = allLessonDetails[_clickPositin];
                var student = DbStudentClass.GetStudentByStudentClass(row.StudentClassId);

                // The pad returns "isempty" as a string. Only when it does not convert to true is
                // the signature stored.
                if (!Convert.ToBoolean(data.GetStringExtra("isempty")))
                {
                    // The Base64 signature is decoded to a bitmap and then turned into a byte
                    // array for SignatureProcess. The row is passed by reference.
                    var photo = Library.Other.StaticGlobalHelper.Base64ToBitmap(data.GetStringExtra("signature"));
                    ErfassungHelper.SignatureProcess(student.StudentId, ref row, Library.Other.StaticGlobalHelper.BitmapToByteArray(photo));
                    Fill_table();
                }
            }
        }
        #endregion
    }
}
