/*
 * Shows one student's training figures for each class the student is enrolled in, and lets the
 * student sign to confirm the training. OnCreateView styles the tables, fills a spinner with the
 * student's class names and wires up the buttons. Each spinner selection runs FillTable, which
 * fills either a per-module lesson view (module 2) or the default hours, theory, test and
 * signature view. FillTable then records the class in _currentStudentClass, which the button
 * handlers and OnActivityResult act on. A returned signature is saved to the database and queued
 * as a ToUpload record on a background task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using DraneLia.Activities;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using SQLite;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using AppCenterDict = System.Collections.Generic.Dictionary<string, string>;
using AX = AndroidX.Fragment.App;

namespace DraneLia.Fragments.StudentFragments
{
    class StudentStatsFragment : AX.Fragment
    {
        #region private members
        /// <summary>
        /// Used for the spinner adapter and for starting DriveratingsActivity. Only the
        /// three-argument constructor assigns it.
        /// </summary>
        private readonly Context _callContext;
        private readonly Student _oneStudent;
        private View _globalView;
        private List<StudentClass> _studentClasses;
        /// <summary>
        /// Null until FillTable has run for a selection, so the rating button and the signature
        /// result do nothing before then.
        /// </summary>
        private StudentClass _currentStudentClass;
        private Button _signbutton;

        private Button _abibaroBtn;

        /// <summary>
        /// Set together with _signatureBytes in OnActivityResult and read later by the background
        /// task that builds the upload record.
        /// </summary>
        private DateTime _date;
        private byte[] _signatureBytes;
        private ImageView _signature;
        /// <summary>
        /// Public, so other code can read it. It is false only while the background task writes the
        /// upload record.
        /// </summary>
        public bool _canGoBack = true;
        /// <summary>
        /// A value of 2 selects the per-module lesson layout in FillTable. Any other value shows
        /// the default layout.
        /// </summary>
        private int _modul = 1;
        #endregion

        public StudentStatsFragment(Student std, Context callContext, int modul)
        {
            _oneStudent = std;
            _callContext = callContext;
            _modul = modul;
        }
        /// <summary>
        /// Android recreates fragments through the parameterless constructor, which leaves the
        /// student unset. Instead of building a working fragment, this path logs an event and
        /// relaunches the app.
        /// </summary>
        public StudentStatsFragment()
        {
            Analytics.TrackEvent("StudentStatsFragment() consturction called", new AppCenterDict
            {
                { "UserName", $"{AppSettings.UserName}" },
                {"Location", "StudentStatsFragment()" }
            });
            // _callContext is never assigned on this path. RestartApp therefore uses the
            // application context.
            RestartApp();
        }

        /// <summary>
        /// If activity is destroyed, we need restart app.
        /// </summary>
        private void RestartApp()
        {
            // The launch intent is built and started on the main UI thread.
            // Analytics is sent from the background task.
            Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    // Builds the package's own launch intent. ClearTask together with NewTask
                    // discards the existing task, so the app starts from its launch activity.
                    var startActivity = Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(Android.App.Application.Context.PackageName);
                    startActivity.AddFlags(ActivityFlags.ClearTask);
                    startActivity.AddFlags(ActivityFlags.ClearTop);
                    startActivity.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(startActivity);
                });

                Analytics.TrackEvent("AppRestarted StudentStatsFragment", new AppCenterDict
                {
                    {"UserName",  $"{AppSettings.UserName}"}
                });
            });
        }//end

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.StudentStats, container, false);

            // Any failure during setup is reported to Crashes, and the view is still returned,
            // possibly with some of its wiring missing.
            try
            {
                TableLayout tableLayout = view.FindViewById<TableLayout>(Resource.Id.fragmentLayout);
                TableLayout tableLayout2 = view.FindViewById<TableLayout>(Resource.Id.performedsecelements);

                _globalView = view;
                ColorizeTable(tableLayout.ChildCount, tableLayout);
                ColorizeTable(tableLayout2.ChildCount, tableLayout2);

                Spinner spinner = view.FindViewById<Spinner>(Resource.Id.stat_classDropDown);
                // The handler is attached before the adapter is set. The spinner raises
                // ItemSelected for its initial position, so the first class is filled without any
                // user action.
                spinner.ItemSelected += Spin_ItemSelected;

                _studentClasses = DbStudentClass.GetStudentClasses(_oneStudent.StudentId);
                List<string> schClasses = new List<string>();

                foreach (var stc in _studentClasses)
                {
                    // The spinner shows class-name strings in the order of _studentClasses.
                    // Spin_ItemSelected maps the selected string back to a class id rather than
                    // using its position.
                    schClasses.Add(DbSchclass.ClassToString(stc.ClassId));
                }
                ArrayAdapter<string> adapter = new ArrayAdapter<string>(_callContext, Android.Resource.Layout.SimpleSpinnerDropDownItem, schClasses);
                spinner.Adapter = adapter;
                // Forces a garbage collection after the adapter is built.
                GC.Collect();

                _signbutton = view.FindViewById<Button>(Resource.Id.stats_signButton);
                _signbutton.Click += StartNewActivity;

                _abibaroBtn = view.FindViewById<Button>(Resource.Id.abibarobutton);
                _abibaroBtn.Click += _abibaroBtn_Click;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new AppCenterDict
                {
                    {"UserName", $"{AppSettings.UserName}"},
                    {"Location", "StudentStatsFragment.OnCreateView"}
                });
            }

            return view;
        }

        /// <summary>
        /// Gives every cell the same padding and adds the cell background only to odd-index rows.
        /// Example: for rows 0, 1 and 2, only row 1 is shaded. If a child is not a TableRow or a
        /// cell is not a TextView, the cast throws and the empty catch ends styling for the rest of
        /// the table.
        /// </summary>
        private void ColorizeTable(int childViewCount, TableLayout tablelayout)
        {
            try
            {
                for (var i = 0; i < childViewCount; i++)
                {
                    TableRow row = (TableRow)tablelayout.GetChildAt(i);
                    for (var j = 0; j < row.ChildCount; j++)
                    {
                        TextView cell = (TextView)row.GetChildAt(j);
                        if (i % 2 != 0)
                            cell.SetBackgroundResource(Resource.Drawable.table_cell_shape);

                        cell.SetPadding(15, 5, 5, 5);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Passes the StudentClassId as a string extra. The click is ignored until a class has been
        /// selected.
        /// </summary>
        private void _abibaroBtn_Click(object sender, EventArgs e)
        {
            if (_currentStudentClass != null)
            {
                var intent = new Intent(_callContext, typeof(DraneLia.Activities.DriveratingsActivity));
                intent.PutExtra("student_class_id", _currentStudentClass.StudentClassId.ToString());
                _callContext.StartActivity(intent);
            }
        }

        ///<summary>
        ///Shows informations about evere class the student is member of.
        ///</summary>
        private void Spin_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;
            var selectedClass = spinner.GetItemAtPosition(e.Position).ToString();
            // Looks the class up by the id that DbSchclass resolves from the display string. If
            // several enrolments match, Find returns the first one. If none matches, the table
            // keeps its previous contents.
            var currenClass = _studentClasses.Find(x => x.ClassId == DbSchclass.GetClassId(selectedClass));

            if (currenClass != null)
            {
                var defaultSchClass = DbSchclass.GetSchclassById(currenClass.ClassId);
                FillTable(currenClass, _globalView, defaultSchClass, selectedClass);
            }
        }//End

        /// <summary>
        ///Fills out the subject (global student info) and table (concrete student-class info) elements.
        /// </summary>
        private void FillTable(StudentClass currClass, View view, Schclass defaultSchclass, string selectedClass)
        {
            // Output parameters for DbStudent.GetPlanedHours. They stay null in the module 2
            // branch, which never fills them.
            string plannedBase = null, manMag = null, manAuto = null, manNight = null, manOther = null, free = null;

            LinearLayout linearLayout = view.FindViewById<LinearLayout>(Resource.Id.stats_defaultLayout);
            LinearLayout linearLayout2 = view.FindViewById<LinearLayout>(Resource.Id.stats_abi_barometerLayout);
            linearLayout.Visibility = ViewStates.Visible;
            linearLayout2.Visibility = ViewStates.Gone;
            //if module 2 -> abi barometer
            if (_modul == 2)
            {
                // Module 2 shows only the lesson-module summary and hides the default layout.
                var lessons = DbLesson.GetStudentBookedLessonsByClass(_oneStudent.StudentId, currClass.StudentClassId);
                linearLayout.Visibility = ViewStates.Gone;
                linearLayout2.Visibility = ViewStates.Visible;
                TextView mod1 = view.FindViewById<TextView>(Resource.Id.stats_mod1);
                TextView mod2 = view.FindViewById<TextView>(Resource.Id.stats_mod2);
                TextView mod3 = view.FindViewById<TextView>(Resource.Id.stats_mod3);
                TextView mod4 = view.FindViewById<TextView>(Resource.Id.stats_mod4);
                TextView mod5 = view.FindViewById<TextView>(Resource.Id.stats_mod5);
                // Each module is matched by its string value "1" to "5" and sorted newest first,
                // so index 0 is the latest lesson.
                var lessons1 = lessons.FindAll(r => r.LessonModule == "1").OrderByDescending(o => o.LessonDateTime).ToList();
                var lessons2 = lessons.FindAll(r => r.LessonModule == "2").OrderByDescending(o => o.LessonDateTime).ToList();
                var lessons3 = lessons.FindAll(r => r.LessonModule == "3").OrderByDescending(o => o.LessonDateTime).ToList();
                var lessons4 = lessons.FindAll(r => r.LessonModule == "4").OrderByDescending(o => o.LessonDateTime).ToList();
                var lessons5 = lessons.FindAll(r => r.LessonModule == "5").OrderByDescending(o => o.LessonDateTime).ToList();
                // Example: three module-1 lessons, the newest on 5 March, produce that date in
                // German format followed by " (3)". No lessons produce "-".
                mod1.Text = lessons1.Count == 0 ? "-" : PortableGlobalHelper.ToGermanDate(lessons1[0].LessonDateTime.Value) + " (" + lessons1.Count + ")";
                mod2.Text = lessons2.Count == 0 ? "-" : PortableGlobalHelper.ToGermanDate(lessons2[0].LessonDateTime.Value) + " (" + lessons2.Count + ")";
                mod3.Text = lessons3.Count == 0 ? "-" : PortableGlobalHelper.ToGermanDate(lessons3[0].LessonDateTime.Value) + " (" + lessons3.Count + ")";
                mod4.Text = lessons4.Count == 0 ? "-" : PortableGlobalHelper.ToGermanDate(lessons4[0].LessonDateTime.Value) + " (" + lessons4.Count + ")";
                mod5.Text = lessons5.Count == 0 ? "-" : PortableGlobalHelper.ToGermanDate(lessons5[0].LessonDateTime.Value) + " (" + lessons5.Count + ")";
            }
            else
            {
                linearLayout.Visibility = ViewStates.Visible;
                linearLayout2.Visibility = ViewStates.Gone;
                TableRow magRow = view.FindViewById<TableRow>(Resource.Id.stat_defaultLayoutRow5);
                TableRow autoRow = view.FindViewById<TableRow>(Resource.Id.stat_defaultLayoutRow7);
                TableRow nightRow = view.FindViewById<TableRow>(Resource.Id.stat_defaultLayoutRow9);
                TableRow otherRow = view.FindViewById<TableRow>(Resource.Id.stat_defaultLayoutRow11);
                TextView classText = view.FindViewById<TextView>(Resource.Id.stat_defaultLayoutLabelElem11);
                TableRow testfahrtRow = view.FindViewById<TableRow>(Resource.Id.stat_defaultLayoutRow13);
                TextView theorieFahrten = view.FindViewById<TextView>(Resource.Id.stat_defaultLayoutElem23);
                TextView theorieFahrtenPlaned = view.FindViewById<TextView>(Resource.Id.stat_defaultLayoutElem24);
                TableRow manCarTimeRow = view.FindViewById<TableRow>(Resource.Id.stat_defaultLayoutRow25);
                TextView manCarTime = view.FindViewById<TextView>(Resource.Id.stat_defaultLayoutElem25);
                TextView manCarTimePlaned = view.FindViewById<TextView>(Resource.Id.stat_defaultLayoutElem26);

                // Defaults for non-ASF classes. ASF hides the four category rows, labels the other
                // row differently and passes 30 instead of 45 to MinToHour.
                ViewStates visibilityVS = ViewStates.Visible;
                string timeOfOtherOrFreeMinimumRequired = "";
                bool isRequired = false;

                if (selectedClass == "ASF")
                {
                    visibilityVS = ViewStates.Gone;
                    classText.Text = "Beobachtungsfahrt";
                    timeOfOtherOrFreeMinimumRequired = PortableGlobalHelper.MinToHour(currClass.MinOther + currClass.MinFree, 30);
                }
                else
                {
                    classText.Text = "Sonstige";
                    isRequired = PortableGlobalHelper.IsVehicleRequiredForClass(defaultSchclass.ClassName);
                    timeOfOtherOrFreeMinimumRequired = PortableGlobalHelper.MinToHour(currClass.MinOther + currClass.MinFree, 45);
                }

                magRow.Visibility = visibilityVS;
                autoRow.Visibility = visibilityVS;
                nightRow.Visibility = visibilityVS;
                otherRow.Visibility = visibilityVS;

                //Visibility of TestFahrt rows
                var testFahrtRowVisibility = visibilityVS == ViewStates.Visible && isRequired ? ViewStates.Visible : ViewStates.Gone;
                testfahrtRow.Visibility = testFahrtRowVisibility;
                manCarTimeRow.Visibility = testFahrtRowVisibility;

                // Fills the planned-hours strings shown next to each category's done time.
                DbStudent.GetPlanedHours(currClass.StudentId, currClass.ClassId, out plannedBase, out manMag, out manAuto, out manNight, out manOther, out free);

                //base section
                TextView element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem2);
                element.Text = PortableGlobalHelper.ToGermanDate(currClass.ClassRegistrationDate);

                element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem7);
                element.Text = PortableGlobalHelper.MinToHour((int)currClass.MinBase, 45);

                element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem6);
                element.Text = plannedBase;

                var magMinimumRequired = currClass.MagMinimumRequired;
                element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem9);
                element.Text = PortableGlobalHelper.MinToHour((int)currClass.MinMag, 45);
                // The "/minimum" suffix is appended only when a minimum string exists. An empty
                // minimum leaves the done time alone.
                element.Text += magMinimumRequired == "" ? magMinimumRequired : "/" + magMinimumRequired;

                element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem8);
                element.Text = manMag;

                var autoMinimumRequired = currClass.AutoMinimumRequired;
                element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem4);
                element.Text = PortableGlobalHelper.MinToHour((int)currClass.MinAuto, 45);
                element.Text += autoMinimumRequired == "" ? autoMinimumRequired : "/" + autoMinimumRequired;

                element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem3);
                element.Text = manAuto;

                var nightMinimumRequired = currClass.NightMinimumRequired;
                element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem11);
                element.Text = PortableGlobalHelper.MinToHour((int)currClass.MinNight, 45);
                element.Text += nightMinimumRequired == "" ? nightMinimumRequired : "/" + nightMinimumRequired;

                element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem10);
                element.Text = manNight;

                element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem13);
                element.Text = timeOfOtherOrFreeMinimumRequired;

                //Test if selected class is ASF:
                element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem12);
                // For ASF this row shows the planned free time; for other classes it shows the
                // planned other time.
                if (selectedClass == "ASF")
                {
                    element.Text = free;
                }
                else
                {
                    element.Text = manOther;
                }

                //Set testfahrt elements
                if (isRequired)
                {
                    //Set ride count
                    var testfahrtCount = DbLog.StudentTestfahrtCount(currClass.StudentId);
                    var planedTestfahrtCount = DbCalendar.StudentPlanedTestfahrtCount(currClass.StudentId);
                    // The completed count is always shown against a fixed target of 1, and the
                    // planned count is shown in parentheses.
                    theorieFahrten.Text = testfahrtCount.ToString() + "/" + "1";
                    theorieFahrtenPlaned.Text = "(" + planedTestfahrtCount.ToString() + ")";

                    //Set hours
                    var manCarTimeInt = DbLog.GetStudentManualCarHours(currClass.StudentId);
                    var manCarPlaned = DbCalendar.GetStudentPlanedManualCarHours(currClass.StudentId);

                    // An empty hours string shows "10" alone; otherwise the text is "hours/10". An
                    // empty planned value leaves the planned cell blank.
                    manCarTime.Text = (manCarTimeInt == "" ? "10" : manCarTimeInt + "/" + 10);
                    manCarTimePlaned.Text = (manCarPlaned == "" ? "" : "(" + manCarPlaned + ")");
                }
                else
                {
                    // The planned cells are not cleared here, so they keep whatever an earlier
                    // selection wrote.
                    theorieFahrten.Text = "";
                    manCarTime.Text = "";
                }

                //Theory section
                element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem19);

                var minimumLessonReguired = currClass.TheoryMinimumRequired;

                // A CalculateLesson call with true gives the main figure and one with false gives
                // the figure in parentheses. A null result displays as "0".
                element.Text = (DbLesson.CalculateLesson(currClass.StudentId, currClass.ClassId, true) ?? "0");
                element.Text += minimumLessonReguired == "" ? minimumLessonReguired : "/" + minimumLessonReguired;

                element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem18);
                element.Text = "(" + (DbLesson.CalculateLesson(currClass.StudentId, currClass.ClassId, false) ?? "0") + ")";

                //Theory base
                var minimumBaseLessonReguired = currClass.TheoryBaseMinimumRequiredForClass;

                element = view.FindViewById<TextView>(Resource.Id.defaultLayoutElem1);
                element.Text = "Theorie  ";
                // Passing class id 0 gives the base theory counts instead of the class-specific
                // ones.
                element.Text += (DbLesson.CalculateLesson(currClass.StudentId, 0, true) ?? "0");
                // When no base minimum is set, both the "/minimum" part and the parenthesised
                // second count are omitted.
                element.Text += minimumBaseLessonReguired == ""
                    ? ""
                    : ("/" + minimumBaseLessonReguired +
                       " (" + (DbLesson.CalculateLesson(currClass.StudentId, 0, false) ?? "0") + ")");

                element.SetPadding(15, 80, 5, 5);

                //Theorietest icons
                ImageView theoryImage = view.FindViewById<ImageView>(Resource.Id.stat_theoryImage);
                ImageView practiceImage = view.FindViewById<ImageView>(Resource.Id.stat_practiceImage);

                element = view.FindViewById<TextView>(Resource.Id.stat_theoryText);
                List<TestDetail> theoryTests = DbTest.GetStudentTheoryTests(currClass.StudentId, currClass.StudentClassId);
                // Only the first test's date and status are shown, with the total count in
                // parentheses. Status 2 shows the tick, 3 shows the success icon, and anything
                // else shows the question mark.
                if (theoryTests != null && theoryTests.Count > 0)
                {
                    element.Text = theoryTests[0].DateTime.ToGermanDateShort() + " ("
                                   + theoryTests.Count.ToString() + ")";
                    switch (theoryTests[0].TestStatus)
                    {
                        case 2:
                            theoryImage.SetImageResource(Resource.Drawable.tick_new); break;
                        case 3:
                            theoryImage.SetImageResource(Resource.Drawable.success_new); break;
                        default:
                            theoryImage.SetImageResource(Resource.Drawable.question); break;
                    }
                }
                else
                {
                    element.Text = "-";
                    theoryImage.SetImageResource(Resource.Drawable.question);
                }

                //Practice test icons
                element = view.FindViewById<TextView>(Resource.Id.stat_practiceText);
                List<TestDetail> practiceTests = DbTest.GetStudentPracticeTests(currClass.StudentId, currClass.StudentClassId);
                if (practiceTests != null && practiceTests.Count > 0)
                {
                    element.Text = practiceTests[0].DateTime.ToGermanDateShort() + " ("
                                   + practiceTests.Count.ToString() + ")";

                    switch (practiceTests[0].TestStatus)
                    {
                        case 2:
                            practiceImage.SetImageResource(Resource.Drawable.tick_new); break;
                        case 3:
                            practiceImage.SetImageResource(Resource.Drawable.success_new); break;
                        default:
                            practiceImage.SetImageResource(Resource.Drawable.question); break;
                    }
                }
                else
                {
                    element.Text = "-";
                    practiceImage.SetImageResource(Resource.Drawable.question);
                }

                //Signbutton and image

                if (currClass.SignatureDate != null)
                {
                    // Shows the stored confirmation date and time. Without a signature date, the
                    // button asks for confirmation.
                    _signbutton.Text = "Ausbildung am " + currClass.SignatureDate.ToGermanDateShort() + " " + currClass.SignatureDate.ToGermanTime() + " bestätigt!";
                }
                else
                {
                    _signbutton.Text = "Ausbildung bestätigen!";
                }

                _signature = view.FindViewById<ImageView>(Resource.Id.stats_signatureImage);
                if (currClass.SignatureImage != null)
                {
                    // Decodes the stored signature bytes for display. With no image stored, the
                    // question mark is shown.
                    Bitmap bitmap = BitmapFactory.DecodeByteArray(currClass.SignatureImage, 0, currClass.SignatureImage.Length);
                    _signature.SetImageBitmap(bitmap);

                }
                else _signature.SetImageResource(Resource.Drawable.question);
            }

            // Set in both branches, so the button handlers and OnActivityResult always act on the
            // class currently displayed.
            _currentStudentClass = currClass;

        }

        private void StartNewActivity(object sender, EventArgs e)
        {
            var activity2 = new Intent(Activity, typeof(SignaturePadActivity));
            activity2.PutExtra("studentid", _oneStudent.StudentId.ToString());
            activity2.PutExtra("caller", "studentStats");

            // Request code 2 is the value OnActivityResult checks for. The pad receives the
            // student id and a caller tag.
            StartActivityForResult(activity2, 2);
        }//end

        //Activzity result of signaturepadActivity
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A cancelled pad changes nothing.
            if (resultCode == (int)Android.App.Result.Ok && requestCode == 2 && _currentStudentClass != null)
            {
                // Returns the shared connection used both for the update here and for the insert
                // in the background task.
                SQLiteConnection db = DbRepository.GetInstance();
                // The pad reports emptiness as a string extra. A missing extra converts to false.
                var isEmpty = Convert.ToBoolean(data.GetStringExtra("isempty"));
                if (!isEmpty)
                {
                    // The Base64 signature becomes a bitmap and then bytes, which are stored on
                    // the class record with the current local time.
                    var bitmap = StaticGlobalHelper.Base64ToBitmap(data.GetStringExtra("signature"));
                    _signatureBytes = StaticGlobalHelper.BitmapToByteArray(bitmap);
                    _date = DateTime.Now.ToLocalTime();

                    _currentStudentClass.SignatureDate = _date;
                    _currentStudentClass.SignatureImage = _signatureBytes;
                    db.Update(_currentStudentClass);
                }

                // Refreshes the button text and image from the record, in the same way FillTable
                // does.
                if (_currentStudentClass.SignatureDate != null)
                {
                    _signbutton.Text = "Ausbildung am " + _currentStudentClass.SignatureDate.ToGermanDateShort() + " " + _currentStudentClass.SignatureDate.ToGermanTime() + " bestätigt!";
                }
                else
                {
                    _signbutton.Text = "Ausbildung bestätigen!";
                }

                if (_currentStudentClass.SignatureImage != null)
                {
                    Bitmap bitmap = BitmapFactory.DecodeByteArray(_currentStudentClass.SignatureImage, 0, _currentStudentClass.SignatureImage.Length);
                    _signature.SetImageBitmap(bitmap);

                }
                else _signature.SetImageResource(Resource.Drawable.question);

                if (!isEmpty)
                {
                    _canGoBack = false; //student cannot go back in app ( disable back button pressing)
                    // The upload record is written off the UI thread. Back navigation is blocked
                    // until the insert finishes.
                    Task.Run(() =>
                    {
                        var toUpload = new ToUpload
                        {
                            StudentId = _oneStudent.StudentId,
                            StudentClassId = _currentStudentClass.StudentClassId,
                            Date = $"{_date:yyyy-MM-dd HH:mm:ss}",
                            Controller = "student",
                            Function = "uploadsignature",
                            Parameter = _oneStudent.StudentId.ToString(),
                            Signature =
                                 _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes,
                               240,
                               120),
                            DateTime = _date,
                            Bemerkung = _oneStudent.ToString()

                        };

                        // Deletes any queued signature upload for the same student and class
                        // first, so only the newest signature remains queued.
                        DbToUpload.DeleteToUpload("student", "uploadsignature", _oneStudent.StudentId, _currentStudentClass.StudentClassId);
                        db.Insert(toUpload);
                        _canGoBack = true; //student can go back in app again
                    });
                }
            }
        }

        /// <summary>
        /// Draws the calling activity's root view into a full-size bitmap and returns a half-size
        /// scaled copy. Example: a 1080×1920 view yields a 540×960 bitmap. The full-size bitmap is
        /// recycled once the copy exists. _callContext must be an Activity for the cast to succeed.
        /// </summary>
        private Bitmap TakeScreenshot()
        {
            View rootView = (_callContext as Android.App.Activity).Window.DecorView.RootView;

            Bitmap bitmap = Bitmap.CreateBitmap(rootView.Width, rootView.Height, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            rootView.Draw(canvas);

            Bitmap resizedBitmap = Bitmap.CreateScaledBitmap(bitmap, rootView.Width / 2, rootView.Height / 2, true);
            bitmap.Recycle();

            return resizedBitmap;
        }
    }
}
