/*
 * Runs a bottom-sheet dialog in which a user enters, edits or copies a theory appointment request
 * ("Terminanfrage") for a teacher and a theory class group. The constructors store the host
 * context, the start date or existing calendar entry, and the preselected teacher. SetupDialog
 * inflates the layout, loads teachers and theory classes from the local database, fills the
 * spinners and picker buttons, and wires the handlers. Saving builds a Calendar and a ToUpload
 * record and, when online, hands the record to TerminanfrageHelper.Convert, whose callbacks update
 * the device calendar before the host is notified. _isEdit and _isCopy must be set before
 * SetupDialog runs, because it reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Icu.Text;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Diacritics.Extensions;
using DraneLia.Fragments.OtherFragmants;
using DraneLia.Fragments.TabFragments;
using DraneLia.Library.Other;
using Google.Android.Material.BottomSheet;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Xamarin.Essentials;

// ReSharper disable AccessToModifiedClosure

namespace DraneLia.Fragments.BottomSheetFragmants
{
    /// <summary>
    /// Implements IDialogInterfaceOnKeyListener so that SetupDialog can register the instance as
    /// the dialog's key listener and route the Back key through OnKey.
    /// </summary>
    [Activity(Label = "Terminanfrage")]
    public class TerminanfrageFragment : BottomSheetDialogFragment, IDialogInterfaceOnKeyListener
    {
        #region Propreties
        /// <summary>
        /// Loaded in SetupDialog and then filtered in TeacherConfigutations. The teacher spinner's
        /// positions index directly into this list, so it must keep the same order as the adapter
        /// built from it.
        /// </summary>
        private List<Teacher> _allteachers;
        /// <summary>
        /// Holds the chosen start date and time. The date picker replaces only the day part and the
        /// time picker replaces only the hour and minute.
        /// </summary>
        private DateTime _date;

        /// <summary>
        /// Set to false during setup in edit mode, then set back to true by a background task two
        /// seconds after setup.
        /// </summary>
        private bool _isClassOrTeacherChangedOnEditOrBook = true;
        /// <summary>
        /// The existing entry being edited or copied, or null when a new request is created.
        /// </summary>
        private Calendar _editCalendar;
        /// <summary>
        /// Set by the caller before the dialog is set up. When true, saving keeps the entry's
        /// CalendarId and Synced flag and replaces the old entry.
        /// </summary>
        public bool _isEdit = false;
        /// <summary>
        /// Set by the caller before setup. It changes the title, clears Synced on the source entry
        /// in memory, and gives the saved entry a new CalendarId.
        /// </summary>
        public bool _isCopy = false;
        /// <summary>
        /// The default minutes shown in the duration field. In edit or copy mode it is replaced by
        /// the existing entry's end time minus its start time.
        /// </summary>
        public int duration = AppSettings.DefaultMinutes;
        /// <summary>
        /// Computed in SetupDialog. It is true only when a flag is set and an existing entry was
        /// passed in, and the three configuration methods read it.
        /// </summary>
        private bool editOrCopy;
        private Spinner _teacherSpinner, _classSpinner;
        private EditText _minuEditText;
        private Button _selectDateButton, _selectTimeButton;
        private ImageView _timeslistButton;
        /// <summary>
        /// Defaults to a no-op delegate, so the field is never null. Both parameterised
        /// constructors replace it with the caller's action.
        /// </summary>
        private Action RefreshCallBack = () => { };
        private TextView titleOfBar;
        private EditText _noteText;
        private Teacher _currTeacher;
        private Teacher _selectedTeacher;
        private List<DateTime> _dateTimesToReturn = new List<DateTime>();
        private LinearLayout DatumView, VonView, KlasseView, TeacherView, NotizView;
        /// <summary>
        /// The host, which is cast to Activity and to MainTabPage in several places. A host of
        /// another type throws in those casts.
        /// </summary>
        private Context context;
        /// <summary>
        /// Becomes true only after a successful online save. BackPressed then closes the dialog
        /// without asking.
        /// </summary>
        private bool _isSaved;
        public bool _isConvertingFromFahrstunde;
        private List<TheoryClasses> theoryClasses;
        /// <summary>
        /// Updated by the class spinner. Saving is refused while it is null.
        /// </summary>
        private TheoryClasses _selectedClassGroup;
        /// <summary>
        /// Created lazily on the first online save and then reused for later saves from the same
        /// dialog.
        /// </summary>
        private IProgressDialog pbar;
        #endregion



        #region Contructors

        /// <summary>
        /// Edit/copy constructor. The calendar must have a StartDateTime, because .Value is read
        /// here and throws for an empty nullable.
        /// </summary>
        public TerminanfrageFragment(Context cont, Calendar calendar, Action Refresh, Teacher teacher)
        {
            context = cont;
            _editCalendar = calendar;
            _date = calendar.StartDateTime.Value;
            RefreshCallBack = Refresh;
            _selectedTeacher = teacher;
        }

        /// <summary>
        /// Constructor for a new request starting at the given date and time. Leaving _editCalendar
        /// null keeps editOrCopy false.
        /// </summary>
        public TerminanfrageFragment(Context cont, DateTime date, Action Refresh, Teacher teacher)
        {
            context = cont;
            _editCalendar = null;
            _date = date;
            RefreshCallBack = Refresh;
            _selectedTeacher = teacher;
        }



        #endregion
        /// <summary>
        /// Parameterless constructor, as used when Android recreates a fragment. An instance built
        /// this way has no context, so SetupDialog returns early. The constructor logs an analytics
        /// event and schedules an app restart.
        /// </summary>
        public TerminanfrageFragment()
        {
            Dictionary<string, string> eventData = new Dictionary<string, string>
            {
                {"UserName", AppSettings.UserName + ""},
                {"Location", "TerminanfrageFragment()"}
            };
            Analytics.TrackEvent("TerminanfrageFragment() consturction called", eventData);
            RestartApp();
        }

        #region Methodes


        #region Overriding


        /// <summary>
        /// Forces the sheet back to expanded whenever the behaviour reports state 1, which
        /// BottomSheetBehavior defines as dragging. As a result, the user cannot drag the sheet
        /// down.
        /// </summary>
        public class MyBottomSheetCallBack : BottomSheetBehavior.BottomSheetCallback
        {
            public override void OnSlide(View bottomSheet, float slideOffset)
            {
            }

            public override void OnStateChanged(View bottomSheet, int newState)
            {
                if (newState == 1)
                {
                    BottomSheetBehavior.From(bottomSheet).State = BottomSheetBehavior.StateExpanded;
                }
            }
        }



        /// <summary>
        /// Runs on a worker thread and posts the restart to the main looper using the application
        /// context, so it also works when context is null.
        /// </summary>
        private void RestartApp()
        {
            Task.Run(() => {
                new Handler(Looper.MainLooper).Post(() => {
                    Intent mStartActivity = Application.Context.PackageManager.GetLaunchIntentForPackage(Application.Context.PackageName);
                    // ClearTop, NewTask and ClearTask together start the launch activity in a
                    // fresh task and remove the existing one. NewTask is required when starting an
                    // activity from the application context.
                    mStartActivity.AddFlags(ActivityFlags.ClearTop);
                    mStartActivity.AddFlags(ActivityFlags.NewTask);
                    mStartActivity.AddFlags(ActivityFlags.ClearTask);
                    Application.Context.StartActivity(mStartActivity);
                            });

                // This event is sent from the worker thread right after the restart is posted, so
                // it may be recorded before the restart actually runs.
                Dictionary<string, string> eventData2 = new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName + ""}
                };
                Analytics.TrackEvent("AppRestarted TerminanfrageFragment", eventData2);
            });
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Registers the host activity with CrossCurrentActivity and UserDialogs so that the
        /// dialogs shown during saving have an activity. Any failure here, such as a null or
        /// non-Activity context, is silently ignored.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                CrossCurrentActivity.Current.Init((Activity)context, savedInstanceState);
                UserDialogs.Init((Activity)context);
            }
            catch { }

            return base.OnCreateView(inflater, container, savedInstanceState);

        }

        /// <summary>
        /// Builds the whole sheet. With a null context it returns before inflating anything, so the
        /// dialog gets no content view and no key listener.
        /// </summary>
        public override void SetupDialog(Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);
            if (context == null)
                return;
            var contentView = LayoutInflater.From(context).Inflate(Resource.Layout.frame_calendar_data, null);


            try
            {
                UserDialogs.Init((Activity)context);
                var SaveBtn = contentView.FindViewById<ImageView>(Resource.Id.frame_calendar_data_check);
                var CloseBtn = contentView.FindViewById<ImageView>(Resource.Id.frame_calendar_data_clode);
                _selectDateButton = contentView.FindViewById<Button>(Resource.Id.frame_calendar_data_fromeDateBtn);
                _selectTimeButton = contentView.FindViewById<Button>(Resource.Id.frame_calendar_data_fromeTimeBtn);
                _teacherSpinner = contentView.FindViewById<Spinner>(Resource.Id.frame_calendar_data_selectTeacher_spn);
                _classSpinner = contentView.FindViewById<Spinner>(Resource.Id.frame_calendar_data_selectClass_spn);
                _minuEditText = contentView.FindViewById<EditText>(Resource.Id.frame_calendar_data_minuEt);
                _noteText = contentView.FindViewById<EditText>(Resource.Id.frame_calendar_data_notiz);
                _timeslistButton = contentView.FindViewById<ImageView>(Resource.Id.frame_calendar_data_time);
                titleOfBar = contentView.FindViewById<TextView>(Resource.Id.frame_calendar_data_title);
                DatumView = contentView.FindViewById<LinearLayout>(Resource.Id.frame_calendar_data_DatumView);
                VonView = contentView.FindViewById<LinearLayout>(Resource.Id.frame_calendar_data_VonView);
                KlasseView = contentView.FindViewById<LinearLayout>(Resource.Id.frame_calendar_data_KlasseView);
                TeacherView = contentView.FindViewById<LinearLayout>(Resource.Id.frame_calendar_data_TeacherView);
                NotizView = contentView.FindViewById<LinearLayout>(Resource.Id.frame_calendar_data_NotizView);
                titleOfBar.Text = "Terminanfrage Erfassen";
                // Only an existing entry changes the title. In edit mode it also clears the change
                // flag until the delayed task below resets it.
                if (_editCalendar != null)
                {
                    if (_isEdit)
                    {
                        _isClassOrTeacherChangedOnEditOrBook = false;
                        titleOfBar.Text = "Terminanfrage Erfassen";
                    }
                    if (_isCopy)
                    {
                        titleOfBar.Text = "Terminanfrage Kopieren";
                    }


                }
                // The teachers and the current teacher must be loaded before editOrCopy is
                // computed and before the configuration calls, which read both.
                _allteachers = DbTeacher.GetInstructors();
                _currTeacher = DbTeacher.GetCurrenTeacher();
                _selectedTeacher = _selectedTeacher ?? _currTeacher;
                editOrCopy = (_isEdit || _isCopy) && _editCalendar != null;
                if (editOrCopy)
                {
                    _noteText.Text = _editCalendar.CalendarDescript;
                }
                // Order matters. EditCopyBookConfigurations sets _date and the duration field
                // first, TheoryClassesConfiguratios selects a class, and TeacherConfigutations
                // finally reads _selectedTeacher back from the spinner.
                EditCopyBookConfigurations();
                TheoryClassesConfiguratios();
                TeacherConfigutations();
                CloseBtn.Click += CloseBtn_Click;
                SaveBtn.Click += SaveBtn_ClickAsync;
                _timeslistButton.Click += _timeslistButton_Click;
                _teacherSpinner.ItemSelected += _teacherSpinner_ItemSelected;
                _classSpinner.ItemSelected += _classSpinner_ItemSelected;
                _selectDateButton.Click += DateSelect_OnClick;

                // The row containers forward taps to the same handlers as their controls, so
                // tapping anywhere on a row opens its picker, spinner or note field.
                DatumView.Click += DateSelect_OnClick;
                _selectTimeButton.Click += _selectTimeButton_Click;
                VonView.Click += _selectTimeButton_Click;
                KlasseView.Click += delegate
                {
                    _classSpinner.PerformClick();
                };
                TeacherView.Click += delegate
                {
                    _teacherSpinner.PerformClick();
                };
                NotizView.Click += delegate
                {
                    _noteText.RequestFocus();
                };
                // The sheet height is set to the real display height, which includes the system
                // bars, so the sheet fills the screen.
                var bottomSheet = contentView.FindViewById<LinearLayout>(Resource.Id.design_bottom_sheet);
                var displayMetricss = new DisplayMetrics();
                ((Activity)context).WindowManager.DefaultDisplay.GetRealMetrics(displayMetricss);

                bottomSheet.LayoutParameters.Height = displayMetricss.HeightPixels;
                bottomSheet.OffsetTopAndBottom(0);

                var behavior = BottomSheetBehavior.From(bottomSheet);
                // Expanded, not hideable and skipping the collapsed state, the sheet opens fully
                // and cannot be swiped away. MyBottomSheetCallBack also undoes any drag.
                behavior.State = BottomSheetBehavior.StateExpanded;
                bottomSheet.NestedScrollingEnabled = true;
                behavior.Hideable = false;
                behavior.SkipCollapsed = true;
                var myBottomSheetCallBack = new MyBottomSheetCallBack();

                behavior.SetBottomSheetCallback(myBottomSheetCallBack);
                // Runs on a thread-pool thread and sets the flag back to true about two seconds
                // after setup, regardless of user input.
                Task.Run(async () => {
                    await Task.Delay(2000);
                    _isClassOrTeacherChangedOnEditOrBook = true;
                });
            }
            catch (Exception ex) {
                // Any setup exception is reported to App Center with its line number. Execution
                // then continues, so the dialog still gets the content view, which may be only
                // partly wired.
                Dictionary<string, string> eventData = new Dictionary<string, string>
                {
                                { "UserName", AppSettings.UserName + "" },
                                { "Location", "TerminanfrageFragment.OnCreate" },
                                { "Line", ex.GetLineNumber().ToString() }
                };
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, eventData);
            }
            // Registering the key listener lets OnKey intercept Back before the dialog's default
            // cancel.
            dialog.SetOnKeyListener(this);
            dialog.SetContentView(contentView);
        }

        /// <summary>
        /// Compares the selected item's string form. "Alle" is the label TheoryClassesConfiguratios
        /// writes onto the group with LessonGroupId 1, so it cannot be looked up by name and is
        /// resolved with GetTheoryClassById(1). Every other label is looked up by name.
        /// </summary>
        private void _classSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            string selectitam = _classSpinner.SelectedItem.ToString();
            if (selectitam == "Alle")
            {
                _selectedClassGroup = DBTheoryClasses.GetTheoryClassById(1);
            }
            else
                _selectedClassGroup = DBTheoryClasses.GetTheoryClassByName(selectitam);
        }

        /// <summary>
        /// For an ArrayAdapter, the item id equals the position, so the cast id indexes
        /// _allteachers directly.
        /// </summary>
        private void _teacherSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            _selectedTeacher = _allteachers[(int)_teacherSpinner.SelectedItemId];
        }

#pragma warning restore 4014
        private void CloseBtn_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }
        /// <summary>
        /// The null-conditional call makes closing a no-op when the fragment has no dialog.
        /// </summary>
        private void CloseDialog()
        {
            Dialog?.Dismiss();
        }


        /// <summary>
        /// An async void event handler. SavePracticeTerminAsync catches its own exceptions, so
        /// nothing escapes to the UI thread.
        /// </summary>
        private async void SaveBtn_ClickAsync(object sender, EventArgs e)
        {
            await SavePracticeTerminAsync();
        }
        #endregion



        #region Functions


        /// <summary>
        /// In edit or copy mode, takes the start time and duration from the existing entry. For
        /// example, a start of 10:00 and an end of 11:30 give a duration of 90 minutes. Without an
        /// end or a start, the default duration is shown. The date and time button labels written
        /// here are the values the save path later parses.
        /// </summary>
        private void EditCopyBookConfigurations()
        {
            if (editOrCopy)
            {
                if (_editCalendar.StartDateTime.HasValue)
                {
                    _date = _editCalendar.StartDateTime.Value;
                }
                if (_editCalendar.EndDateTime.HasValue)
                {

                    if (_editCalendar.StartDateTime.HasValue)
                    {
                        duration = (int)(_editCalendar.EndDateTime.Value - _editCalendar.StartDateTime.Value).TotalMinutes;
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

            }
            else
            {
                _minuEditText.Text = duration.ToString();
            }
            _selectDateButton.Text = PortableGlobalHelper.ToGermanDateShort(_date);
            _selectTimeButton.Text = PortableGlobalHelper.ToGermanTime(_date);
            // Only the in-memory source entry is changed. The saved copy takes its Synced flag
            // from _editCalendar only when _isEdit is true.
            if (_isCopy)
                _editCalendar.Synced = false;
        }

        /// <summary>
        /// Builds the teacher list. Archived teachers (IsTeacherArchived not 0) are removed first.
        /// The preselected teacher is then chosen, and _selectedTeacher is read back from the
        /// spinner so that it matches what is shown.
        /// </summary>
        private void TeacherConfigutations()
        {
            _allteachers = _allteachers.FindAll(r => r.IsTeacherArchived == 0);

            // When the current teacher has any CanSee rows, the filtered list is replaced by the
            // teachers named in CanSeeId of the rows whose TeacherId is the current teacher.
            // Without rows, the unarchived list stays.
            List<CanSee> permissionToView = DbCanSee.GetPermission(DbTeacher.GetCurrenTeacher().TeacherId);
            if (permissionToView?.Count > 0)

                _allteachers.Clear();
            foreach (CanSee item in permissionToView)
            {
                if (item.TeacherId == _currTeacher.TeacherId)
                    _allteachers.Add(DbTeacher.GetTeacherById(item.CanSeeId));
            }

            _teacherSpinner.Adapter = new ArrayAdapter<Teacher>(context, Android.Resource.Layout.SimpleSpinnerDropDownItem, _allteachers);
            var currTeacher = _selectedTeacher ?? DbTeacher.GetCurrenTeacher();
            // In edit or copy mode, the existing entry's teacher is selected. Otherwise the
            // teacher passed to the constructor is selected, or the current teacher if none was
            // passed.
            _teacherSpinner.SetSelection(_allteachers.FindIndex(a => a.TeacherId == (editOrCopy ? _editCalendar.TeacherId : currTeacher.TeacherId)));
            _selectedTeacher = _allteachers[(int)_teacherSpinner.SelectedItemId];
        }

        /// <summary>
        /// Fills the class spinner from all theory classes and chooses which group to preselect.
        /// Exceptions are reported to App Center and leave the spinner as far as it was set up.
        /// </summary>
        private void TheoryClassesConfiguratios()
        {
            try
            {
                theoryClasses = DBTheoryClasses.GetAllTheoryClasses();
                // The group with LessonGroupId 1 gets its ClassGroup renamed to "Alle" in memory
                // before the adapter is built. The selection handler depends on that label.
                var allLessonitems = theoryClasses.Find(r => r.LessonGroupId == 1);
                if (allLessonitems != null)
                {
                    allLessonitems.ClassGroup = "Alle";
                }

                _classSpinner.Adapter = new ArrayAdapter<TheoryClasses>(context, Android.Resource.Layout.SimpleSpinnerDropDownItem, theoryClasses);
                string classgroupname = "";
                if (_editCalendar != null)
                {
                    if (_editCalendar?.ClassTypes != null)
                    {
                        // ClassTypes holds a theory class id as text. If TryParse fails,
                        // classTypeId is 0, and a missing class leaves the group name empty.
                        int.TryParse(_editCalendar?.ClassTypes, out var classTypeId);
                        var currenClass = DBTheoryClasses.GetTheoryClassById(classTypeId);
                        classgroupname = currenClass?.ClassGroup ?? "";
                    }
                    else if (!string.IsNullOrEmpty(_editCalendar.ClassId))
                    {
                        int.TryParse(_editCalendar?.ClassId, out var classId);

                        var currenClass = DbSchclass.GetSchclassById(classId);
                        if (currenClass != null)
                        {
                            foreach (var item in theoryClasses)
                            {
                                // ClassGroup can hold several comma-separated school class names.
                                // For example, a group "B, BE" matches a school class named "be",
                                // because both sides are trimmed and lower-cased before
                                // comparison.
                                var listOfClasses = item.ClassGroup.Split(',');
                                foreach (var schName in listOfClasses)
                                {
                                    if (schName.Trim().ToLower() == currenClass.ClassName.Trim().ToLower())
                                    {
                                        classgroupname = item?.ClassGroup ?? "";
                                        break;

                                    }
                                }
                                // Stops at the first group that matched, so the earliest group in
                                // the list wins when a class appears in several groups.
                                if (classgroupname != "")
                                {
                                    break;
                                }
                            }

                        }
                    }
                }

                // Selects by exact ClassGroup equality. For a new request the name is "", so a
                // group is selected only if its ClassGroup is empty.
                _classSpinner.SetSelection(theoryClasses.FindIndex(a => a.ClassGroup == classgroupname));
            }
            catch (Exception ex)
            {
                Dictionary<string, string> eventData = new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName + "" },
                    { "Location", "TerminanfrageFragment.TheoryClassesConfiguratios" },
                    { "Line", ex.GetLineNumber().ToString() }
                };
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, eventData);
            }
        }

#pragma warning disable 4014

        /// <summary>
        /// Offers the preset values from PortableConstants.MinuteTypes as a list. Choosing one
        /// overwrites the duration field, and the field stays editable by hand.
        /// </summary>
        private void _timeslistButton_Click(object sender, EventArgs e)
        {
            List<string> items = PortableConstants.MinuteTypes.ConvertAll(x =>
            {
                return x.ToString();
            });
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetItems(items.ToArray(), delegate (System.Object o, DialogClickEventArgs einter)
            {
                _minuEditText.Text = items[einter.Which];
            });
            builder.Show();
        }

        /// <summary>
        /// Validates the form, optionally confirms an appointment outside working hours, builds the
        /// calendar entry and upload record, and submits them while online. On success it closes
        /// the dialog. Any exception hides the progress dialog and is reported.
        /// </summary>
        private async Task SavePracticeTerminAsync(bool forceclose = false)
        {
            try
            {
                // Set before validation, so the home screen is flagged to reload events even when
                // the save stops early.
                HomeFragment.reloadevents = true;
                // A missing duration, teacher or class group stops the save with the same message.
                if (string.IsNullOrEmpty(_minuEditText.Text) || _selectedTeacher == null || _selectedClassGroup == null)
                {
                    MyDialog myDialog = new MyDialog(context, "Bitte tragen Sie die Dauer der Leistung ein!");
                    myDialog.ShowDialog();
                    return;
                }
                bool isContinue = true;
                // The working-hours check uses the visible date, time and minutes text. If the
                // user cancels the confirmation, nothing is saved.
                if (!PortableGlobalHelper.CheckIsAvailableWorkingHours(_selectedTeacher.TeacherId, _selectDateButton.Text, _selectTimeButton.Text, _minuEditText.Text))
                {
                    isContinue = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig { Title = "Sind Sie sicher?", Message = "Sie möchten einen Termin außerhalb des Arbeitskorridors einfügen.", OkText = "Fortfahren", CancelText = "Abbrechen" });
                }
                if (!isContinue)
                    return;


                // A new or copied entry gets the local maximum CalendarId plus one; for example, a
                // maximum of 41 gives 42. An edit keeps the existing id. The start time is parsed
                // from the date and time button labels, not from _date.
                Calendar calendar = new Calendar
                {
                    CalendarId = _isEdit ? _editCalendar.CalendarId : DbCalendar.GetMaxCalId() + 1,
                    StartDateTime = PortableGlobalHelper.GermanShortStingToDateTime(_selectDateButton.Text + " " + _selectTimeButton.Text, false),
                    CalendarTitle = "Terminanfrage (" + _classSpinner.SelectedItem.ToString() + ")",
                    ClassTypes = _selectedClassGroup.LessonGroupId.ToString(),
                    IsBooked = 0,
                    IsAllDay = 0,
                    TeacherId = _selectedTeacher.TeacherId,
                    EventType = (short)CalendarEventTypes.TerminanfrageTheorie,
                    Synced = _isEdit ? _editCalendar != null && _editCalendar.Synced : false,
                    CalendarDescript = _noteText.Text
                };

                if (calendar.StartDateTime.HasValue)
                {
                    calendar.EndDateTime = calendar.StartDateTime.Value.AddMinutes(Convert.ToDouble(_minuEditText.Text));
                }

                // Parameter is the CalendarId for an edit and StudentId otherwise.
                // CalendarDeleteId is filled only for an entry already marked as synced.
                var calItem = new ToUpload
                {
                    OriginalTableId = calendar.CalendarId,
                    TeacherId = calendar.TeacherId.Value,
                    ClassTypes = calendar.ClassTypes,
                    Date = PortableGlobalHelper.ToGermanDate(calendar.StartDateTime.Value),
                    Time = _selectTimeButton.Text,
                    Minute = Convert.ToInt16(_minuEditText.Text),
                    Text = calendar.ClassTypes,
                    Type = calendar.EventType.ToString(),
                    Controller = "services/calendar",
                    Function = "createevent",
                    Parameter = _isEdit ? calendar.CalendarId.ToString() : calendar.StudentId,
                    Descript = _noteText.Text,
                    DateTime = PortableGlobalHelper.StingToDateTime(PortableGlobalHelper.ToGermanDate(calendar.StartDateTime.Value) + " " + _selectTimeButton.Text),
                    IsBooked = "0",
                    CalendarDeleteId = calendar.Synced ? calendar.CalendarId.ToString() : null
                };
                // Editing first removes any queued upload for the same id. For a synced entry, the
                // pending "updateexistingevent" is removed. For an unsynced entry, the pending
                // "createevent" is removed, and Parameter is reset to StudentId.
                if (_editCalendar != null && _isEdit)
                {
                    if (_editCalendar.Synced)
                    {
                        DbToUpload.DeleteToUploadByOriginalId("services/calendar", "updateexistingevent", calItem.OriginalTableId);
                        calItem.Parameter = calendar.CalendarId.ToString();
                    }
                    else
                    {
                        DbToUpload.DeleteToUploadByOriginalId("services/calendar", "createevent", calItem.OriginalTableId);
                        calItem.Function = "createevent";
                        calItem.Parameter = calendar.StudentId;
                    }

                }
                // Saving happens only with internet access. Offline, an alert is shown, nothing is
                // stored, and the dialog stays open.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    if (pbar == null)
                        pbar = UserDialogs.Instance.Progress(new ProgressDialogConfig()
                        {
                            Title = "App-Daten werden synchronisiert",
                            AutoShow = false
                        });
                    pbar?.Show();

                    // Convert receives two callbacks. The first notifies the host and removes the
                    // device calendar event of a deleted entry. The second writes an inserted
                    // entry to the device calendar and stores the returned external id when one
                    // comes back. A null result means success, and any other result is shown as
                    // the message.
                    var ans = await TerminanfrageHelper.Convert(calItem, async (deletedItem) => {
                        NotifyDeletedItem(deletedItem.StartDateTime.Value);
                        await PortableCalendarHepler.DeleteEventAsync(deletedItem);
                    }, async (insetedItem) => {
                        SyncCalendar sc = new SyncCalendar();
                        insetedItem.ExternaCalendarlID = await PortableCalendarHepler.CreateOrUpdateEventAsync(insetedItem);
                        if (!string.IsNullOrEmpty(insetedItem.ExternaCalendarlID))
                            DbRepository.Update(insetedItem);
                    });
                    pbar?.Hide();
                    if (ans == null)
                    {
                        // After a successful edit, the old local row and its device calendar event
                        // are removed and the host is told about the deletion.
                        if (_isEdit && _editCalendar != null)
                        {
                            DbRepository.Delete(_editCalendar);
                            NotifyDeletedItem(_editCalendar.StartDateTime.Value);
                            await PortableCalendarHepler.DeleteEventAsync(_editCalendar);
                        }
                        _isSaved = true;
                        // Marks the dialog as saved so that BackPressed no longer prompts, then
                        // reports a new item to the host and closes the dialog.
                        NotifyChangedItem(_date, true);
                        Toast.MakeText(context, "Gespeichert!", ToastLength.Long).Show();
                        CloseDialog();
                    }
                    else
                    {
                        Toast.MakeText(context, ans, ToastLength.Long).Show();
                        return;
                    }
                }
                else
                {
                    UserDialogs.Instance.Alert("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", "Kein Internetzugriff!");
                }
            }
            catch (Exception ex)
            {
                // The progress dialog must be hidden here too, or it would stay on screen after a
                // failed submit.
                pbar?.Hide();
                Dictionary<string, string> eventData = new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName + "" },
                    { "Location", "TerminanfrageFragment.SavePracticeTerminAsync" },
                    { "Line", ex.GetLineNumber().ToString() }
                };
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, eventData);
            }
        }

        /// <summary>
        /// Tells the host about a removed entry. It sets an activity result and also calls
        /// MainTabPage.FragmentResult directly with the same intent. A host of another type throws
        /// in the cast, which is reported.
        /// </summary>
        private void NotifyDeletedItem(DateTime itemDate)
        {
            try
            {
                var intent = new Intent(context, typeof(MCalendarFragment));
                intent.PutExtra("date", PortableGlobalHelper.ToGermanDate(itemDate));
                intent.PutExtra("time", PortableGlobalHelper.ToGermanTime(itemDate));
                intent.PutExtra("deletedItem", "1");
                ((Activity)context).SetResult(Result.Ok, intent);
                ((MainTabPage)context).FragmentResult(intent);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> eventData = new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName + "" },
                    { "Location", "FahrstundeFragment.NotifyDeletedItem" },
                    { "Line", ex.GetLineNumber().ToString() }
                };
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, eventData);
            }
        }

        /// <summary>
        /// Takes the date from _date and the time from the time button label. It also adds the
        /// theory-request event type and the isNew flag as "1" or "0".
        /// </summary>
        private void NotifyChangedItem(DateTime itemDate, bool isnew)
        {
            try
            {
                var intent = new Intent(context, typeof(MCalendarFragment));
                intent.PutExtra("date", PortableGlobalHelper.ToGermanDate(_date));
                intent.PutExtra("time", _selectTimeButton.Text);
                intent.PutExtra("eventType", ((int)CalendarEventTypes.TerminanfrageTheorie).ToString());
                intent.PutExtra("isNew", isnew ? "1" : "0");
                ((Activity)context).SetResult(Result.Ok, intent);
                ((MainTabPage)context).FragmentResult(intent);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> eventData = new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName + "" },
                    { "Location", "FahrstundeFragment.NotifyDeletedItem" },
                    { "Line", ex.GetLineNumber().ToString() }
                };
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, eventData);
            }
        }

        /// <summary>
        /// Opens a date picker at _date. The chosen day keeps _date's hour and minute and sets the
        /// seconds to 0, so a 14:30 start stays at 14:30 on the new day.
        /// </summary>
        private void DateSelect_OnClick(object sender, EventArgs eventArgs)
        {
            try
            {
                DatePickerFragment
                     .NewInstance(delegate (DateTime time)
                     {
                         _selectDateButton.Text = PortableGlobalHelper.ToGermanDateShort(time);
                         _date = new DateTime(time.Year, time.Month, time.Day, _date.Hour, _date.Minute, 0);
                     }, _date).Show(((Activity)context).FragmentManager, DatePickerFragment.TAG);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> eventData = new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName + "" },
                    { "Location", "TerminanfrageFragment.DateSelect_OnClick" },
                };
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, eventData);
            }
        }

        private void _selectTimeButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens a time picker at _date. The chosen hour and minute replace only the time
                // of day, so picking 09:15 gives 09:15:00 on the same date.
                TimePickerFragment
                .NewInstance(delegate (DateTime time)
                {
                    // The label uses the German time format, which the save path parses with the
                    // German helpers.
                    _selectTimeButton.Text = PortableGlobalHelper.ToGermanTime(time);
                    _date = new DateTime(_date.Year, _date.Month, _date.Day, time.Hour, time.Minute, 0);
                }, _date)
                .Show(((Activity)context).FragmentManager, TimePickerFragment.TAG);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> eventData = new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName + "" },
                    { "Location", "TerminanfrageFragment._selectTimeButton_Click" },
                };
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, eventData);
            }

        }

        /// <summary>
        /// If nothing has been saved yet, asks whether to save. "Nein" closes without saving. "Ja"
        /// runs the normal save, which closes the dialog itself only on success. After a save, the
        /// dialog closes directly.
        /// </summary>
        public void BackPressed()
        {
            try
            {
                if (!_isSaved)
                {
                    var builder = new AlertDialog.Builder(context);
                    builder.SetMessage("Möchten Sie den Datensatz speichern?");
                    builder.SetNegativeButton("Nein", (senderAlert, args2) =>
                    {
                        CloseDialog();

                    });
                    builder.SetPositiveButton("Ja", async (senderAlert, args2) =>
                    {
                        await SavePracticeTerminAsync(true);
                    });

                    var dialog = builder.Create();
                    dialog.Show();
                }
                else CloseDialog();
            }
            catch (Exception ex)
            {
                Dictionary<string, string> eventData = new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName + "" },
                    { "Location", "TerminanfrageFragment.OnBackPressed" },
                    { "Line", ex.GetLineNumber().ToString() }
                };
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, eventData);
            }
        }

        /// <summary>
        /// Consumes both the down and up events of Back so that the dialog's default cancel never
        /// runs. Only the down event calls BackPressed, so the prompt appears once per press. All
        /// other keys return false for default handling.
        /// </summary>
        public bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (e.Action == KeyEventActions.Down && keyCode.Equals(Keycode.Back))
            {
                // Back key pressed
                BackPressed();
                return true;
            }
            else if (e.Action == KeyEventActions.Up && keyCode.Equals(Keycode.Back))
            {
                // Back key released
                return true;
            }
            return false;
        }
        #endregion
        #endregion
    }
}
