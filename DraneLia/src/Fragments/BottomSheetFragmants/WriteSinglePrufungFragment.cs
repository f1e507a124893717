/*
 * A bottom sheet form that records one test entry for one student: the user picks a student, a
 * date, a time, a test type and a class, and saving writes the records to the local database. The
 * main constructor stores the host context, a starting time rounded down to five minutes, a
 * refresh callback and the teacher. SetupDialog inflates the sheet and wires every control. The
 * chosen student comes back through OnActivityResult, which fills the class spinner. SaveLesson
 * inserts one Test, one TestDetail per chosen student class, and ToUpload queue rows, then runs
 * the callback and dismisses. The parameterless constructor, which Android uses when it recreates
 * a fragment, has no context, so it only logs and relaunches the app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DraneLia.Activities;
using DraneLia.Fragments.OtherFragmants;
using DraneLia.Library.Other;
using Google.Android.Material.BottomSheet;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;

namespace DraneLia.Fragments.BottomSheetFragmants
{
    [Activity(
        Label = " Neu Prüfungen",
        Icon = "@drawable/trans",
        Theme = "@style/MyTheme",
        ScreenOrientation = ScreenOrientation.Portrait
    )]
    public class WriteSinglePrufungFragment : BottomSheetDialogFragment, IDialogInterfaceOnKeyListener
    {
        /// <summary>
        /// Current date and time of the entry, shown on the date and time buttons and written to
        /// every saved row. The pickers replace it, so only the constructor and SetupDialog round
        /// it to five minutes.
        /// </summary>
        private DateTime _date;
        private Spinner _classtypeSpinner;
        private Spinner _testtypeSpinner;
        /// <summary>
        /// Null until a student comes back from StudentActivity. SaveLesson refuses to save while
        /// it is null, and the test type handler rebuilds the class list only once it is set.
        /// </summary>
        private Student _selecteStudent;
        private Button _selectStudentButton;
        private Button _selectTimeButton;
        private Button _selectDateButton;
        /// <summary>
        /// Teacher whose id goes on every saved row; the constructor falls back to the current
        /// teacher from the database.
        /// </summary>
        public Teacher _teacher;
        /// <summary>
        /// Starts as a no-op so the parameterless constructor leaves something callable; the main
        /// constructor replaces it. It runs only after a save completes.
        /// </summary>
        private Action RefreshCallBack = (() => { });
        /// <summary>
        /// Host Activity; it is cast to Activity wherever a dialog, adapter or fragment manager is
        /// needed. It stays null after the parameterless constructor, and then SetupDialog skips
        /// all setup.
        /// </summary>
        Context context;

        public WriteSinglePrufungFragment(Context cont, DateTime date, Action Refresh, Teacher teacher = null)
        {
            context = cont;
            // Rounds down to a multiple of five minutes and leaves seconds as they are, e.g. 14:37
            // gives 37 % 5 = 2, so AddMinutes(-2) yields 14:35.
            _date = date.AddMinutes(-(date.Minute % 5));
            RefreshCallBack = Refresh;
            _teacher = teacher != null ? teacher : DbTeacher.GetCurrenTeacher();
        }

        public WriteSinglePrufungFragment()
        {
            // Records that the fragment was rebuilt without its arguments, before the app is
            // relaunched.
            Analytics.TrackEvent( "WriteSinglePrufungFragment() consturction called", new Dictionary<string, string>
            {
                {"UserName", AppSettings.UserName.ToString()},
                {"Location", "WriteSinglePrufungFragment()"}
            });

            // With no context, callback or teacher the form cannot work, so the app is sent back
            // to its launch screen instead.
            RestartApp();
        }

        /// <summary>
        /// Runs on a thread-pool task but posts the actual activity start to the main looper,
        /// because Android starts activities from the UI thread. The analytics event is sent from
        /// the background task and may be tracked before the posted restart runs.
        /// </summary>
        private void RestartApp()
        {
            // Create new task
            var task = new System.Threading.Tasks.Task(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    // Launch intent of this app's own package, i.e. its launcher activity.
                    Intent intent = Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(Android.App.Application.Context.PackageName);
                    intent.AddFlags(ActivityFlags.ClearTop);

                    // NewTask is needed because the intent is started from the application context
                    // rather than an activity. ClearTask then removes the existing task, so the
                    // launcher activity starts with an empty back stack.
                    intent.AddFlags(ActivityFlags.NewTask);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.ClearTask);

                    Android.App.Application.Context.StartActivity(intent);
                });

                Analytics.TrackEvent( "AppRestarted WriteSinglePrufungFragment", new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
            });
            // Start the task
            task.Start();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // Hands the host activity to the current-activity plugin and to UserDialogs.
                // Failures are ignored so the view is still created.
                CrossCurrentActivity.Current.Init((Activity) context, savedInstanceState);
                UserDialogs.Init((Activity) context);
            }
            catch
            {
                // ignored
            }

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// Builds the whole sheet here rather than in OnCreateView. When context is null it returns
        /// before SetContentView, so the dialog opens without this layout.
        /// </summary>
        public override void SetupDialog(Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);
            if (context == null) return;

            View contentView = LayoutInflater.From(context)
                .Inflate(Resource.Layout.WriteSinglePrüfungListsheet, null);

            try
            {
                ImageView saveBtn = contentView.FindViewById<ImageView>(Resource.Id.saveBtn);
                ImageView closeBtn = contentView.FindViewById<ImageView>(Resource.Id.closeBtn);

                _selectTimeButton = contentView.FindViewById<Button>(Resource.Id.selectTimeButton);
                _selectDateButton = contentView.FindViewById<Button>(Resource.Id.dateSelectBtn);
                _selectStudentButton = contentView.FindViewById<Button>(Resource.Id.selectStudentButton);
                _classtypeSpinner = contentView.FindViewById<Spinner>(Resource.Id.classtype);
                _testtypeSpinner = contentView.FindViewById<Spinner>(Resource.Id.testtype);

                var selectStudent_block = contentView.FindViewById<LinearLayout>(Resource.Id.selectStudent_block);
                var date_block = contentView.FindViewById<LinearLayout>(Resource.Id.date_block);
                var time_block = contentView.FindViewById<LinearLayout>(Resource.Id.time_block);
                var testtype_block = contentView.FindViewById<LinearLayout>(Resource.Id.testtype_block);
                var classtype_block = contentView.FindViewById<LinearLayout>(Resource.Id.classtype_block);
                //*********************************

                _date = _date.AddMinutes(-(_date.Minute % 5));
                //*********************************

                _testtypeSpinner.Adapter = new ArrayAdapter<string>(
                    (Activity) context,
                    global::Android.Resource.Layout.SimpleSpinnerDropDownItem,
                    PortableConstants.TestTypes
                );
                // Rebuilding the class list on every test type change is required because
                // ClassSpinnerFill offers "Alle" only for type position 1. Until a student is
                // chosen there is nothing to rebuild.
                _testtypeSpinner.ItemSelected += delegate(object sender, AdapterView.ItemSelectedEventArgs args)
                {
                    if (_selecteStudent != null)
                    {
                        ClassSpinnerFill(_selecteStudent.StudentId, args.Position);
                    }
                };

                //******************************* time ************ 
                _selectTimeButton.Text = PortableGlobalHelper.ToGermanTime(_date);
                _selectTimeButton.Click += _selectTimeButton_Click;
                // The whole row forwards taps to the same handler as the button, so tapping
                // anywhere in the row opens the picker.
                time_block.Click += _selectTimeButton_Click;

                //******************************* date ************ 
                _selectDateButton.Click += DateSelect_OnClick;
                date_block.Click += DateSelect_OnClick;

                _selectDateButton.Text = PortableGlobalHelper.ToGermanDateShort(_date);

                //******************************** Inputs *********************
                _selectStudentButton.Click += _selectStudentButton_Click;
                selectStudent_block.Click += _selectStudentButton_Click;

                // The type and class rows open their spinners with PerformClick, so a tap on the
                // row label behaves like a tap on the spinner.
                testtype_block.Click += (a, b) => { _testtypeSpinner.PerformClick(); };

                classtype_block.Click += (a, b) => { _classtypeSpinner.PerformClick(); };

                //**************************************** buttons ************** 
                closeBtn.Click += CloseBtn_Click;
                saveBtn.Click += SaveBtn_Click;

                var sheetInner = contentView.FindViewById<LinearLayout>(Resource.Id.sheetInnLayout);
                DisplayMetrics displayMetrics = new DisplayMetrics();
                ((Activity) context).WindowManager.DefaultDisplay.GetRealMetrics(displayMetrics);
                // GetRealMetrics reports the full physical display height, including system bars,
                // so the sheet's inner layout is at least screen-tall.
                sheetInner.LayoutParameters.Height = displayMetrics.HeightPixels;

                //***************************** Misc *******************

                sheetInner.OffsetTopAndBottom(0);


                // maximize the parent of the parent layout view with code ...
                var bottomSheetBehavior = BottomSheetBehavior.From((Java.Lang.Object) sheetInner);
                // Opens fully expanded. Together with Hideable = false and SkipCollapsed = true,
                // the sheet cannot be swiped down to collapsed or hidden.
                bottomSheetBehavior.State = BottomSheetBehavior.StateExpanded;
                sheetInner.NestedScrollingEnabled = true;

                bottomSheetBehavior.Hideable = false;
                bottomSheetBehavior.SkipCollapsed = true;

                // Snaps the sheet back to expanded whenever a drag starts.
                var MyBottomSheetCallBack = new MyBottomSheetCallBack();
                bottomSheetBehavior.SetBottomSheetCallback(MyBottomSheetCallBack);
            }
            catch (Exception e)
            {
                // A setup failure is only reported. The key listener and content view below are
                // still attached, so the sheet can appear with only some handlers wired.
                Crashes.TrackError( e ,  new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()},
                    {"Location", "WriteSinglePrufungFragment.SetupDialog"},
                    {"Line", StaticGlobalHelper.GetLineNumber(e).ToString()}
                });
            }

            // Routes key events to OnKey so the back key asks before closing.
            dialog.SetOnKeyListener(this);
            dialog.SetContentView(contentView);
        }

        /// <summary>
        /// Any drag on the sheet immediately resets the state to expanded, so a user drag cannot
        /// move it away from full height.
        /// </summary>
        public class MyBottomSheetCallBack : BottomSheetBehavior.BottomSheetCallback
        {
            public override void OnSlide(global::Android.Views.View bottomSheet, float slideOffset)
            {
            }

            public override void OnStateChanged(global::Android.Views.View bottomSheet, int newState)
            {
                if (newState == BottomSheetBehavior.StateDragging)
                {
                    var bottomSheetBehavior = BottomSheetBehavior.From((Java.Lang.Object) bottomSheet);
                    bottomSheetBehavior.State = BottomSheetBehavior.StateExpanded;
                }
            }
        }

        /// <summary>
        /// Opens the date picker preset to _date. The chosen date goes to
        /// StaticGlobalHelper.DateSelectOnClick together with the date button and _date passed by
        /// ref, so the helper can replace the stored value.
        /// </summary>
        private void DateSelect_OnClick(object sender, EventArgs eventArgs)
        {
            try
            {
                DatePickerFragment frag =
                    DatePickerFragment.NewInstance(delegate(DateTime time)
                    {
                        StaticGlobalHelper.DateSelectOnClick(_selectDateButton, time, ref _date, false);
                    }, _date);
                frag.Show(((Activity) context).FragmentManager, DatePickerFragment.TAG);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()},
                    {"Location", "WriteSingleTestActivity.DateSelect_OnClick"}
                });
            }
        }

        /// <summary>
        /// Keeps the day of _date and takes hour and minute from the picker, with seconds set to
        /// zero; e.g. a day at 09:35 with 10:12 picked becomes that day at 10:12:00. The picked
        /// minute is not rounded to five. The button text here uses ToShortTimeString, not the
        /// ToGermanTime format used at setup.
        /// </summary>
        private void _selectTimeButton_Click(object sender, EventArgs e)
        {
            try
            {
                TimePickerFragment frag = TimePickerFragment.NewInstance(
                    delegate(DateTime time)
                    {
                        _selectTimeButton.Text = time.ToShortTimeString();
                        _date = new DateTime(_date.Year, _date.Month, _date.Day, time.Hour, time.Minute, 0);
                    }, _date);
                frag.Show(((Activity) context).FragmentManager, TimePickerFragment.TAG);
            }
            catch (Exception ex)
            {
                Crashes.TrackError( ex , new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()},
                    {"Location", "FahrstundeFragment._selectTimeButton_Click"}
                });
            }
        }

        private void _selectStudentButton_Click(object sender, EventArgs e)
        {
            // Request code 0 is the one OnActivityResult matches. The extra "rowcklikable" =
            // "false" is passed as a string.
            Intent intent = new Intent((Activity) context, typeof(StudentActivity));
            intent.PutExtra("rowcklikable", "false");
            StartActivityForResult(intent, 0);
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }

        private void CloseDialog()
        {
            // The null-conditional skips dismissing when the fragment has no dialog.
            Dialog?.Dismiss();
        }

        private void SaveBtn_Click(object sender, EventArgs e)
        {
            SaveLesson();
        }

        /// <summary>
        /// Validates the student, picks the target student classes, inserts the Test first so its
        /// id exists, then the details, then the upload queue rows. An exception is only reported
        /// and stops the remaining steps, but rows inserted before it stay in the database.
        /// </summary>
        private void SaveLesson()
        {
            try
            {
                if (_selecteStudent == null)
                {
                    // A message dialog is shown instead of saving; the sheet stays open.
                    MyDialog dial = new MyDialog((Activity) context, $"Es wurde kein Kunden ausgewählt!");
                    dial.ShowDialog();
                    return;
                }

                List<TestDetail> listOfTestDetail = new List<TestDetail>();
                List<StudentClass> listStudentClass = new List<StudentClass>();

                // The class spinner has items only after ClassSpinnerFill has run for the chosen
                // student.
                string selectedclasstype = _classtypeSpinner.SelectedItem.ToString();

                // "Alle" is the entry ClassSpinnerFill puts at position 0. Comparing in lower case
                // selects every class of the student.
                if (selectedclasstype.ToLower() == "alle")
                {
                    listStudentClass.AddRange(DbStudentClass.GetStudentClasses(_selecteStudent.StudentId));
                }
                else
                {
                    // The spinner holds display strings, so the class id is looked up from the
                    // selected text and then matched among the student's classes.
                    int clsid = DbSchclass.GetClassId(selectedclasstype);

                    List<StudentClass> studentClasses = DbStudentClass.GetAllStudentClasses(_selecteStudent.StudentId);
                    StudentClass selectedStudentClass = studentClasses?.Find(x => x.ClassId == clsid);
                    // When no class matches, the method returns without writing anything and
                    // without any message, leaving the sheet open.
                    if (selectedStudentClass == null) return;
                    listStudentClass.Add(selectedStudentClass);
                }

                // The test type is the spinner position, stored both as a short and as the text
                // from GetPracticeType. IsArchived, IsBooked and Synced are fixed values on every
                // new test.
                Test test = new Test()
                {
                    TestId = DbTest.GetNextTestId(),
                    DateTime = _date,
                    TestText = _testtypeSpinner.SelectedItemPosition.GetPracticeType(),
                    TestType = (short) _testtypeSpinner.SelectedItemPosition,
                    TestPoint = "0",
                    TeacherId = _teacher.TeacherId.ToString(),
                    IsArchived = 2,
                    IsBooked = 1,
                    Synced = false
                };

                DbRepository.GetInstance().Insert(test);

                for (int i = 0; i < listStudentClass.Count; i++)
                {
                    // The last argument is false only for the first class (i = 0) and true for
                    // every later one. For example, "Alle" with two classes prices the first
                    // detail with false and the second with true.
                    string testPrice = DbPrice.GetTheoryPracticePrice(listStudentClass[i].ClassId,
                        test.TestType, _selecteStudent.StudentPriceListId,
                        _testtypeSpinner.SelectedItemPosition.GetPracticeType(), (i > 0));

                    // With no StudentBPId, the price goes into TestCost, IsBPLog is "0" and
                    // BPLogCost is null. With one, TestCost is "0", IsBPLog is "1" and the price
                    // moves into BPLogCost.
                    TestDetail testDetail = new TestDetail()
                    {
                        TestDetailId = DbTest.GetNextTestDetailId(),
                        StudentId = _selecteStudent.StudentId,
                        TestType = (short) _testtypeSpinner.SelectedItemPosition,
                        DateTime = _date,
                        Synced = false,
                        TeacherId = _teacher.TeacherId.ToString(),
                        TestStatus = 0,
                        TestId = test.TestId,
                        TestCost = (_selecteStudent.StudentBPId == null) ? testPrice : "0",
                        TestBill = "0",
                        StudentClassId = listStudentClass[i].StudentClassId,
                        IsBPLog = (_selecteStudent.StudentBPId == null) ? "0" : "1",
                        BPLogCost = (_selecteStudent.StudentBPId == null) ? null : testPrice
                    };

                    DbRepository.GetInstance().Insert(testDetail);

                    listOfTestDetail.Add(testDetail);
                }


                //************* upload ***************

                if (selectedclasstype.ToLower() == "alle")
                {
                    // For "Alle", a single queue row is written with Text set to the spinner text
                    // itself, however many details were inserted.
                    var tt = new ToUpload()
                    {
                        TeacherId = _teacher.TeacherId,
                        Date = PortableGlobalHelper.ToGermanDate(_date),
                        Time = PortableGlobalHelper.ToGermanTime(_date),
                        StudentId = _selecteStudent.StudentId,
                        Type = _testtypeSpinner.SelectedItemPosition.ToString().ToLower(),
                        Text = selectedclasstype,
                        IsFailed = false,
                        Parameter = _selecteStudent.StudentId.ToString(),
                        Controller = "studentservice",
                        Function = "writesingletest",
                        DateTime = _date,
                        Bemerkung = _selecteStudent.ToString()
                    };
                    DbRepository.GetInstance().Insert(tt);
                }
                else
                {
                    // Otherwise one queue row is written per detail; the StudentClass is read
                    // again so Text can carry its ClassId.
                    foreach (var detail in listOfTestDetail)
                    {
                        StudentClass studentClass = DbStudentClass.GetStudentClass(detail.StudentClassId);

                        var tt = new ToUpload()
                        {
                            TeacherId = _teacher.TeacherId,
                            Date = PortableGlobalHelper.ToGermanDate(_date),
                            Time = PortableGlobalHelper.ToGermanTime(_date),
                            StudentId = _selecteStudent.StudentId,
                            Type = _testtypeSpinner.SelectedItemPosition.ToString().ToLower(),
                            Text = studentClass.ClassId.ToString(),
                            IsFailed = false,
                            Parameter = _selecteStudent.StudentId.ToString(),
                            Controller = "studentservice",
                            Function = "writesingletest",
                            DateTime = _date,
                            Bemerkung = _selecteStudent.ToString()
                        };
                        DbRepository.GetInstance().Insert(tt);
                    }
                }

                // Reached only when every insert succeeded; the caller refreshes before the sheet
                // is dismissed.
                RefreshCallBack();
                CloseDialog();
            }
            catch (Exception e)
            {
                Crashes.TrackError( e , new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()},
                    {"Location", "WriteSinglePrufungFragment.SaveLesson"}
                });
            }
        }

        /// <summary>
        /// Handles only a successful result for request 0 from StudentActivity. The student id
        /// comes back as a string extra and is parsed, so a missing or non-numeric extra ends in
        /// the catch below.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == (int) Result.Ok)
            {
                if (requestCode == 0)
                {
                    try
                    {
                        int stdID = int.Parse(data.GetStringExtra("studentid"));
                        _selecteStudent = DbStudent.GetStudentById(stdID);
                        // The button shows name and surname, comma-separated.
                        string text = _selecteStudent.StudentName + ", " + _selecteStudent.StudentSurname;

                        _selectStudentButton.Text = text;
                        // The class list depends on the student and the current test type, so it
                        // is rebuilt immediately.
                        ClassSpinnerFill(_selecteStudent.StudentId, _testtypeSpinner.SelectedItemPosition);
                    }
                    catch (Exception e)
                    {
                        Crashes.TrackError(e, new Dictionary<string, string>
                        {
                            {"UserName", AppSettings.UserName.ToString()},
                            {"Location", "WriteSinglePrufungFragment.OnActivityResult"}
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Turns each of the student's classes into its display string. "Alle" is put first only
        /// when testtype is 1 and there are at least two classes; e.g. two classes with type 1 give
        /// three entries, while type 0 gives two. With no classes, or null, the spinner is disabled
        /// and keeps its previous adapter.
        /// </summary>
        void ClassSpinnerFill(int stdid, long testtype)
        {
            List<StudentClass> studentClasses = DbStudentClass.GetStudentClasses(stdid);

            if (studentClasses != null && studentClasses.Count > 0)
            {
                List<string> list = studentClasses.Select(cls => DbSchclass.ClassToString(cls.ClassId)).ToList();

                if (testtype == 1 && list.Count > 1)
                {
                    list.Insert(0, "Alle");
                }

                _classtypeSpinner.Adapter = new ArrayAdapter<string>(
                    (Activity) context,
                    global::Android.Resource.Layout.SimpleSpinnerDropDownItem,
                    list);
                _classtypeSpinner.Enabled = true;
            }
            else
            {
                _classtypeSpinner.Enabled = false;
            }
        }

        /// <summary>
        /// Asks whether to save. "Nein" closes without saving. "Ja" runs SaveLesson, which closes
        /// the sheet only when saving succeeds, so a failed or refused save leaves it open.
        /// </summary>
        public void BackPressed()
        {
            var alert = new AlertDialog.Builder((Activity) context);
            alert.SetMessage("Möchten Sie den Datensatz speichern?");

            alert.SetNegativeButton("Nein", delegate(object senderAlert, DialogClickEventArgs args2)
            {
                CloseDialog();
            });

            alert.SetPositiveButton("Ja", delegate(object senderAlert, DialogClickEventArgs args2)
            {
                SaveLesson();
            });

            alert.Create().Show();
        }

        /// <summary>
        /// Both the down and the up event of the back key are consumed, so the dialog's default
        /// back handling never dismisses the sheet. Only the down event opens the prompt. Every
        /// other key returns false and is handled normally.
        /// </summary>
        public bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (e.Action == KeyEventActions.Down && keyCode.Equals(Keycode.Back))
            {
                BackPressed();
                return true;
            }


            if (e.Action == KeyEventActions.Up && keyCode.Equals(Keycode.Back))
            {
                return true;
            }

            return false;
        }
    }
}
