/*
 * A bottom-sheet dialog to create, edit or copy a theory lesson and its linked calendar entry. The
 * constructors store the host context, the entry or start date, and a default teacher. The caller
 * sets _isEdit or _isCopy before the dialog is built. SetupDialog inflates the form, fills the
 * teacher, branch and class spinners from the database, pre-fills fields from the stored lesson in
 * edit or copy mode, and wires the handlers. SaveTheoryTerminAsync checks the form, writes the
 * Lesson, updates the external calendar event and student links, and queues a ToUpload record;
 * OnDestroy then reports the result to the host only if the save succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DraneLia.Fragments.EventFragments;
using DraneLia.Fragments.OtherFragmants;
using DraneLia.Fragments.TabFragments;
using DraneLia.Library.Other;
using Google.Android.Material.BottomSheet;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Object = System.Object;

namespace DraneLia.Fragments.BottomSheetFragmants
{
    /// <summary>
    /// The class is a bottom-sheet dialog fragment that also listens to its dialog's key events, so
    /// the back key goes through OnKey instead of closing the sheet directly.
    /// </summary>
    [Activity(Label = " Theoriestunde", Theme = "@style/MyTheme", Icon = "@drawable/trans", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TheoriestundeFragment : BottomSheetDialogFragment, IDialogInterfaceOnKeyListener
    {
        const int TimeDialogId = 0;

        private Spinner _classeSpinner;
        private Spinner _teacherSpinner;
        private Spinner _filialeSpinner;
        /// <summary>
        /// Selected start date and time; the date picker replaces only the date part, the time
        /// picker only hour and minute, and both set seconds to zero.
        /// </summary>
        private DateTime _date;
        /// <summary>
        /// Entry being edited or copied; it is null when the DateTime constructor was used, so edit
        /// and copy mode expect the Calendar constructor.
        /// </summary>
        private Calendar _editCalendar;
        /// <summary>
        /// Lesson loaded in SetupDialog by using the calendar id as the lesson id; it supplies
        /// branch, class group, chapter, module and sync state.
        /// </summary>
        private Lesson _lesson;
        /// <summary>
        /// Public mode flags read in SetupDialog and during save, so they must be set before the
        /// dialog is shown. Copy saves a new lesson id, while edit reuses the existing one.
        /// </summary>
        public bool _isEdit;
        public bool _isCopy;
        /// <summary>
        /// Teacher preselected for a new entry; SetupDialog falls back to the current teacher when
        /// it is null.
        /// </summary>
        public Teacher _teacher;
        private Button _kapitelBtn;
        private EditText _minuEditText;

        /// <summary>
        /// Both lists are loaded when the fragment is constructed. Save indexes them with the
        /// spinners' SelectedItemId, so each list must stay in the same order as its spinner
        /// adapter.
        /// </summary>
        private List<Filiale> _allfiliales = DbFilaile.GetAllFiliales(true);
        private List<Teacher> _allteachers = DbTeacher.GetInstructors();

        private Button _selectDateButton;
        private Button _selectTimeButton;
        private ImageView _timeslistButton;

        /// <summary>
        /// Host context, cast to Activity for dialogs and metrics, and to MainTabPage for the
        /// chapter dialog and result delivery.
        /// </summary>
        private Context context;

        /// <summary>
        /// Starts true so the first ItemSelected event, raised by the initial selection, is
        /// skipped. It is set to true again before each programmatic revert so that event is
        /// skipped too.
        /// </summary>
        private bool _classSpinerSelectetAutomaticly = true;

        /// <summary>
        /// Default length in minutes, replaced in edit or copy mode by the span of the existing
        /// entry.
        /// </summary>
        public int duration = 90;


        Action RefreshCallBack = delegate () { };
        /// <summary>
        /// Set only after a completed save; BackPressed uses it to skip the save prompt and
        /// OnDestroy uses it to report a result.
        /// </summary>
        private bool isSaved = false;
        private EditText _noteEditText;


        /// <summary>
        /// Used for edit and copy. _date is taken from StartDateTime.Value, which throws if the
        /// entry has no start time.
        /// </summary>
        public TheoriestundeFragment(Context cont, Calendar calendar, Action Refresh, Teacher teacher)
        {
            context = cont;
            _editCalendar = calendar;
            _date = calendar.StartDateTime.Value;
            RefreshCallBack = Refresh;
            _teacher = teacher;
        }

        /// <summary>
        /// Used for a new lesson at the given date and time, with no entry to edit.
        /// </summary>
        public TheoriestundeFragment(Context cont, DateTime date, Action Refresh, Teacher teacher)
        {
            context = cont;
            _editCalendar = null;
            _date = date;
            RefreshCallBack = Refresh;
            _teacher = teacher;
        }
        /// <summary>
        /// Android calls a parameterless constructor when it recreates a fragment itself. Here no
        /// context or entry exists, so SetupDialog would return early; this path logs an analytics
        /// event and relaunches the app instead.
        /// </summary>
        public TheoriestundeFragment()
        {
            Analytics.TrackEvent("TheoriestundeFragment() consturction called", new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "TheoriestundeFragment()" } });
            RestartApp();
        }
        /// <summary>
        /// Posts to the main looper the package's launch intent with ClearTask and NewTask, which
        /// starts the launcher activity in a fresh task. The analytics event is sent from the
        /// worker thread and may run before the posted relaunch does.
        /// </summary>
        private void RestartApp()
        {
            Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    var intent = Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(Android.App.Application.Context.PackageName);
                    intent.AddFlags(ActivityFlags.ClearTask);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(intent);
                });

                Analytics.TrackEvent("AppRestarted TheoriestundeFragment", new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });

            });
        }



        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }
        /// <summary>
        /// Registers the host activity with CrossCurrentActivity and UserDialogs so the later
        /// ConfirmAsync prompts have a window. Any exception is swallowed and the default view is
        /// returned.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                CrossCurrentActivity.Current.Init((Activity)context, savedInstanceState);
                UserDialogs.Init((Activity)context);

            }
            catch (Exception)
            {

            }
            return base.OnCreateView(inflater, container, savedInstanceState);

        }
        /// <summary>
        /// Builds the whole form and sets it as the dialog content. A null context means the
        /// parameterless constructor ran, so the dialog is left empty.
        /// </summary>
        public override void SetupDialog(Android.App.Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);
            if (context == null)
            {
                return;
            }

            var contentView = LayoutInflater.From(context).Inflate(Resource.Layout.TheoriestundeFragment_layout, null);

            try
            {
                UserDialogs.Init((Activity)context);
                ImageView saveBtn = contentView.FindViewById<ImageView>(Resource.Id.SaveButton);

                ImageView closeBtn = contentView.FindViewById<ImageView>(Resource.Id.CloseBtn);
                _classeSpinner = contentView.FindViewById<Spinner>(Resource.Id.ClasseSpinner);
                _filialeSpinner = contentView.FindViewById<Spinner>(Resource.Id.FilialeSpinner);
                _selectDateButton = contentView.FindViewById<Button>(Resource.Id.DateEditText);
                _teacherSpinner = contentView.FindViewById<Spinner>(Resource.Id.TeacherSpinner);
                _selectTimeButton = contentView.FindViewById<Button>(Resource.Id.TimeEditText);
                _minuEditText = contentView.FindViewById<EditText>(Resource.Id.MinEditText);
                _noteEditText = contentView.FindViewById<EditText>(Resource.Id.NotetEditText);
                _kapitelBtn = contentView.FindViewById<Button>(Resource.Id.KapitelButton);
                _timeslistButton = contentView.FindViewById<ImageView>(Resource.Id.TimeListButton);
                LinearLayout dateareaBtn = contentView.FindViewById<LinearLayout>(Resource.Id.dateareaBtn);
                LinearLayout timeareaBtn = contentView.FindViewById<LinearLayout>(Resource.Id.timeareaBtn);
                LinearLayout kapitelareaBtn = contentView.FindViewById<LinearLayout>(Resource.Id.kapitelareaBtn);
                LinearLayout filialeareaBtn = contentView.FindViewById<LinearLayout>(Resource.Id.filialeareaBtn);
                LinearLayout teacherareaBtn = contentView.FindViewById<LinearLayout>(Resource.Id.teacherareaBtn);
                LinearLayout classareaBtn = contentView.FindViewById<LinearLayout>(Resource.Id.classareaBtn);
                TextView title = contentView.FindViewById<TextView>(Resource.Id.Title);
                // Edit and copy prefill: the chapter text, start, duration and note come from the
                // stored lesson and calendar entry.
                if (_isEdit || _isCopy)
                {

                    if (_editCalendar == null)
                    {
                        CloseDialog();
                    }

                    _lesson = DbLesson.GetLessonByLessonId(_editCalendar.CalendarId);

                    if (_lesson == null)
                    {
                        CloseDialog();
                    }
                    _kapitelBtn.Text = _lesson?.LessonChapter;
                    if (_editCalendar.StartDateTime.HasValue)
                        _date = _editCalendar.StartDateTime.Value;

                    if (_editCalendar.EndDateTime.HasValue)
                    {
                        if (_editCalendar.StartDateTime.HasValue)
                        {
                            // Duration is the entry span in whole minutes, for example 14:00 to
                            // 15:30 gives 90; the cast drops any fractional minute.
                            duration = (int)(_editCalendar.EndDateTime.Value - _editCalendar.StartDateTime.Value).TotalMinutes;
                            _minuEditText.Text = duration.ToString();
                        }

                    }

                    if (_editCalendar.Note != null)
                        _noteEditText.Text = _editCalendar.Note;


                }

                // The capture title is the default; copy and edit replace it below, and edit is
                // checked last.
                title.Text = "Theoriestunde Erfassen";
                if (_isCopy)
                {
                    // Copy clears the in-memory Synced flag of the source entry; the saved copy
                    // gets Synced false in any case.
                    _editCalendar.Synced = false;
                    title.Text = "Theoriestunde Kopieren";
                }
                if (_isEdit)
                {
                    title.Text = " Theoriestunde Bearbeiten";
                    // In edit mode the class can be changed only while no students are attached to
                    // the lesson. The save step re-links students only when this spinner is
                    // enabled.
                    _classeSpinner.Enabled = false;
                    if (_lesson != null && DbLesson.CountStudentInLesson(_lesson.LessonId) == 0)
                    {
                        _classeSpinner.Enabled = true;
                    }


                }


                _minuEditText.Text = duration.ToString();
                _selectDateButton.Text = PortableGlobalHelper.ToGermanDateShort(_date);
                _selectTimeButton.Text = PortableGlobalHelper.ToGermanTime(_date);

                _teacher = _teacher ?? DbTeacher.GetCurrenTeacher(); /* this is needed when directly after login teacher click on erfasung new*/

                // Archived teachers are dropped. If permission rows exist, the list is rebuilt
                // from those rows only: for current teacher 5 and rows 5→7, 5→9 and 6→8, the
                // spinner shows teachers 7 and 9.
                _allteachers = _allteachers.FindAll(r => r.IsTeacherArchived == 0);
                var currentTeacher = DbTeacher.GetCurrenTeacher();
                var canSee = DbCanSee.GetPermission(currentTeacher.TeacherId);
                if (canSee?.Count > 0)
                    _allteachers.Clear();
                foreach (var item in canSee)
                {
                    if (item.TeacherId == currentTeacher.TeacherId)
                        _allteachers.Add(DbTeacher.GetTeacherById(item.CanSeeId));
                }

                _teacherSpinner.Adapter = new ArrayAdapter<Teacher>(context, Android.Resource.Layout.SimpleSpinnerItem, _allteachers);



                // Selects the entry's teacher in edit or copy mode, otherwise the default teacher;
                // FindIndex gives -1 when that teacher is not in the filtered list.
                _teacherSpinner.SetSelection(_allteachers.FindIndex(a => a.TeacherId == ((_isEdit || _isCopy) ? _editCalendar.TeacherId : _teacher.TeacherId)));


                _filialeSpinner.Adapter = new ArrayAdapter<Filiale>(context, Android.Resource.Layout.SimpleSpinnerItem, _allfiliales);





                // Class names come from the theory classes; an entry can hold several classes
                // separated by commas, as the selection handler expects.
                var classNames = DBTheoryClasses.GetAllClassNames();

                _classeSpinner.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, classNames);




                // Edit and copy restore branch and class. A branch missing from the loaded list is
                // fetched and appended only when editing, with a new adapter so the spinner can
                // show it. Class names are compared with spaces removed, so "B, A1" matches
                // "B,A1".
                if (_isEdit || _isCopy)
                {
                    try
                    {
                        var filialeid = Convert.ToInt32(_lesson.LessonFilialeId);

                        var index = _allfiliales.FindIndex(a => a.FilialeId == filialeid);

                        if (index == -1 && !_isCopy)
                        {
                            var missingObject = DbFilaile.GetFilialeById(filialeid);
                            if (missingObject != null)
                            {
                                _allfiliales.Add(missingObject);
                                index = _allfiliales.FindIndex(a => a.FilialeId == filialeid);
                                _filialeSpinner.Adapter = new ArrayAdapter<Filiale>(context, Android.Resource.Layout.SimpleSpinnerItem, _allfiliales);
                            }
                        }

                        _filialeSpinner.SetSelection(index);
                        _classeSpinner.SetSelection(classNames.FindIndex(a => a.Replace(" ", string.Empty) == _lesson.ClassGroup.Replace(" ", string.Empty)));

                    }
                    catch (Exception e)
                    {
                        // Prefill errors are only logged; the form stays open with whatever was
                        // set so far.
                        Crashes.TrackError(e, new Dictionary<string, string> { { "message", e.Message }, { "username", AppSettings.UserName } });
                    }

                }



                // Each field and its surrounding row share one handler, so a tap anywhere on the
                // row opens the same picker.
                closeBtn.Click += CloseBtn_Click;
                saveBtn.Click += SaveBtn_Click;
                _kapitelBtn.Click += _kapitelBtn_Click;
                kapitelareaBtn.Click += _kapitelBtn_Click;
                _selectDateButton.Click += DateSelect_OnClick;
                dateareaBtn.Click += DateSelect_OnClick;
                _selectTimeButton.Click += _selectTimeButton_Click;
                timeareaBtn.Click += _selectTimeButton_Click;
                // Row taps open the related spinner's drop-down through PerformClick.
                teacherareaBtn.Click += (a, b) => { _teacherSpinner.PerformClick(); };
                filialeareaBtn.Click += (a, b) =>
                {
                    _filialeSpinner.PerformClick();
                };

                classareaBtn.Click += (a, b) => { _classeSpinner.PerformClick(); };
                // Shows the preset minute values from PortableConstants.MinuteTypes as a list; the
                // tapped value replaces the duration text.
                _timeslistButton.Click += (sender, args) =>
                {
                    var timesStrings = PortableConstants.MinuteTypes.ConvertAll(x => x.ToString());

                    var builder = new AlertDialog.Builder(context);
                    builder.SetItems(timesStrings.ToArray(), (o, einter) =>
                    {
                        _minuEditText.Text = timesStrings[einter.Which];
                    });

                    builder.Show();
                };
                // Attached after the adapters and selections are set; the first event it receives
                // is consumed by _classSpinerSelectetAutomaticly.
                _classeSpinner.ItemSelected += ClasseSpinner_ItemSelected;

                // The sheet is sized to the full real display height, opened expanded, and cannot
                // be hidden or collapsed; the callback also stops drags.
                var blockView = contentView.FindViewById<LinearLayout>(Resource.Id.bottomsheet);


                var displayMetrics = new Android.Util.DisplayMetrics();
                ((Activity)context).WindowManager.DefaultDisplay.GetRealMetrics(displayMetrics);
                blockView.LayoutParameters.Height = displayMetrics.HeightPixels;
                blockView.OffsetTopAndBottom(0);
                var mBehavior = (BottomSheetBehavior)BottomSheetBehavior.From(blockView);


                mBehavior.State = BottomSheetBehavior.StateExpanded;


                blockView.NestedScrollingEnabled = true;
                mBehavior.Hideable = false;

                mBehavior.SkipCollapsed = true;
                var bottomSheetCallback = new MyBottomSheetCallBack();


                mBehavior.SetBottomSheetCallback(bottomSheetCallback);

            }
            catch (Exception e)
            {
                // Any setup error is logged with the line number taken from the exception, and the
                // partly filled view is still shown.
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "ErfasungCreateUpdateFragment.OnCreate" }, { "Line", StaticGlobalHelper.GetLineNumber(e).ToString() } });
            }



            // Set outside the try block so the back key reaches OnKey even when setup failed.
            dialog.SetOnKeyListener(this);



            dialog.SetContentView(contentView);
        }

        /// <summary>
        /// Looks up the theory class by the selected class name and lists lessons 1 to
        /// ChapterCount, marking those already in the chapter text. For ChapterCount 3 and text
        /// "1+3", rows 1 and 3 are preselected. The dialog writes its result back to the button
        /// text; an unknown class shows nothing.
        /// </summary>
        private void _kapitelBtn_Click(object sender, EventArgs e)
        {
            try
            {
                var item = DBTheoryClasses.GetTheoryClassByName(_classeSpinner?.SelectedItem?.ToString());
                if (item != null)
                {
                    var kapitelList = new List<DraneLia.Library.Other.KapitelRowData>();
                    for (int i = 1; i <= item?.ChapterCount; i++)
                    {
                        kapitelList.Add(new DraneLia.Library.Other.KapitelRowData { id = i, Name = "Lektion " + i, IsSelected = KapitelTextIssetValue(i.ToString()) });
                    }

                    var newFragment = new KapitelClick((MainTabPage)context, kapitelList, _kapitelBtn.Text, ((string kapiteltxt) =>
                    {
                        _kapitelBtn.Text = kapiteltxt;
                    }));
                    newFragment.SetStyle(AndroidX.Fragment.App.DialogFragment.StyleNormal, Resource.Style.CustomAlert);
                    newFragment.Show(((MainTabPage)context).SupportFragmentManager, "modalMenu");
                }

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "TheoriestundeFragment._kapitelBtn_Click" } });
            }
        }

        /// <summary>
        /// Async void event handler; SaveTheoryTerminAsync catches its own exceptions, so none
        /// escape here.
        /// </summary>
        private async void SaveBtn_Click(object sender, EventArgs e)
        {

            await SaveTheoryTerminAsync();

        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }

        /// <summary>
        /// Null-conditional because Dialog can be null when this runs before the dialog exists or
        /// after it is gone.
        /// </summary>
        private void CloseDialog()
        {
            this.Dialog?.Dismiss();
        }



        /// <summary>
        /// Removes spaces from the chapter text, splits it on '+', drops empty parts and looks for
        /// an exact match. For "1 + 3", v "3" is true and v "13" is false.
        /// </summary>
        private bool KapitelTextIssetValue(string v)
        {
            List<string> kapitels = _kapitelBtn.Text.Replace(" ", "").Trim().Split('+').ToList();
            kapitels.RemoveAll(a => a == "");
            foreach (var kapitel in kapitels)
            {
                if (kapitel == v)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Runs only after a successful save and hands the host the date, time, an isNew flag ("0"
        /// for edit, "1" for new and copy) and event type 3. It uses both SetResult and
        /// FragmentResult; errors are ignored.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            try
            {
                if (isSaved)
                {
                    var intent = new Intent((MainTabPage)this.context, typeof(MCalendarFragment));
                    intent.PutExtra("date", PortableGlobalHelper.ToGermanDate(_date));
                    intent.PutExtra("time", _selectTimeButton.Text);
                    intent.PutExtra("isNew", _isEdit ? "0" : "1");
                    intent.PutExtra("eventType", 3);
                    ((MainTabPage)this.context).SetResult(Result.Ok, intent);
                    ((MainTabPage)this.context).FragmentResult(intent);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The first, automatic call only clears the flag. A user change in edit or copy mode with
        /// students checks each selected class (split on commas) against every attached student's
        /// class. If any part is "Grundstoff", the check is skipped. The result is a count of
        /// mismatches: parts B and A with one student in class B give 1, so the prompt appears.
        /// </summary>
        private async void ClasseSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if (!_classSpinerSelectetAutomaticly)
                {
                    var spinner = (Spinner)sender;
                    if ((_isCopy || _isEdit) && DbLesson.CountStudentInLesson(_lesson.LessonId) > 0)
                    {
                        var classat = spinner.GetItemAtPosition(e.Position).ToString().Split(",");
                        var details = DbLesson.GetLessonDetails(_lesson.LessonId);

                        var count = 0;
                        foreach (var classId in classat)
                        {
                            if (classId.Trim() == "Grundstoff")
                                return;
                            foreach (var item in details)
                            {
                                var studentClass = DbStudentClass.GetStudentClass(item.StudentClassId);
                                var currentStudent = DbStudent.GetStudentById(studentClass.StudentId);
                                var schclass = DbSchclass.GetSchclassById(studentClass.ClassId);
                                if (classId.Trim() != schclass?.ClassName)
                                {
                                    count++;
                                }
                            }
                        }

                        if (count > 0)
                        {
                            // ConfirmAsync returns false on "Nein". Declining restores the
                            // lesson's class group and sets the flag first, so the resulting
                            // selection event is not checked again.
                            if (!await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                            {
                                Message = "Studenten in der Liste der Vorlesungen, die nicht in die ausgewählten Klassen passen, werden aus der Liste entfernt!",
                                OkText = "Ja",
                                CancelText = "Nein"
                            }))
                            {
                                var classNames = DBTheoryClasses.GetAllClassNames();
                                _classSpinerSelectetAutomaticly = true;
                                _classeSpinner.SetSelection(classNames.FindIndex(a => a.Replace(" ", string.Empty) == _lesson.ClassGroup.Replace(" ", string.Empty)));
                            }
                        }
                    }

                }
                else
                {
                    _classSpinerSelectetAutomaticly = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "MCalendar.fill_listview" } });
            }
        }

        /// <summary>
        /// before loosing focus user miust be asked to save or closed based on above choice
        /// </summary>
        public void BackPressed()
        {
            // Unsaved: "Nein" closes without saving, and "Ja" saves, which closes the dialog only
            // when the save gets through its checks. Saved: closes at once.
            if (!isSaved)
            {
                var alert = new AlertDialog.Builder(context);
                alert.SetMessage("Möchten Sie den Datensatz speichern?");
                alert.SetNegativeButton("Nein", (senderAlert, args2) =>
                {
                    CloseDialog();
                });

                alert.SetPositiveButton("Ja", async (senderAlert, args2) =>
                {
                    await SaveTheoryTerminAsync();
                });
                Dialog dialog = alert.Create();
                dialog.Show();
            }
            else
                CloseDialog();
        }


        /// <summary>
        /// save or update theorylesson 
        /// </summary>
        /// <returns></returns>
        private async Task SaveTheoryTerminAsync()
        {
            try
            {
                // This will help the overview (Ubersicht) to reload events when back pressed after saving.
                HomeFragment.reloadevents = true;
                // The duration must not be empty. Non-numeric text fails later in Convert and ends
                // in the "Formular nicht gültig!" dialog.
                if (string.IsNullOrEmpty(_minuEditText.Text))
                {
                    MyDialog myDialog = new MyDialog(context, "Bitte tragen Sie die Dauer der Leistung ein!");
                    myDialog.ShowDialog();
                    return;
                }


                // The teacher is taken from _allteachers using SelectedItemId as the index, which
                // works because an ArrayAdapter's item id equals its position. The edited lesson's
                // own id is passed so it is not reported as a conflict with itself; 0 is passed
                // for new lessons.
                if (PortableGlobalHelper.TeacherConflict(_allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId, _selectDateButton.Text, _selectTimeButton.Text, _minuEditText.Text, _date, (_isEdit ? _lesson.LessonId : 0)))
                {
                    MyDialog myDialog = new MyDialog(context, "Der Fahrlehrer hat bereits ein Termin in dieser Zeitspanne!");
                    myDialog.ShowDialog();
                    return;
                }


                var checkwork = true;
                // Outside the teacher's working hours the user must confirm; "Abbrechen" stops the
                // save and leaves the form open.
                if (!PortableGlobalHelper.CheckIsAvailableWorkingHours(_allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId, _selectDateButton.Text, _selectTimeButton.Text, _minuEditText.Text))
                {
                    checkwork = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                    {
                        Title = "Sind Sie sicher?",
                        Message = "Sie möchten einen Termin außerhalb des Arbeitskorridors einfügen.",
                        OkText = "Fortfahren",
                        CancelText = "Abbrechen"
                    });
                }
                if (!checkwork)
                {
                    return;
                }

                // The start is parsed from the displayed date and time texts, not from _date.
                // Synced keeps the existing entry's flag only in edit mode. EventType is 3, the
                // same value OnDestroy reports.
                Calendar item = new Calendar()
                {
                    StartDateTime = PortableGlobalHelper.GermanShortStingToDateTime($"{_selectDateButton.Text} {_selectTimeButton.Text}", false),
                    CalendarTitle = "Theoriestunde " + _classeSpinner.SelectedItem,
                    IsAllDay = 0,
                    TeacherId = _allteachers[(int)_teacherSpinner.SelectedItemId].TeacherId,
                    Synced = (_isEdit ? _editCalendar != null && _editCalendar.Synced : false),
                    Chapter = _kapitelBtn.Text,
                    ClassTypes = _classeSpinner.SelectedItem.ToString(),
                    FilialeId = _allfiliales[(int)_filialeSpinner.SelectedItemId].FilialeId.ToString(),
                    IsBooked = 1,
                    EventType = 3,
                    Note = _noteEditText.Text
                };


                // Edit reuses the lesson id; new and copy take the highest id plus one. Class
                // group is stored without spaces. Branch name and teacher initials are read by id,
                // and the module comes from the source lesson, defaulting to Modul.Fahrschuler.
                Lesson lesson = new Lesson
                {
                    LessonId = _isEdit ? _lesson.LessonId : DbLesson.GetMaxLessonId() + 1,
                    LessonTeacherId = item.TeacherId,
                    LessonDateTime = PortableGlobalHelper.GermanShortStingToDateTime($"{_selectDateButton.Text} {_selectTimeButton.Text}", false),
                    LessonMin = _minuEditText.Text,
                    ClassGroup = item.ClassTypes.Replace(" ", string.Empty),
                    LessonFilialeId = Convert.ToInt32(item.FilialeId),
                    LessonChapter = item.Chapter,
                    LessonFilialeIni = DbFilaile.GetFilialeById(Convert.ToInt32(item.FilialeId)).FilialeName,
                    LessonTeacherIni = DbTeacher.GetTeacherById(item.TeacherId.Value).TeacherInit,
                    LessonNote = _noteEditText.Text,
                    LessonFWModule = _lesson?.LessonFWModule ?? Modul.Fahrschuler,
                    LessonModule = _lesson?.LessonModule,
                    Synced = (_isEdit ? _lesson.Synced : false)
                };
                // End is start plus the duration, for example 09:00 plus 90 gives 10:30.
                if (item.StartDateTime != null)
                    item.EndDateTime = ((DateTime)item.StartDateTime).AddMinutes(Convert.ToDouble(_minuEditText.Text));
                // Calendar id equals lesson id; SetupDialog relies on this link to reload the
                // lesson later.
                item.CalendarId = lesson.LessonId;
                // Edit: if a calendar row exists for the lesson, the external event is updated
                // starting from its previous external id. The returned id is stored on the lesson
                // before the update is written.
                if (_isEdit)
                {
                    var model = DbCalendar.GetCalendarByLessonId(lesson.LessonId);
                    if (model != null)
                    {
                        item.ExternaCalendarlID = model.ExternaCalendarlID;
                        item.ExternaCalendarlID = await PortableCalendarHepler.CreateOrUpdateEventAsync(item);
                        lesson.ExternaCalendarlID = item.ExternaCalendarlID;
                    }
                    DbRepository.Update(lesson);

                    //update studentsClass here
                    if (_lesson != null && _classeSpinner.Enabled)
                    {
                        // Each attached student is removed and reinserted so their calendar and
                        // lesson-detail rows follow the changed lesson. This happens only when the
                        // class spinner was editable.
                        foreach (var item2 in DbLesson.GetLessonDetails(_lesson.LessonId))
                        {
                            var stdClass = DbStudentClass.GetStudentClass(item2.StudentClassId);
                            var studentEntity = DbStudent.GetStudentById(stdClass.StudentId);
                            //Delete from calendar and Lesson detials based on student id
                            ErfassungHelper.DeletionProcess(item2.StudentClassId, _lesson.LessonId);
                            //Now add to calendar and Lesson details
                            ErfassungHelper.InsertionProcess(studentEntity, _lesson.LessonId);
                        }
                    }
                }
                else
                {
                    // New and copy: the lesson is inserted first. If a calendar row now exists for
                    // its id, an external event is created and its id is written back with a
                    // second update.
                    DbRepository.Insert(lesson);
                    if (DbCalendar.GetCalendarByLessonId(lesson.LessonId) != null)
                    {
                        item.ExternaCalendarlID = await PortableCalendarHepler.CreateOrUpdateEventAsync(item);
                        lesson.ExternaCalendarlID = item.ExternaCalendarlID;
                        DbRepository.Update(lesson);
                    }
                    // Copy: every student of the source lesson is inserted into the new lesson id,
                    // and the source lesson is not changed.
                    if (_isCopy && _lesson != null)
                    {
                        foreach (var item2 in DbLesson.GetLessonDetails(_lesson.LessonId))
                        {
                            item2.LessonId = lesson.LessonId;
                            var stdClass = DbStudentClass.GetStudentClass(item2.StudentClassId);
                            var studentEntity = DbStudent.GetStudentById(stdClass.StudentId);
                            ErfassungHelper.InsertionProcess(studentEntity, lesson.LessonId);
                        }
                    }

                }
                var lessonGroupId = DBTheoryClasses.GetTheoryClassByName(lesson.ClassGroup)?.LessonGroupId;
                // Upload queue record for the lesson controller. Function is write for new and
                // copy and update for edit, and Course is the theory class's lesson group id.
                var data = new ToUpload
                {
                    LessonId = lesson.LessonId != 0 ? lesson.LessonId : _lesson.LessonId,
                    OriginalTableId = item.CalendarId,
                    TeacherId = item.TeacherId.Value,
                    Date = PortableGlobalHelper.ToGermanDate(item.StartDateTime.Value),
                    Time = _selectTimeButton.Text,
                    Minute = Convert.ToInt16(_minuEditText.Text),
                    Text = item.ClassTypes.Replace(" ", string.Empty),
                    FilialeId = item.FilialeId,
                    LessonType = item.Chapter,
                    Type = item.EventType.ToString(),
                    Controller = "lesson",
                    Descript = lesson.LessonNote,
                    Function = _isEdit ? "update_record_lesson" : "write_record_lesson",
                    Parameter = item.CalendarId.ToString(),
                    DateTime = PortableGlobalHelper.StingToDateTime($"{PortableGlobalHelper.ToGermanDate(item.StartDateTime.Value)} {_selectTimeButton.Text}"),
                    Course = lessonGroupId.ToString()

                };
                // Edit: any queued record of the same kind for this id is removed first so one
                // record remains. An entry that was never synced stays a write, so the server
                // still receives the first write.
                if (_lesson != null && _isEdit)
                {
                    if (item.Synced)
                    {
                        DbToUpload.DeleteToUploadByOriginalId("lesson", "update_record_lesson", data.OriginalTableId);
                        data.Function = "update_record_lesson";
                    }
                    else
                    {
                        DbToUpload.DeleteToUploadByOriginalId("lesson", "write_record_lesson", data.OriginalTableId);
                        data.Function = "write_record_lesson";
                    }
                }
                // After queuing, the student list on the upload item is refreshed, isSaved is set
                // so OnDestroy reports the result, a toast is shown and the dialog closes.
                DbRepository.Insert(data);
                ErfassungHelper.UpdateStudentListOnToUploadItem(lesson);
                isSaved = true;
                Android.Widget.Toast.MakeText(context, "Gespeichert!", ToastLength.Long).Show();
                CloseDialog();
            }
            catch (Exception e)
            {
                // Any failure during save is logged and reported with a generic dialog; the form
                // stays open for correction.
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "TheoriestundeFragment.SaveTheoryTerminAsync" } });
                MyDialog myDialog = new MyDialog(context, "Formular nicht gültig!");
                myDialog.ShowDialog();
                return;

            }
        }

        /// <summary>
        /// The date picker starts at _date; the chosen day keeps the current hour and minute.
        /// </summary>
        private void DateSelect_OnClick(Object sender, EventArgs eventArgs)
        {
            try
            {
                var datePickerFragment = DatePickerFragment.NewInstance(delegate (DateTime time)
                {
                    _selectDateButton.Text = PortableGlobalHelper.ToGermanDateShort(time);
                    _date = new DateTime(time.Year, time.Month, time.Day, _date.Hour, _date.Minute, 0);
                }, _date);

                datePickerFragment.Show(((Activity)context).FragmentManager, DatePickerFragment.TAG);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "FahrstundeFragment.DateSelect_OnClick" } });
            }
        }

        /// <summary>
        /// The time picker starts at _date; the chosen time keeps the current day.
        /// </summary>
        private void _selectTimeButton_Click(object sender, EventArgs e)
        {
            try
            {
                var timePickerFragment = TimePickerFragment.NewInstance(delegate (DateTime time)
                {
                    _selectTimeButton.Text = PortableGlobalHelper.ToGermanTime(time);
                    _date = new DateTime(_date.Year, _date.Month, _date.Day, time.Hour, time.Minute, 0);
                }, _date);
                timePickerFragment.Show(((Activity)context).FragmentManager, TimePickerFragment.TAG);
            }
            catch (Exception en)
            {
                Crashes.TrackError(en, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "FahrstundeFragment._selectTimeButton_Click" } });
            }
        }

        /// <summary>
        /// Back key down runs BackPressed, and back key up is also consumed so the dialog's own
        /// back handling never dismisses it; other keys pass through.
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



        /// <summary>
        /// Snaps the sheet back to expanded whenever a drag starts, so it cannot be dragged down;
        /// OnSlide does nothing.
        /// </summary>
        public class MyBottomSheetCallBack : BottomSheetBehavior.BottomSheetCallback
        {
            public override void OnSlide(Android.Views.View bottomSheet, float slideOffset)
            {
            }

            public override void OnStateChanged(Android.Views.View bottomSheet, int newState)
            {
                if (newState == BottomSheetBehavior.StateDragging)
                {
                    ((BottomSheetBehavior)BottomSheetBehavior.From(bottomSheet)).State = BottomSheetBehavior.StateExpanded;
                }
            }
        }

    }
}
