/*
 * Shows a full-height bottom sheet for entering a text remark about one student on a chosen date,
 * and stores it locally as a Log row plus a ToUpload row that points back to it. The main
 * constructor takes the host context, a start date, a refresh callback and, optionally, a teacher
 * and a student. SetupDialog then inflates the layout from that context, wires the buttons and row
 * panels, and pins the sheet open. The student comes back from StudentActivity through
 * OnActivityResult and the date comes from a DatePickerFragment callback; both land in fields that
 * SaveNote reads. A successful save, the close button and the "Nein" answer of the Back prompt all
 * end in CloseDialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Speech;
using Android.Util;
using Android.Views;
using Android.Widget;
using Diacritics.Extensions;
using DraneLia.Activities;
using DraneLia.Fragments.OtherFragmants;
using DraneLia.Library.Other;
using Google.Android.Material.BottomSheet;
using Java.Lang;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Exception = System.Exception;
using Log = Portable.ORM.Model.Log;

namespace DraneLia.Fragments.BottomSheetFragmants
{
        [Activity(Label = "Notiz", Theme = "@style/MyTheme", Icon = "@drawable/trans", ScreenOrientation = ScreenOrientation.Portrait)]
        public class WriteBemerkungFragment : BottomSheetDialogFragment, IDialogInterfaceOnKeyListener
        {
            /// <summary>
            /// Date written to the note. The constructor rounds it down to five minutes, and the
            /// date picker callback replaces it through a ref parameter.
            /// </summary>
            private DateTime _date;


            private EditText _noteText;

            private Student _selecteStudent;
            private Button _selectStudentButton;
            private Button _selectDateButton;
            public Teacher _teacher;




            /// <summary>
            /// Host context from the caller. It must be an Activity because OnCreateView,
            /// SetupDialog and the date picker cast it. It stays null on the parameterless path,
            /// and SetupDialog then adds no content.
            /// </summary>
            private Context context;

            /// <summary>
            /// Called after a note has been stored so the caller can reload its data; the
            /// constructor overwrites the empty lambda.
            /// </summary>
            private Action RefreshCallBack = (() => { });
            public WriteBemerkungFragment(Context cont, DateTime date, Action Refresh, Teacher teacher = null, Student student = null)
            {
                context = cont;
                // Rounds down to a multiple of five minutes: at 10:37, 37 % 5 = 2, so the result
                // is 10:35. Seconds and smaller parts are kept.
                _date = date.AddMinutes(-(date.Minute % 5));
                RefreshCallBack = Refresh;
                // Without an explicit teacher, the one DbTeacher.GetCurrenTeacher returns is used;
                // its TeacherId goes into the stored Log.
                _teacher = teacher ?? DbTeacher.GetCurrenTeacher();
                _selecteStudent = student;
            }

            /// <summary>
            /// Android recreates fragments through a public parameterless constructor, for example
            /// after a process restore. This path has no context, date or callback, so it records
            /// an analytics event and relaunches the app.
            /// </summary>
            public WriteBemerkungFragment()
            {
                Analytics.TrackEvent("WriteBemerkungFragment() consturction called", new Dictionary<string, string>() { { "UserName", AppSettings.UserName }, { "Location", "WriteBemerkungFragment()" } });
                RestartApp();

            }
            private void RestartApp()
            {
                // The lambda uses the application context, since this constructor path never assigns context.
                Task.Run(() =>
                {
                    // The launch is posted to the main looper. The analytics event below runs on
                    // the pool thread and may be sent before the launch happens.
                    new Handler(Looper.MainLooper).Post(() =>
                    {
                        var launchIntent = Application.Context.PackageManager.GetLaunchIntentForPackage(Application.Context.PackageName);
                        // ClearTask combined with NewTask makes the launch activity the root of a
                        // fresh task and removes the activities of the old one.
                        launchIntent.AddFlags(ActivityFlags.ClearTask);
                        launchIntent.AddFlags(ActivityFlags.ClearTop);
                        launchIntent.AddFlags(ActivityFlags.NewTask);

                        Application.Context.StartActivity(launchIntent);
                    });

                    Analytics.TrackEvent("AppRestarted WriteBemerkungFragment", new Dictionary<string, string>() { { "UserName", AppSettings.UserName } });
                });
            }

            public override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
            }
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                try
                {
                    // Both libraries need the current Activity. A null or non-Activity context
                    // throws here, the exception is ignored, and the sheet still opens.
                    CrossCurrentActivity.Current.Init((Activity)context, savedInstanceState);
                    UserDialogs.Init((Activity)context);
                }
                catch
                {

                }

                // The content is built in SetupDialog rather than here.
                return base.OnCreateView(inflater, container, savedInstanceState);
            }
            public override void SetupDialog(Dialog dialog, int style)
            {
                base.SetupDialog(dialog, style);

                // A recreated instance has no context to inflate with, so the dialog is left
                // without content.
                if (context == null)
                {
                    return;
                }

                // Inflated with no parent; the dialog receives it at the end through
                // SetContentView.
                var view = LayoutInflater.From(context).Inflate(Resource.Layout.fragment_write_bemerkung, null);

                try
                {
                    var saveBtn = view.FindViewById<ImageView>(Resource.Id.save_btn);
                    var closeBtn = view.FindViewById<ImageView>(Resource.Id.cancel);

                    _noteText = view.FindViewById<EditText>(Resource.Id.note_editText);

                    var selectStudentPanel = view.FindViewById<LinearLayout>(Resource.Id.select_student_panel);
                    var datePanel = view.FindViewById<LinearLayout>(Resource.Id.date_panel);
                    var commentPanel = view.FindViewById<LinearLayout>(Resource.Id.comment_panel);


                    _selectStudentButton = view.FindViewById<Button>(Resource.Id.select_student_button);

                    _selectDateButton = view.FindViewById<Button>(Resource.Id.date_btn);

                    _selectDateButton.Text = PortableGlobalHelper.ToGermanDate(_date);
                    if (_selecteStudent != null)
                    {
                        _selectStudentButton.Text = _selecteStudent?.ToString();
                    }

                    closeBtn.Click += CloseBtn_Click;
                    saveBtn.Click += SaveBtn_Click;
                    _selectStudentButton.Click += _selectStudentButton_Click;
                    _selectDateButton.Click += DateSelect_OnClick;
                    // The whole student row and the whole date row react like their buttons, so a
                    // tap anywhere on a row opens its picker.
                    selectStudentPanel.Click += _selectStudentButton_Click;
                    datePanel.Click += DateSelect_OnClick;
                    commentPanel.Click += CommentView_Click;


                    var linearLayout = view.FindViewById<LinearLayout>(Resource.Id.linear_container);

                    var displayMetrics = new DisplayMetrics();
                    ((Activity)context).WindowManager.DefaultDisplay.GetRealMetrics(displayMetrics);

                    linearLayout.LayoutParameters.Height = displayMetrics.HeightPixels;
                    linearLayout.OffsetTopAndBottom(0);
                    var behavior = BottomSheetBehavior.From(linearLayout);
                    // Expanded, not hideable and skipping the collapsed state, the sheet opens at
                    // full height and cannot be swiped away; the callback below also undoes drags.
                    behavior.State = (BottomSheetBehavior.StateExpanded);
                    linearLayout.NestedScrollingEnabled = true;
                    behavior.Hideable = false;
                    behavior.SkipCollapsed = true;

                    MyBottomSheetCallBack myBottomSheetCallBack = new MyBottomSheetCallBack();
                    behavior.SetBottomSheetCallback(myBottomSheetCallBack);

                }
                catch (Exception ex)
                {
                    // A failure while wiring is only reported. The key listener and the partly
                    // wired view are still attached below.
                    Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName }, { "Location", "WriteBemerkungFragment.SetupDialog" }, { "Line", ex.GetLineNumber().ToString() } });
                }

                // Routes key events to OnKey so that Back asks before closing.
                dialog.SetOnKeyListener(this);
                dialog.SetContentView(view);

            }
            private void CommentView_Click(object sender, EventArgs e)
            {
                _noteText.Focusable = true;
                _noteText.RequestFocus();
            }

            private void CloseBtn_Click(object sender, EventArgs e)
            {
                CloseDialog();
            }

            /// <summary>
            /// Shared by the close button, a successful save and the "Nein" answer of the Back
            /// prompt.
            /// </summary>
            private void CloseDialog()
            {
                Dialog?.Dismiss();
            }

            private void SaveBtn_Click(object sender, EventArgs e)
            {
                SaveNote();
            }
            private void DateSelect_OnClick(object sender, EventArgs eventArgs)
            {
                try
                {

                    // The picked date goes to StaticGlobalHelper.DateSelectOnClick with a ref to
                    // _date, so the helper can replace the field and the button text. The current
                    // _date preselects the picker.
                    var frag = DatePickerFragment.NewInstance(delegate (DateTime time)
                    {
                        StaticGlobalHelper.DateSelectOnClick(_selectDateButton, time, ref _date, false);
                    }, _date);
                    // Uses the platform FragmentManager of the host Activity, which again requires
                    // context to be an Activity.
                    frag.Show(((Activity)context).FragmentManager, DatePickerFragment.TAG);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName }, { "Location", "WriteNoteActivity.DateSelect_OnClick" } });
                }
            }
            private void _selectStudentButton_Click(object sender, EventArgs e)
            {
                var active = new Intent(context, typeof(StudentActivity));
                // The extra is passed as the string "false", not as a boolean.
                active.PutExtra("rowcklikable", "false");
                // OnActivityResult does not check request code 0; any Result.Ok is treated as a
                // student pick.
                StartActivityForResult(active, 0);
            }

            public override void OnActivityResult(int requestCode, int resultCode, Intent data)
            {

                base.OnActivityResult(requestCode, resultCode, data);
                if (resultCode == (int)Result.Ok)
                {
                    try
                    {

                        // The id arrives as a string extra and is parsed. Null data, a missing
                        // extra or unparsable text throws and is only reported, and the previous
                        // student stays. If the lookup returns null, the field becomes null, the
                        // next line throws, and the label keeps its old text. SaveNote then
                        // refuses to save.
                        _selecteStudent = DbStudent.GetStudentById(int.Parse(data.GetStringExtra("studentid")));
                        // Here the label reads "name, surname", while a student passed to the
                        // constructor is shown through ToString.
                        var student = _selecteStudent.StudentName + ", " + _selecteStudent.StudentSurname;
                        _selectStudentButton.Text = student;
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName }, { "Location", "WriteNoteActivity.OnActivityResult" } });
                    }
                }

            }
            private void SaveNote()
            {
                try
                {

                    // Only null or empty text is rejected, so whitespace passes. On rejection a
                    // message is shown and the sheet stays open.
                    if (_selecteStudent == null || string.IsNullOrEmpty(_noteText.Text))
                    {
                        var dialog = new MyDialog(context, "Oops!", "Das Formular ist nicht ausgefüllt!");
                        dialog.ShowDialog();
                        return;
                    }
                    // LogId is one above what DbLog.GetMaxLogId returns, e.g. 41 gives 42. Synced
                    // false marks the row as not yet sent.
                    Log log =
                     new Log()
                     {
                         LogId = DbLog.GetMaxLogId() + 1,
                         StudentId = _selecteStudent.StudentId,
                         TeacherId = _teacher.TeacherId.ToString(),
                         DateTime = _date,
                         LogText = _noteText.Text,
                         LogType = (short)LogTypesEnum.Bemerkung,
                         Synced = false
                     };

                    // The upload row links to the log through OriginalTableId. It carries the same
                    // text, the student, the date formatted by ToGermanDate, and the controller
                    // and function names as plain strings.
                    ToUpload toUpload = new ToUpload()
                    {
                        OriginalTableId = log.LogId,
                        Text = _noteText.Text,
                        StudentId = _selecteStudent.StudentId,
                        Date = PortableGlobalHelper.ToGermanDate(_date),
                        Controller = "studentservice",
                        Function = "writedocument",
                        Parameter = _selecteStudent.StudentId.ToString(),
                        DateTime = _date,
                        Bemerkung = _selecteStudent.ToString()
                    };

                    // The log is inserted first, then CreateTable runs for ToUpload before its
                    // insert, then the caller is refreshed and the sheet closed. An exception
                    // after the first insert leaves the log without an upload row and the sheet
                    // open, because the catch only reports it.
                    DbRepository.Insert(log);
                    DbRepository.CreateTable("ToUpload");
                    DbRepository.Insert(toUpload);
                    RefreshCallBack();


                    CloseDialog();
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName }, { "Location", "WriteBemerkungFragment.SaveNote" } });
                }
            }

            public void BackPressed()
            {
                // "Ja" runs SaveNote, which closes the sheet only when validation and storage
                // succeed. "Nein" dismisses without storing anything.
                var alert = new AlertDialog.Builder(context);
                alert.SetMessage("Möchten Sie den Datensatz speichern?");

                alert.SetNegativeButton("Nein", (senderAlert, args2) =>
                {
                    CloseDialog();
                });

                alert.SetPositiveButton("Ja", (senderAlert, args2) =>
                {
                    SaveNote();
                });

                Dialog dialog = alert.Create();
                dialog.Show();
            }

            public bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e)
            {
                // Back on key down opens the save prompt and consumes the event.
                if (e.Action == KeyEventActions.Down && keyCode.Equals(Keycode.Back))
                {
                    BackPressed();
                    return true;
                }

                // Consuming key up as well stops Dialog's default Back handling, which acts on key
                // up, from dismissing the sheet behind the prompt.
                if (e.Action == KeyEventActions.Up && keyCode.Equals(Keycode.Back))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Keeps the sheet pinned open: as soon as a drag starts, the state is set back to
            /// expanded.
            /// </summary>
            public class MyBottomSheetCallBack : BottomSheetBehavior.BottomSheetCallback
            {
                public override void OnSlide(View bottomSheet, float slideOffset)
                {
                }

                public override void OnStateChanged(View bottomSheet, int newState)
                {
                    if (newState == BottomSheetBehavior.StateDragging)
                    {
                        BottomSheetBehavior.From(bottomSheet).State = (BottomSheetBehavior.StateExpanded);

                    }
                }
            }

        }

}
