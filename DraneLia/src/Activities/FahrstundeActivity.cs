/*
 * Drives one Android screen for recording a driving lesson, booking a planned lesson, signing a
 * lesson, or creating, editing and copying a practice appointment, chosen by string extras on the
 * starting Intent. OnCreate reads those extras and loads the calendar entry and student, then runs
 * the configuration methods in a fixed order: dates and duration, teachers, student and classes,
 * then field locking. The class and teacher spinners drive lesson-type lists and vehicle lists
 * through _Spinner_ItemSelected. Saving goes to SaveLessonAsync or SavePracticeTerminAsync, which
 * validate, write local rows plus ToUpload queue records, and end through Destroy, which sets the
 * result Intent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.Views;
using Android.Widget;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using DraneLia.Fragments.OtherFragmants;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.Library.Other;
using Java.Nio;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Android.Content;
using Android.App;
using Android.Graphics;
using DraneLia.Fragments.TabFragments;
using Calendar = Portable.ORM.Model.Calendar;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

using Plugin.CurrentActivity;
using DraneLia.Library.Other;
using static Portable.ORM.Db.DbLog;

namespace DraneLia.Activities
{
    /// <summary>
    /// Locked to portrait, so an orientation change does not recreate the activity and lose the
    /// unsaved form state held in fields.
    /// </summary>
    [Activity(Label = "fahrschulcockpit", Icon = "@drawable/icon", Theme = "@style/MyTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class FahrstundeActivity : AppCompatActivity
    {
        /// <summary>
        /// Set when the Intent extra "isedit" is "1"; the loaded entry is then updated in place
        /// rather than inserted.
        /// </summary>
        public bool _isEdit;

        /// <summary>
        /// True when "isFahrstunde" is present and not "0"; it sends saves through SaveLessonAsync
        /// and shows the signature row.
        /// </summary>
        public bool _isFahrstunde;

        /// <summary>
        /// Set by "iscopy" = "1"; the loaded entry only pre-fills the form, and the result is
        /// stored as a new, unsynced, unbooked entry.
        /// </summary>
        public bool _isCopy;

        /// <summary>
        /// True only when the loaded entry has IsBooked == 1 and this is not a copy; a booked entry
        /// skips log insertion, conflict checks and the daily limit during save.
        /// </summary>
        public bool _isBooked;

        /// <summary>
        /// Set by "isbooking" = "1"; the appointment fields are locked and saving marks the
        /// calendar entry as booked.
        /// </summary>
        public bool _isBooking;

        /// <summary>
        /// Signature-only mode: every field except the signature is locked, and SaveLessonAsync
        /// only attaches the new signature to pending uploads.
        /// </summary>
        public bool _editSigniture;

        //Activity
        const int TimeDialogId = 0;
        /// <summary>
        /// Instructors loaded in OnCreate and then narrowed by TeacherConfigutations; the teacher
        /// spinner's position indexes straight into this list.
        /// </summary>
        List<Teacher> _allteachers;
        /// <summary>
        /// Start date and time of the entry; the date and time pickers each replace only their own
        /// part of it.
        /// </summary>
        DateTime _date;
        /// <summary>
        /// The calendar entry being edited, copied, booked or signed, loaded from the "editid" or
        /// "bookid" extra; null for a new entry.
        /// </summary>
        Calendar _editCalendar;

        //Filter
        bool _isSavedAtLeastOnce;

        /// <summary>
        /// False while an edit or booking is first loading, so VehicleConfigurations may append the
        /// stored vehicle when it is missing from the class list; the delayed task in OnCreate sets
        /// it back to true after two seconds.
        /// </summary>
        private bool _isClassOrTeacherChangedOnEditOrBook = true;

        /// <summary>
        /// Starts true and is cleared by the same two-second delayed task in OnCreate.
        /// </summary>
        private bool _isWaitingInit = true;

        /// <summary>
        /// True only when one of the edit, copy, booking or signature modes is active and a
        /// calendar entry was actually loaded; guards every read of _editCalendar made to pre-fill
        /// the form.
        /// </summary>
        bool editOrCopyOrBook;

        /// <summary>
        /// Signature image from SignaturePadActivity as bytes; null until a signature is returned,
        /// and reset by ClearSigniture when the student or class changes.
        /// </summary>
        byte[] _signatureBytes;

        //Inputfields
        Spinner _lesontypeSpinner;
        Spinner _teacherSpinner;
        Spinner _classSpinner;
        Spinner _fahrzeugSpinner;
        Spinner _begleidfahrzeugSpinner;
        EditText _minuEditText;
        EditText _fahrzeugKM;
        EditText _begleidfahrzeugKM;
        /// <summary>
        /// Display names backing the class spinner; the first entry is "" when the student has
        /// several classes and no class is preset, and an empty selection blocks signing and
        /// saving.
        /// </summary>
        List<string> classNames = new List<string>();
        /// <summary>
        /// Main vehicle choices for the selected class; index 0 is always a blank Vehicle used as
        /// the "no vehicle" entry, whose id is treated as 0 by the save code.
        /// </summary>
        List<Vehicle> _vehicleClassList = new List<Vehicle>();
        /// <summary>
        /// Accompanying vehicle choices, built the same way as _vehicleClassList with a blank entry
        /// at index 0.
        /// </summary>
        List<Vehicle> _accVehicleClassList = new List<Vehicle>();
        Student _selecteStudent;
        Button _selectStudentButton;
        Button _selectDateButton;
        Button _selectTimeButton;
        Button _signButton;
        ImageView _timeslistButton;
        EditText _noteText;
        Teacher _currTeacher;
        Teacher _selectedTeacher;
        /// <summary>
        /// All classes the selected student is enrolled in, reloaded by StudentConfiguration.
        /// </summary>
        List<StudentClass> studentClasses;
        StudentClass _selectedClass;
        /// <summary>
        /// Holds the accompanying-vehicle inputs; its visibility is checked on save, and when
        /// hidden the accompanying vehicle id and kilometres are written as 0.
        /// </summary>
        LinearLayout begleitInputsLayout;
        LinearLayout _car2View;
        LinearLayout signitureLayout;

        LinearLayout StudentView;
        LinearLayout DatumView;
        LinearLayout VonView;
        LinearLayout KlasseView;
        LinearLayout TeacherView;
        LinearLayout FahrstundeArtView;
        LinearLayout Car1View;
        LinearLayout NotizView;

        //Properties
        List<string> _asfList;
        List<string> _lessonList;
        List<string> _lessonForVerwaltungList;
        /// <summary>
        /// Start times collected after each series save in SavePracticeTerminAsync; when not empty,
        /// Destroy returns them instead of a single date.
        /// </summary>
        List<DateTime> _dateTimesToReturn = new List<DateTime>();
        /// <summary>
        /// Default lesson length in minutes, replaced by end minus start when an existing entry is
        /// loaded.
        /// </summary>
        public int duration = AppSettings.DefaultMinutes;

        /// <summary>
        /// Copied from the loaded entry's Synced flag; decides whether saves queue update uploads
        /// for the server or patch the still-pending create uploads.
        /// </summary>
        bool _synced;

        /// <summary>
        /// No-op default callback.
        /// </summary>
        private Action RefreshCallBack = () => { };

        /// <summary>
        /// Builds the result Intent for the caller before finishing; it does not finish the
        /// activity itself. A series of saves returns the distinct German dates plus every raw
        /// timestamp; a single save returns date, time, event type 2, a lesson flag and "isNew" =
        /// "1" only for a plain new entry. Nothing is set when nothing was saved.
        /// </summary>
        void Destroy()
        {
            try
            {
                // Series results take precedence over the single-save result, because
                // SavePracticeTerminAsync fills _dateTimesToReturn only when the screen stays open
                // for another save.
                if (_dateTimesToReturn.Count > 0)
                {
                    var dates = new String[_dateTimesToReturn.Count];
                    var dateTimes = new String[_dateTimesToReturn.Count];
                    for (int i = 0; i < _dateTimesToReturn.Count; i++)
                    {

                        dates[i] = PortableGlobalHelper.ToGermanDate(_dateTimesToReturn[i]);
                        dateTimes[i] = (_dateTimesToReturn[i]).ToString();
                    }
                    // Several appointments on one day yield the same German date string, so the
                    // date list is deduplicated while dateTimes keeps one entry per save.
                    var myDates = dates.Distinct().ToArray();

                    Intent intent = new Intent(this, typeof(MCalendarFragment));
                    intent.PutExtra("dates", myDates);
                    intent.PutExtra("dateTimes", dateTimes);

                    SetResult(Result.Ok, intent);
                }
                else if (_isSavedAtLeastOnce)
                {
                    // The Intent's target class only labels the result; SetResult hands it to
                    // whichever caller started this activity for a result.
                    Intent intent = new Intent(this, typeof(MCalendarFragment));
                    intent.PutExtra("date", PortableGlobalHelper.ToGermanDate(_date));
                    intent.PutExtra("time", _selectTimeButton.Text);
                    intent.PutExtra("eventType", 2);
                    intent.PutExtra("isLog", _isFahrstunde == true ? 1 : 0);
                    // Edit, booking and signature saves change an existing entry, so they report
                    // "0"; new entries and copies report "1".
                    intent.PutExtra("isNew", _isEdit || _isBooking || _editSigniture ? "0" : "1");

                    SetResult(Result.Ok, intent);
                }
            }
            catch (Exception ex)
            {
                // Errors are not rethrown; they are sent to App Center Crashes with the user name,
                // the method name and the line number of the exception, and the screen keeps
                // running.
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    {"UserName",$"{AppSettings.UserName}" },
                    {"Location","FahrstundeActivity.OnDestroy" },
                    {"Line",StaticGlobalHelper.GetLineNumber(ex).ToString() }
                };
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Order matters here: views must be found before the configuration methods run, and
        /// _editCalendar and the mode flags must be set before editOrCopyOrBook is computed and the
        /// configurations use it.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // plugins initialization
            CrossCurrentActivity.Current.Init(this, bundle);
            // Initialises Acr.UserDialogs for this activity so the ConfirmAsync and Alert calls
            // used while saving have a host.
            UserDialogs.Init(this);

            try
            {
                SetContentView(Resource.Layout.SetNormLesson);

                AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);

                _selectStudentButton = FindViewById<Button>(Resource.Id.selectStudentButton);
                _selectDateButton = FindViewById<Button>(Resource.Id.selectDateButton);
                _signButton = FindViewById<Button>(Resource.Id.sigButton);
                _selectTimeButton = FindViewById<Button>(Resource.Id.selectTimeButton);
                _lesontypeSpinner = FindViewById<Spinner>(Resource.Id.lesontypeSpinner);
                _teacherSpinner = FindViewById<Spinner>(Resource.Id.teacherSpinner);
                _classSpinner = FindViewById<Spinner>(Resource.Id.classSpinner);
                _minuEditText = FindViewById<EditText>(Resource.Id.lessonDurationEditText);
                _noteText = FindViewById<EditText>(Resource.Id.lessonNoteTextView);
                _fahrzeugSpinner = FindViewById<Spinner>(Resource.Id.fahrzeugSpinner);
                _begleidfahrzeugSpinner = FindViewById<Spinner>(Resource.Id.acfahrzeugSpinner);
                _fahrzeugKM = FindViewById<EditText>(Resource.Id.fahrzeugKM);
                _begleidfahrzeugKM = FindViewById<EditText>(Resource.Id.acfahrzeugKM);
                signitureLayout = FindViewById<LinearLayout>(Resource.Id.signitureLayout);
                _timeslistButton = FindViewById<ImageView>(Resource.Id.timesListIcon);

                StudentView = FindViewById<LinearLayout>(Resource.Id.StudentView);
                DatumView = FindViewById<LinearLayout>(Resource.Id.DatumView);
                VonView = FindViewById<LinearLayout>(Resource.Id.VonView);
                KlasseView = FindViewById<LinearLayout>(Resource.Id.KlasseView);
                TeacherView = FindViewById<LinearLayout>(Resource.Id.TeacherView);
                FahrstundeArtView = FindViewById<LinearLayout>(Resource.Id.FahrstundeArtView);
                Car1View = FindViewById<LinearLayout>(Resource.Id.Car1View);
                _car2View = FindViewById<LinearLayout>(Resource.Id.Car2View);
                begleitInputsLayout = FindViewById<LinearLayout>(Resource.Id.begleitInputsLayout);
                NotizView = FindViewById<LinearLayout>(Resource.Id.NotizView);


                // Preselects the student last used anywhere in the app; StudentConfiguration
                // writes that setting back whenever a student is set.
                if (String.IsNullOrEmpty(AppSettings.LastSelectedStudentId))
                {
                    _selecteStudent = null;
                }
                else
                {
                    _selecteStudent = DbStudent.GetStudentById(Int32.Parse(AppSettings.LastSelectedStudentId));
                }

                // Each mode is read from a string extra compared with "1"; a missing extra leaves
                // the mode off.
                if (Intent.GetStringExtra("isbooking") != null && Intent.GetStringExtra("isbooking") == "1")
                {
                    _isBooking = true;
                    _isClassOrTeacherChangedOnEditOrBook = false;
                    Title = " Fahrstunde Buchen";
                    _editCalendar = DbCalendar.GetById(Convert.ToInt32(Intent.GetStringExtra("bookid")));
                    _selecteStudent = DbStudent.GetStudentById(Convert.ToInt32(_editCalendar.StudentId));
                    _synced = _editCalendar?.Synced ?? false;
                }
                else
                {
                    _isBooking = false;
                }

                // Unlike the other flags, any value except "0" turns on lesson mode.
                if (Intent.GetStringExtra("isFahrstunde") != null && Intent.GetStringExtra("isFahrstunde") != "0")
                {
                    _isFahrstunde = true;
                }

                // Edit and copy both read the entry id from "editid"; only edit turns off the
                // class and teacher change flag so the stored vehicle is kept during loading.
                if (Intent.GetStringExtra("isedit") != null && Intent.GetStringExtra("isedit") == "1")
                {
                    _isEdit = true;
                    _isClassOrTeacherChangedOnEditOrBook = false;
                    _editCalendar = DbCalendar.GetById(Convert.ToInt32(Intent.GetStringExtra("editid")));
                    _selecteStudent = DbStudent.GetStudentById(Convert.ToInt32(_editCalendar.StudentId));
                    _synced = _editCalendar?.Synced ?? false;
                }

                if (Intent.GetStringExtra("iscopy") != null && Intent.GetStringExtra("iscopy") == "1")
                {
                    _isCopy = true;
                    _editCalendar = DbCalendar.GetById(Convert.ToInt32(Intent.GetStringExtra("editid")));
                    _selecteStudent = DbStudent.GetStudentById(Convert.ToInt32(_editCalendar.StudentId));
                    _synced = _editCalendar?.Synced ?? false;
                }



                // Reloads the last selected student again after the mode blocks; the block below
                // then replaces it with the entry's own student whenever an entry was loaded.
                if (String.IsNullOrEmpty(AppSettings.LastSelectedStudentId))
                {
                    _selecteStudent = null;
                }
                else
                {
                    _selecteStudent = DbStudent.GetStudentById(Int32.Parse(AppSettings.LastSelectedStudentId));
                }

                // Base title depends only on lesson mode; the mode checks below replace it when an
                // entry was loaded, with copy checked last so its title wins.
                Title = _isFahrstunde ? "Fahrstunde" : "Fahrstunde Erfassen";
                // Int32.TryParse leaves 0 when StudentId is not a number, and the lookup then runs
                // with id 0.
                if (_editCalendar != null)
                {
                    Int32.TryParse(_editCalendar.StudentId, out var res1);
                    _selecteStudent = DbStudent.GetStudentById(res1);

                    if (_isBooking)
                    {
                        _isClassOrTeacherChangedOnEditOrBook = false;
                        Title = "Fahrstunde Buchen";
                    }
                    if (_isEdit)
                    {
                        _isClassOrTeacherChangedOnEditOrBook = false;
                        Title = "Fahrstunde Bearbeiten";
                    }
                    if (_editSigniture)
                    {
                        _isClassOrTeacherChangedOnEditOrBook = false;
                        Title = "Fahrstunde Unterschreiben";
                    }
                    if (_isCopy)
                    {
                        Title = "Fahrstunde Kopieren";
                    }
                }

                // Teachers must be loaded before TeacherConfigutations filters them and before
                // StudentConfiguration reads the teacher spinner.
                _allteachers = DbTeacher.GetInstructors();
                _currTeacher = DbTeacher.GetCurrenTeacher();

                // _selectedTeacher is null at this point in a fresh activity, so this always takes
                // the current teacher.
                _selectedTeacher = _selectedTeacher ?? _currTeacher;
                _lessonList = DbLogType.GetLessonNames();
                _lessonForVerwaltungList = DbLogType.GetLessonNamesForVerwaltung();
                _asfList = DbLogType.GetLessonNamesForASF();
                signitureLayout.Visibility = ViewStates.Gone;

                // Requires a loaded entry as well as a mode, so a mode extra pointing at a missing
                // id falls back to new-entry behaviour in the configuration methods.
                editOrCopyOrBook = (_isEdit || _isCopy || _isBooking || _editSigniture) && _editCalendar != null;

                // A copy of a booked entry is treated as not booked, so it gets the full checks
                // and a fresh booking state.
                if (_editCalendar != null)
                {
                    if (_editCalendar.IsBooked == 1 && !_isCopy)
                    {
                        _isBooked = true;
                    }
                    else
                    {
                        _isBooked = false;
                    }
                }

                // Teachers must be set before StudentConfiguration, which reads the teacher
                // spinner selection; the locking methods run last so they override the enabled
                // state left by setup.
                EditCopyBookConfigurations();
                TeacherConfigutations();
                StudentConfiguration();
                IsFahrstundeConfiguration();
                IsBookingConfiguration();
                IsEditSignitureConfiguration();

                _selectStudentButton.Click += _selectStudentButton_Click;

                // StudentView Click
                StudentView.Click += _selectStudentButton_Click;

                // Timespinner list button/image
                _timeslistButton.Click += _timeslistButton_Click;

                // Both spinners share one handler, which rebuilds the lesson types and vehicles
                // for the current teacher and class together.
                _teacherSpinner.ItemSelected += _Spinner_ItemSelected;
                _classSpinner.ItemSelected += _Spinner_ItemSelected;

                _selectDateButton.Click += DateSelect_OnClick;

                // DatumView Click
                DatumView.Click += DateSelect_OnClick;

                _signButton.Click += _signButton_Click;

                // Unterschrieben View
                signitureLayout.Click += _signButton_Click;

                _selectTimeButton.Click += _selectTimeButton_Click;

                // VonView Click
                VonView.Click += _selectTimeButton_Click;

                // KlasseView Click
                KlasseView.Click += delegate (object a, EventArgs b) {
                    // Tapping the surrounding row opens the spinner, so the whole row acts as the
                    // control; the same pattern follows for the other rows.
                    _classSpinner.PerformClick();
                };

                // TeacherView Click
                TeacherView.Click += delegate (object a, EventArgs b) {
                    _teacherSpinner.PerformClick();
                };

                // FahrstundeArtView Click
                FahrstundeArtView.Click += delegate (object a, EventArgs b) {
                    _lesontypeSpinner.PerformClick();
                };

                // Car1View Click
                Car1View.Click += delegate (object a, EventArgs b) {
                    _fahrzeugSpinner.PerformClick();
                };

                // Car2View Click
                _car2View.Click += delegate (object a, EventArgs b) {
                    _begleidfahrzeugSpinner.PerformClick();
                };

                // NotizView Click
                NotizView.Click += delegate (object a, EventArgs b) {
                    _noteText.RequestFocus();
                };

                // After two seconds on a background thread, the flag is set back so later class or
                // teacher changes no longer append the stored vehicle; selection events fired
                // during the initial layout happen before this.
                Task.Run(async () =>
                {
                    await Task.Delay(2000);
                    _isClassOrTeacherChangedOnEditOrBook = true;
                    _isWaitingInit = false;
                });
            }
            catch (Exception ex)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    { "UserName", $"{AppSettings.UserName}" },
                    { "Location", "FahrstundeActivity.OnCreate" },
                    { "Line", StaticGlobalHelper.GetLineNumber(ex).ToString()}
                };
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Inflates the shared main menu and forces the save action into the toolbar.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {

            // Inflate the menu; this adds items to the action bar if it is present.
            MenuInflater.Inflate(Resource.Menu.main_menu, menu);

            // Set the id of your MenuItem
            var item = menu.FindItem(Resource.Id.action_save);
            item.SetShowAsAction(ShowAsAction.Always);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Save routes by mode: lessons, bookings and signatures become log records, everything
        /// else becomes a calendar appointment. The returned Task is not awaited, so errors are
        /// handled inside the save methods.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_save)
            {
                if (_isFahrstunde || _isBooking || _editSigniture)
                {
                    SaveLessonAsync();
                }
                else
                {
                    SavePracticeTerminAsync();
                }
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// A booking keeps the planned student, time, duration, type, teacher and class fixed;
        /// vehicles, kilometres, note and signature stay editable.
        /// </summary>
        private void IsBookingConfiguration()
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
        /// Locks every input including vehicles, kilometres and note, leaving only the signature
        /// row usable.
        /// </summary>
        private void IsEditSignitureConfiguration()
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
        /// The signature row is shown for every mode that writes a log entry and hidden for plain
        /// appointments.
        /// </summary>
        private void IsFahrstundeConfiguration()
        {
            if (_isFahrstunde | _isBooking | _editSigniture)
            {
                signitureLayout.Visibility = ViewStates.Visible;
            }
            else
            {
                signitureLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Rebuilds the two vehicle lists for a class and, in edit, copy or booking modes, selects
        /// the stored vehicles; for new entries it auto-selects the vehicle. Called with no class
        /// id, it keeps the current lists and only refreshes adapters and selection.
        /// </summary>
        private void VehicleConfigurations(int classId = 0)
        {
            try
            {
                // Both lists are refilled from the same query, each starting with a blank "no
                // vehicle" entry; with no selected teacher only the blank entries remain.
                if (classId != 0)
                {
                    _vehicleClassList.Clear();
                    _accVehicleClassList.Clear();
                    _vehicleClassList.Add(new Vehicle());
                    _accVehicleClassList.Add(new Vehicle());
                    if (_selectedTeacher != null)
                    {
                        _vehicleClassList.AddRange(DbVehicle.GetVehiclesForClass(classId, _selectedTeacher.TeacherId, true));
                        _accVehicleClassList.AddRange(DbVehicle.GetVehiclesForClass(classId, _selectedTeacher.TeacherId, true));
                    }
                }

                // Adapters are only attached once a student class is known, so a student without a
                // matching class keeps the previous spinner contents.
                if (_selectedClass != null)
                {
                    _fahrzeugSpinner.Adapter = new ArrayAdapter<Vehicle>(this, Android.Resource.Layout.SimpleSpinnerItem, _vehicleClassList);
                    _begleidfahrzeugSpinner.Adapter = new ArrayAdapter<Vehicle>(this, Android.Resource.Layout.SimpleSpinnerItem, _accVehicleClassList);
                }

                // _editCalendar is safe to read here because editOrCopyOrBook requires it to be
                // non-null.
                if (editOrCopyOrBook)
                {
                    if (_editCalendar.VehicleId != null)
                    {
                        _fahrzeugSpinner.SetSelection(_vehicleClassList.FindIndex(a => a.vehicle_id == _editCalendar.VehicleId));

                        // While the entry is still loading, a stored vehicle not in the class list
                        // is fetched by id and appended, then selected, so the saved value is
                        // shown instead of the blank entry.
                        if (!_isClassOrTeacherChangedOnEditOrBook && _fahrzeugSpinner.SelectedItem == null)
                        {
                            var vehicle = DbVehicle.GetVehicleById(_editCalendar.VehicleId.Value);
                            if (vehicle != null)
                            {
                                _vehicleClassList.Add(vehicle);
                                _fahrzeugSpinner.Adapter = new ArrayAdapter<Vehicle>(this, Android.Resource.Layout.SimpleSpinnerItem, _vehicleClassList);
                                _fahrzeugSpinner.SetSelection(_vehicleClassList.FindIndex(a => a.vehicle_id == _editCalendar.VehicleId));
                            }
                        }

                        // Kilometres are only filled when a main vehicle is stored.
                        _fahrzeugKM.Text = _editCalendar?.VehicleKM?.ToString();
                    }
                    else if (_isCopy)
                    {
                        SelectAutomaticVehicle();
                    }

                    // The accompanying vehicle follows the same select-or-append steps as the main
                    // vehicle.
                    if (_editCalendar.AccompanyingVehicleId != null)
                    {
                        _begleidfahrzeugSpinner.SetSelection(_accVehicleClassList.FindIndex(a => a.vehicle_id == _editCalendar.AccompanyingVehicleId));

                        if (!_isClassOrTeacherChangedOnEditOrBook && _begleidfahrzeugSpinner.SelectedItem == null)
                        {
                            var vehicle = DbVehicle.GetVehicleById(_editCalendar.AccompanyingVehicleId.Value);
                            if (vehicle != null)
                            {
                                _accVehicleClassList.Add(vehicle);
                                _begleidfahrzeugSpinner.Adapter = new ArrayAdapter<Vehicle>(this, Android.Resource.Layout.SimpleSpinnerItem, _accVehicleClassList);
                                _begleidfahrzeugSpinner.SetSelection(_accVehicleClassList.FindIndex(a => a.vehicle_id == _editCalendar.AccompanyingVehicleId));
                            }
                        }

                        _begleidfahrzeugKM.Text = _editCalendar?.AccompanyingVehicleKM?.ToString();
                    }
                }
                else
                {
                    // New entries always try to pick the vehicle automatically.
                    SelectAutomaticVehicle();
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    {"UserName",$"{AppSettings.UserName}" },
                    {"Location","FahrstundeActivity.VehicleConfigurations" },
                    {"Line",StaticGlobalHelper.GetLineNumber(ex).ToString() }
                };
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Takes start time and duration from the loaded entry. Example: StartDateTime 10:00 and
        /// EndDateTime 11:30 give 90 minutes in the duration field; with either end missing the
        /// default duration is shown.
        /// </summary>
        private void EditCopyBookConfigurations()
        {
            if (editOrCopyOrBook)
            {
                // _date stays at its previous value when the entry has no start time.
                if (_editCalendar.StartDateTime != null)
                {
                    _date = (DateTime)_editCalendar.StartDateTime;
                }

                // The cast truncates fractional minutes, so 45.5 minutes becomes 45.
                if (_editCalendar.EndDateTime != null && _editCalendar.StartDateTime != null)
                {
                    duration = (int)(_editCalendar.EndDateTime.Value - (DateTime)_editCalendar.StartDateTime).TotalMinutes;
                    _minuEditText.Text = duration.ToString();
                }
                else
                {
                    _minuEditText.Text = duration.ToString();
                }
            }
            else
            {
                _minuEditText.Text = duration.ToString();
            }


            // Buttons show the short German date and time of _date; save code parses these texts
            // back, so they must stay in the same formats.
            _selectDateButton.Text = PortableGlobalHelper.ToGermanDateShort(_date);
            _selectTimeButton.Text = PortableGlobalHelper.ToGermanTime(_date);

            // A copy is a new entry that the server has never seen, so it must be queued as a
            // create rather than an update.
            if (_isCopy)
            {
                _synced = false;
            }
        }


        /// <summary>
        /// Fills the teacher spinner and picks the lesson-type list. Archived teachers are dropped;
        /// if the current teacher has any visibility permissions, the list is replaced by exactly
        /// the teachers those permissions name.
        /// </summary>
        void TeacherConfigutations()
        {
            // Only teachers with IsTeacherArchived == 0 remain.
            _allteachers = _allteachers.FindAll(r => r.IsTeacherArchived == 0);
            var permissions = DbCanSee.GetPermission(DbTeacher.GetCurrenTeacher().TeacherId);

            // With no permissions the filtered instructor list stays as it is.
            if (permissions?.Count > 0)
            {
                _allteachers.Clear();
            }
            // Only permission rows owned by the current teacher add entries; each adds the teacher
            // named by CanSeeId.
            foreach (var item in permissions)
            {
                if (item.TeacherId == _currTeacher.TeacherId)
                {
                    _allteachers.Add(DbTeacher.GetTeacherById(item.CanSeeId));
                }
            }

            // ArrayAdapter reports each item's position as its id, which is why SelectedItemId is
            // used as a list index here and throughout the save code.
            _teacherSpinner.Adapter = new ArrayAdapter<Teacher>(this, Android.Resource.Layout.SimpleSpinnerItem, _allteachers);
            var selectedTeacher = _selectedTeacher ?? DbTeacher.GetCurrenTeacher();
            // Edit, copy and booking modes select the entry's teacher; otherwise the selected or
            // current teacher is used.
            _teacherSpinner.SetSelection(_allteachers.FindIndex(a => a.TeacherId == (editOrCopyOrBook ? _editCalendar.TeacherId : selectedTeacher.TeacherId)));

            // Read back from the spinner so that _selectedTeacher matches what is actually shown.
            _selectedTeacher = _allteachers[(int)_teacherSpinner.SelectedItemId];
            // IsTeacher == 1 gets the full lesson list; any other value gets the list for
            // administrative entries.
            if (_selectedTeacher.IsTeacher == 1)
            {
                _lesontypeSpinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, _lessonList);
            }
            else
            {
                _lesontypeSpinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, _lessonForVerwaltungList);
            }
        }

        /// <summary>
        /// For entries that are not booked, selects the only real vehicle when the class offers
        /// exactly one, otherwise leaves the blank entry selected. Runs on the UI thread because it
        /// changes the spinner.
        /// </summary>
        void SelectAutomaticVehicle()
        {
            // Booked entries keep whatever vehicle they already had.
            if (_isBooked)
            {
                return;
            }

            RunOnUiThread(async () =>
            {
                try
                {
                    // A count of 2 means the blank entry plus exactly one real vehicle. Example:
                    // [blank, id 7] selects position 1; [blank, id 7, id 9] selects position 0.
                    if (_vehicleClassList.Count == 2)
                    {
                        int.TryParse(_fahrzeugSpinner.SelectedItemId.ToString(), out int selectedCarIndex);

                        int VehicleId = 0;
                        if (selectedCarIndex >= 0 && _vehicleClassList.Count > 0)
                        {
                            VehicleId = _vehicleClassList[selectedCarIndex].vehicle_id;
                        }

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
                    {
                        // With no vehicle or with several to choose from, the user must pick, so
                        // the blank entry is selected.
                        _fahrzeugSpinner.SetSelection(0);
                    }
                }
                catch (Exception ex)
                {
                    Dictionary<string, string> properties = new Dictionary<string, string>
                    {
                        {"UserName",$"{AppSettings.UserName}" },
                        {"Location","FahrstundeActivity.SelectAutomaticVehicle" },
                        {"Line",StaticGlobalHelper.GetLineNumber(ex).ToString() }
                    };
                    Crashes.TrackError(ex, properties);
                }
            });
        }

        /// <summary>
        /// Offers the preset durations from PortableConstants.MinuteTypes in a list dialog and
        /// copies the chosen one into the duration field as text.
        /// </summary>
        private void _timeslistButton_Click(object sender, EventArgs e)
        {
            var releastTimeList = PortableConstants.MinuteTypes.ConvertAll(x => x.ToString());

            AlertDialog.Builder dialogAlert = new AlertDialog.Builder(this);
            // einter.Which is the tapped row position, which matches the index in releastTimeList
            // because the dialog was built from the same list.
            dialogAlert.SetItems(releastTimeList.ToArray(), (o, einter) =>
            {
                _minuEditText.Text = releastTimeList[einter.Which];
            });
            dialogAlert.Show();
        }

        /// <summary>
        /// Runs when the teacher or class spinner changes and is also called directly from
        /// StudentConfiguration. It rebuilds the lesson-type list for the teacher and class, tries
        /// to keep the lesson type, reloads the student class and vehicles, and updates the
        /// accompanying-vehicle row.
        /// </summary>
        private void _Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = (Spinner)sender;
            // A changed class invalidates any signature already captured for the old class.
            if (_classSpinner == spinner)
            {
                ClearSigniture();
            }

            // Read before the adapter is replaced below, since replacing it resets the selection.
            var currLesonspiner = _lesontypeSpinner.SelectedItem?.ToString();
            var currClassspiner = _classSpinner?.SelectedItem?.ToString();
            // In edit, copy and booking modes the stored LogType is used; otherwise the spinner
            // position plus one is taken as the lesson type number. Example: position 2 gives 3,
            // and the new list then selects whichever entry LessonTypeToInt maps to 3.
            var indexLesonspiner = editOrCopyOrBook ? Convert.ToInt16(_editCalendar.LogType) : _lesontypeSpinner.SelectedItemPosition + 1;

            // The teacher spinner position indexes _allteachers, as in TeacherConfigutations.
            _selectedTeacher = _allteachers[(int)_teacherSpinner.SelectedItemId];
            // Entries with IsTeacher == 0 use the administrative list; with an ASF class they get
            // an empty list, which makes the lesson-type count 0 and blocks signing and lesson
            // saving.
            if (_selectedTeacher.IsTeacher == 0)
            {
                // Compared with the literal class display name.
                if (currClassspiner == "ASF")
                {
                    _lesontypeSpinner.Adapter = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleSpinnerItem, new List<String>());
                }
                else
                {
                    _lesontypeSpinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, _lessonForVerwaltungList);
                    _lesontypeSpinner.SetSelection(_lessonForVerwaltungList.FindIndex(a =>
                    PortableTranslatorHelper.LessonTypeToInt(a) == indexLesonspiner));
                }
            }
            else if (currClassspiner == "ASF")
            {
                // Teachers with ASF classes get the ASF list; if the kept type is not in it,
                // FindIndex gives -1 for the selection.
                _lesontypeSpinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, _asfList);
                _lesontypeSpinner.SetSelection(_asfList.FindIndex(a => PortableTranslatorHelper.LessonTypeToInt(a) == indexLesonspiner));
            }
            else
            {
                _lesontypeSpinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, _lessonList);
                _lesontypeSpinner.SetSelection(_lessonList.FindIndex(a =>
                    PortableTranslatorHelper.LessonTypeToInt(a) == indexLesonspiner));
            }

            // The class is looked up by its display name; an empty or unknown name yields null,
            // and then only the adapters and selection are refreshed.
            var clsso = DbSchclass.GetClassByName(currClassspiner);
            // _selectedClass is reloaded only when both a student and a class are known; otherwise
            // it keeps its earlier value.
            if (_selecteStudent != null && clsso != null)
            {
                _selectedClass = DbStudentClass.GetStudentClassById(_selecteStudent.StudentId, clsso.ClassId);
                VehicleConfigurations(clsso.ClassId);
            }
            else
            {
                VehicleConfigurations();
            }

            // Runs after _selectedClass is updated so the row reflects the new class.
            CheckClassHasAccompanyingVehicle();
        }

        /// <summary>
        /// Shows the accompanying-vehicle inputs only when the selected class supports an
        /// accompanying vehicle; with no class they are hidden.
        /// </summary>
        private void CheckClassHasAccompanyingVehicle()
        {
            var viewState = ViewStates.Gone;
            // _selectedClass is checked first, so no database query runs without a class.
            if (_selectedClass != null && DbSchclass.ClassHasAccompanyingVehicle(_selectedClass.ClassId))
            {
                viewState = ViewStates.Visible;
            }
            begleitInputsLayout.Visibility = viewState;
        }

        /// <summary>
        /// Checks the same required fields as the lesson save, then opens SignaturePadActivity with
        /// request code 1, passing the lesson details and the student's open balance including this
        /// lesson for display.
        /// </summary>
        private void _signButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The checks run in order and only the first failure is shown.
                if (_selecteStudent == null)
                {
                    MyDialog md = new MyDialog(this, "Es wurde kein Kunden ausgewählt!");
                    md.ShowDialog();
                }
                else if (String.IsNullOrEmpty(_minuEditText.Text))
                {
                    MyDialog md = new MyDialog(this, "Bitte tragen Sie die Dauer der Leistung ein!");
                    md.ShowDialog();
                }
                else if (_lesontypeSpinner.Count == 0)
                {
                    MyDialog md = new MyDialog(this, "Bitte wählen Sie eine Fahrstundeart aus!");
                    md.ShowDialog();
                }
                else if (String.IsNullOrEmpty(classNames[(int)_classSpinner.SelectedItemId]))
                {
                    MyDialog md = new MyDialog(this, "Bitte wählen Sie eine Klasse aus!");
                    md.ShowDialog();
                }
                else
                {
                    Intent intent = new Intent(this, typeof(SignaturePadActivity));
                    intent.PutExtra("studentid", _selecteStudent.StudentId.ToString());
                    intent.PutExtra("date", _selectDateButton.Text);
                    intent.PutExtra("time", _selectTimeButton.Text);
                    intent.PutExtra("min", _minuEditText.Text);
                    intent.PutExtra("type", _lesontypeSpinner.SelectedItem.ToString());
                    // The class name is turned into an id and back into a display string before
                    // being passed on.
                    intent.PutExtra("klasse", DbSchclass.ClassToString(DbSchclass.GetClassId(classNames[(int)_classSpinner.SelectedItemId])));

                    // BP students get no price shown on the pad, since their cost is stored
                    // separately when saving.
                    var newBorc = CalculateCurrPrice();
                    newBorc = _selecteStudent.StudentBPId != null ? null : newBorc;

                    // Open balance is total charged minus total paid. Example: 200.00 charged,
                    // 150.00 paid and a current price of 45.00 give 95.00 passed as "total".
                    decimal borc = DbLog.CalculateBorc(_selecteStudent.StudentId);
                    decimal payed = DbLog.CalculatePayed(_selecteStudent.StudentId);
                    var total = borc - payed;

                    // A booked entry already has its log, so its price is assumed to be counted in
                    // the balance and is not added again.
                    if (!String.IsNullOrEmpty(newBorc) && !_isBooked)
                    {
                        total += PortableGlobalHelper.StringToDecimal(newBorc);
                    }
                    intent.PutExtra("total", PortableGlobalHelper.To2Decimal(total));

                    // The result comes back through OnActivityResult under request code 1.
                    StartActivityForResult(intent, 1);
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    {"UserName",$"{AppSettings.UserName}" },
                    {"Location","WritePracticeLessonActivity._signButton_Click" },
                    {"Line",StaticGlobalHelper.GetLineNumber(ex).ToString() }
                };
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Price of the current lesson as a string, from the price list for the selected class,
        /// lesson type and the student's price list, scaled by the entered minutes in
        /// PortableGlobalHelper. Returns "0" when any step fails, for example when the duration is
        /// not a number.
        /// </summary>
        private string CalculateCurrPrice()
        {
            try
            {
                // A blank class entry produces whatever id GetClassId returns for "".
                var classId = DbSchclass.GetClassId(classNames[(int)_classSpinner.SelectedItemId]);
                var logType = _lesontypeSpinner.SelectedItem.ToString();
                var priceListId = _selecteStudent.StudentPriceListId;
                var price = DbPrice.GetPrice(classId, logType, priceListId);
                // Convert.ToInt32 throws on non-numeric text, which lands in the catch and yields
                // "0".
                var min = Convert.ToInt32(_minuEditText.Text);
                return PortableGlobalHelper.CalculateCurrPrice(price, min);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    {"UserName",$"{AppSettings.UserName}" },
                    {"Location","FahrstudeActivity.CalculateCurrPrice" },
                    {"Line",StaticGlobalHelper.GetLineNumber(ex).ToString() }
                };
                Crashes.TrackError(ex, properties);

                return "0";
            }
        }

        /// <summary>
        /// Applies the selected student: stores them as last selected, shows their name, rebuilds
        /// the class list, chooses a class and lesson-type list, and in loaded-entry modes restores
        /// class, lesson type, vehicles and note. Does nothing when no student is set.
        /// </summary>
        private void StudentConfiguration()
        {
            if (_selecteStudent != null)
            {
                // Persisted so the next form opened starts with this student.
                AppSettings.LastSelectedStudentId = _selecteStudent.StudentId.ToString();

                _selectStudentButton.Text = _selecteStudent.ToString();
                studentClasses = DbStudentClass.GetStudentClasses(_selecteStudent.StudentId);
                classNames.Clear();

                // The entry's own class is used even if the student has other classes.
                if (editOrCopyOrBook && !String.IsNullOrEmpty(_editCalendar?.ClassId))
                {
                    _selectedClass = DbStudentClass.GetStudentClassById(Convert.ToInt32(_editCalendar.StudentId), Convert.ToInt32(_editCalendar.ClassId));
                }
                else if (studentClasses.Count == 1)
                {
                    // A single class is chosen automatically and no blank entry is added.
                    _selectedClass = studentClasses[0];
                }
                else
                {
                    // The blank entry comes first, so with several classes the spinner starts
                    // empty and the user has to pick one.
                    classNames.Add("");

                }

                foreach (var item in studentClasses)
                {
                    classNames.Add(DbSchclass.ClassToString(item.ClassId));
                }

                // The adapter lists "" first only in the multi-class case, which keeps the
                // positions aligned with classNames for the SelectedItemId lookups.
                _classSpinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, classNames);

                if (_selectedClass != null)
                {
                    // Reads the teacher spinner, so TeacherConfigutations must have run first.
                    _selectedTeacher = _allteachers[(int)_teacherSpinner.SelectedItemId];
                    if (_selectedTeacher.IsTeacher == 1)
                    {
                        if (DbSchclass.ClassToString(_selectedClass.ClassId) == "ASF")
                        {
                            _lesontypeSpinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, _asfList);
                        }
                        else
                        {
                            _lesontypeSpinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, _lessonList);
                        }
                    }

                    else
                    {
                        _lesontypeSpinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, _lessonForVerwaltungList);
                    }
                    GC.Collect();
                }

                // The spinner event for the new selection may not fire before the handler is
                // needed, so it is invoked directly to load lesson types and vehicles for the
                // restored class.
                if (editOrCopyOrBook)
                {
                    // Selects the stored class by display name; this reads _selectedClass, which
                    // is set in this mode only when the entry has a class.
                    _classSpinner.SetSelection(classNames.FindIndex(a => a == DbSchclass.ClassToString(_selectedClass.ClassId)));
                    // Passing _classSpinner as sender also makes the handler clear any signature.
                    _Spinner_ItemSelected(_classSpinner, new AdapterView.ItemSelectedEventArgs(_classSpinner, _classSpinner, 0, 0));
                    _noteText.Text = _editCalendar.CalendarDescript;
                }
            }
        }

        /// <summary>
        /// Changing the student clears the signature, then opens the student list with request code
        /// 0; "rowcklikable" is passed as "false".
        /// </summary>
        private void _selectStudentButton_Click(object sender, EventArgs e)
        {
            ClearSigniture();
            Intent intent = new Intent(this, typeof(StudentActivity));
            intent.PutExtra("rowcklikable", "false");

            StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// Saves a lesson, booking or signature. Confirmations and validations run first and any
        /// failure shows a message and keeps the screen open; then the log is written unless the
        /// entry is already booked, and one branch per mode updates the calendar, the log and the
        /// ToUpload queue. On success it calls Destroy and finishes.
        /// </summary>
        async Task SaveLessonAsync()
        {
            try
            {
                // Set at the start, so the home screen reloads its events even when validation
                // then rejects the save.
                HomeFragment.reloadevents = true;

                // Sunrise and sunset are computed for the selected date and used by the
                // night-drive message below.
                DayNight dayNight = new DayNight(_date);
                DateTime sRise = dayNight.GetSunRise();
                DateTime sSet = dayNight.GetSunSet();

                // The entry time is parsed back from the button texts; .Value throws if they do
                // not parse, and the catch then logs the error.
                var currFahrstd = PortableGlobalHelper.GermanShortStingToDateTime(_selectDateButton.Text + " " + _selectTimeButton.Text, false).Value;

                var logType = PortableTranslatorHelper.LessonTypeToInt(_lesontypeSpinner.SelectedItem.ToString());
                var className = classNames[(int)_classSpinner.SelectedItemId] ?? "";

                // Starts true; ends false when the limit does not apply, is not exceeded, the
                // entry is booked, or the user confirms. It stays true only when the limit is
                // exceeded and the user cancels, which then shows the limit-reached message.
                bool practiseLimit = true;

                // The daily limit is checked for every lesson type except 22, 19 and 5, and never
                // for the ASF class.
                if (logType != 22 && logType != 19 && logType != 5 && className != "ASF")
                {
                    // Checked against the selected teacher with the entered minutes for the
                    // selected date.
                    practiseLimit = DbTeacher.ExceededDailyLimitPractice(_date, _allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId, Convert.ToInt16(_minuEditText.Text));

                    if (practiseLimit)
                    {
                        if (!_isBooked)
                        {
                            if (await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                            {
                                Title = "",
                                Message = "Dieser Fahrlehrer wird an diesem Tag mehr als 495 Minuten haben. Sind Sie sicher, dass Sie fortfahren wollen?",
                                OkText = "Fortfahren",
                                CancelText = "Abbrechen"
                            }))
                            {
                                practiseLimit = false;
                            }
                        }
                        else
                        {
                            // Booked entries were already counted when they were booked, so the
                            // limit is not asked for again.
                            practiseLimit = false;
                        }
                    }
                }
                else
                {
                    practiseLimit = false;
                }

                var isTag = (currFahrstd >= sSet || currFahrstd <= sRise);
                // isNachtf is true when IsDark reports false for the start hour and minute,
                // meaning it is not dark yet.
                var isNachtf = !dayNight.IsDark(currFahrstd.Hour, currFahrstd.Minute);

                var cofirmNachtfahrt = false;
                // Only a not-yet-booked lesson with the type text "nachtfahrt" (any case) is
                // challenged; in every other case isNachtf is cleared so the night check below
                // passes.
                if (isNachtf && _lesontypeSpinner.SelectedItem.ToString().ToLower() == "nachtfahrt" && !_isBooked)
                {
                    cofirmNachtfahrt = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                    {
                        Title = "",
                        Message = "Es ist nicht die richtige Zeit, um eine Nachtfahrt zu schreiben. Sind Sie sicher, dass Sie fortfahren wollen?",
                        OkText = "Fortfahren",
                        CancelText = "Abbrechen"
                    });
                }
                else
                {
                    isNachtf = false;
                }

                // Both confirmation dialogs above appear before these basic checks, so a user may
                // confirm and still be stopped here.
                if (_selecteStudent == null)
                {
                    MyDialog md = new MyDialog(this, "Es wurde kein Kunden ausgewählt!");
                    md.ShowDialog();
                }
                else if (String.IsNullOrEmpty(_minuEditText.Text))
                {
                    MyDialog md = new MyDialog(this, "Bitte tragen Sie die Dauer der Leistung ein!");
                    md.ShowDialog();
                }
                else if (_lesontypeSpinner.Count == 0)
                {
                    MyDialog md = new MyDialog(this, "Bitte wählen Sie eine Fahrstundeart aus!");
                    md.ShowDialog();
                }
                else if (practiseLimit)
                {
                    // Only reached when the user cancelled the daily-limit confirmation.
                    MyDialog md = new MyDialog(this, "Ihr tägliches Minutenlimit ist erreicht.");
                    md.ShowDialog();
                }
                else if (String.IsNullOrEmpty(classNames[(int)_classSpinner.SelectedItemId]))
                {
                    MyDialog md = new MyDialog(this, "Bitte wählen Sie eine Klasse aus!");
                    md.ShowDialog();
                }
                else if (isNachtf && !cofirmNachtfahrt)
                {
                    // Shown only when the night drive falls in daylight and the user cancelled the
                    // confirmation; the message names the sunset time.
                    MyDialog md = new MyDialog(this, "Nachtfahrt ist nur ab " + PortableGlobalHelper.ToGermanTime(sSet) + " Uhr möglich");
                    md.ShowDialog();
                }
                else
                {
                    // Spinner positions index the vehicle lists; position 0 is the blank entry,
                    // which gives vehicle id 0.
                    int.TryParse(_fahrzeugSpinner.SelectedItemId.ToString(), out int selectedCarIndex);
                    int.TryParse(_begleidfahrzeugSpinner.SelectedItemId.ToString(), out int selectedAcCarIndex);

                    // 0 means no vehicle throughout the checks and records below.
                    int VehicleId = 0;
                    if (selectedCarIndex >= 0 && _vehicleClassList.Count > 0)
                    {
                        VehicleId = _vehicleClassList[selectedCarIndex].vehicle_id;
                    }

                    int AccompanyingVehicleId = 0;
                    if (selectedAcCarIndex >= 0 && _accVehicleClassList.Count > 0)
                    {
                        AccompanyingVehicleId = _accVehicleClassList[selectedAcCarIndex].vehicle_id;
                    }

                    int.TryParse(_fahrzeugKM.Text, out int VehicleKM);
                    int.TryParse(_begleidfahrzeugKM.Text, out int AccompanyingVehicleKM);

                    // When the class has no accompanying vehicle, any hidden selection is not
                    // saved.
                    if (begleitInputsLayout.Visibility == ViewStates.Gone)
                    {
                        AccompanyingVehicleId = AccompanyingVehicleKM = 0;
                    }

                    // Only edit, booking and signature modes count here; a copy is checked as a
                    // new entry.
                    var isEditOrBookMode = _isEdit || _isBooking || _editSigniture;
                    isEditOrBookMode = isEditOrBookMode && _editCalendar != null;

                    // Student and teacher overlap checks are skipped for booked entries, which
                    // already occupy their slot.
                    if (!_isBooked && PortableGlobalHelper.StudentConflict(_selecteStudent.StudentId, _selectDateButton.Text, _selectTimeButton.Text, _minuEditText.Text, _date))
                    {
                        MyDialog md = new MyDialog(this, "Der Kunden hat bereits ein Termin in dieser Zeitspanne!");
                        md.ShowDialog();
                        return;
                    }
                    else if (!_isBooked && PortableGlobalHelper.TeacherConflict(_allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId, _selectDateButton.Text, _selectTimeButton.Text, _minuEditText.Text, _date))
                    {
                        MyDialog md = new MyDialog(this, "Der Fahrlehrer hat bereits ein Termin in dieser Zeitspanne!");
                        md.ShowDialog();
                        return;
                    }
                    else if (VehicleId != 0 && AccompanyingVehicleId != 0 && (VehicleId == AccompanyingVehicleId))
                    {
                        // Both vehicles set to the same id is rejected before the availability
                        // checks.
                        MyDialog md = new MyDialog(this, "Das Fahrzeug und das Begleitfahrzeug können nicht dasselbe Fahrzeug sein.");
                        md.ShowDialog();
                        return;
                    }
                    else if (VehicleId != 0 && PortableGlobalHelper.VehicleConflict(VehicleId, _selectDateButton.Text, _selectTimeButton.Text, _minuEditText.Text, _date, isEditOrBookMode ? _editCalendar.CalendarId : 0, isEditOrBookMode ? _editCalendar.IsLog : false))
                    {
                        // The check receives the loaded entry's id and IsLog flag in edit, booking
                        // and signature modes, and 0 and false otherwise.
                        MyDialog md = new MyDialog(this, "Das Fahrzeug ist nicht verfügbar");
                        md.ShowDialog();
                        return;
                    }
                    else if (AccompanyingVehicleId != 0 && PortableGlobalHelper.VehicleConflict(AccompanyingVehicleId, _selectDateButton.Text, _selectTimeButton.Text, _minuEditText.Text, _date, isEditOrBookMode ? _editCalendar.CalendarId : 0, isEditOrBookMode ? _editCalendar.IsLog : false))
                    {
                        MyDialog md = new MyDialog(this, "Das Begleitfahrzeug ist nicht verfügbar");
                        md.ShowDialog();
                        return;
                    }
                    else if (VehicleId == 0 && AccompanyingVehicleId == 0 && PortableGlobalHelper.IsVehicleRequiredForClass(classNames[(int)_classSpinner.SelectedItemId]) && PortableGlobalHelper.IsVehicleRequiredForLogType(_lesontypeSpinner.SelectedItem.ToString()))
                    {
                        // Reached only when no vehicle is set at all and both the class and the
                        // lesson type require one.
                        UserDialogs.Instance.Alert("Fahrzeugzuordnung erforderlich wegen Bescheinigung!", "Oops!", "OK");
                        return;
                    }

                    // Outside the teacher's working hours the user must confirm; signature mode
                    // skips this since the time cannot change.
                    if (!_editSigniture && !PortableGlobalHelper.CheckIsAvailableWorkingHours(_allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId, _selectDateButton.Text, _selectTimeButton.Text, _minuEditText.Text))
                    {
                        var confirm = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                        {
                            Title = "Sind Sie sicher?",
                            Message = "Sie möchten einen Termin außerhalb des Arbeitskorridors einfügen.",
                            OkText = "Fortfahren",
                            CancelText = "Abbrechen"
                        });

                        if (!confirm) { return; }
                    }

                    // Price is computed once and stored as LogCost for regular students or as
                    // BPLogCost for BP students, never both.
                    var price = CalculateCurrPrice();
                    // The new log id is the current maximum plus one. CalendarId links the log to
                    // its entry only in booking and signature modes. The object is built even for
                    // booked entries, where it is not inserted but its StudentId is still used.
                    Log currLog = new Log()
                    {
                        LogId = DbLog.GetMaxLogId() + 1,
                        LogMin = (_minuEditText.Text),
                        LogCost = _selecteStudent.StudentBPId != null ? null : price,
                        LogType = PortableTranslatorHelper.LessonTypeToInt(_lesontypeSpinner.SelectedItem.ToString()),
                        TeacherId = _allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId.ToString(),
                        ClassId = DbSchclass.GetClassId(classNames[(int)_classSpinner.SelectedItemId]).ToString(),
                        StudentId = _selecteStudent.StudentId,
                        DateTime = PortableGlobalHelper.GermanShortStingToDateTime(_selectDateButton.Text + " " + _selectTimeButton.Text, false),
                        LogText = _lesontypeSpinner.SelectedItem.ToString(),
                        Synced = false,
                        LogDescript = _noteText.Text,
                        VehicleId = VehicleId,
                        VehicleKM = VehicleKM,
                        AccompanyingVehicleId = AccompanyingVehicleId,
                        AccompanyingVehicleKM = AccompanyingVehicleKM,
                        CalendarId = _isBooking || _editSigniture ? _editCalendar?.CalendarId : null,
                        IsBPLog = _selecteStudent.StudentBPId != null ? "1" : "0",
                        BPLogCost = _selecteStudent.StudentBPId != null ? price : null,
                    };

                    //INSERT LOG
                    if (!_isBooked)
                    {
                        // Booked entries already have their log, so only unbooked saves insert a
                        // new row and add its minutes to the student's class.
                        DbRepository.Insert(currLog);

                        // Passing the log's minutes and type with true updates the student's class
                        // minutes for this log.
                        DbSchclass.UpdateMinutes(currLog.StudentId, currLog.ClassId, currLog.LogMin, currLog.LogType, true);
                    }

                    //UPDATE SIGNITURE
                    if (_editSigniture)
                    {
                        // Without a new signature, signature mode closes without saving anything
                        // and without setting a result.
                        if (_signatureBytes != null)
                        {
                            var currStudent = DbStudent.GetStudentById(currLog.StudentId);

                            // For an entry the server already has, the signature goes into the
                            // pending updatesignature upload, otherwise the pending bookevent
                            // upload, otherwise a new updatesignature upload is queued.
                            if (_synced)
                            {
                                ToUpload updateSigniture = null;
                                int logId = 0;
                                // When the entry is itself a log, its CalendarId is used as the
                                // log id; otherwise the log is looked up from the calendar entry.
                                if (_editCalendar.IsLog)
                                {
                                    logId = _editCalendar.CalendarId;
                                    updateSigniture = DbToUpload.GetToUploadByOriginalId("services/log", "updatesignature", _editCalendar.CalendarId);
                                }
                                else
                                {
                                    var log = DbLog.GetLogFromCalendar(_editCalendar);
                                    if (log != null)
                                    {
                                        logId = log.LogId;
                                        updateSigniture = DbToUpload.GetToUploadByOriginalId("services/log", "updatesignature", logId);
                                    }
                                }

                                // Reuses a pending upload, so one log has at most one queued
                                // signature update from this path; IsFailed is reset so it is sent
                                // again.
                                if (updateSigniture != null)
                                {
                                    // Every stored signature is resized to 120 by 60 first.
                                    updateSigniture.Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60);
                                    updateSigniture.Date = PortableGlobalHelper.ToGermanDate(DateTime.Now);
                                    updateSigniture.Time = PortableGlobalHelper.ToGermanTime(DateTime.Now);
                                    updateSigniture.IsFailed = false;
                                    DbRepository.Update(updateSigniture);
                                }
                                else
                                {
                                    var bookSigniture = DbToUpload.GetToUploadByOriginalId("services/calendar", "bookevent", _editCalendar.CalendarId);
                                    if (bookSigniture != null)
                                    {
                                        bookSigniture.Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60);
                                        bookSigniture.IsFailed = false;
                                        DbRepository.Update(bookSigniture);
                                    }
                                    else
                                    {
                                        // With no log found, nothing is queued.
                                        if (logId != 0)
                                        {
                                            // A new queue entry carrying the signature, the
                                            // current date and time, and the student name, or
                                            // "Kunden" when the student is not found.
                                            DbRepository.Insert(new ToUpload()
                                            {
                                                Controller = "services/log",
                                                Function = "updatesignature",
                                                OriginalTableId = logId,
                                                Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60),
                                                Date = PortableGlobalHelper.ToGermanDate(DateTime.Now),
                                                Time = PortableGlobalHelper.ToGermanTime(DateTime.Now),
                                                Parameter = logId.ToString(),
                                                DateTime = DateTime.Now,
                                                Bemerkung = currStudent != null ? currStudent.ToString() : "Kunden"
                                            });
                                        }
                                    }
                                }

                            }
                            else
                            {
                                // For an unsynced entry, the signature is attached to the create
                                // upload still waiting: writelesson for a lesson, bookevent for a
                                // booking; nothing happens when none is pending.
                                if (_isFahrstunde)
                                {
                                    var saveLog = DbToUpload.GetToUploadByOriginalId("studentservice", "writelesson", _editCalendar.CalendarId);
                                    if (saveLog != null)
                                    {
                                        saveLog.Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60);
                                        saveLog.IsFailed = false;
                                        DbRepository.Update(saveLog);
                                    }
                                }
                                else
                                {
                                    var bookSigniture = DbToUpload.GetToUploadByOriginalId("services/calendar", "bookevent", _editCalendar.CalendarId);
                                    if (bookSigniture != null)
                                    {
                                        bookSigniture.Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60);
                                        bookSigniture.IsFailed = false;
                                        DbRepository.Update(bookSigniture);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Finishes without calling Destroy, so no result is returned to the
                            // caller.
                            this.Finish();
                            return;
                        }
                    }

                    //SELECT LIST => CHECKED
                    else if (_isBooking)
                    {
                        //CALENDAR UPDATE
                        _editCalendar.IsBooked = 1;
                        // The booking stores note, vehicles and kilometres on the calendar entry,
                        // then refreshes the device calendar event before the row is updated.
                        _editCalendar.CalendarDescript = _noteText.Text;
                        _editCalendar.VehicleId = VehicleId;
                        _editCalendar.VehicleKM = VehicleKM;
                        _editCalendar.AccompanyingVehicleId = AccompanyingVehicleId;
                        _editCalendar.AccompanyingVehicleKM = AccompanyingVehicleKM;
                        // The returned external id is stored so later updates can reach the same
                        // device event.
                        _editCalendar.ExternaCalendarlID = await PortableCalendarHepler.CreateOrUpdateEventAsync(_editCalendar);
                        DbRepository.Update(_editCalendar);

                        // The linked log, when present, receives the same note and vehicle details
                        // so both records match.
                        var currlog = DbLog.GetLogByCalendarId(_editCalendar.CalendarId);
                        if (currlog != null)
                        {
                            currlog.LogDescript = _noteText.Text;
                            currlog.VehicleId = VehicleId;
                            currlog.VehicleKM = VehicleKM;
                            currlog.AccompanyingVehicleId = AccompanyingVehicleId;
                            currlog.AccompanyingVehicleKM = AccompanyingVehicleKM;
                            DbRepository.Update(currlog);
                        }

                        // A synced entry needs a separate bookevent upload; an unsynced one has
                        // its pending createevent upload changed to booked instead.
                        if (_synced)
                        {
                            // Carries signature, note and both vehicles, with the entry title and
                            // start time for display in the queue.
                            DbRepository.Insert(new ToUpload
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
                                DateTime = (DateTime)_editCalendar.StartDateTime
                            });
                        }
                        else
                        {
                            //UPDATE CALENDAR TU
                            var upload = DbToUpload.GetToUploadByOriginalId("services/calendar", "createevent", _editCalendar.CalendarId);
                            // With no pending createevent upload, only the calendar row below is
                            // updated.
                            if (upload != null)
                            {
                                upload.IsBooked = "1";

                                upload.Signature = _signatureBytes == null ? null : StaticGlobalHelper.ResizeImage(_signatureBytes, 120, 60);
                                upload.Descript = _noteText.Text;
                                upload.VehicleId = VehicleId;
                                upload.VehicleKM = VehicleKM;
                                upload.AccompanyingVehicleId = AccompanyingVehicleId;
                                upload.AccompanyingVehicleKM = AccompanyingVehicleKM;
                                upload.IsFailed = false;
                                DbRepository.Update(upload);
                            }

                            //UPDATE STUNDEN
                            Calendar Calendar = null;
                            // Re-reads the row by id and updates it again with the same booking
                            // data, but only when the entry is not a log.
                            if (!_editCalendar.IsLog)
                            {
                                Calendar = DbCalendar.GetById(_editCalendar.CalendarId);
                            }
                            if (Calendar != null)
                            {
                                Calendar.IsBooked = 1;
                                Calendar.CalendarDescript = _noteText.Text;
                                Calendar.VehicleId = VehicleId;
                                Calendar.VehicleKM = VehicleKM;
                                Calendar.AccompanyingVehicleId = AccompanyingVehicleId;
                                Calendar.AccompanyingVehicleKM = AccompanyingVehicleKM;
                                DbRepository.Update(Calendar);
                            }
                        }
                    }
                    else
                    {
                        // New or edited lesson: queue a writelesson upload for the new log, then
                        // refresh the device calendar event if a calendar row is linked to the
                        // log.
                        var student = DbStudent.GetStudentById(currLog.StudentId);
                        // OriginalTableId ties the upload to the inserted log, so SaveLessonAsync
                        // can find it again by log id when a signature is added later.
                        ToUpload saveLog = new ToUpload()
                        {
                            //WRITE LESSON UPLOAD
                            OriginalTableId = currLog.LogId,
                            Minute = Convert.ToInt16(_minuEditText.Text),
                            Type = PortableTranslatorHelper.LessonTypeToKey(_lesontypeSpinner.SelectedItem.ToString()),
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
                            DateTime = PortableGlobalHelper.StingToDateTime(PortableGlobalHelper.ToGermanDate(_date) + " " + _selectTimeButton.Text),
                            VehicleId = VehicleId,
                            VehicleKM = VehicleKM,
                            AccompanyingVehicleId = AccompanyingVehicleId,
                            AccompanyingVehicleKM = AccompanyingVehicleKM,
                            Bemerkung = student != null ? student.ToString() : "Kunden"
                        };
                        // Inserted even when the log was not, for an unbooked lesson whose log row
                        // was inserted above.
                        DbRepository.Insert(saveLog);

                        // The external event id is written back into the log only when a calendar
                        // row refers to it.
                        var calendar = DbCalendar.GetCalendarByLogId(currLog.LogId);
                        if (calendar != null)
                        {
                            currLog.ExternaCalendarlID = await PortableCalendarHepler.CreateOrUpdateEventAsync(calendar);
                            DbRepository.Update(currLog);
                        }
                    }

                    // Set before Destroy so the single-save result is returned and OnBackPressed
                    // will not ask again.
                    _isSavedAtLeastOnce = true;

                    Toast.MakeText(this, "Gespeichert!", ToastLength.Long).Show();
                    // Destroy must run before Finish so the result is set while the activity is
                    // still finishing.
                    Destroy();
                    this.Finish();
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    {"UserName",$"{AppSettings.UserName}" },
                    {"Location","WritePracticeLessonActivity.SaveLessonAsync" },
                    {"Line",StaticGlobalHelper.GetLineNumber(ex).ToString() }
                };
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Saves a practice appointment as a calendar row plus one ToUpload record. Edits and
        /// forced closes finish the screen; new entries keep it open and advance the start time so
        /// a series can be entered. forceclose is true only from the back-press dialog.
        /// </summary>
        async Task SavePracticeTerminAsync(bool forceclose = false)
        {
            try
            {
                // Set first, so the home screen reloads even when validation stops the save.
                HomeFragment.reloadevents = true;

                // Same vehicle resolution as in SaveLessonAsync: position 0 is the blank entry
                // with id 0.
                int.TryParse(_fahrzeugSpinner.SelectedItemId.ToString(), out int selectedCarIndex);
                int.TryParse(_begleidfahrzeugSpinner.SelectedItemId.ToString(), out int selectedAcCarIndex);

                int VehicleId = 0;
                if (selectedCarIndex >= 0 && _vehicleClassList.Count > 0)
                {
                    VehicleId = _vehicleClassList[selectedCarIndex].vehicle_id;
                }

                int AccompanyingVehicleId = 0;
                if (selectedAcCarIndex >= 0 && _accVehicleClassList.Count > 0)
                {
                    AccompanyingVehicleId = _accVehicleClassList[selectedAcCarIndex].vehicle_id;
                }

                int.TryParse(_fahrzeugKM.Text, out int VehicleKM);
                int.TryParse(_begleidfahrzeugKM.Text, out int AccompanyingVehicleKM);

                // Hidden accompanying inputs mean no accompanying vehicle is saved.
                if (begleitInputsLayout.Visibility == ViewStates.Gone)
                {
                    AccompanyingVehicleId = AccompanyingVehicleKM = 0;
                }

                // Copies count as new here, so their vehicle checks do not pass the source entry's
                // id.
                var isEditOrBookMode = (_isEdit || _isBooking) && _editCalendar != null;

                // Unlike the lesson save, there are no lesson-type, daily-limit, night,
                // student-overlap or teacher-overlap checks here.
                if (_selecteStudent == null)
                {
                    MyDialog md = new MyDialog(this, "Es wurde kein Kunden ausgewählt!");
                    md.ShowDialog();
                    return;
                }
                else if (String.IsNullOrEmpty(_minuEditText.Text))
                {
                    MyDialog md = new MyDialog(this, "Bitte tragen Sie die Dauer der Leistung ein!");
                    md.ShowDialog();
                    return;
                }
                else if (String.IsNullOrEmpty(classNames[(int)_classSpinner.SelectedItemId]))
                {
                    MyDialog md = new MyDialog(this, "Bitte wählen Sie eine Klasse aus!");
                    md.ShowDialog();
                    return;
                }
                else if (VehicleId != 0 && AccompanyingVehicleId != 0 && (VehicleId == AccompanyingVehicleId))
                {
                    MyDialog md = new MyDialog(this, "Das Fahrzeug und das Begleitfahrzeug können nicht dasselbe Fahrzeug sein.");
                    md.ShowDialog();
                    return;
                }
                else if (VehicleId != 0 && PortableGlobalHelper.VehicleConflict(VehicleId, _selectDateButton.Text, _selectTimeButton.Text, _minuEditText.Text, _date, isEditOrBookMode ? _editCalendar.CalendarId : 0, isEditOrBookMode ? _editCalendar.IsLog : false))
                {
                    MyDialog md = new MyDialog(this, "Das Fahrzeug ist nicht verfügbar");
                    md.ShowDialog();
                    return;
                }
                else if (AccompanyingVehicleId != 0 && PortableGlobalHelper.VehicleConflict(AccompanyingVehicleId, _selectDateButton.Text, _selectTimeButton.Text, _minuEditText.Text, _date, isEditOrBookMode ? _editCalendar.CalendarId : 0, isEditOrBookMode ? _editCalendar.IsLog : false))
                {
                    MyDialog md = new MyDialog(this, "Das Begleitfahrzeug ist nicht verfügbar");
                    md.ShowDialog();
                    return;
                }

                // Appointments outside the teacher's working hours need confirmation, as in
                // SaveLessonAsync.
                if (!PortableGlobalHelper.CheckIsAvailableWorkingHours(_allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId, _selectDateButton.Text, _selectTimeButton.Text, _minuEditText.Text))
                {
                    var confirm = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                    {
                        Title = "Sind Sie sicher?",
                        Message = "Sie möchten einen Termin außerhalb des Arbeitskorridors einfügen.",
                        OkText = "Fortfahren",
                        CancelText = "Abbrechen"
                    });

                    if (!confirm) { return; }
                }

                // Edits keep their id; new entries and copies take the maximum id plus one. The
                // title is the lesson shortcut, the class in brackets, the first name and the
                // surname's first letter, e.g. shortcut "UE", class "B", name "Anna Muster" gives
                // "UE (B) Anna M"; an empty surname makes the indexer throw, and the catch then
                // logs the error.
                Calendar item = new Calendar()
                {
                    CalendarId = _isEdit ? _editCalendar.CalendarId : DbCalendar.GetMaxCalId() + 1,
                    StartDateTime = PortableGlobalHelper.GermanShortStingToDateTime(_selectDateButton.Text + " " + _selectTimeButton.Text, false),
                    CalendarTitle = PortableTranslatorHelper.LessonTypeToCalendarShortcut(_lesontypeSpinner.SelectedItem.ToString()) + " (" + classNames[(int)_classSpinner.SelectedItemId] + ") " + _selecteStudent.StudentName + " " + _selecteStudent.StudentSurname[0],
                    ClassId = DbSchclass.GetClassId(classNames[(int)_classSpinner.SelectedItemId]).ToString(),
                    IsAllDay = 0,
                    TeacherId = _allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId,
                    EventType = 2,
                    StudentId = _selecteStudent.StudentId.ToString(),
                    LogType = PortableTranslatorHelper.LessonTypeToInt(_lesontypeSpinner.SelectedItem.ToString()).ToString(),
                    Synced = _isEdit ? _editCalendar != null && _synced : false,
                    CalendarDescript = _noteText.Text,
                    VehicleId = VehicleId,
                    VehicleKM = VehicleKM,
                    AccompanyingVehicleId = AccompanyingVehicleId,
                    AccompanyingVehicleKM = AccompanyingVehicleKM
                };

                // A copy starts unbooked; otherwise the booked state is kept only for a synced
                // edited entry and set to 0 in every other case.
                if (_isCopy)
                {
                    item.IsBooked = 0;
                }
                else
                {
                    item.IsBooked = _editCalendar != null && _synced ? _editCalendar.IsBooked : (short)0;
                }
                // End time is start plus the entered minutes, e.g. 14:00 + 90 = 15:30.
                if (item.StartDateTime != null)
                {
                    item.EndDateTime = item.StartDateTime.Value.AddMinutes(Convert.ToDouble(_minuEditText.Text));
                }
                // The upload mirrors the calendar row; Function and Parameter start as
                // update-by-id for edits and create-by-student for new entries, and may be changed
                // below.
                var dataToUpload = new ToUpload
                {
                    OriginalTableId = item.CalendarId,
                    TeacherId = (int)item.TeacherId,
                    StudentId = _selecteStudent.StudentId,
                    ClassId = DbSchclass.GetClassId(classNames[(int)_classSpinner.SelectedItemId]).ToString(),
                    Date = PortableGlobalHelper.ToGermanDate((DateTime)item.StartDateTime),
                    Time = _selectTimeButton.Text,
                    Minute = Convert.ToInt16(_minuEditText.Text),

                    Text = item.CalendarTitle,
                    LessonType = PortableTranslatorHelper.LessonTypeToKey(_lesontypeSpinner.SelectedItem.ToString()),
                    Type = item.EventType.ToString(),
                    Controller = "services/calendar",
                    Function = _isEdit ? "updateexistingevent" : "createevent",
                    Parameter = _isEdit ? item.CalendarId.ToString() : item.StudentId,

                    Descript = _noteText.Text,
                    DateTime = PortableGlobalHelper.StingToDateTime(PortableGlobalHelper.ToGermanDate((DateTime)item.StartDateTime) + " " + _selectTimeButton.Text),
                    IsBooked = item.IsBooked.ToString(),
                    VehicleId = VehicleId,
                    VehicleKM = VehicleKM,
                    AccompanyingVehicleId = AccompanyingVehicleId,
                    AccompanyingVehicleKM = AccompanyingVehicleKM
                };

                // Edits first delete the pending upload of the same kind for this entry, so at
                // most one is queued; an unsynced entry is requeued as createevent with the
                // student id, since the server has never received it.
                if (_editCalendar != null && _isEdit)
                {
                    if (_synced)
                    {
                        DbToUpload.DeleteToUploadByOriginalId("services/calendar", "updateexistingevent", dataToUpload.OriginalTableId);
                        dataToUpload.Function = "updateexistingevent";
                        dataToUpload.Parameter = item.CalendarId.ToString();
                    }
                    else
                    {
                        DbToUpload.DeleteToUploadByOriginalId("services/calendar", "createevent", dataToUpload.OriginalTableId);
                        dataToUpload.Function = "createevent";
                        dataToUpload.Parameter = item.StudentId;
                    }
                }

                var sync = new SyncCalendar();
                // The device calendar event is created or updated before the row is written, so
                // the stored row already holds the external id.
                item.ExternaCalendarlID = await PortableCalendarHepler.CreateOrUpdateEventAsync(item);

                // Copies fall into Insert with their new id.
                if (_isEdit)
                {
                    DbRepository.Update(item);
                }
                else
                {
                    DbRepository.Insert(item);
                }

                // An upload is queued for every save, new or edited.
                DbRepository.Insert(dataToUpload);
                _isSavedAtLeastOnce = true;

                // Non-short-circuit OR; both operands are plain booleans, so the result equals ||.
                if (_isEdit | forceclose)
                {
                    Toast.MakeText(this, "Gespeichert!", ToastLength.Long).Show();
                    Destroy();
                    this.Finish();
                }
                else
                {
                    Toast.MakeText(this, "Gespeichert!", ToastLength.Long).Show();

                    // New entries leave the screen open: the start moves on by the duration, e.g.
                    // 09:00 with 45 minutes becomes 09:45, and that new start is recorded for the
                    // result.
                    _date = _date.AddMinutes(Convert.ToInt16(_minuEditText.Text));
                    _selectDateButton.Text = PortableGlobalHelper.ToGermanDateShort(_date);
                    _selectTimeButton.Text = PortableGlobalHelper.ToGermanTime(_date);
                    // Entries recorded here are the advanced start times, and Destroy reports them
                    // when the screen closes.
                    _dateTimesToReturn.Add(_date);
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    {"UserName",$"{AppSettings.UserName}" },
                    {"Location","FahrstundeActivity.SavePracticeTerminAsync" },
                    {"Line",StaticGlobalHelper.GetLineNumber(ex).ToString() }
                };
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Opens a date picker seeded with _date; the chosen day replaces the date while the
        /// current hour and minute are kept and seconds are set to 0.
        /// </summary>
        private void DateSelect_OnClick(object sender, EventArgs eventArgs)
        {
            try
            {
                DatePickerFragment frag = DatePickerFragment.NewInstance(delegate (DateTime time)
                {
                    _selectDateButton.Text = PortableGlobalHelper.ToGermanDateShort(time);
                    // Keeping hour and minute means picking a date does not lose a time chosen
                    // earlier.
                    _date = new DateTime(time.Year, time.Month, time.Day, _date.Hour, _date.Minute, 0);
                }
                , _date
                );
                // Uses the platform FragmentManager with the fragment's TAG.
                frag.Show(FragmentManager, DatePickerFragment.TAG);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    {"UserName",$"{AppSettings.UserName}" },
                    {"Location","FahrstundeActivity.DateSelect_OnClick" }
                };
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Opens a time picker seeded with _date; the chosen hour and minute replace the time on
        /// the current date, with seconds set to 0.
        /// </summary>
        private void _selectTimeButton_Click(object sender, EventArgs e)
        {
            try
            {
                TimePickerFragment frag = TimePickerFragment.NewInstance(delegate (DateTime time)
                {
                    _selectTimeButton.Text = PortableGlobalHelper.ToGermanTime(time);
                    // The date part of _date is kept, so picking a time never moves the entry to
                    // another day.
                    _date = new DateTime(_date.Year, _date.Month, _date.Day, time.Hour, time.Minute, 0);
                }, _date);

                frag.Show(FragmentManager, TimePickerFragment.TAG);

            }
            catch (Exception ex)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    { "UserName",$"{AppSettings.UserName}" },
                    { "Location","FahrstundeActivity._selectTimeButton_Click" }
                };
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Request code 0 returns the chosen student from StudentActivity; request code 1 returns
        /// the signature from SignaturePadActivity. Other codes and cancelled results are ignored.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);

                // Reapplies the student, which rebuilds classes, lesson types and vehicles and
                // stores the student as last selected.
                if (resultCode == Result.Ok && requestCode == 0)
                {
                    _selecteStudent = DbStudent.GetStudentById(Int32.Parse(data.GetStringExtra("studentid")));
                    StudentConfiguration();
                }
                // Convert.ToBoolean on a missing "isempty" extra gives false, so the signature is
                // read unless the pad reports it as empty.
                if (resultCode == Result.Ok && requestCode == 1 && !Convert.ToBoolean(data.GetStringExtra("isempty")))
                {
                    // The pad returns a Base64 string; it is decoded to a bitmap and stored as
                    // bytes for the later resize on save.
                    Bitmap bitmap = StaticGlobalHelper.Base64ToBitmap(data.GetStringExtra("signature"));

                    _signatureBytes = StaticGlobalHelper.BitmapToByteArray(bitmap);
                    _signButton.Text = "Unterschrieben";
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    {"UserName",$"{AppSettings.UserName}" },
                    {"Location","TerminPracticeActivity.OnActivityResult" },
                    {"Line",StaticGlobalHelper.GetLineNumber(ex).ToString() }
                };
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Drops the captured signature and blanks the sign button text; used whenever the student
        /// or class changes.
        /// </summary>
        void ClearSigniture()
        {
            _signatureBytes = null;
            _signButton.Text = "";
        }

        /// <summary>
        /// Before anything is saved, asks whether to save: "Nein" returns any result and closes,
        /// "Ja" runs the save for the current mode. After a save, back simply returns the result
        /// and closes.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                // _isSavedAtLeastOnce is set by both save methods after a successful write.
                if (!_isSavedAtLeastOnce)
                {
                    AlertDialog.Builder alert = new AlertDialog.Builder(this);
                    alert.SetMessage("Möchten Sie den Datensatz speichern?");

                    alert.SetNegativeButton("Nein", (senderAlert, args2) =>
                    {
                        Destroy();
                        this.Finish();
                    });

                    // The appointment save is forced to close so the screen does not stay open for
                    // a series after this dialog; a failed validation leaves the screen open.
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
                    // Destroy sets the result for the saves made so far before finishing.
                    Destroy();
                    this.Finish();
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    {"UserName",$"{AppSettings.UserName}" },
                    {"Location","FahrstundeActivity.OnBackPressed" },
                    {"Line",StaticGlobalHelper.GetLineNumber(ex).ToString() }
                };
                Crashes.TrackError(ex, properties);
            }
        }
    }
}
