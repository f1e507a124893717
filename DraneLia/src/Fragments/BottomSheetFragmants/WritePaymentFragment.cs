/*
 * Shows a full-height bottom sheet for recording a student's payment: amount, date and a payment
 * kind of bank transfer or cash. It stores the payment locally as a Log row plus a ToUpload row
 * linked to it. The main constructor takes the host context, a start date, a refresh callback and
 * an optional teacher; the student is always picked through StudentActivity. SetupDialog inflates
 * the layout from the context, fills the kind spinner, wires buttons and row panels, and pins the
 * sheet expanded. The spinner handler, the date picker callback and OnActivityResult fill fields
 * that SavePayment validates before writing. The Back key asks whether to save first.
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
        [Activity(Label = " Zahlung", Theme = "@style/MyTheme", Icon = "@drawable/trans", ScreenOrientation = ScreenOrientation.Portrait)]
        public class WritePaymentFragment : BottomSheetDialogFragment, IDialogInterfaceOnKeyListener
        {
            /// <summary>
            /// Payment date. The constructor rounds it down to five minutes, and the date picker
            /// callback replaces it through a ref.
            /// </summary>
            private DateTime _date;


            private Spinner _kontSpinner;

            private EditText _moneyEditText;
            private Student _selecteStudent;
            private Button _selectStudentButton;
            private Button _selectDateButton;

            /// <summary>
            /// Payment kind chosen in the spinner: 0 for "Überweisung", 1 for "Bar", null for the
            /// blank entry. SavePayment refuses null.
            /// </summary>
            private int? _paymentType;
            public Teacher _teacher;






            /// <summary>
            /// Must be an Activity, since OnCreateView, SetupDialog and the date picker cast it. It
            /// stays null on the parameterless path, where SetupDialog adds no content.
            /// </summary>
            private Context context;

            /// <summary>
            /// Invoked after a payment has been stored so the caller can reload. The constructor
            /// replaces the empty default.
            /// </summary>
            private Action RefreshCallBack = (() => { });
            public WritePaymentFragment(Context cont, DateTime date, Action Refresh, Teacher teacher = null)
            {
                context = cont;
                // Rounds down to five minutes: 14:58 gives 58 % 5 = 3, so the result is 14:55.
                // Seconds are kept.
                _date = date.AddMinutes(-(date.Minute % 5));
                RefreshCallBack = Refresh;
                // Falls back to the teacher from DbTeacher.GetCurrenTeacher; its TeacherId is
                // stored on the Log.
                _teacher = teacher ?? DbTeacher.GetCurrenTeacher();
            }

            /// <summary>
            /// Android uses a parameterless constructor when it recreates a fragment. That instance
            /// has no context, date or callback, so it logs an event and relaunches the app.
            /// </summary>
            public WritePaymentFragment()
            {
                Analytics.TrackEvent("WritePaymentFragment() consturction called", new Dictionary<string, string>() { { "UserName", AppSettings.UserName }, { "Location", "WritePaymentFragment()" } });
                RestartApp();

            }
            private void RestartApp()
            {
                Task.Run(() =>
                {
                    // The activity start runs on the main thread via the main looper. The
                    // analytics call stays on the pool thread and may run before the launch.
                    new Handler(Looper.MainLooper).Post(() =>
                    {
                        var launchIntent = Application.Context.PackageManager.GetLaunchIntentForPackage(Application.Context.PackageName);
                        // ClearTask together with NewTask starts the launch activity as the root
                        // of a fresh task and drops the old activities.
                        launchIntent.AddFlags(ActivityFlags.ClearTask);
                        launchIntent.AddFlags(ActivityFlags.ClearTop);
                        launchIntent.AddFlags(ActivityFlags.NewTask);

                        Application.Context.StartActivity(launchIntent);
                    });

                    Analytics.TrackEvent("AppRestarted WritePaymentFragment", new Dictionary<string, string>() { { "UserName", AppSettings.UserName } });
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
                    // Failures here, e.g. from a null context, are swallowed so the sheet can
                    // still open.
                    CrossCurrentActivity.Current.Init((Activity)context, savedInstanceState);
                    UserDialogs.Init((Activity)context);
                }
                catch
                {

                }

                return base.OnCreateView(inflater, container, savedInstanceState);
            }
            public override void SetupDialog(Dialog dialog, int style)
            {
                base.SetupDialog(dialog, style);

                // A recreated instance has no context to inflate with, so the dialog is left
                // empty.
                if (context == null)
                {
                    return;
                }

                var view = LayoutInflater.From(context).Inflate(Resource.Layout.fragment_write_payment, null);

                try
                {
                    var saveBtn = view.FindViewById<ImageView>(Resource.Id.save_btn);
                    var closeBtn = view.FindViewById<ImageView>(Resource.Id.cancel);

                    _kontSpinner = view.FindViewById<Spinner>(Resource.Id.kontSpinner);

                    _moneyEditText = view.FindViewById<EditText>(Resource.Id.edit_money);

                    _selectStudentButton = view.FindViewById<Button>(Resource.Id.select_student_button_payment);
                    _selectDateButton = view.FindViewById<Button>(Resource.Id.date_btn_payment);

                    var selectStudentPanel = view.FindViewById<LinearLayout>(Resource.Id.select_student_panel);
                    var datePanel = view.FindViewById<LinearLayout>(Resource.Id.date_panel);
                    var paymentText = view.FindViewById<LinearLayout>(Resource.Id.pyment_panel);
                    var spinerPanel = view.FindViewById<LinearLayout>(Resource.Id.spiner_panel);


                    // The blank first entry is the initial selection, so no kind is chosen until
                    // the user picks one. _kontSpinner_ItemSelected compares the texts of the two
                    // other entries.
                    _kontSpinner.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerDropDownItem, new string[] {
                    "",
                    "Überweisung",
                    "Bar"});

                    _selectDateButton.Text = PortableGlobalHelper.ToGermanDate(_date);


                    _selectDateButton.Click += DateSelect_OnClick;
                    datePanel.Click += DateSelect_OnClick;
                    _kontSpinner.ItemSelected += _kontSpinner_ItemSelected;
                    _selectStudentButton.Click += _selectStudentButton_Click;

                    selectStudentPanel.Click += _selectStudentButton_Click;
                    // Tapping the amount row focuses the amount field, and tapping the spinner row
                    // opens the spinner as if it had been tapped.
                    paymentText.Click += (a, b) => {
                        _moneyEditText.RequestFocus();
                    };
                    spinerPanel.Click += (a, b) => {
                        _kontSpinner.PerformClick();
                    };

                    closeBtn.Click += CloseBtn_Click;
                    saveBtn.Click += SaveBtn_Click;


                    var linearLayout = view.FindViewById<LinearLayout>(Resource.Id.linear_container);

                    var displayMetrics = new DisplayMetrics();
                    ((Activity)context).WindowManager.DefaultDisplay.GetRealMetrics(displayMetrics);

                    // The container gets the full physical screen height, system bars included,
                    // e.g. 2400 pixels on a 1080×2400 display.
                    linearLayout.LayoutParameters.Height = displayMetrics.HeightPixels;
                    linearLayout.OffsetTopAndBottom(0);
                    var behavior = BottomSheetBehavior.From(linearLayout);
                    // Expanded, not hideable and skipping collapsed, the sheet opens at full
                    // height and cannot be swiped away; MyBottomSheetCallBack also cancels drags.
                    behavior.State = (BottomSheetBehavior.StateExpanded);
                    linearLayout.NestedScrollingEnabled = true;
                    behavior.Hideable = false;
                    behavior.SkipCollapsed = true;

                    MyBottomSheetCallBack myBottomSheetCallBack = new MyBottomSheetCallBack();
                    behavior.SetBottomSheetCallback(myBottomSheetCallBack);
                }
                catch (Exception ex)
                {
                    // Only reported. The key listener and the possibly partly wired view are still
                    // attached below.
                    Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName }, { "Location", "WritePaymentFragment.SetupDialog" }, { "Line", ex.GetLineNumber().ToString() } });
                }

                dialog.SetOnKeyListener(this);
                dialog.SetContentView(view);
            }

            private void _kontSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
            {
                // Maps the displayed text to the stored code. Any text other than the two known
                // ones, including the blank entry, resets the kind to null.
                var type = _kontSpinner.SelectedItem?.ToString();

                if (type == "Überweisung")
                {
                    _paymentType = 0;
                }
                else if (type == "Bar")
                {
                    _paymentType = 1;
                }
                else
                {
                    _paymentType = null;
                }

            }

            private void DateSelect_OnClick(object sender, EventArgs eventArgs)
            {
                try
                {

                    var frag = DatePickerFragment.NewInstance(delegate (DateTime time)
                    {
                        StaticGlobalHelper.DateSelectOnClick(_selectDateButton, time, ref _date, false);
                    }, _date);
                    // The date picker is shown on the host Activity's platform FragmentManager.
                    frag.Show(((Activity)context).FragmentManager, DatePickerFragment.TAG);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName }, { "Location", "WritePaymentActivity.DateSelect_OnClick" } });
                }
            }
            private void _selectStudentButton_Click(object sender, EventArgs e)
            {
                var active = new Intent(context, typeof(StudentActivity));
                active.PutExtra("rowcklikable", "false");
                // Request code 0 is not checked in OnActivityResult; any Result.Ok is treated as a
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

                        // A missing or non-numeric "studentid" extra, or null data, throws and is
                        // only reported, so the previous student stays. A null lookup result
                        // leaves the field null and the label unchanged, and SavePayment will then
                        // refuse.
                        _selecteStudent = DbStudent.GetStudentById(int.Parse(data.GetStringExtra("studentid")));
                        var student = _selecteStudent.StudentName + ", " + _selecteStudent.StudentSurname;
                        _selectStudentButton.Text = student;
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName }, { "Location", "WritePaymentFragment.OnActivityResult" } });
                    }
                }

            }
            private void CloseBtn_Click(object sender, EventArgs e)
            {
                CloseDialog();
            }

            private void CloseDialog()
            {
                Dialog?.Dismiss();
            }

            private void SaveBtn_Click(object sender, EventArgs e)
            {
                SavePayment();
            }

            private void SavePayment()
            {
                try
                {

                    // Requires a student, a non-empty amount that PortableGlobalHelper.IsDecimal
                    // accepts, and a chosen kind. Otherwise a message is shown and the sheet stays
                    // open.
                    if (_selecteStudent == null || string.IsNullOrEmpty(_moneyEditText.Text) || !PortableGlobalHelper.IsDecimal(_moneyEditText.Text) || _paymentType == null)
                    {
                        var dialog = new MyDialog(context, "Oops!", "Das Formular ist nicht ausgefüllt!");
                        dialog.ShowDialog();
                        return;
                    }



                    // The kind is known to be 0 or 1 here, since null was rejected above, so the
                    // else branch means cash.
                    string text = "";
                    if (_paymentType == 0)
                    {
                        text = "Überweisung";
                    }
                    else
                    {
                        text = "Bar";
                    }

                    // LogId is one above DbLog.GetMaxLogId, e.g. 41 gives 42. The amount is stored
                    // with commas turned into dots, so "12,50" becomes "12.50". LogMin holds the
                    // kind code as "0" or "1", and LogText reads e.g. "Zahlung Bar".
                    Log log =
                     new Log()
                     {
                         LogId = DbLog.GetMaxLogId() + 1,
                         LogPayment = _moneyEditText.Text.Replace(",", "."),
                         StudentId = _selecteStudent.StudentId,
                         TeacherId = _teacher.TeacherId.ToString(),
                         DateTime = _date,
                         LogMin = _paymentType.ToString(),
                         LogText = "Zahlung " + text,
                         LogType = (short)LogTypesEnum.Payment,
                         Synced = false
                     };

                    // The upload row links to the log through OriginalTableId. Its Text is the
                    // amount as converted by PortableGlobalHelper.StringToDecimal, not the raw
                    // input, and Type holds the kind name.
                    ToUpload toUpload = new ToUpload()
                    {
                        OriginalTableId = log.LogId,
                        Text = PortableGlobalHelper.StringToDecimal(_moneyEditText.Text).ToString() ?? "",
                        StudentId = _selecteStudent.StudentId,
                        Date = PortableGlobalHelper.ToGermanDate(_date),
                        Type = text,

                        Controller = "studentservice",
                        Function = "writepayment",
                        Parameter = _selecteStudent.StudentId.ToString(),
                        DateTime = _date,
                        Bemerkung = _selecteStudent.ToString()
                    };

                    // The log is inserted before the upload row. An exception after this insert
                    // leaves the log without its upload row and the sheet open, since the catch
                    // only reports it.
                    DbRepository.Insert(log);
                    DbRepository.CreateTable("ToUpload");
                    DbRepository.Insert(toUpload);
                    RefreshCallBack();


                    CloseDialog();
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName }, { "Location", "WritePaymentFragment.SavePayment" } });
                }
            }
            public void BackPressed()
            {
                // "Ja" runs SavePayment, which closes the sheet only when validation and storage
                // succeed. "Nein" dismisses without storing anything.
                var alert = new AlertDialog.Builder(context);
                alert.SetMessage("Möchten Sie den Datensatz speichern?");

                alert.SetNegativeButton("Nein", (senderAlert, args2) =>
                {
                    CloseDialog();
                });

                alert.SetPositiveButton("Ja", (senderAlert, args2) =>
                {
                    SavePayment();
                });

                Dialog dialog = alert.Create();
                dialog.Show();
            }

            public bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e)
            {
                // Back on key down shows the save prompt and is consumed.
                if (e.Action == KeyEventActions.Down && keyCode.Equals(Keycode.Back))
                {
                    BackPressed();
                    return true;
                }

                // Key up is consumed too, so Dialog's default Back handling on key up does not
                // dismiss the sheet behind the prompt.
                if (e.Action == KeyEventActions.Up && keyCode.Equals(Keycode.Back))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Forces the state back to expanded whenever a drag starts, so the sheet cannot be
            /// pulled down.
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
