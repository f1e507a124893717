/*
 * Runs a bottom-sheet form that records a driving lesson, books or signs an existing calendar
 * entry, or schedules a new or edited practice appointment. The public flags and the
 * terminanfragen field are read when SetupDialog runs, so the caller sets them before the dialog
 * is shown. SetupDialog inflates the layout and fills it in a fixed order: date and duration, then
 * teachers, then the student with their classes and lesson types, then the rules that show or lock
 * controls. The save button leads either to SaveLessonAsync or to SavePracticeTerminAsync. Both
 * write local database rows, queue ToUpload rows for the server, and mirror entries into the
 * device calendar. OnDestroy reports the affected dates back to the hosting MainTabPage.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using DraneLia.Fragments.OtherFragmants;
using DraneLia.Library.Other;
using Portable.Library.Other;
using Xamarin.Essentials;
using Google.Android.Material.BottomSheet;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Acr.UserDialogs;
using Portable.Helpers;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using Android.Graphics;
using Android.Util;
using Plugin.CurrentActivity;
using System.Linq;
using System.Threading.Tasks;
using DraneLia.Activities;
using DraneLia.Fragments.TabFragments;
using Calendar = Portable.ORM.Model.Calendar;
using Log = Portable.ORM.Model.Log;
using Object = Java.Lang.Object;
using Android.Runtime;

namespace DraneLia.Fragments.BottomSheetFragmants
{
    [Activity(Label = "Fahrstunde")]
    public class FahrstundeFragment : BottomSheetDialogFragment, IDialogInterfaceOnKeyListener
    {
        private const int TimeDialogId = 0;
        private List<Teacher> _allteachers;
        private DateTime _date;
        private Calendar _editCalendar;
        /// <summary>
        /// Mode flags that callers set before the dialog opens. _isFahrstunde, _isBooking and
        /// _editSigniture send saving through SaveLessonAsync. _isEdit and _isCopy only apply when
        /// _editCalendar is also set. _isBooked is worked out in SetupDialog and never comes from
        /// the caller.
        /// </summary>
        public bool _isEdit, _isFahrstunde, _isCopy, _isBooked, _isBooking, _editSigniture;
        /// <summary>
        /// Set once any save has finished. OnDestroy uses it to decide whether to report a result,
        /// and BackPressed uses it to decide whether to ask about saving.
        /// </summary>
        private bool _isSavedAtLeastOnce;
        /// <summary>
        /// The student the form is for. SetupDialog can fill it from the edited calendar or the
        /// last student remembered in AppSettings, and OnActivityResult replaces it when the
        /// student picker returns.
        /// </summary>
        public Student _selecteStudent;
        public Button _selectStudentButton, _selectDateButton, _selectTimeButton, _signButton;
        private Spinner _lesontypeSpinner, _teacherSpinner, _classSpinner, _fahrzeugSpinner, _begleidfahrzeugSpinner;
        private EditText _minuEditText, _fahrzeugKM, _begleidfahrzeugKM;
        private ImageView _timeslistButton;
        /// <summary>
        /// Lesson length in minutes. EditCopyBookConfigurations replaces it with the length of the
        /// entry being edited. The value saved is read from _minuEditText, not from this field.
        /// </summary>
        public int duration = AppSettings.DefaultMinutes;
        private bool editOrCopyOrBook;
        private TextView titleOfBar;
        private EditText _noteText;
        private Teacher _currTeacher, _selectedTeacher;
        private List<StudentClass> studentClasses;
        private StudentClass _selectedClass;
        private LinearLayout begleitInputsLayout, _car2View, signitureLayout, StudentView, DatumView, VonView, KlasseView, TeacherView, FahrstundeArtView, Car1View, NotizView;
        private List<string> _asfList, _lessonList, _lessonForVerwaltungList;
        /// <summary>
        /// Signature image bytes, set by OnActivityResult and cleared by ClearSigniture. Every
        /// ToUpload row that carries a signature resizes these bytes to 120 by 60 first.
        /// </summary>
        private byte[] _signatureBytes;
        private Context context;
        /// <summary>
        /// Starts as an empty delegate, so it holds a callable value even when the parameterless
        /// constructor runs and never assigns it.
        /// </summary>
        private Action RefreshCallBack = () => { };

        /// <summary>
        /// Attached in SetupDialog so the sheet cannot be dragged down. Any drag at once forces the
        /// sheet back to the expanded state.
        /// </summary>
        public class MyBottomSheetCallBack : BottomSheetBehavior.BottomSheetCallback
        {
            public override void OnSlide(View bottomSheet, float slideOffset)
            {
            }

            public override void OnStateChanged(View bottomSheet, int newState)
            {
                // State 3 is BottomSheetBehavior's expanded state. The moment a drag starts, the
                // sheet is put back fully open.
                if (newState == 1)//STATE_DRAGGING
                    BottomSheetBehavior.From(bottomSheet).State = 3;
            }
        }

        /// <summary>
        /// Opens the form for an existing calendar entry. _date comes from the entry's start time,
        /// which therefore needs a value. _synced records whether the entry has reached the server
        /// already; the save methods use it to choose between updating pending queue rows and
        /// queuing new ones.
        /// </summary>
        public FahrstundeFragment(Context cont, Calendar calendar, Action Refresh, Teacher teacher)
        {
            this.context = cont;
            _editCalendar = calendar;
            _date = calendar.StartDateTime.Value;
            RefreshCallBack = Refresh;
            _selectedTeacher = teacher;
            _synced = _editCalendar?.Synced == true;
        }
        /// <summary>
        /// Opens the form for a new entry at the given date and time. Because nothing exists yet,
        /// _synced is false.
        /// </summary>
        public FahrstundeFragment(Context cont, DateTime date, Action Refresh, Teacher teacher)
        {
            this.context = cont;
            _editCalendar = null;
            _date = date;
            RefreshCallBack = Refresh;
            _selectedTeacher = teacher;
            _synced = false;
        }
        /// <summary>
        /// Android's fragment manager uses a parameterless constructor when it re-creates a
        /// fragment on its own. In that case there is no context, calendar or callback. This path
        /// logs an analytics event and relaunches the app instead of building the form, and
        /// SetupDialog returns early because context is null.
        /// </summary>
        public FahrstundeFragment()
        {
            string eventName = "FahrstundeFragment() consturction called";
            Dictionary<string, string> attributes = new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()},
                    {"Location", "FahrstundeFragment()"}
                };
            Analytics.TrackEvent(eventName, attributes);
            RestartApp();
        }

        /// <summary>
        /// Restarts the app from its launcher intent. The work is queued on a background task, and
        /// starting the activity is posted back to the main thread.
        /// </summary>
        void RestartApp()
        {
            Task.Run(() =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // ClearTask together with NewTask removes the existing activity stack, so the
                    // app starts again from its entry activity. NewTask is also needed because the
                    // activity is started from the application context.
                    Intent intent = Application.Context.PackageManager.GetLaunchIntentForPackage(Application.Context.PackageName);
                    intent.AddFlags(ActivityFlags.ClearTask);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.NewTask);
                    Application.Context.StartActivity(intent);
                });
                // The analytics event is sent from the background task, so it may go out before or
                // after the launch posted to the main thread.
                string eventName = "AppRestarted FahrstundeFragment";
                Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()}
                    };
                Analytics.TrackEvent(eventName, attributes);
            });
        }

        /// <summary>
        /// Reports which dates the host calendar must refresh. If several appointments were saved
        /// or converted, all of them are sent. Otherwise, after a single successful save, one date
        /// is sent with the event details. If nothing was saved, nothing is sent. The context must
        /// be a MainTabPage; any failure, such as a failed cast, is reported to crash tracking and
        /// otherwise ignored.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            try
            {
                // _dateTimesToReturn is filled by appointment saves that leave the dialog open,
                // and by converting an appointment request.
                if (_dateTimesToReturn.Count > 0)
                {
                    string[] dates = new string[_dateTimesToReturn.Count];
                    string[] dateTimes = new string[_dateTimesToReturn.Count];
                    for (int i = 0; i < _dateTimesToReturn.Count; i++)
                    {
                        dates[i] = PortableGlobalHelper.ToGermanDate(_dateTimesToReturn[i]);
                        dateTimes[i] = _dateTimesToReturn[i].ToString();
                    }
                    // Dates are reduced to one entry per day, while dateTimes keeps every entry.
                    // For example, three entries on the same day at 08:00, 08:45 and 09:30 give
                    // one date string and three date-time strings.
                    string[] distinctDates = dates.Distinct().ToArray();
                    Intent intent = new Intent(this.context, typeof(MCalendarFragment));
                    intent.PutExtra("dates", distinctDates);
                    intent.PutExtra("dateTimes", dateTimes);
                    ((MainTabPage)this.context).SetResult(Result.Ok, intent);
                    ((MainTabPage)this.context).FragmentResult(intent);
                }
                else if (_isSavedAtLeastOnce)
                {
                    // The single-entry result uses the current date and time shown on the buttons.
                    // isLog is 1 for recorded lessons, and isNew is "0" whenever an existing entry
                    // was edited, booked or signed.
                    Intent intent = new Intent(this.context, typeof(MCalendarFragment));
                    intent.PutExtra("date", PortableGlobalHelper.ToGermanDate(_date));
                    intent.PutExtra("time", _selectTimeButton.Text);
                    intent.PutExtra("eventType", 2);
                    intent.PutExtra("isLog", _isFahrstunde ? 1 : 0);
                    intent.PutExtra("isNew", _isEdit || _isBooking || _editSigniture ? "0" : "1");
                    ((MainTabPage)this.context).SetResult(Result.Ok, intent);
                    ((MainTabPage)this.context).FragmentResult(intent);
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                        {"Location", "FahrstundeFragment.OnDestroy"},
                        {"Line", StaticGlobalHelper.GetLineNumber(ex).ToString()}
                    };
                Crashes.TrackError(ex, attributes);
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Registers the host activity with CrossCurrentActivity and UserDialogs, so that the
        /// UserDialogs confirmations and progress dialogs used while saving have an activity to
        /// show in. Any failure here is swallowed.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                CrossCurrentActivity.Current.Init(this.context as Activity, savedInstanceState);
                UserDialogs.Init(this.context as Activity);
            }
            catch
            {
                // ignored
            }

            // The form's content is not built here. SetupDialog builds it and hands it to the
            // dialog.
            return base.OnCreateView(inflater, container, savedInstanceState);
        }
        /// <summary>
        /// Builds the whole form. It inflates the layout, picks the student, sets the title for the
        /// current mode, loads teachers and lesson lists, runs the configuration steps in a fixed
        /// order, wires the handlers, and keeps the sheet full-height and expanded. Errors are sent
        /// to crash tracking. Even then, the key listener and the inflated view are still attached
        /// to the dialog.
        /// </summary>
        public override void SetupDialog(Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);
            // The parameterless-constructor path has no context, so the dialog is left without
            // content.
            if (context == null)
            {
                return;
            }
            // Get the layout inflater

            var view = LayoutInflater.From(context).Inflate(Resource.Layout.dialog_fahrstunde, null);
            try
            {
                UserDialogs.Init(this.context as Activity);

                var saveButton = view.FindViewById<ImageView>(Resource.Id.saveButton);
                var closeButton = view.FindViewById<ImageView>(Resource.Id.closeButton);
                _selectStudentButton = view.FindViewById<Button>(Resource.Id.studentSelectButton);
                _selectDateButton = view.FindViewById<Button>(Resource.Id.dateSelectButton);
                _signButton = view.FindViewById<Button>(Resource.Id.signButton);
                _selectTimeButton = view.FindViewById<Button>(Resource.Id.timeButton);
                _lesontypeSpinner = view.FindViewById<Spinner>(Resource.Id.lesontypeSpinner);
                _teacherSpinner = view.FindViewById<Spinner>(Resource.Id.fahrlehrerSpinner);
                _classSpinner = view.FindViewById<Spinner>(Resource.Id.klasseSpinner);
                _minuEditText = view.FindViewById<EditText>(Resource.Id.durationText);
                _noteText = view.FindViewById<EditText>(Resource.Id.notizInput);
                _fahrzeugSpinner = view.FindViewById<Spinner>(Resource.Id.vehicleSpinner);
                _begleidfahrzeugSpinner = view.FindViewById<Spinner>(Resource.Id.accVehicleSpinner);
                _fahrzeugKM = view.FindViewById<EditText>(Resource.Id.fahrzeugKM);
                _begleidfahrzeugKM = view.FindViewById<EditText>(Resource.Id.begleidfahrzeugKM);
                signitureLayout = view.FindViewById<LinearLayout>(Resource.Id.signitureView);

                _timeslistButton = view.FindViewById<ImageView>(Resource.Id.imagebtn_time);
                titleOfBar = view.FindViewById<TextView>(Resource.Id.done_toolbar_title);

                StudentView = view.FindViewById<LinearLayout>(Resource.Id.studentView);
                DatumView = view.FindViewById<LinearLayout>(Resource.Id.datumView);
                VonView = view.FindViewById<LinearLayout>(Resource.Id.vonView);
                KlasseView = view.FindViewById<LinearLayout>(Resource.Id.klasseView);
                TeacherView = view.FindViewById<LinearLayout>(Resource.Id.teacherView);
                FahrstundeArtView = view.FindViewById<LinearLayout>(Resource.Id.fahrstundeartView);
                Car1View = view.FindViewById<LinearLayout>(Resource.Id.car1View);
                _car2View = view.FindViewById<LinearLayout>(Resource.Id.car2View);
                begleitInputsLayout = view.FindViewById<LinearLayout>(Resource.Id.begleitfahrzeugInputsLayout);
                NotizView = view.FindViewById<LinearLayout>(Resource.Id.notizView);

                // If no student was passed in, the last student chosen in any earlier session is
                // used. A stored value that is not a number makes Int32.Parse throw, which sends
                // control to the catch block.
                if (_selecteStudent == null)
                {
                    if (string.IsNullOrEmpty(AppSettings.LastSelectedStudentId))
                    {
                        _selecteStudent = null;
                    }
                    else
                    {
                        _selecteStudent = DbStudent.GetStudentById(Int32.Parse(AppSettings.LastSelectedStudentId));
                    }
                }

                if (_isFahrstunde)
                    titleOfBar.Text = "Fahrstunde";
                else
                    titleOfBar.Text = "Fahrstunde Erfassen";

                // While this flag is false, VehicleConfigurations may add the stored vehicle even
                // when it is not in the class's vehicle list. The flag is switched off here for
                // appointment requests and for the booking, edit and signature modes below.
                if (terminanfragen != null)
                    _isClassOrTeacherChangedOnEditOrBook = false;
                if (_editCalendar != null)
                {
                    // If the stored student id cannot be parsed, TryParse yields 0 and the student
                    // is looked up by 0.
                    int.TryParse(_editCalendar.StudentId, out var currentStudentId);
                    _selecteStudent = DbStudent.GetStudentById(currentStudentId);

                    // These checks are not exclusive. When several flags are set, the last
                    // matching title wins, so a copy always shows the copy title.
                    if (_isBooking)
                    {
                        _isClassOrTeacherChangedOnEditOrBook = false;
                        titleOfBar.Text = "Fahrstunde Buchen";
                    }
                    if (_isEdit)
                    {
                        _isClassOrTeacherChangedOnEditOrBook = false;
                        titleOfBar.Text = "Fahrstunde Bearbeiten";
                    }
                    if (_editSigniture)
                    {
                        _isClassOrTeacherChangedOnEditOrBook = false;
                        titleOfBar.Text = "Fahrstunde Unterschreiben";
                    }
                    if (_isCopy)
                        titleOfBar.Text = "Fahrstunde Kopieren";
                }


                _allteachers = DbTeacher.GetInstructors();
                _currTeacher = DbTeacher.GetCurrenTeacher();
                // A teacher passed to the constructor takes precedence. Otherwise the signed-in
                // teacher is used.
                _selectedTeacher = _selectedTeacher ?? _currTeacher;
                _lessonList = DbLogType.GetLessonNames();
                _lessonForVerwaltungList = DbLogType.GetLessonNamesForVerwaltung();
                _asfList = DbLogType.GetLessonNamesForASF();
                // The signature row starts hidden. IsFahrstundeConfiguration shows it again for
                // the modes that take a signature.
                signitureLayout.Visibility = ViewStates.Gone;
                // Loading values from an existing entry requires both an edit-type flag and a
                // calendar entry. A copy counts too, which is why copies start with the original's
                // date, duration, class and vehicles.
                editOrCopyOrBook = (_isEdit || _isCopy || _isBooking || _editSigniture) && _editCalendar != null;

                if (_editCalendar != null)
                {
                    // A copy is never treated as booked, so it goes through every conflict check
                    // and the automatic vehicle choice like a new entry.
                    if (_editCalendar.IsBooked == 1 && !_isCopy)
                        _isBooked = true;
                    else
                        _isBooked = false;
                }

                // For an appointment request, the request takes over the selected student's id,
                // and its description becomes the starting note text.
                if (terminanfragen != null)
                {
                    if (_selecteStudent != null)
                        terminanfragen.StudentId = _selecteStudent?.StudentId.ToString();
                    _noteText.Text = terminanfragen.CalendarDescript ?? "";
                }

                // The order matters. EditCopyBookConfigurations sets _date and the duration first.
                // TeacherConfigutations fills the teacher spinner, which StudentConfiguration
                // reads to choose the lesson-type list.
                EditCopyBookConfigurations();
                TeacherConfigutations();
                StudentConfiguration();

                // These run after the values are filled, so they only change visibility and
                // enabled state, not content.
                IsFahrstundeConfiguration();
                IsBookingConfiguration();
                IsEditSignitureConfiguration();

                // Meldet einen Listener an der Button-Instanz an.
                closeButton.Click += CloseBtn_Click;
                // Both save paths are async, so the click handler awaits whichever one matches the
                // current mode.
                saveButton.Click += SaveBtn_ClickAsync;
                _selectStudentButton.Click += _selectStudentButton_Click;
                StudentView.Click += _selectStudentButton_Click;
                _timeslistButton.Click += _timeslistButton_Click;

                // One handler serves the teacher and class spinners, because either choice changes
                // the lesson-type list and the vehicle lists.
                _teacherSpinner.ItemSelected += _Spinner_ItemSelected;
                _classSpinner.ItemSelected += _Spinner_ItemSelected;

                _selectDateButton.Click += DateSelect_OnClick;
                DatumView.Click += DateSelect_OnClick;
                _signButton.Click += _signButton_Click;
                signitureLayout.Click += _signButton_Click;
                _selectTimeButton.Click += _selectTimeButton_Click;
                VonView.Click += _selectTimeButton_Click;
                
                // Each labelled row passes its click on to the control it contains, so tapping
                // anywhere on the row opens that spinner or focuses the note field.
                KlasseView.Click += (a, b) => _classSpinner.PerformClick();
                TeacherView.Click += (a, b) => _teacherSpinner.PerformClick();
                FahrstundeArtView.Click += (a, b) => _lesontypeSpinner.PerformClick();
                Car1View.Click += (a, b) => _fahrzeugSpinner.PerformClick();
                _car2View.Click += (a, b) => _begleidfahrzeugSpinner.PerformClick();
                NotizView.Click += (a, b) => _noteText.RequestFocus();

                // Find the root view! This will slide up over the screen.
                var viewRoot = view.FindViewById<LinearLayout>(Resource.Id.linearLayout_For_Behaue);

                // Define the size of the fragment
                var displayMetrics = new DisplayMetrics();
                ((Activity)context).WindowManager.DefaultDisplay.GetRealMetrics(displayMetrics);
                // The sheet root is set to the display's full real height. Together with the
                // settings below, the form always covers the whole screen.
                var height = displayMetrics.HeightPixels;
                viewRoot.LayoutParameters.Height = height;

                viewRoot.OffsetTopAndBottom(0);

                // Expanded, not hideable and skipping the collapsed state, with
                // MyBottomSheetCallBack undoing any drag: the sheet can only be closed through the
                // buttons or the back key.
                var mDialogBehavior = BottomSheetBehavior.From((Object)viewRoot);
                mDialogBehavior.State = BottomSheetBehavior.StateExpanded;
                viewRoot.NestedScrollingEnabled = true;

                mDialogBehavior.Hideable = false;
                mDialogBehavior.SkipCollapsed = true;
                var mBottomSheetBehaviorCallback = new MyBottomSheetCallBack();
                mDialogBehavior.SetBottomSheetCallback(mBottomSheetBehaviorCallback);

                // After two seconds the flag is set back to true from a background task. Spinner
                // selection events handled during the first two seconds still see false; later
                // ones, caused by the user, see true.
                Task.Run(async () =>
                {
                    await Task.Delay(2000);
                    _isClassOrTeacherChangedOnEditOrBook = true;
                });
            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                        {"Location", "FahrstundeFragment.OnCreate"},
                        {"Line", StaticGlobalHelper.GetLineNumber(ex).ToString()}
                    };
                Crashes.TrackError(ex, attributes);
            }

            // The dialog sends key events to OnKey, which turns the back key into BackPressed.
            dialog.SetOnKeyListener(this);
            dialog.SetContentView(view);
        }
        void CloseBtn_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }
        /// <summary>
        /// Dismissing the dialog ends up in OnDestroy, which reports the saved dates to the host.
        /// </summary>
        void CloseDialog()
        {
            this.Dialog?.Dismiss();
        }
        /// <summary>
        /// Recorded lessons, bookings and signature captures are saved as log entries. All other
        /// modes save a calendar appointment.
        /// </summary>
        async void SaveBtn_ClickAsync(object sender, EventArgs e)
        {
            if (_isFahrstunde || _isBooking || _editSigniture)
            {
                await SaveLessonAsync();

            }
            else
            {
                await SavePracticeTerminAsync();

            }
        }

        /// <summary>
        /// The class spinner's items, in the same order. When a student has several classes and
        /// none is preselected, the list starts with an empty placeholder, and the save checks
        /// reject that empty entry. The list is indexed with the spinner's SelectedItemId, which
        /// for an ArrayAdapter equals the position.
        /// </summary>
        List<string> classNames = new List<string>();

        /// <summary>
        /// While booking, only the vehicles, kilometre readings, note and signature stay editable.
        /// Student, date, time, duration, lesson type, teacher and class stay as they were.
        /// </summary>
        void IsBookingConfiguration()
        {
            if (_isBooking)
            {
                _selectStudentButton.Enabled = false;
                _selectDateButton.Enabled = false;
                _timeslistButton.Enabled = false;
                _selectTimeButton.Enabled = false;
                _lesontypeSpinner.Enabled = false;
                _teacherSpinner.Enabled = false;
                _classSpinner.Enabled = false;
                _minuEditText.Enabled = false;
                StudentView.Enabled = false;
                DatumView.Enabled = false;
                VonView.Enabled = false;
                KlasseView.Enabled = false;
                TeacherView.Enabled = false;
                FahrstundeArtView.Enabled = false;
            }
        }

        /// <summary>
        /// While capturing a signature, every input is locked and only the signature row remains
        /// usable.
        /// </summary>
        void IsEditSignitureConfiguration()
        {
            if (_editSigniture)
            {
                _selectStudentButton.Enabled = false;
                _selectDateButton.Enabled = false;
                _timeslistButton.Enabled = false;
                _selectTimeButton.Enabled = false;
                _lesontypeSpinner.Enabled = false;
                _teacherSpinner.Enabled = false;
                _classSpinner.Enabled = false;
                _minuEditText.Enabled = false;
                StudentView.Enabled = false;
                DatumView.Enabled = false;
                VonView.Enabled = false;
                KlasseView.Enabled = false;
                TeacherView.Enabled = false;
                FahrstundeArtView.Enabled = false;
                NotizView.Enabled = false;
                _noteText.Enabled = false;
                Car1View.Enabled = false;
                _car2View.Enabled = false;
                _fahrzeugSpinner.Enabled = false;
                _begleidfahrzeugSpinner.Enabled = false;
                _fahrzeugKM.Enabled = false;
                _begleidfahrzeugKM.Enabled = false;
            }
        }

        /// <summary>
        /// The signature row appears only in the modes that save through SaveLessonAsync.
        /// </summary>
        void IsFahrstundeConfiguration()
        {
            if (_isFahrstunde || _isBooking || _editSigniture == true)
            {
                signitureLayout.Visibility = ViewStates.Visible;
            }
            else
            {
                signitureLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The vehicle choices for the main and accompanying vehicle spinners. Once filled for a
        /// class, each list starts with an empty Vehicle whose vehicle_id the save paths read as 0,
        /// meaning no vehicle.
        /// </summary>
        List<Vehicle> _vehicleClassList= new List<Vehicle>();
        List<Vehicle> _accVehicleClassList= new List<Vehicle>();
        /// <summary>
        /// Rebuilds the vehicle spinners for a class and chooses a vehicle. When editing, copying
        /// or booking, the entry's stored vehicles and kilometre readings are selected. Otherwise
        /// SelectAutomaticVehicle picks one. A classId of 0 keeps the lists from the previous call.
        /// Errors are reported to crash tracking.
        /// </summary>
        void VehicleConfigurations(int classId = 0)
        {
            try
            {
                // Both lists are filled from the same query for the class and the selected
                // teacher. Without a selected teacher, they hold only the placeholder.
                if (classId != 0)
                {
                    _vehicleClassList.Clear();
                    _accVehicleClassList.Clear();
                    _vehicleClassList.Add(new Vehicle());
                    _accVehicleClassList.Add(new Vehicle());
                    if (_selectedTeacher != null)
                    {
                        _vehicleClassList.AddRange(DbVehicle.GetVehiclesForClass(classId, _selectedTeacher.TeacherId,
                        true));
                        _accVehicleClassList.AddRange(DbVehicle.GetVehiclesForClass(classId,
                            _selectedTeacher.TeacherId, true));
                    }
                }

                // The adapters are replaced only when a student class is known, so the spinners
                // keep their previous contents otherwise.
                if (_selectedClass != null)
                {
                    _fahrzeugSpinner.Adapter = new ArrayAdapter<Vehicle>(context, Android.Resource.Layout.SimpleSpinnerItem, _vehicleClassList);
                    _begleidfahrzeugSpinner.Adapter = new ArrayAdapter<Vehicle>(context, Android.Resource.Layout.SimpleSpinnerItem, _accVehicleClassList);
                }

                if (editOrCopyOrBook)
                {
                    if (_editCalendar.VehicleId != null)
                    {
                        // FindIndex returns -1 when the stored vehicle is not in the class's list,
                        // for example when the vehicle now belongs to another teacher or class.
                        _fahrzeugSpinner.SetSelection(_vehicleClassList.FindIndex(a => a.vehicle_id == _editCalendar.VehicleId));
                        // Only during the first two seconds after opening is a missing stored
                        // vehicle looked up by id and appended, so an existing entry still shows
                        // its vehicle. Once the user changes the class or teacher, it is not added
                        // back.
                        if (!_isClassOrTeacherChangedOnEditOrBook && _fahrzeugSpinner.SelectedItem == null)
                        {
                            var item = DbVehicle.GetVehicleById((int)_editCalendar.VehicleId);
                            if (item != null)
                            {
                                _vehicleClassList.Add(item);
                                _fahrzeugSpinner.Adapter = new ArrayAdapter<Vehicle>(context, Android.Resource.Layout.SimpleSpinnerItem, _vehicleClassList);
                                _fahrzeugSpinner.SetSelection(_vehicleClassList.FindIndex(a => a.vehicle_id == _editCalendar.VehicleId));
                            }
                        }
                        _fahrzeugKM.Text = _editCalendar?.VehicleKM?.ToString();
                    }
                    else
                    {
                        // A copy without a stored vehicle gets an automatic choice. Editing or
                        // booking an entry without a vehicle leaves the spinner as it is.
                        if (_isCopy)
                            SelectAutomaticVehicle();
                    }
                    if (_editCalendar.AccompanyingVehicleId != null)
                    {
                        _begleidfahrzeugSpinner.SetSelection(_accVehicleClassList.FindIndex(a => a.vehicle_id == _editCalendar.AccompanyingVehicleId));

                        if (!_isClassOrTeacherChangedOnEditOrBook && _begleidfahrzeugSpinner.SelectedItem == null)
                        {
                            var item = DbVehicle.GetVehicleById((int)_editCalendar.AccompanyingVehicleId);
                            if (item != null)
                            {
                                _accVehicleClassList.Add(item);
                                _begleidfahrzeugSpinner.Adapter = new ArrayAdapter<Vehicle>(context, Android.Resource.Layout.SimpleSpinnerItem, _accVehicleClassList);
                                _begleidfahrzeugSpinner.SetSelection(_accVehicleClassList.FindIndex(a => a.vehicle_id == _editCalendar.AccompanyingVehicleId));
                            }
                        }
                        _begleidfahrzeugKM.Text = _editCalendar?.AccompanyingVehicleKM?.ToString();
                    }
                }
                else
                {
                    SelectAutomaticVehicle();
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                        {"Location", "FahrstundeFragment.VehicleConfigurations"},
                        {"Line", StaticGlobalHelper.GetLineNumber(ex).ToString()}
                    };
                Crashes.TrackError(ex,attributes);
            }
        }
        /// <summary>
        /// Sets _date and the duration text from the existing entry if there is one, otherwise from
        /// the defaults, and shows the date and time on their buttons. The duration comes from the
        /// entry only when both start and end are set; for example 08:00 to 09:30 gives 90 minutes.
        /// </summary>
        void EditCopyBookConfigurations()
        {
            // Nimmt die Werte entweder aus der Datenbank oder legt neue an.
            if (editOrCopyOrBook)
            {
                if (_editCalendar.StartDateTime.HasValue)
                    _date = (DateTime)_editCalendar.StartDateTime;
                if (_editCalendar.EndDateTime.HasValue)
                {
                    if (_editCalendar.StartDateTime.HasValue)
                    {
                        duration = (int)(_editCalendar.EndDateTime.Value - _editCalendar.StartDateTime.Value).TotalMinutes;
                        _minuEditText.Text = duration.ToString(); ;
                    }
                    else
                        _minuEditText.Text = duration.ToString();
                }
                else
                    _minuEditText.Text = duration.ToString();
            }
            else
                _minuEditText.Text = duration.ToString(); ;

            // The date and time buttons are later parsed back into a DateTime when saving, so they
            // must always match _date.
            _selectDateButton.Text = PortableGlobalHelper.ToGermanDateShort(_date);
            _selectTimeButton.Text = PortableGlobalHelper.ToGermanTime(_date);
            // A copy is a new entry, so it must be saved as a fresh creation rather than as an
            // update of the already synced original.
            if (_isCopy)
                _synced = false;

        }
        /// <summary>
        /// Fills the teacher spinner with non-archived instructors. If the signed-in teacher has
        /// permission rows, the list is replaced by the teachers those rows allow. It then selects
        /// the edited entry's teacher, or else the preselected or signed-in teacher, and chooses
        /// the lesson-type list from that teacher's IsTeacher flag.
        /// </summary>
        void TeacherConfigutations()
        {
            _allteachers = _allteachers.FindAll(r => r.IsTeacherArchived == 0);
            List<CanSee> canSees = DbCanSee.GetPermission(DbTeacher.GetCurrenTeacher().TeacherId);
            // Permission rows replace the list completely. The added teachers come straight from
            // the database by id and are not filtered for the archived flag.
            if (canSees?.Count > 0)
            {
                _allteachers.Clear();
            }
            foreach (var canSee in canSees)
            {
                if (canSee.TeacherId == _currTeacher.TeacherId)
                {
                    _allteachers.Add(DbTeacher.GetTeacherById(canSee.CanSeeId));
                }
            }


            _teacherSpinner.Adapter = new ArrayAdapter<Teacher>(context, Android.Resource.Layout.SimpleSpinnerItem, _allteachers);
            var currTeacher = _selectedTeacher ?? DbTeacher.GetCurrenTeacher();
            // If the wanted teacher is not in the list, FindIndex returns -1 and no matching
            // teacher is selected.
            _teacherSpinner.SetSelection(_allteachers.FindIndex(a => a.TeacherId == (editOrCopyOrBook ? _editCalendar.TeacherId : currTeacher.TeacherId)));
            // _selectedTeacher is read back from the spinner, so it always refers to an entry of
            // _allteachers.
            _selectedTeacher = _allteachers[(int)_teacherSpinner.SelectedItemId];

            // Teachers with IsTeacher 1 get the full lesson-type list. All others get the list
            // meant for office work.
            if (_selectedTeacher.IsTeacher == 1)
                _lesontypeSpinner.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, _lessonList);
            else
                _lesontypeSpinner.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, _lessonForVerwaltungList);
        }
        /// <summary>
        /// Picks a vehicle on the UI thread. If the class offers exactly one real vehicle, it is
        /// selected. Otherwise the empty placeholder at index 0 is selected. Booked entries keep
        /// their stored vehicle.
        /// </summary>
        void SelectAutomaticVehicle()
        {
            if (_isBooked) return;
            ((Activity)context).RunOnUiThread(async () =>
            {
                try
                {
                    // A count of 2 means the placeholder plus exactly one vehicle. The loop skips
                    // the placeholder, whose id is 0, and selects the other one.
                    if (_vehicleClassList.Count == 2)
                    {
                        foreach (var item in _vehicleClassList)
                        {
                            if (item.vehicle_id != 0)
                            {
                                _fahrzeugSpinner.SetSelection(_vehicleClassList.FindIndex(a => a.vehicle_id == item.vehicle_id));
                                break;
                            }
                        }
                    }
                    else
                        _fahrzeugSpinner.SetSelection(0);
                }
                catch (Exception ex)
                {
                    Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                        {"Location", "FahrstundeFragment.SelectAutomaticVehicle"},
                        {"Line", StaticGlobalHelper.GetLineNumber(ex).ToString()}
                    };
                    Crashes.TrackError(ex,attributes);
                }
            });

        }
        /// <summary>
        /// Offers the preset durations from PortableConstants.MinuteTypes as a list. The chosen
        /// value replaces the text in the duration field.
        /// </summary>
        private void _timeslistButton_Click(object sender, EventArgs e)
        {
            List<string> items = Portable.Library.Other.PortableConstants.MinuteTypes.ConvertAll(x => x.ToString());
            var alert = new AlertDialog.Builder(context);
            alert.SetItems(items.ToArray(), (o, einter) =>
            {
                _minuEditText.Text = items[einter.Which];
            });

            alert.Show();
        }
        /// <summary>
        /// Runs when the teacher or class changes, and once from StudentConfiguration. It rebuilds
        /// the lesson-type list for the teacher's role and the class, tries to keep the matching
        /// lesson type selected, reloads the student class and its vehicles, and shows or hides the
        /// accompanying-vehicle inputs.
        /// </summary>
        void _Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;
            // Only a class change clears the signature, because the signature screen shows the
            // class and the price depends on it.
            if (_classSpinner == spinner)
                ClearSigniture();
            var classSpinnerText = _classSpinner?.SelectedItem?.ToString();
            // When editing, copying or booking, the stored LogType is selected again after every
            // change. For new entries the current position plus one is used: position 2 gives 3,
            // and the entry of the new list whose LessonTypeToInt is 3 is selected.
            var indexLesonspiner = editOrCopyOrBook ? Convert.ToInt16(_editCalendar.LogType) : _lesontypeSpinner.SelectedItemPosition + 1;
            _selectedTeacher = _allteachers[(int)_teacherSpinner.SelectedItemId];
            if (_selectedTeacher.IsTeacher == 0)
            {
                // For a teacher without IsTeacher set, the class ASF gets an empty lesson list.
                // The save and sign checks then refuse with "Bitte wählen Sie eine Fahrstundeart
                // aus!".
                if (classSpinnerText == "ASF")
                    _lesontypeSpinner.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, new List<string>());
                else
                {
                    _lesontypeSpinner.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, _lessonForVerwaltungList);
                    _lesontypeSpinner.SetSelection(_lessonForVerwaltungList.FindIndex(a => a.LessonTypeToInt() == indexLesonspiner));
                }
            }
            else
            {
                if (classSpinnerText == "ASF")
                {
                    _lesontypeSpinner.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, _asfList);
                    _lesontypeSpinner.SetSelection(_asfList.FindIndex(a => a.LessonTypeToInt() == indexLesonspiner));
                }
                else
                {
                    _lesontypeSpinner.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, _lessonList);
                    _lesontypeSpinner.SetSelection(_lessonList.FindIndex(a => a.LessonTypeToInt() == indexLesonspiner));
                }
            }

            // The class name on the spinner is mapped back to a class record. The placeholder or
            // an unknown name yields no record, so the vehicle lists are kept as they were.
            Portable.ORM.Model.Schclass schClass = DbSchclass.GetClassByName(classSpinnerText);
            if (_selecteStudent != null && schClass != null)
            {
                _selectedClass = DbStudentClass.GetStudentClassById(_selecteStudent.StudentId, (int)schClass.ClassId);
                VehicleConfigurations(schClass.ClassId);
            }
            else
                VehicleConfigurations();

            // This runs after _selectedClass is updated, so the accompanying-vehicle row reflects
            // the newly chosen class.
            CheckClassHasAccompanyingVehicle();
        }

        /// <summary>
        /// Shows the accompanying-vehicle inputs only when the current student class has an
        /// accompanying vehicle. Both save paths zero the accompanying values whenever this row is
        /// hidden.
        /// </summary>
        void CheckClassHasAccompanyingVehicle()
        {
            ViewStates viewStates = ViewStates.Gone;
            if (_selectedClass != null)
            {
                if (DbSchclass.ClassHasAccompanyingVehicle(_selectedClass.ClassId))
                    viewStates = ViewStates.Visible;
            }
            begleitInputsLayout.Visibility = viewStates;
        }

        /// <summary>
        /// Checks that a student, a duration, a lesson type and a real class are chosen, then opens
        /// SignaturePadActivity with request code 1. It passes the lesson details and the student's
        /// open balance, and OnActivityResult receives the signature. Errors are reported to crash
        /// tracking.
        /// </summary>
        void _signButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (_selecteStudent == null)
                {
                    MyDialog dialog = new MyDialog(context, "Es wurde kein Kunden ausgewählt!");
                    dialog.ShowDialog();
                    return;
                }
                if (string.IsNullOrEmpty(_minuEditText.Text))
                {
                    MyDialog dialog = new MyDialog(context, "Bitte tragen Sie die Dauer der Leistung ein!");
                    dialog.ShowDialog();
                    return;
                }
                if (_lesontypeSpinner.Count == 0)
                {
                    MyDialog dialog = new MyDialog(context, "Bitte wählen Sie eine Fahrstundeart aus!");
                    dialog.ShowDialog();
                    return;
                }
                if (string.IsNullOrEmpty(classNames[(int)_classSpinner.SelectedItemId]))
                {
                    MyDialog dialog = new MyDialog(context, "Bitte wählen Sie eine Klasse aus!");
                    dialog.ShowDialog();
                    return;
                }

                Intent intent = new Intent(context, typeof(SignaturePadActivity));
                intent.PutExtra("studentid", _selecteStudent.StudentId.ToString());
                intent.PutExtra("date", _selectDateButton.Text);
                intent.PutExtra("time", _selectTimeButton.Text);
                intent.PutExtra("min", _minuEditText.Text);
                intent.PutExtra("type", _lesontypeSpinner.SelectedItem.ToString());
                intent.PutExtra("klasse", DbSchclass.ClassToString(DbSchclass.GetClassId(classNames[(int)_classSpinner.SelectedItemId])));
                // A student with a StudentBPId shows no price here, matching the save, where the
                // cost goes to BPLogCost instead of LogCost.
                var currPrice = CalculateCurrPrice();
                currPrice = _selecteStudent.StudentBPId.HasValue ? null : currPrice;
                decimal borc, payed, total;
                borc = DbLog.CalculateBorc(_selecteStudent.StudentId);
                payed = DbLog.CalculatePayed(_selecteStudent.StudentId);
                // The balance is what is owed minus what has been paid. The unsaved lesson is
                // added unless the entry is already booked. For example, 500 owed, 300 paid and a
                // price of 45 give 245.
                total = borc - payed;
                if (!string.IsNullOrEmpty(currPrice) && !_isBooked)
                    total += Portable.Library.Other.PortableGlobalHelper.StringToDecimal(currPrice);
                intent.PutExtra("total", Portable.Library.Other.PortableGlobalHelper.To2Decimal(total));
                // Request code 1 tells OnActivityResult that the result is a signature.
                StartActivityForResult(intent, 1);
            }
            catch (Exception innerException)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                        {"Location", "WritePracticeLessonActivity._signButton_Click"},
                        {"Line", StaticGlobalHelper.GetLineNumber(innerException).ToString()}
                    };
                Crashes.TrackError(innerException, attributes);
            }
        }
        /// <summary>
        /// Prices the current lesson as text, from the class, the lesson type name, the student's
        /// price list and the minutes in the duration field. Any failure, such as a duration that
        /// is not a number, is reported to crash tracking and gives "0".
        /// </summary>
        string CalculateCurrPrice()
        {
            try
            {
                int classId = DbSchclass.GetClassId(classNames[(int)_classSpinner.SelectedItemId]);
                var selectedLessonType = _lesontypeSpinner.SelectedItem.ToString();
                short studentPriceList = _selecteStudent.StudentPriceListId;
                var price = DbPrice.GetPrice(classId, selectedLessonType, studentPriceList);
                int inMin = Convert.ToInt32(_minuEditText.Text);
                return PortableGlobalHelper.CalculateCurrPrice(price, inMin);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                        {"Location", "FahrstudeFragment.CalculateCurrPrice"},
                        {"Line", StaticGlobalHelper.GetLineNumber(ex).ToString()}
                    };
                Crashes.TrackError(ex, attributes);
                return "0";
            }
        }
        /// <summary>
        /// Applies the selected student to the form and remembers it in AppSettings for the next
        /// time. It rebuilds the class list and chooses the lesson-type list. When editing, copying
        /// or booking, it also restores the stored class and note. Without a student, nothing
        /// changes.
        /// </summary>
        void StudentConfiguration()
        {
            // Set Student
            if (_selecteStudent != null)
            {
                AppSettings.LastSelectedStudentId = _selecteStudent.StudentId.ToString();
                _selectStudentButton.Text = _selecteStudent.ToString();

                // The class list is rebuilt on every call, so choosing another student replaces
                // the previous student's classes.
                studentClasses = DbStudentClass.GetStudentClasses(_selecteStudent.StudentId);
                classNames.Clear();
                // A stored class, or the student's only class, is preselected without a
                // placeholder. In every other case an empty first entry forces the user to choose,
                // and the save checks reject it.
                if (editOrCopyOrBook && !string.IsNullOrEmpty(_editCalendar?.ClassId))
                {
                    _selectedClass = DbStudentClass.GetStudentClassById(Convert.ToInt32(_editCalendar.StudentId),
                        Convert.ToInt32(_editCalendar.ClassId));
                }
                else if (studentClasses.Count == 1)
                {
                    _selectedClass = studentClasses[0];
                }
                else
                    classNames.Add("");


                foreach (var studentclass in studentClasses)
                {
                    classNames.Add(DbSchclass.ClassToString(studentclass.ClassId));
                }
                // With no placeholder, position 0 is the preselected single class, so that class
                // is selected by default.
                _classSpinner.Adapter = new ArrayAdapter<string>(this.context, Android.Resource.Layout.SimpleSpinnerItem, classNames);
                if (_selectedClass != null)
                {
                    // The teacher spinner must already be filled here, which is why
                    // TeacherConfigutations runs before this method.
                    _selectedTeacher = _allteachers[(int)_teacherSpinner.SelectedItemId];
                    if (_selectedTeacher.IsTeacher == 1)
                    {
                        if (DbSchclass.ClassToString(_selectedClass.ClassId) == "ASF")
                            _lesontypeSpinner.Adapter = new ArrayAdapter<string>(this.context, Android.Resource.Layout.SimpleSpinnerItem, _asfList);
                        else
                            _lesontypeSpinner.Adapter = new ArrayAdapter<string>(this.context, Android.Resource.Layout.SimpleSpinnerItem, _lessonList);

                    }
                    else
                        _lesontypeSpinner.Adapter = new ArrayAdapter<string>(this.context, Android.Resource.Layout.SimpleSpinnerItem, _lessonForVerwaltungList);
                    GC.Collect();
                }

                if (editOrCopyOrBook)
                {

                    _classSpinner.SetSelection(classNames.FindIndex(a => a == DbSchclass.ClassToString(_selectedClass.ClassId)));
                    // The handler is called directly with the class spinner as sender, so the
                    // lesson type, vehicles and accompanying row follow the stored class at once.
                    // This also clears any signature.
                    _Spinner_ItemSelected(_classSpinner, new AdapterView.ItemSelectedEventArgs(_classSpinner, _classSpinner, 0, 0));
                    // The stored note overwrites any note set earlier, including text taken from
                    // an appointment request.
                    _noteText.Text = _editCalendar.CalendarDescript;
                }
            }
        }
        /// <summary>
        /// Changing the student makes any signature invalid. Request code 0 tells OnActivityResult
        /// that a student id comes back.
        /// </summary>
        void _selectStudentButton_Click(object sender, EventArgs e)
        {
            ClearSigniture();
            Intent intent = new Intent(this.context, typeof(StudentActivity));
            intent.PutExtra("rowcklikable", "false");
            StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// Used for recorded lessons, booking and signature capture. An empty duration is refused
        /// first; the day-limit and night-drive confirmations are asked before the other field
        /// checks. Every failed check shows a message and returns without saving.
        /// </summary>
        async Task SaveLessonAsync()
        {
            try
            {
                // Tells the home tab to reload its events the next time it is shown.
                DraneLia.Fragments.TabFragments.HomeFragment.reloadevents = true;


                // Sunrise and sunset are worked out for the selected day, to judge whether a
                // night-drive time makes sense.
                var dayNight = new DayNight(_date);
                DateTime sRise = dayNight.GetSunRise();
                DateTime sSet = dayNight.GetSunSet();
                var cFsDateTime = _selectDateButton.Text + " " + _selectTimeButton.Text;
                // The lesson time is read from the button texts rather than from _date. A text
                // that cannot be parsed makes the cast throw, which is reported through the catch
                // block.
                var currFahrstd = Portable.Library.Other.PortableGlobalHelper.GermanShortStingToDateTime(cFsDateTime, false);
                DateTime currentFahrstunde = (DateTime)currFahrstd;

                var LessonType = _lesontypeSpinner.SelectedItem.ToString().LessonTypeToInt();
                // This is the class name at the selected position, not a numeric id. The
                // placeholder gives an empty string.
                var classId = classNames[(int)_classSpinner.SelectedItemId] ?? "";
                if (string.IsNullOrEmpty(_minuEditText.Text))
                {
                    MyDialog dialog = new MyDialog(context, "Bitte tragen Sie die Dauer der Leistung ein!");
                    dialog.ShowDialog();
                    return;
                }
                var practiseLimit = true;
                // The daily minute limit applies to every lesson type except Bereich2, Trial and
                // Pruefung, and never to the class ASF.
                if (LessonType != (int)LogTypes.Bereich2 && LessonType != (int)LogTypes.Trial && LessonType != (int)LogTypes.Pruefung && classId != "ASF")
                {
                    practiseLimit = DbTeacher.ExceededDailyLimitPractice(_date, _allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId,
                       (int)Convert.ToInt16(_minuEditText.Text));
                    // If the limit would be exceeded, the user may confirm and go on. For booked
                    // entries the limit is ignored without asking. A refusal leaves practiseLimit
                    // true, and the save stops further down.
                    if (practiseLimit)
                    {
                        if (!_isBooked)
                        {
                            var confirmResult = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                            {
                                Title = "",
                                Message =
                                    "Dieser Fahrlehrer wird an diesem Tag mehr als 495 Minuten haben. Sind Sie sicher, dass Sie fortfahren wollen?",
                                OkText = "Fortfahren",
                                CancelText = "Abbrechen"
                            });
                            if (confirmResult)
                                practiseLimit = false;
                        }
                        else
                            practiseLimit = false;

                    }
                }
                else practiseLimit = false;
                var currenTimeIsNotInSun = currentFahrstunde >= sSet || currentFahrstunde <= sRise;
                // isNachtf is true when the chosen time is not dark. For a night drive that is not
                // booked, the user is asked whether to go on anyway.
                var isNachtf = !dayNight.IsDark(currentFahrstunde.Hour, currentFahrstunde.Minute);
                var accept = false;
                if (isNachtf && _lesontypeSpinner.SelectedItem.ToString().ToLower() == "nachtfahrt" && !_isBooked)
                {
                    accept = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                    {
                        Title = "",
                        Message =
                            "Es ist nicht die richtige Zeit, um eine Nachtfahrt zu schreiben. Sind Sie sicher, dass Sie fortfahren wollen?",
                        OkText = "Fortfahren",
                        CancelText = "Abbrechen"
                    });
                }
                else
                {
                    isNachtf = false;
                }
                // The remaining checks run after both confirmations, so a user may answer a dialog
                // and still be stopped by a missing student, lesson type or class.
                if (_selecteStudent == null)
                {
                    MyDialog dialog = new MyDialog(context, "Es wurde kein Kunden ausgewählt!");
                    dialog.ShowDialog();
                    return;
                }
                if (_lesontypeSpinner.Count == 0)
                {
                    MyDialog dialog = new MyDialog(context, "Bitte wählen Sie eine Fahrstundeart aus!");
                    dialog.ShowDialog();
                    return;
                }
                if (practiseLimit)
                {
                    MyDialog dialog = new MyDialog(context, "Ihr tägliches Minutenlimit ist erreicht.");
                    dialog.ShowDialog();
                    return;
                }
                if (string.IsNullOrEmpty(classNames[(int)_classSpinner.SelectedItemId]))
                {
                    MyDialog dialog = new MyDialog(context, "Bitte wählen Sie eine Klasse aus!");
                    dialog.ShowDialog();
                    return;
                }

                // A night drive at a daylight time that was not confirmed is refused, and the
                // message gives the sunset time.
                if (isNachtf && !accept)
                {
                    MyDialog dialog = new MyDialog(context, "Nachtfahrt ist nur ab " + PortableGlobalHelper.ToGermanTime(sSet) + " Uhr möglich");
                    dialog.ShowDialog();
                    return;
                }
                // The spinners' item ids are their positions. Position 0 is the placeholder, whose
                // vehicle_id the save treats as 0.
                var vehicleItemId = _fahrzeugSpinner.SelectedItemId;
                int.TryParse(vehicleItemId.ToString(), out int selectVehicleItemId);

                var accVehicleItemId = _begleidfahrzeugSpinner.SelectedItemId;
                int.TryParse(accVehicleItemId.ToString(), out int selectAccVehicleItemId);

                int VehicleId = selectVehicleItemId >= 0 && _vehicleClassList.Count > 0 ? _vehicleClassList[selectVehicleItemId].vehicle_id : 0;
                int AccompanyingVehicleId = selectAccVehicleItemId >= 0 && _accVehicleClassList.Count > 0 ? _accVehicleClassList[selectAccVehicleItemId].vehicle_id : 0;
                // A kilometre reading that is empty or not a number is saved as 0.
                int.TryParse(_fahrzeugKM.Text, out int VehicleKM);
                int.TryParse(_begleidfahrzeugKM.Text, out int AccompanyingVehicleKM);

                // Accompanying vehicle values are dropped whenever the class shows no
                // accompanying-vehicle row, even if a vehicle was chosen earlier.
                if (begleitInputsLayout.Visibility == ViewStates.Gone)
                {
                    AccompanyingVehicleId = AccompanyingVehicleKM = 0;
                }

                // For an entry that already exists, its calendar id and IsLog flag are passed to
                // the vehicle checks. New entries and copies pass 0 and false.
                var a = (_isEdit || _isBooking || _editSigniture) && _editCalendar != null;
                // Student and teacher time conflicts are only checked for entries that are not
                // booked yet. A booked entry already holds its slot.
                if (!_isBooked && PortableGlobalHelper.StudentConflict(_selecteStudent.StudentId, (_selectDateButton).Text, ((TextView)_selectTimeButton).Text, ((TextView)_minuEditText).Text, _date))
                {

                    MyDialog dialog = new MyDialog(context, "Der Kunden hat bereits ein Termin in dieser Zeitspanne!");
                    dialog.ShowDialog();
                    return;
                }
                if (!_isBooked && PortableGlobalHelper.TeacherConflict(_allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId, (_selectDateButton).Text, ((TextView)_selectTimeButton).Text, ((TextView)_minuEditText).Text, _date))
                {
                    MyDialog dialog = new MyDialog(context, "Der Fahrlehrer hat bereits ein Termin in dieser Zeitspanne!");
                    dialog.ShowDialog();
                    return;
                }

                // The same vehicle cannot be both main and accompanying. The placeholder, with id
                // 0, is exempt.
                if (VehicleId != 0 && AccompanyingVehicleId != 0 && VehicleId == AccompanyingVehicleId)
                {
                    MyDialog dialog = new MyDialog(context, "Das Fahrzeug und das Begleitfahrzeug können nicht dasselbe Fahrzeug sein.");
                    dialog.ShowDialog();
                    return;
                }
                if (VehicleId != 0)
                {
                    if (PortableGlobalHelper.VehicleConflict(VehicleId, (_selectDateButton).Text, ((TextView)_selectTimeButton).Text, ((TextView)_minuEditText).Text, _date, a ? _editCalendar.CalendarId : 0, a ? _editCalendar.IsLog : false))
                    {
                        MyDialog dialog = new MyDialog(context, "Das Fahrzeug ist nicht verfügbar");
                        dialog.ShowDialog();
                        return;
                    }
                }

                if (AccompanyingVehicleId != 0)
                {
                    if (PortableGlobalHelper.VehicleConflict(AccompanyingVehicleId, (_selectDateButton).Text, ((TextView)_selectTimeButton).Text, ((TextView)_minuEditText).Text, _date, a ? _editCalendar.CalendarId : 0, a ? _editCalendar.IsLog : false))
                    {
                        MyDialog dialog = new MyDialog(context, "Das Begleitfahrzeug ist nicht verfügbar");
                        dialog.ShowDialog();
                        return;
                    }
                }
                // The class and the lesson type together can require a vehicle. If so, having
                // neither vehicle is refused with an alert instead of a MyDialog.
                if (VehicleId == 0 && AccompanyingVehicleId == 0 && PortableGlobalHelper.IsVehicleRequiredForClass(classNames[(int)_classSpinner.SelectedItemId])
                   && PortableGlobalHelper.IsVehicleRequiredForLogType(_lesontypeSpinner.SelectedItem.ToString()))
                {
                    UserDialogs.Instance.Alert("Fahrzeugzuordnung erforderlich wegen Bescheinigung!", "Oops!", "OK");
                    return;
                }

                var canSave = true;
                // Signature capture skips the working-hours check. Elsewhere, a time outside the
                // teacher's working hours needs confirmation, and declining stops the save.
                if (!_editSigniture && !PortableGlobalHelper.CheckIsAvailableWorkingHours(_allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId, _selectDateButton.Text, _selectTimeButton.Text, _minuEditText.Text))
                {
                    canSave = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                    {
                        Title = "Sind Sie sicher?",
                        Message =
                            "Sie möchten einen Termin außerhalb des Arbeitskorridors einfügen.",
                        OkText = "Fortfahren",
                        CancelText = "Abbrechen"
                    });
                }

                if (!canSave)
                    return;

                var currPrice = CalculateCurrPrice();
                // The new log takes the next free LogId. The price goes to LogCost, or to
                // BPLogCost for students with a StudentBPId, and the log is linked to the calendar
                // entry when booking or signing.
                Log currLog = new Log()
                {
                    LogId = DbLog.GetMaxLogId() + 1,
                    LogMin = _minuEditText.Text,
                    LogCost = _selecteStudent.StudentBPId == null ? currPrice : null,
                    LogType = _lesontypeSpinner.SelectedItem.ToString().LessonTypeToInt(),
                    TeacherId = _allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId.ToString(),
                    ClassId = DbSchclass.GetClassId(classNames[(int)_classSpinner.SelectedItemId]).ToString(),
                    StudentId = _selecteStudent.StudentId,
                    DateTime = Portable.Library.Other.PortableGlobalHelper.GermanShortStingToDateTime(_selectDateButton.Text + " " + _selectTimeButton.Text, false),
                    LogText = _lesontypeSpinner.SelectedItem.ToString(),
                    Synced = false,
                    LogDescript = _noteText.Text,
                    VehicleId = VehicleId,
                    VehicleKM = VehicleKM,
                    AccompanyingVehicleId = AccompanyingVehicleId,
                    AccompanyingVehicleKM = AccompanyingVehicleKM,
                    CalendarId = _isBooking || _editSigniture ? _editCalendar?.CalendarId : null,
                    IsBPLog = _selecteStudent.StudentBPId == null ? "0" : "1",
                    BPLogCost = _selecteStudent.StudentBPId == null ? null : currPrice

                };

                // Booked entries do not get a new log row and their minutes are not counted again.
                // Only entries not yet booked are inserted and added to the student's class
                // minutes.
                if (!_isBooked)
                {
                    DbRepository.Insert(currLog);
                    DbSchclass.UpdateMinutes(currLog.StudentId, currLog.ClassId, currLog.LogMin, currLog.LogType, true);

                }
                // Signature mode only updates queued uploads with the new signature. Without a
                // signature, the dialog closes without marking a save, so OnDestroy reports
                // nothing for this visit.
                if (_editSigniture)
                {
                    if (_signatureBytes != null)
                    {

                        var student = DbStudent.GetStudentById(currLog.StudentId);
                        // For a synced entry, the signature must go out as its own update. The log
                        // id comes from the entry itself when it is a log, or from the log linked
                        // to the calendar entry.
                        if (_synced)
                        {
                            ToUpload toUpload = null;
                            int LogID = 0;
                            if (_editCalendar.IsLog)
                            {
                                LogID = _editCalendar.CalendarId;
                                toUpload = DbToUpload.GetToUploadByOriginalId("services/log", "updatesignature", _editCalendar.CalendarId);
                            }
                            else
                            {
                                var log = DbLog.GetLogFromCalendar(_editCalendar);
                                if (log != null)
                                {
                                    LogID = log.LogId;
                                    toUpload = DbToUpload.GetToUploadByOriginalId("services/log", "updatesignature", LogID);
                                }
                            }
                            // The order of preference is a pending signature update, then a
                            // pending booking upload, then a new updatesignature row, which is
                            // only added when a log id was found.
                            if (toUpload != null)
                            {
                                toUpload.Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60);
                                toUpload.Date = PortableGlobalHelper.ToGermanDate(DateTime.Now);
                                toUpload.Time = PortableGlobalHelper.ToGermanTime(DateTime.Now);
                                toUpload.IsFailed = false;

                                DbRepository.Update(toUpload);
                            }
                            else
                            {
                                var eventItem = DbToUpload.GetToUploadByOriginalId("services/calendar", "bookevent", _editCalendar.CalendarId);
                                if (eventItem != null)
                                {
                                    eventItem.Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60);
                                    eventItem.IsFailed = false;

                                    DbRepository.Update(eventItem);
                                }
                                else
                                {
                                    if (LogID != 0)
                                    {
                                        DbRepository.Insert(new ToUpload()
                                        {
                                            Controller = "services/log",
                                            Function = "updatesignature",
                                            OriginalTableId = LogID,
                                            Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60),
                                            Date = PortableGlobalHelper.ToGermanDate(DateTime.Now),
                                            Time = PortableGlobalHelper.ToGermanTime(DateTime.Now),
                                            Parameter = LogID.ToString(),
                                            DateTime = DateTime.Now,
                                            Bemerkung = student?.ToString() ?? "Kunden"
                                        });
                                    }
                                }
                            }

                        }
                        else
                        {
                            // For an entry not yet synced, the signature is written into the
                            // upload that will create it: the lesson's writelesson row, or the
                            // entry's pending bookevent row.
                            if (_isFahrstunde)
                            {
                                var toUpload = DbToUpload.GetToUploadByOriginalId("studentservice", "writelesson", _editCalendar.CalendarId);
                                if (toUpload != null)
                                {
                                    toUpload.Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60);
                                    toUpload.IsFailed = false;
                                    DbRepository.Update(toUpload);
                                }
                            }
                            else
                            {
                                var eventItem = DbToUpload.GetToUploadByOriginalId("services/calendar", "bookevent", _editCalendar.CalendarId);
                                if (eventItem != null)
                                {
                                    eventItem.Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60);
                                    eventItem.IsFailed = false;

                                    DbRepository.Update(eventItem);
                                }
                            }
                        }

                    }
                    else
                    {
                        CloseDialog();
                        return;
                    }

                }
                else
                {
                    // Booking marks the calendar entry as booked and stores the note and vehicle
                    // values. It updates the device calendar event and any linked log, then either
                    // queues a bookevent or changes the queued creation.
                    if (_isBooking)
                    {
                        _editCalendar.IsBooked = 1;
                        _editCalendar.CalendarDescript = _noteText.Text;
                        _editCalendar.VehicleId = VehicleId;
                        _editCalendar.VehicleKM = VehicleKM;
                        _editCalendar.AccompanyingVehicleId = AccompanyingVehicleId;
                        _editCalendar.AccompanyingVehicleKM = AccompanyingVehicleKM;
                        // The device calendar event is created or updated, and its external id is
                        // stored on the entry before the entry is written back.
                        _editCalendar.ExternaCalendarlID = await PortableCalendarHepler.CreateOrUpdateEventAsync(_editCalendar);
                        DbRepository.Update(_editCalendar);
                        var log = DbLog.GetLogByCalendarId(_editCalendar.CalendarId);
                        if (log != null)
                        {
                            log.LogDescript = _noteText.Text;
                            log.VehicleId = VehicleId;
                            log.VehicleKM = VehicleKM;
                            log.AccompanyingVehicleId = AccompanyingVehicleId;
                            log.AccompanyingVehicleKM = AccompanyingVehicleKM;
                            DbRepository.Update(log);
                        }

                        // A synced entry needs a separate bookevent upload, carrying the
                        // signature, note and vehicle values.
                        if (_synced)
                        {
                            ToUpload bookEvent = new ToUpload()
                            {
                                Controller = "services/calendar",
                                Function = "bookevent",
                                OriginalTableId = _editCalendar.CalendarId,
                                Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60),
                                Parameter = _editCalendar.CalendarId.ToString(),
                                Descript = _noteText.Text,
                                VehicleId = VehicleId,
                                VehicleKM = VehicleKM,
                                AccompanyingVehicleId = AccompanyingVehicleId,
                                AccompanyingVehicleKM = AccompanyingVehicleKM,
                                Bemerkung = _editCalendar.CalendarTitle,
                                DateTime = _editCalendar.StartDateTime.Value
                            };
                            DbRepository.Insert(bookEvent);
                        }
                        else
                        {
                            // An entry not yet synced is still waiting in a queued createevent.
                            // That row is changed to include the booking, so one upload creates
                            // the entry already booked.
                            var eventItem = DbToUpload.GetToUploadByOriginalId("services/calendar", "createevent", _editCalendar.CalendarId);
                            if (eventItem != null)
                            {
                                eventItem.IsBooked = "1";
                                eventItem.Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60);
                                eventItem.Descript = _noteText.Text;
                                eventItem.VehicleId = VehicleId;
                                eventItem.VehicleKM = VehicleKM;
                                eventItem.AccompanyingVehicleId = AccompanyingVehicleId;
                                eventItem.AccompanyingVehicleKM = AccompanyingVehicleKM;
                                eventItem.IsFailed = false;
                                DbRepository.Update(eventItem);
                            }

                            // Only calendar rows that are not logs are read again from the
                            // database and given the same booking values.
                            Calendar eventCalendar = null;
                            if (!_editCalendar.IsLog)
                                eventCalendar = DbCalendar.GetById(_editCalendar.CalendarId);
                            if (eventCalendar != null)
                            {
                                eventCalendar.IsBooked = 1;
                                eventCalendar.CalendarDescript = _noteText.Text;
                                eventCalendar.VehicleId = VehicleId;
                                eventCalendar.VehicleKM = VehicleKM;
                                eventCalendar.AccompanyingVehicleId = AccompanyingVehicleId;
                                eventCalendar.AccompanyingVehicleKM = AccompanyingVehicleKM;
                                DbRepository.Update(eventCalendar);
                            }
                        }

                    }
                    else
                    {
                        // A new recorded lesson is queued as a writelesson upload keyed by the new
                        // LogId, with the student id as the parameter.
                        Student student = DbStudent.GetStudentById(currLog.StudentId);
                        ToUpload dataToUpload = new ToUpload()
                        {
                            OriginalTableId = currLog.LogId,
                            Minute = Convert.ToInt16(_minuEditText.Text),
                            Type = _lesontypeSpinner.SelectedItem.ToString().LessonTypeToKey(),
                            TeacherId = _allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId,
                            ClassId = DbSchclass.GetClassId(classNames[(int)_classSpinner.SelectedItemId]).ToString(),
                            StudentId = _selecteStudent.StudentId,

                            Date = PortableGlobalHelper.ToGermanDate(_date),
                            Time = _selectTimeButton.Text,
                            Controller = "studentservice",
                            Function = "writelesson",
                            Parameter = _selecteStudent.StudentId.ToString(),
                            Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60),
                            Descript = _noteText.Text,
                            DateTime = (PortableGlobalHelper.ToGermanDate(_date) + " " + _selectTimeButton.Text).StingToDateTime(),
                            VehicleId = VehicleId,
                            VehicleKM = VehicleKM,
                            AccompanyingVehicleId = AccompanyingVehicleId,
                            AccompanyingVehicleKM = AccompanyingVehicleKM,
                            Bemerkung = student?.ToString() ?? "Kunden"
                        };

                        DbRepository.Insert(dataToUpload);
                        // If a calendar row belongs to the new log, a device calendar event is
                        // created for it and its external id is stored on the log.
                        Calendar calendarLog = DbCalendar.GetCalendarByLogId(currLog.LogId);
                        if (calendarLog != null)
                        {
                            currLog.ExternaCalendarlID = await PortableCalendarHepler.CreateOrUpdateEventAsync(calendarLog);
                            DbRepository.Update(currLog);
                        }

                    }
                }


                // Marks the save, so OnDestroy reports the date and BackPressed no longer asks
                // before closing.
                _isSavedAtLeastOnce = true;
                Toast.MakeText(context, "Gespeichert!", ToastLength.Long).Show();
                CloseDialog();
            }
            catch (Exception exception)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>
            {
                {"UserName", AppSettings.UserName.ToString()},
                {"Location", "WritePracticeLessonActivity.SaveLessonAsync"},
                {"Line", StaticGlobalHelper.GetLineNumber(exception).ToString()}
            };
                Crashes.TrackError(exception, attributes);
            }
        }

        /// <summary>
        /// The progress dialog for converting an appointment request. It is created on first use
        /// and reused for later tries.
        /// </summary>
        IProgressDialog pbar;
        /// <summary>
        /// Whether the entry being edited already exists on the server. The save paths use it to
        /// decide between queuing updates and changing queued creations, and a copy resets it to
        /// false.
        /// </summary>
        bool _synced = false;
        /// <summary>
        /// Dates of appointments saved or removed while the dialog was open. OnDestroy reports all
        /// of them to the host at once.
        /// </summary>
        List<DateTime> _dateTimesToReturn = new List<DateTime>();
        /// <summary>
        /// True except during the first two seconds after opening an existing entry or request. See
        /// VehicleConfigurations for how it is used.
        /// </summary>
        bool _isClassOrTeacherChangedOnEditOrBook = true;
        /// <summary>
        /// An appointment request to be turned into a real appointment. When it is set, saving goes
        /// through TerminanfrageHelper online instead of writing locally.
        /// </summary>
        public Calendar terminanfragen;
        /// <summary>
        /// Saves a practice appointment as a calendar entry with a matching upload row. New
        /// appointments keep the dialog open and move the start time forward, so further
        /// appointments can follow. An edit, or a call with forceclose from BackPressed, closes the
        /// dialog. An appointment request is converted online instead. Errors are reported to crash
        /// tracking.
        /// </summary>
        async Task SavePracticeTerminAsync(bool forceclose = false)
        {
            try
            {
                DraneLia.Fragments.TabFragments.HomeFragment.reloadevents = true;

                var vehicleItemId = _fahrzeugSpinner.SelectedItemId;
                int.TryParse(vehicleItemId.ToString(), out int selectVehicleItemId);

                var accVehicleItemId = _begleidfahrzeugSpinner.SelectedItemId;
                int.TryParse(accVehicleItemId.ToString(), out int selectAccVehicleItemId);


                int VehicleId = selectVehicleItemId >= 0 && _vehicleClassList.Count > 0 ? _vehicleClassList[selectVehicleItemId].vehicle_id : 0;
                int AccompanyingVehicleId = selectAccVehicleItemId >= 0 && _accVehicleClassList.Count > 0 ? _accVehicleClassList[selectAccVehicleItemId].vehicle_id : 0;
                int.TryParse(_fahrzeugKM.Text, out int VehicleKM);
                int.TryParse(_begleidfahrzeugKM.Text, out int AccompanyingVehicleKM);

                if (begleitInputsLayout.Visibility == ViewStates.Gone)
                {
                    AccompanyingVehicleId = AccompanyingVehicleKM = 0;
                }

                // Only edits and bookings of an existing entry pass its id to the vehicle checks.
                // Copies are checked as new appointments.
                var vika = (_isEdit || _isBooking) && _editCalendar != null;

                // Appointments are not checked for the daily limit, night driving or time
                // conflicts of the student or teacher. Only a student, a duration, a class and
                // free vehicles are required.
                if (_selecteStudent == null)
                {
                    MyDialog dialog = new MyDialog(context, "Es wurde kein Kunden ausgewählt!");
                    dialog.ShowDialog();
                    return;
                }
                if (string.IsNullOrEmpty(_minuEditText.Text))
                {
                    MyDialog dialog = new MyDialog(context, "Bitte tragen Sie die Dauer der Leistung ein!");
                    dialog.ShowDialog();
                    return;
                }
                if (string.IsNullOrEmpty(classNames[(int)_classSpinner.SelectedItemId]))
                {
                    MyDialog dialog = new MyDialog(context, "Bitte wählen Sie eine Klasse aus!");
                    dialog.ShowDialog();
                    return;
                }
                if (VehicleId != 0 && AccompanyingVehicleId != 0 && VehicleId == AccompanyingVehicleId)
                {
                    MyDialog dialog = new MyDialog(context, "Das Fahrzeug und das Begleitfahrzeug können nicht dasselbe Fahrzeug sein.");
                    dialog.ShowDialog();
                    return;
                }
                if (VehicleId != 0)
                {
                    if (PortableGlobalHelper.VehicleConflict(VehicleId, (_selectDateButton).Text, ((TextView)_selectTimeButton).Text, ((TextView)_minuEditText).Text, _date, vika ? _editCalendar.CalendarId : 0, vika ? _editCalendar.IsLog : false))
                    {
                        MyDialog dialog = new MyDialog(context, "Das Fahrzeug ist nicht verfügbar");
                        dialog.ShowDialog();
                        return;
                    }
                }

                if (AccompanyingVehicleId != 0)
                {
                    if (PortableGlobalHelper.VehicleConflict(AccompanyingVehicleId, (_selectDateButton).Text, ((TextView)_selectTimeButton).Text, ((TextView)_minuEditText).Text, _date, vika ? _editCalendar.CalendarId : 0, vika ? _editCalendar.IsLog : false))
                    {
                        MyDialog dialog = new MyDialog(context, "Das Begleitfahrzeug ist nicht verfügbar");
                        dialog.ShowDialog();
                        return;
                    }
                }

                // A time outside the teacher's working hours needs confirmation, and declining
                // stops the save.
                var canSave = true;
                if (!PortableGlobalHelper.CheckIsAvailableWorkingHours(_allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId, _selectDateButton.Text, _selectTimeButton.Text, _minuEditText.Text))
                {
                    canSave = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                    {
                        Title = "Sind Sie sicher?",
                        Message =
                            "Sie möchten einen Termin außerhalb des Arbeitskorridors einfügen.",
                        OkText = "Fortfahren",
                        CancelText = "Abbrechen"
                    });
                }

                if (!canSave)
                    return;

                // The title joins the lesson shortcut, the class name in brackets, the first name
                // and the first letter of the surname. For example, shortcut X, class B, first
                // name Name and surname Surname give "X (B) Name S". Synced stays true only for an
                // edit of an entry that has already been synced.
                var currCalendarEvent = new Calendar()
                {
                    // Event CalendarID only when modifying. new events get a new eventlD
                    CalendarId = _isEdit ? _editCalendar.CalendarId : DbCalendar.GetMaxCalId() + 1,
                    StartDateTime = PortableGlobalHelper.GermanShortStingToDateTime(_selectDateButton.Text + " " + _selectTimeButton.Text, false),

                    CalendarTitle = _lesontypeSpinner.SelectedItem.ToString().LessonTypeToCalendarShortcut()
                        + " (" + classNames[(int)_classSpinner.SelectedItemId] + ") "
                        + _selecteStudent.StudentName + " " + _selecteStudent.StudentSurname[0],
                    ClassId = DbSchclass.GetClassId(classNames[(int)_classSpinner.SelectedItemId]).ToString(),
                    IsAllDay = 0,
                    TeacherId = _allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId,

                    EventType = 2,
                    StudentId = _selecteStudent.StudentId.ToString(),
                    LogType = _lesontypeSpinner.SelectedItem.ToString().LessonTypeToInt().ToString(),
                    Synced = _isEdit && _editCalendar != null && _synced,
                    CalendarDescript = _noteText.Text,
                    VehicleId = VehicleId,
                    VehicleKM = VehicleKM,
                    AccompanyingVehicleId = AccompanyingVehicleId,
                    AccompanyingVehicleKM = AccompanyingVehicleKM,

                };

                // A copy and any entry not yet synced start as not booked. Only a synced existing
                // entry keeps its booked state.
                if (_isCopy)
                {
                    currCalendarEvent.IsBooked = 0;
                }
                else
                {
                    if (_editCalendar != null && _synced)
                    {
                        currCalendarEvent.IsBooked = _editCalendar.IsBooked;

                    }
                    else
                    {
                        currCalendarEvent.IsBooked = 0;
                    }
                }
                // The end time is the start plus the duration: 14:00 plus 45 minutes gives 14:45.
                if (currCalendarEvent.StartDateTime != null)
                    currCalendarEvent.EndDateTime = currCalendarEvent.StartDateTime.Value.AddMinutes(
                    Convert.ToDouble(_minuEditText.Text));
                // The upload row is keyed by the calendar id. New appointments are sent as
                // createevent with the student id as the parameter; edits are sent as
                // updateexistingevent with the calendar id.
                ToUpload dataToUpload = new ToUpload()
                {
                    OriginalTableId = currCalendarEvent.CalendarId,
                    TeacherId = currCalendarEvent.TeacherId.Value,
                    StudentId = _selecteStudent.StudentId,
                    ClassId = DbSchclass.GetClassId(classNames[(int)_classSpinner.SelectedItemId]).ToString(),
                    Date = PortableGlobalHelper.ToGermanDate(currCalendarEvent.StartDateTime.Value),
                    Time = _selectTimeButton.Text,
                    Minute = Convert.ToInt16(_minuEditText.Text),
                    Text = currCalendarEvent.CalendarTitle,
                    LessonType = _lesontypeSpinner.SelectedItem.ToString().LessonTypeToKey(),
                    Type = currCalendarEvent.EventType.ToString(),
                    Controller = "services/calendar",
                    Function = _isEdit ? "updateexistingevent" : "createevent",
                    Parameter = _isEdit ? currCalendarEvent.CalendarId.ToString() : currCalendarEvent.StudentId,
                    Descript = _noteText.Text,
                    DateTime = (PortableGlobalHelper.ToGermanDate(currCalendarEvent.StartDateTime.Value) + " " + _selectTimeButton.Text).StingToDateTime(),
                    IsBooked = currCalendarEvent.IsBooked.ToString(),
                    VehicleId = VehicleId,
                    VehicleKM = VehicleKM,
                    AccompanyingVehicleId = AccompanyingVehicleId,
                    AccompanyingVehicleKM = AccompanyingVehicleKM,
                };

                // When editing, the earlier queued upload of the same kind is deleted before the
                // new one is added, so only the latest version goes out. An entry not yet synced
                // is queued again as a creation.
                if (_editCalendar != null)
                {
                    if (_isEdit)
                    {
                        if (_synced)
                        {
                            DbToUpload.DeleteToUploadByOriginalId("services/calendar", "updateexistingevent", dataToUpload.OriginalTableId);
                            dataToUpload.Function = "updateexistingevent";
                            dataToUpload.Parameter = currCalendarEvent.CalendarId.ToString();
                        }
                        else
                        {
                            DbToUpload.DeleteToUploadByOriginalId("services/calendar", "createevent", dataToUpload.OriginalTableId);
                            dataToUpload.Function = "createevent";
                            dataToUpload.Parameter = currCalendarEvent.StudentId;
                        }
                    }
                }



                // When converting an appointment request, the request's id is sent as
                // CalendarDeleteId with the new appointment. The local calendar row and queued
                // upload below are never written in this path.
                if (terminanfragen != null)
                {
                    dataToUpload.CalendarDeleteId = terminanfragen.CalendarId.ToString();

                    // Conversion needs a live connection. Without one, the user is told to check
                    // the internet connection and nothing is saved.
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        if (pbar == null)
                            pbar = UserDialogs.Instance.Progress(new ProgressDialogConfig
                            {
                                Title = "App-Daten werden synchronisiert",
                                AutoShow = false
                            });
                        pbar?.Show();
                        // TerminanfrageHelper.Convert calls back once for each calendar entry it
                        // removes and each one it adds. Removed entries are recorded for
                        // OnDestroy, reported to the host and deleted from the device calendar.
                        // Added entries get a device calendar event, and their external id is
                        // stored when one is returned.
                        var bulkResult = await TerminanfrageHelper.Convert(dataToUpload, async (Calendar deletedItem) =>
                        {
                            _dateTimesToReturn.Add(deletedItem.StartDateTime.Value);
                            NotifyDeletedItem(deletedItem.StartDateTime.Value);
                            await PortableCalendarHepler.DeleteEventAsync(deletedItem);
                        }, async (Calendar insetedItem) =>
                        {
                            var sync = new SyncCalendar();
                            insetedItem.ExternaCalendarlID = await PortableCalendarHepler.CreateOrUpdateEventAsync(insetedItem);
                            if (!string.IsNullOrEmpty(insetedItem.ExternaCalendarlID))
                                DbRepository.Update(insetedItem);
                        });
                        pbar?.Hide();
                        // A null result means success. The request is then deleted locally and
                        // from the device calendar, its date is recorded, and the dialog closes.
                        // Any other result is a message to show, and the dialog stays open so the
                        // user can try again.
                        if (bulkResult == null)
                        {
                            DbRepository.Delete(terminanfragen);
                            _dateTimesToReturn.Add(_date);
                            NotifyDeletedItem(terminanfragen.StartDateTime.Value);
                            await PortableCalendarHepler.DeleteEventAsync(terminanfragen);
                            Toast.MakeText(context, "Gespeichert!", ToastLength.Long).Show();
                            CloseDialog();

                        }
                        else
                        {
                            Toast.MakeText(context, bulkResult, ToastLength.Long)
                                .Show();
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.Alert("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.",
                            "Kein Internetzugriff!");
                    }
                    // Returns whether the conversion worked or not, so a request is never also
                    // saved as a local appointment.
                    return;
                }


                // The device calendar event is created first, so its external id is stored with
                // the calendar row.
                var sync = new SyncCalendar();
                currCalendarEvent.ExternaCalendarlID = await PortableCalendarHepler.CreateOrUpdateEventAsync(currCalendarEvent);

                if (_isEdit)
                {
                    DbRepository.Update(currCalendarEvent);
                }
                else
                {
                    DbRepository.Insert(currCalendarEvent);

                }

                // The upload row is queued after the local calendar row is written, so the entry
                // exists locally even before it reaches the server.
                DbRepository.Insert(dataToUpload);


                _isSavedAtLeastOnce = true;
                // Edits and forced saves close the dialog. A new appointment keeps it open with
                // the same student, class and settings.
                if (_isEdit || forceclose == true)
                {
                    Toast.MakeText(context, "Gespeichert!", ToastLength.Long).Show();
                    CloseDialog();
                }
                else
                {
                    Toast.MakeText(context, "Gespeichert!", ToastLength.Long).Show();
                    // The next appointment starts where this one ends. For example, 08:00 with 45
                    // minutes moves the form to 08:45. The advanced time is what is recorded for
                    // OnDestroy.
                    _date = _date.AddMinutes((double)Convert.ToInt16(_minuEditText.Text));
                    _selectDateButton.Text = PortableGlobalHelper.ToGermanDateShort(_date);
                    _selectTimeButton.Text = PortableGlobalHelper.ToGermanTime(_date);
                    _dateTimesToReturn.Add(_date);
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                        {"Location", "FahrstundeFragment.SavePracticeTerminAsync"},
                        {"Line", StaticGlobalHelper.GetLineNumber(ex).ToString()}
                    };
                Crashes.TrackError(ex, attributes);
            }
        }
        /// <summary>
        /// Opens a date picker set to the current date. The chosen day replaces the date part of
        /// _date, keeps the hour and minute, and sets the seconds to 0.
        /// </summary>
        void DateSelect_OnClick(object sender, EventArgs eventArgs)
        {
            try
            {
                DatePickerFragment frag = DatePickerFragment.NewInstance(delegate (DateTime time)
                {
                    _selectDateButton.Text = PortableGlobalHelper.ToGermanDateShort(time);
                    _date = new DateTime(time.Year, time.Month, time.Day, _date.Hour, _date.Minute, 0);
                    
                },(DateTime?)_date);
                frag.Show(((Activity)context).FragmentManager, DatePickerFragment.TAG);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                        {"Location", "FahrstundeFragment.DateSelect_OnClick"}
                    };
                Crashes.TrackError(ex, attributes);
            }
        }

        /// <summary>
        /// Opens a time picker. The chosen hour and minute replace the time of _date, the date
        /// stays the same, and the seconds are set to 0.
        /// </summary>
        void _selectTimeButton_Click(object sender, EventArgs e)
        {
            try
            {
                TimePickerFragment frag = TimePickerFragment.NewInstance(
                    delegate (DateTime time)//selected time
                {


                    _selectTimeButton.Text = PortableGlobalHelper.ToGermanTime(time);
                    _date = new DateTime(_date.Year, _date.Month, _date.Day, time.Hour, time.Minute, 0);
                }, _date);
                frag.Show(((Activity)context).FragmentManager, TimePickerFragment.TAG);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                        {"Location", "FahrstundeFragment._selectTimeButton_Click"}
                    };
                Crashes.TrackError(ex, attributes);
            }
        }

        /// <summary>
        /// Handles the two pickers started by this fragment. Request 0 brings back a student id and
        /// sets the form up for that student again. Request 1 brings back a signature encoded as
        /// Base64. Failures are reported to crash tracking.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);
                if (resultCode == (int)Android.App.Result.Ok && requestCode == 0)
                {
                    _selecteStudent = DbStudent.GetStudentById(int.Parse(data.GetStringExtra("studentid")));
                    StudentConfiguration();
                }
                // A missing isempty extra converts to false, so the signature is taken. Only an
                // explicit "True" means nothing was signed.
                if (resultCode == (int)Android.App.Result.Ok && requestCode == 1 && !Convert.ToBoolean(data.GetStringExtra("isempty")))
                {
                    // The Base64 text is decoded to a bitmap and kept as bytes. It is resized only
                    // when it is written into an upload row.
                    var signature = StaticGlobalHelper.Base64ToBitmap(data.GetStringExtra("signature"));
                    _signatureBytes = StaticGlobalHelper.BitmapToByteArray(signature);

                    _signButton.Text = "Unterschrieben";
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                        {"Location", "FahrstundeFragment.OnActivityResult"},
                        {"Line", StaticGlobalHelper.GetLineNumber(ex).ToString()}
                    };
                Crashes.TrackError(ex, attributes);
            }

        }
        /// <summary>
        /// Drops the captured signature and clears the sign button's text. Called whenever the
        /// student or class changes.
        /// </summary>
        void ClearSigniture()
        {
            _signatureBytes = null;
            _signButton.Text = "";
        }
        /// <summary>
        /// Handles the back key. If nothing has been saved yet, the user chooses between saving
        /// with the current mode's save path and closing without saving. After any save, the dialog
        /// closes at once.
        /// </summary>
        public void BackPressed()
        {
            try
            {
                if (!_isSavedAtLeastOnce)
                {
                    AlertDialog.Builder alert = new AlertDialog.Builder(context);
                    alert.SetMessage("Möchten Sie den Datensatz speichern?");
                    alert.SetNegativeButton("Nein", (senderAlert, args2) =>
                    {
                        CloseDialog();
                    });
                    // Choosing Ja runs the same save as the save button, except that an
                    // appointment save is forced to close afterwards. If a check fails, the dialog
                    // stays open.
                    alert.SetPositiveButton("Ja", async (senderAlert, args2) =>
                    {
                        if (_isFahrstunde || _isBooking || _editSigniture)
                        {
                            await SaveLessonAsync();
                        }
                        else
                        {
                            await SavePracticeTerminAsync(true);
                        }
                    });
                    alert.Create().Show();
                }
                else
                {
                    CloseDialog();
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                        {"Location", "FahrstundeFragment.OnBackPressed"},
                        {"Line", StaticGlobalHelper.GetLineNumber(ex).ToString()}
                    };
                Crashes.TrackError(ex, attributes);
            }
        }

        /// <summary>
        /// Tells the host calendar right away that an entry on the given date and time was deleted,
        /// using the deletedItem extra. The context must be a MainTabPage; failures are reported to
        /// crash tracking.
        /// </summary>
        void NotifyDeletedItem(DateTime itemDate)
        {
            try
            {
                Intent intent = new Intent(this.context, typeof(MCalendarFragment));
                intent.PutExtra("date", PortableGlobalHelper.ToGermanDate(itemDate));
                intent.PutExtra("time", PortableGlobalHelper.ToGermanTime(itemDate));
                intent.PutExtra("deletedItem", "1");
                ((MainTabPage)this.context).SetResult(Result.Ok, intent);
                ((MainTabPage)this.context).FragmentResult(intent);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                        {"Location", "FahrstundeFragment.NotifyDeletedItem"},
                        {"Line", StaticGlobalHelper.GetLineNumber(ex).ToString()}
                    };
                Crashes.TrackError(ex, attributes);
            }
        }

        // support using backbutton for  fragmant closing
        public bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // The back key is acted on when pressed. Both the press and the release are consumed,
            // so the dialog's own back handling never dismisses the form around BackPressed.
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
