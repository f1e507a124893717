/*
 * Provides a bottom-sheet form to create, edit, copy or book a private (event type 1) or other
 * (event type 4) calendar entry for a teacher. The host builds it with an Activity context, an
 * existing calendar or a start date, and a teacher, and sets the public mode flags before the
 * dialog is set up. SetupDialog reads those flags to fill and lock the form and to limit the
 * teacher spinner by permissions. SavePrivateTerminAsync checks the input, writes a ToUpload queue
 * row and the Calendar row, and sets isSaved, which OnDestroy later turns into a result intent for
 * the MainTabPage host. Back key presses come in through OnKey and lead to a save-or-discard
 * prompt.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using DraneLia.Fragments.OtherFragmants;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Google.Android.Material.BottomSheet;
using Plugin.CurrentActivity;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.Helpers;
using Portable.ORM.Model;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace DraneLia.Fragments.BottomSheetFragmants
{
    [Activity(Label = "Privat Tätigkeiten", Theme = "@style/MyTheme", Icon = "@drawable/trans",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PrivateSonstigeFragment : BottomSheetDialogFragment,IDialogInterfaceOnKeyListener
    {
        private EditText _textEditText, _notizEditText,_durationEditText;
        /// <summary>
        /// Chooses the header wording, the default title ("Privat" or "Sonstige") and the stored
        /// EventType (1 or 4).
        /// </summary>
        public bool _isPrivateType = true;
        private DateTime _date;
        /// <summary>
        /// The entry being edited, copied or booked. The date constructor leaves it null, yet
        /// SetupDialog and the save path read it whenever _isEdit, _isCopy or _isBooking is true,
        /// so those modes need the calendar constructor.
        /// </summary>
        private Calendar _editCalendar = null;
        /// <summary>
        /// Public mode flags that the caller sets after construction and before SetupDialog runs.
        /// For the header, edit wins over copy and copy wins over booking.
        /// </summary>
        public bool _isEdit = false,_isCopy=false,_isBooking=false;
        private Button _selectDateButton, _selectTimeButton;
        private ImageView _timeslistButton;
        /// <summary>
        /// Shown in the duration field for new entries. When an existing calendar has both start
        /// and end it is replaced by their span in minutes.
        /// </summary>
        public int duration = AppSettings.DefaultMinutes;
        private Spinner _teacherSpinner;

		/// <summary>
		/// Fallback teacher for the spinner when no current teacher exists. It is also the
		/// preselected teacher outside edit and copy mode.
		/// </summary>
		public Teacher _teacher;

        /// <summary>
        /// for fahrschule
        /// </summary>
        private List<Teacher> _allteachers = DbTeacher.GetInstructors();
        /// <summary>
        /// Cast to Activity and to MainTabPage below, so it must be that host activity. It stays
        /// null when the parameterless constructor is used, and SetupDialog then skips building the
        /// form.
        /// </summary>
        private Context context = null;
        private Action RefreshCallBack = ()=> { };
        /// <summary>
        /// Set only after a complete save. It controls the OnDestroy result and whether the back
        /// key asks to save.
        /// </summary>
        private bool isSaved = false;

        /// <summary>
        /// Edit/copy/booking constructor. StartDateTime.Value throws if the calendar has no start
        /// time.
        /// </summary>
        public PrivateSonstigeFragment(Context cont,Calendar calendar,Action Refresh,Teacher teacher)
        {
            context = cont;
            _editCalendar = calendar;
            _date = calendar.StartDateTime.Value;
            RefreshCallBack = Refresh;
			_teacher = teacher;
        }

        /// <summary>
        /// New-entry constructor. There is no source calendar, so the save path always treats it as
        /// a new entry.
        /// </summary>
        public PrivateSonstigeFragment(Context cont, DateTime date, Action Refresh,Teacher teacher)
        {
            context = cont;
            _editCalendar = null;
            _date = date;
            RefreshCallBack = Refresh;
			_teacher = teacher;
        }

        /// <summary>
        /// Android uses a parameterless constructor when it recreates a fragment. That leaves no
        /// context or calendar, so the event is logged and the app is relaunched instead of showing
        /// an unusable form.
        /// </summary>
        public PrivateSonstigeFragment()
        {
            Analytics.TrackEvent("PrivateSonstigeFragment() consturction called", new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "PrivateSonstigeFragment()" } });
            RestartApp();
        }

        /// <summary>
        /// Runs on a background task but posts the launch to the main looper. ClearTop, ClearTask
        /// and NewTask start the launcher activity in a fresh task with the old back stack removed.
        /// </summary>
        private void RestartApp()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() => {
                    var intent = Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(Android.App.Application.Context.PackageName);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.ClearTask);
                    intent.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(intent);
                });
                // Logged from the background task, so it may be sent before the posted restart
                // runs.
                Analytics.TrackEvent("AppRestarted PrivateSonstigeFragment", new Dictionary<string, string>   { { "UserName", AppSettings.UserName.ToString() } });
            });
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Registers the host activity with CrossCurrentActivity and UserDialogs. The working-hours
        /// confirmation in SavePrivateTerminAsync uses UserDialogs.Instance. Failures here are
        /// ignored, and the returned view is the base one because SetupDialog sets the real
        /// content.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                CrossCurrentActivity.Current.Init(context as Activity, savedInstanceState);
                UserDialogs.Init(context as Activity);

            }
            catch (Exception ex)
            {

            }

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// Inflates the form and fills it according to the mode flags. It also wires the listeners
        /// and forces the sheet to full height in the expanded state.
        /// </summary>
        public override void SetupDialog(Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);
            // With no context (parameterless constructor) the dialog gets no content and no key
            // listener.
            if (context == null)
            {
                return;
            }

            var contentView = LayoutInflater.From(context).Inflate(Resource.Layout.fragment_private_sonstige, null);
            try
            {
                var SaveBtn = contentView.FindViewById<ImageView>(Resource.Id.btnSave);
                var CloseBtn = contentView.FindViewById<ImageView>(Resource.Id.btnClose);
                _teacherSpinner = contentView.FindViewById<Spinner>(Resource.Id.lehrerSpinner);
                _textEditText = contentView.FindViewById<EditText>(Resource.Id.ziel);
                _notizEditText = contentView.FindViewById<EditText>(Resource.Id.anmerkungen);
                _durationEditText = contentView.FindViewById<EditText>(Resource.Id.DurationEditText);
                _selectDateButton = contentView.FindViewById<Button>(Resource.Id.btnSelectDate);
                _selectTimeButton = contentView.FindViewById<Button>(Resource.Id.btnSelectTime);
                _timeslistButton = contentView.FindViewById<ImageView>(Resource.Id.btnTimes);
                var headerText = contentView.FindViewById<TextView>(Resource.Id.headerText);
                var CalendarButton = contentView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.layoutDateSelection);
                var LayoutTime = contentView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.LayoutTime);
                var LayoutTeacher = contentView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.LayoutTeacher);
                var LayoutTarget = contentView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.LayoutTarget);
                var LayoutNotz = contentView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.LayoutNotiz);
                headerText.Text = (_isPrivateType ? "Private T. Erfassen" : "Sonstige T. Erfassen");
                if (_isEdit)
                {
                    headerText.Text = (_isPrivateType ? "Private T. Bearbeiten" : "Sonstige T. Bearbeiten");
                }
                else if (_isCopy)
                {
                    headerText.Text = (_isPrivateType ? "Private T. Kopieren" : "Sonstige T. Kopieren");
                }
                else if (_isBooking)
                {
                    headerText.Text = "Sonstige T. Buchen";
                }
                // Default duration first; the edit/copy/booking branch below may overwrite it from
                // the calendar span.
                _durationEditText.Text = duration.ToString();
                // Booking locks every input, and the listeners below are not attached in this
                // mode, so only the teacher, time and text already loaded get saved.
                if (_isBooking)
                {
                    _teacherSpinner.Enabled = false;
                    _textEditText.Enabled = false;
                    _notizEditText.Enabled = false;
                    _durationEditText.Enabled = false;
                    _selectDateButton.Enabled = false;
                    _selectTimeButton.Enabled = false;
                    _timeslistButton.Enabled = false;
                }
                // The logged-in teacher decides the edit lock, the permission filter and the
                // fallback spinner selection.
                Teacher currTeacher = DbTeacher.GetCurrenTeacher();
                if (_isEdit || _isCopy||_isBooking)
                {
                    // When someone edits another teacher's private entry, title and note become
                    // read-only. The remaining fields stay editable.
                    if (_isPrivateType && _isEdit)
                    {
                        if (currTeacher != null && currTeacher.TeacherId != _editCalendar.TeacherId)
                        {
                            _notizEditText.Enabled = false;
                            _textEditText.Enabled = false;
                        }
                    }
                        _textEditText.Text = _editCalendar.CalendarTitle;
                    _notizEditText.Text = _editCalendar.CalendarDescript;
                    if (_editCalendar.StartDateTime.HasValue)
                    {
                        _date = _editCalendar.StartDateTime.Value;
                    }

                    // Duration is the calendar span in minutes, e.g. start 10:00, end 11:30 gives
                    // 90.
                    if (_editCalendar.EndDateTime.HasValue && _editCalendar.StartDateTime.HasValue)
                    {
                        duration = (int)(_editCalendar.EndDateTime.Value - _editCalendar.StartDateTime.Value).TotalMinutes;
                        _durationEditText.Text = duration.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                if (_isCopy)
                {
                    // Changes the in-memory source calendar so the save's "createevent" path takes
                    // its unsynced branch, where a copy inserts its own queue row.
                    _editCalendar.Synced = false;
                }
                _selectDateButton.Text = PortableGlobalHelper.ToGermanDateShort(_date);
                _selectTimeButton.Text = PortableGlobalHelper.ToGermanTime(_date);
				// Only show the correct teacher
				_allteachers = _allteachers.FindAll(r => r.IsTeacherArchived == 0);
                // Non-archived teachers are the default list. A current teacher with at least one
                // permission row replaces that list with the teachers those rows allow.
                var canses = new List<CanSee>();
                if (currTeacher!=null)
                {
                    canses = DbCanSee.GetPermission(currTeacher.TeacherId);

                    if (canses?.Count > 0)
                    {
                        _allteachers.Clear();
                    }
                    foreach (var c in canses)
                    {
                        // Only rows whose TeacherId is the current teacher count. Their CanSeeId
                        // is looked up and added as returned.
                        if (c.TeacherId == currTeacher?.TeacherId)
                        {
                            _allteachers.Add(DbTeacher.GetTeacherById(c.CanSeeId));
                        }
                    }
                }
                else
                {
                    // Without a logged-in teacher, only the teacher passed to the constructor is
                    // offered, or none at all.
                    if (_teacher!=null)
                    {
                        _allteachers.Clear();
                        _allteachers.Add(_teacher);
                    }
                    else
                    {
                        _allteachers.Clear();
                    }
                }
                // ArrayAdapter shows each Teacher through its ToString. Item ids equal positions,
                // and the save path relies on that when it indexes _allteachers by SelectedItemId.
                _teacherSpinner.Adapter = new ArrayAdapter<Teacher>((Activity)context, Android.Resource.Layout.SimpleSpinnerDropDownItem, _allteachers);
                // Edit and copy preselect the calendar's teacher. Other modes use _teacher, then
                // the current teacher. FindIndex gives -1 when that teacher is not in the filtered
                // list.
                _teacherSpinner.SetSelection(_allteachers.FindIndex(a => a.TeacherId == (_isEdit|| _isCopy?_editCalendar.TeacherId:_teacher?.TeacherId ?? currTeacher?.TeacherId )));

                CloseBtn.Click += CloseBtn_Click;
                SaveBtn.Click += SaveBtn_Click;
                // Pickers and row taps are wired only outside booking mode, matching the disabled
                // inputs above.
                if (!_isBooking)
                {
                    _selectDateButton.Click += DateSelect_OnClick;
                    CalendarButton.Click += DateSelect_OnClick;

                    _selectTimeButton.Click += _selectTimeButton_Click;
                    LayoutTime.Click += _selectTimeButton_Click;

                    _timeslistButton.Click += delegate
                    {
                        // Offers PortableConstants.MinuteTypes as strings. The picked entry
                        // replaces the duration text, e.g. choosing "45" sets the field to 45.
                        var args = PortableConstants.MinuteTypes.ConvertAll(x => x.ToString()) as List<string>;
                        var adbuilder = new Android.App.AlertDialog.Builder(context as Android.App.Activity);
                        adbuilder.SetItems(args.ToArray(), delegate (object o, DialogClickEventArgs einter)
                        {
                            _durationEditText.Text = args[einter.Which];
                        });
                        adbuilder.Show();
                    };

                    // Tapping anywhere in a row forwards to its control: the teacher row opens the
                    // spinner, and the target and note rows focus their text fields.
                    LayoutTeacher.Click += delegate
                    {
                        _teacherSpinner.PerformClick();
                    };
                    LayoutTarget.Click += delegate
                    {
                        _textEditText.RequestFocus();
                    };
                    LayoutNotz.Click += delegate
                    {
                        _notizEditText.RequestFocus();
                    };
                }

                // Set View Height
                var view = contentView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.linearLayoutDialog);
                // Real metrics include the system bars, so the sheet layout is sized to the full
                // physical screen height.
                var displayMetrics = new Android.Util.DisplayMetrics();

                (context as Android.App.Activity).WindowManager.DefaultDisplay.GetRealMetrics(displayMetrics);
                view.LayoutParameters.Height = displayMetrics.HeightPixels;
                view.OffsetTopAndBottom(0);

                // The sheet starts expanded. With Hideable false and SkipCollapsed true it cannot
                // be collapsed or swiped away, and the callback below undoes drag attempts.
                var bottomSheetBehavior = BottomSheetBehavior.From((Java.Lang.Object)view);

                // Set State Expanded
                bottomSheetBehavior.State = BottomSheetBehavior.StateExpanded;
                view.NestedScrollingEnabled = true;
                // This below two methods will set the bottomview control to completely 
                // cannot collapsible and so cannot hideable

                bottomSheetBehavior.Hideable = false;
                bottomSheetBehavior.SkipCollapsed = true;
                var myBottomSheetCallBack = new MyBottomSheetCallBack();
                bottomSheetBehavior.SetBottomSheetCallback(myBottomSheetCallBack);
            }
            catch (Exception ex)
            {
                // Setup errors are logged with the line number, but the key listener and the
                // partly filled content are still attached below.
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "PrivateSonstigeFragment.SetupDialog" }, { "Line", StaticGlobalHelper.GetLineNumber(ex).ToString() } });
            }

            // Routes hardware keys to OnKey so back goes through the save prompt instead of
            // closing the sheet directly.
            dialog.SetOnKeyListener(this);
            dialog.SetContentView(contentView);
        }

        /// <summary>
        /// Sets the state back to expanded as soon as dragging starts, which stops the user from
        /// pulling the sheet down.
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
                    var bottomSheetBehavior1 = BottomSheetBehavior.From((Java.Lang.Object)bottomSheet);
                    bottomSheetBehavior1.State = BottomSheetBehavior.StateExpanded;
                }
            }
        }
        /// <summary>
        /// After a successful save, sends date, displayed time, an isNew flag ("0" for edit or
        /// booking, "1" for new and copy) and the event type to the host through SetResult and
        /// FragmentResult. Any failure here is ignored.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            try
            {
                if (isSaved)
                {
                    var intent = new Intent(context as Activity, typeof(Fragments.TabFragments.MCalendarFragment));
                    intent.PutExtra("date", PortableGlobalHelper.ToGermanDate(_date));
                    intent.PutExtra("time", _selectTimeButton.Text);
                    intent.PutExtra("isNew", _isEdit || _isBooking ? "0" : "1");
                    intent.PutExtra("eventType", _isPrivateType ? 1 : 4);
                    ((MainTabPage)context).SetResult(Result.Ok, intent);
                    (context as MainTabPage).FragmentResult(intent);
                }
                
            }
            catch { 
            }
        }

        /// <summary>
        /// async void because it is an event handler; SavePrivateTerminAsync catches its own
        /// exceptions.
        /// </summary>
        private async void SaveBtn_Click(object sender, EventArgs e)
        {
            await SavePrivateTerminAsync();
        }
        private void CloseBtn_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }

        /// <summary>
        /// Dialog may be null if the fragment has no dialog yet, hence the null-conditional.
        /// </summary>
        private void CloseDialog()
        {
            Dialog?.Dismiss();
        }

        #region Date Picker Fragment

        /// <summary>
        /// Replaces only the date part of _date and keeps hour and minute, e.g. 09:30 on 3 May,
        /// picking 7 May, gives 7 May 09:30:00. Seconds are always zeroed.
        /// </summary>
        private void DateSelect_OnClick(object sender, EventArgs eventArgs)
        {
            try
            {
                var frag = DatePickerFragment.NewInstance(delegate (DateTime time)
                {
                    _selectDateButton.Text = PortableGlobalHelper.ToGermanDateShort(time);
                    _date = new DateTime(time.Year, time.Month, time.Day, this._date.Hour, this._date.Minute, 0);
                }, _date);
                frag.Show((context as Activity).FragmentManager, DatePickerFragment.TAG);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "FahrstundeFragment.DateSelect_OnClick" } });
            }
        }

        /// <summary>
        /// Selects the time button click.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void _selectTimeButton_Click(object sender, EventArgs e)
        {
            // Replaces only hour and minute and keeps the chosen day, e.g. 7 May 09:30, picking
            // 14:15, gives 7 May 14:15:00.
            try
            {
                var frag = TimePickerFragment.NewInstance(delegate (DateTime time)
                {
                    _selectTimeButton.Text = PortableGlobalHelper.ToGermanTime(time);
                    _date = new DateTime(this._date.Year, this._date.Month, this._date.Day, time.Hour, time.Minute, 0);
                }, _date);
                frag.Show((context as Activity).FragmentManager, TimePickerFragment.TAG);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "PrivateSonstigeFragment._selectTimeButton_Click" } });
            }
        }

        #endregion


        /// <summary>
        /// Only asks while nothing has been saved. "Nein" closes without saving. "Ja" runs the
        /// save, which closes the sheet only if it succeeds. After a save the back key is still
        /// consumed by OnKey but does nothing.
        /// </summary>
        public void BackPressed()
        {
            if (!isSaved)
            {
                var alert = new Android.App.AlertDialog.Builder(context as Android.App.Activity);
                alert.SetMessage("Möchten Sie den Datensatz speichern?");
                alert.SetNegativeButton("Nein", (senderAlert, args2) =>
                {
                    CloseDialog();
                });
                alert.SetPositiveButton("Ja", async (senderAlert, args2) =>
                {
                    await SavePrivateTerminAsync();
                });
                Dialog dialog = alert.Create();
                dialog.Show();
            }
        }

        /// <summary>
        /// Validates, checks conflicts and working hours, then builds the Calendar and its ToUpload
        /// queue row, stores both and closes the sheet.
        /// </summary>
        private async System.Threading.Tasks.Task SavePrivateTerminAsync()
        {
            try
            {
                // Only an empty duration is caught here. Non-numeric text fails later in Convert
                // and reaches the catch block, which shows the same message.
                if(string.IsNullOrEmpty(this._durationEditText.Text))
                {
                    var dialog = new MyDialog(context as Activity, "Formular nicht gültig!");
                    dialog.ShowDialog();
                }
				else
				{
                    // Despite its name, true means the save may continue. It becomes false only
                    // when booking finds an overlapping appointment for the selected teacher.
                    bool isConfict = true;
                    if (_isBooking)
                        if (PortableGlobalHelper.TeacherConflict(_allteachers[(int)this._teacherSpinner.SelectedItemId].TeacherId,
                            _selectDateButton.Text,
                            this._selectTimeButton.Text,
                            this._durationEditText.Text,
                            _date,
                            _editCalendar == null ? 0 : _editCalendar.CalendarId))
                        {
                            isConfict = false;
                            var dialog = new MyDialog(context as Activity, "Der Fahrlehrer hat bereits ein Termin in dieser Zeitspanne!");
                            dialog.ShowDialog();
                        }
                    if (isConfict)
                    {
                        // Checked in every mode. Outside working hours the user must confirm, and
                        // cancelling returns with nothing stored and the sheet still open.
                        var isAvailableInWorkingHour = PortableGlobalHelper.CheckIsAvailableWorkingHours(_allteachers[(int)this._teacherSpinner.SelectedItemId].TeacherId, _selectDateButton.Text,
                        _selectTimeButton.Text, _durationEditText.Text);
                        var isUserConfirm = true;
                        if (!isAvailableInWorkingHour)
                        {
                            var confirmConfig = new ConfirmConfig
                            {
                                Title = "Sind Sie sicher?",
                                Message =
                                    "Sie möchten einen Termin außerhalb des Arbeitskorridors einfügen.",
                                OkText = "Fortfahren",
                                CancelText = "Abbrechen"
                            };
                            isUserConfirm = await UserDialogs.Instance.ConfirmAsync(confirmConfig);
                        }
                        if (!isUserConfirm)
                        {
                            return;
                        }

                        // Edit and booking keep the source id; new and copy take the highest local
                        // id plus one. Synced survives only for edits. The start time is parsed
                        // back from the button texts, not taken from _date.
                        var Calendar = new Calendar
                        {
                            CalendarId = _isEdit || _isBooking ? _editCalendar.CalendarId : DbCalendar.GetMaxCalId() + 1,
                            TeacherId = _allteachers[(int)this._teacherSpinner.SelectedItemId].TeacherId,
                            Synced = _isEdit ? _editCalendar != null && _editCalendar.Synced : false,
                            CalendarTitle = _textEditText.Text == "" ? (_isPrivateType ? "Privat" : ("Sonstige")) : _textEditText.Text,
                            CalendarDescript = _notizEditText.Text,
                            IsAllDay = 0,
                            StartDateTime = PortableGlobalHelper.GermanShortStingToDateTime(_selectDateButton.Text + " " + _selectTimeButton.Text, false),
                            IsBooked = (short)(_isBooking ? 1 : 0),
                            EventType = (short)(_isPrivateType ? 1 : 4),
                        };

                        // End is start plus the duration, e.g. 09:15 plus "45" gives 10:00.
                        if (Calendar.StartDateTime != null)
                        {
                            Calendar.EndDateTime = Calendar.StartDateTime.Value.AddMinutes(System.Convert.ToDouble(_durationEditText.Text));
                        }

                        // Booking uses "bookevent" only for a synced source, and copy always uses
                        // "createevent". Edits use "updateexistingevent" only when synced, and new
                        // entries (no source calendar) use "createevent".
                        var modus = "";
                        if (_isBooking)
                        {
                            if (_editCalendar != null && _editCalendar.Synced)
                            {
                                modus = "bookevent";
                            }
                            else
                            {
                                modus = "createevent";
                            }
                        }
                        else if (_isCopy)
                        {
                            modus = "createevent";
                        }
                        else
                        {
                            if (_editCalendar != null && _editCalendar.Synced)
                            {
                                modus = "updateexistingevent";
                            }
                            else
                            {
                                modus = "createevent";
                            }
                        }

                        // Queue entry for the "services/calendar" controller. Parameter is empty
                        // for creates and carries the calendar id for updates and bookings.
                        var toUpload = new ToUpload()
                        {
                            OriginalTableId = Calendar.CalendarId,
                            TeacherId = Calendar.TeacherId.Value,
                            Date = PortableGlobalHelper.ToGermanDate(Calendar.StartDateTime.Value),
                            Time = _selectTimeButton.Text,
                            Minute = Convert.ToInt16(_durationEditText.Text),
                            Text = _textEditText.Text == "" ? (_isPrivateType ? "Privat" : "Sonstige") : _textEditText.Text,
                            Descript = _notizEditText.Text,
                            Type = Calendar.EventType.ToString(),
                            Controller = "services/calendar",
                            Function = modus,
                            Parameter = modus == "createevent" ? "" : Calendar.CalendarId.ToString(),
                            IsBooked = _isBooking ? "1" : "0",
                            DateTime = (PortableGlobalHelper.ToGermanDate(Calendar.StartDateTime.Value) + " " + _selectTimeButton.Text).StingToDateTime(),
                            Bemerkung = Calendar.CalendarTitle
                        };
                        // An unsynced source can still have a pending create row. Booking marks
                        // that row booked and clears its failure flag, copy queues its own row,
                        // and an edit overwrites the pending row. New entries simply insert.
                        if (modus == "createevent")
                        {
                            if (_editCalendar != null && !_editCalendar.Synced)
                            {
                                if (_isBooking)
                                {
                                    var editToUpdate = DbToUpload.GetToUploadByOriginalId("services/calendar", "createevent", this._editCalendar.CalendarId);
                                    if (editToUpdate != null)
                                    {
                                        editToUpdate.IsBooked = "1";
                                        editToUpdate.IsFailed = false;
                                        DbRepository.Update(editToUpdate);
                                    }
                                }
                                else if (_isCopy)
                                {
                                    DbRepository.Insert(toUpload);
                                }
                                else
                                {
                                    var editOldToUpdate = DbToUpload.GetToUploadByOriginalId("services/calendar", "createevent", this._editCalendar.CalendarId);
                                    if (editOldToUpdate != null)
                                    {
                                        // Reusing the pending row's Id makes Update overwrite that
                                        // row instead of adding a second create request. If no
                                        // pending row is found, nothing is queued for this edit.
                                        toUpload.Id = editOldToUpdate.Id;
                                        editOldToUpdate.IsFailed = false;

                                        DbRepository.Update(toUpload);
                                    }
                                }
                            }
                            else
                            {
                                DbRepository.Insert(toUpload);
                            }
                        }
                        else if (modus == "updateexistingevent")
                        {
                            // A synced edit overwrites a pending update row for the same calendar
                            // and clears its failure flag, or queues a new one.
                            var editToUpdate = DbToUpload.GetToUploadByOriginalId("services/calendar", "updateexistingevent", this._editCalendar.CalendarId);
                            if (editToUpdate != null)
                            {
                                toUpload.Id = editToUpdate.Id;
                                toUpload.IsFailed = false;
                                DbRepository.Update(toUpload);
                            }
                            else
                            {
                                DbRepository.Insert(toUpload);
                            }
                        }
                        else
                        {
                            // Only "bookevent" reaches this branch, and it always adds a new queue
                            // row.
                            DbRepository.Insert(toUpload);
                        }
                        // The external event id is stored on the calendar before the local write,
                        // so the saved row already holds it.
                        string eventID = await Portable.Library.Other.PortableCalendarHepler.CreateOrUpdateEventAsync(Calendar);
                        Calendar.ExternaCalendarlID = eventID;
                        // Edit and booking overwrite the existing row; new entries and copies
                        // insert under the id chosen above.
                        if (_isEdit || _isBooking)
                        {
                            DbRepository.Update(Calendar);
                        }
                        else
                        {
                            DbRepository.Insert(Calendar);
                        }

                        // Set before closing so OnDestroy, triggered by the dismiss, sends the
                        // result to the host.
                        isSaved = true;
                        Toast.MakeText(context as Activity, "Gespeichert!", ToastLength.Long).Show();
                        CloseDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                {
                    // Any failure in the save shows the same invalid-form message as an empty
                    // duration and is logged. isSaved stays false and the sheet stays open.
                    var dialog = new MyDialog(context as Activity, "Formular nicht gültig!");
                    dialog.ShowDialog();
                }

                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "PrivateSonstigeFragment.SavePrivateTerminAsync" } });
            }
        }

        /// <summary>
        /// Back on key-down opens the save prompt. Back on key-up is also consumed so the dialog
        /// does not dismiss itself. Every other key returns false for default handling.
        /// </summary>
        public bool OnKey(IDialogInterface dialog, Keycode keyCode, KeyEvent e)
        {
            if (e.Action == KeyEventActions.Down && keyCode.Equals(Keycode.Back))
            {
                this.BackPressed();
                return true;
            }
            else if (e.Action == KeyEventActions.Up && keyCode.Equals(Keycode.Back))
            {
                return true;
            }

            return false;
        }
    }


}
