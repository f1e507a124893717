/*
 * Shows one student's history in a list whose contents depend on the category chosen in a spinner,
 * and lets the user delete, edit or book the tapped entry. Logs are loaded once per construction
 * into _allLogs, and each Fill_ method builds a list from them or from other tables. Each one then
 * sets the adapter and copies the same items, in the same order, into _currentList. The click
 * handler indexes _currentList by list position, so every Fill_ method must keep the adapter and
 * _currentList in step. After a successful delete, _allLogs is reloaded and the current spinner
 * selection is replayed through Spinner_execution to redraw the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using DraneLia.Activities;
using DraneLia.Fragments.TabFragments;
using DraneLia.Library.Adapters;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.Library.Other;
using Log = Portable.ORM.Model.Log;
namespace DraneLia.Fragments.StudentFragments
{
    /// <summary>
    /// Fragment shown on a student's detail screen. _modul switches between two modes: 1 uses the
    /// normal dropdown and tests, and 2 uses the lesson-based dropdown and booked lesson details.
    /// </summary>
    class StudentLogFragment : AndroidX.Fragment.App.Fragment
    {
        
        /// <summary>
        /// Root view inflated in OnCreateView. The view fields below are looked up from it and are
        /// only set once that method has run.
        /// </summary>
        View _localView;
        
        private ListView _logListView;
        /// <summary>
        /// Texts of the three column headers; each Fill_ method rewrites them to suit its own
        /// columns.
        /// </summary>
        private TextView _h1Name, _h2Name, _h3Name;
        
        private Spinner _logTypeSpinner;
        private LinearLayout _headerLayout;
        /// <summary>
        /// Static, so it is shared by every instance of this fragment; it holds whatever the most
        /// recently run Fill_ method displayed, in adapter order.
        /// </summary>
        private static List<object> _currentList;
        
        /// <summary>
        /// Every log of the student, fetched in the constructor and again after each successful
        /// delete; the log-based Fill_ methods filter this cached list instead of querying again.
        /// </summary>
        private List<Portable.ORM.Model.Log> _allLogs;
        /// <summary>
        /// Used for the adapters and dialogs, and cast to Activity to start FahrstundeActivity, so
        /// it has to be an Activity for the edit and booking options to work.
        /// </summary>
        private readonly Context _callContext;
        
        private readonly Portable.ORM.Model.Student _currStudent;
        /// <summary>
        /// 1 or 2 in the code shown; only the value 2 changes behaviour, and anything else takes
        /// the mode-1 branches.
        /// </summary>
        int _modul = 1;
        private readonly List<string> _spinnerItems;
        /// <summary>
        /// Spinner entry to preselect, compared without regard to case; an empty string leaves the
        /// spinner on its first item.
        /// </summary>
        private string _filter = "";

        /// <summary>
        /// All state is passed in here and logs are read from the database at once, so the list
        /// reflects the moment of construction until a delete reloads it.
        /// </summary>
        public StudentLogFragment(Portable.ORM.Model.Student std, Android.Content.Context callContext, string filter, int modul)
        {

            _currStudent = std;
            _callContext = callContext;
            _modul = modul;
            _allLogs = DbLog.GetStudentLogs(std.StudentId);
            // The dropdown list decides which category strings Spinner_execution will receive, so
            // the labels in both lists must match its case labels once lowercased.
            _spinnerItems = _modul == 1 ? PortableConstants.FilterDropdown : PortableConstants.FilterWBDropdown;
            _filter = filter;

        }

        /// <summary>
        /// The parameterless constructor leaves _callContext null, so RestartApp works from the
        /// application context instead. The event is still tracked first.
        /// </summary>
        public StudentLogFragment()
        {
            Analytics.TrackEvent("StudentLogFragment() consturction called", new Dictionary<string, string> {
                    { "UserName", AppSettings.UserName.ToString()},
                    { "Location", "StudentLogFragment()"}});
            RestartApp();
        }

        /// <summary>
        /// Runs on a thread-pool task and posts back to the main looper, because starting an
        /// activity has to happen on the UI thread.
        /// </summary>
        private void RestartApp() {
            Task.Run(() => {
                new Handler(Looper.MainLooper).Post(() => {

                        // The application context is used because the parameterless path has no
                        // _callContext. Starting an activity from a non-activity context requires
                        // NewTask, and ClearTop with ClearTask replaces the existing task, so the
                        // launcher activity starts afresh.
                        var intent = Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(Android.App.Application.Context.PackageName);
                        intent.AddFlags(ActivityFlags.ClearTop);
                        intent.AddFlags(ActivityFlags.NewTask);
                        intent.AddFlags(ActivityFlags.ClearTask);
                        Android.App.Application.Context.StartActivity(intent);

                    });
                // Logged on the background task right after posting, so it can be recorded before
                // the posted restart has actually run.
                Analytics.TrackEvent("AppRestarted StudentLogFragment", new Dictionary<string, string> {
                        { "UserName", AppSettings.UserName.ToString()}});
            });
        }

        
        /// <summary>
        /// Failures while looking up views or wiring the spinner are reported to crash tracking and
        /// not rethrown, so the view is still returned, possibly only partly wired.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _localView = inflater.Inflate(Resource.Layout.fragment_student_log, container, false);
            try
            {
                _logListView = _localView.FindViewById<ListView>(Resource.Id.logListView);
                _logTypeSpinner = _localView.FindViewById<Spinner>(Resource.Id.logType_spinner);
                _headerLayout = _localView.FindViewById<LinearLayout>(Resource.Id.log_list_header_layout);
                _h1Name = _localView.FindViewById<TextView>(Resource.Id.log_list_header_fv);
                _h2Name = _localView.FindViewById<TextView>(Resource.Id.log_list_header_art);
                _h3Name = _localView.FindViewById<TextView>(Resource.Id.student_calendar_header_hour);
                // The spinner adapter is built over _spinnerItems, so spinner positions map
                // directly to indexes in that list.
                _logTypeSpinner.Adapter = new ArrayAdapter<string>(_callContext, Android.Resource.Layout.SimpleSpinnerItem, _spinnerItems);
                if (_filter != "")
                {
                    // Finds the preselected category by a case-insensitive comparison against each
                    // dropdown item.
                    _logTypeSpinner.SetSelection(_spinnerItems.FindIndex(a => a.ToLower() == _filter.ToLower()));
                }
                // The handler is attached after the preselection, and each later change of
                // category redraws the list through Spinner_execution.
                _logTypeSpinner.ItemSelected += _logTypeSpinner_ItemSelected;

                _logListView.ItemClick += _logListView_ItemClick;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> {
                            { "UserName", AppSettings.UserName.ToString()},
                            { "Location", "StudentLogFragment.OnCreateView"}});
            }

            return _localView;
        }

        /// <summary>
        /// Opens an action menu for the tapped row. The row's object comes from _currentList at the
        /// same position, which relies on the adapter and _currentList holding the same order.
        /// </summary>
        private void _logListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // In mode 2, lesson detail rows have no actions, so tapping them does nothing.
            if (_currentList[e.Position] is LessonDetail && _modul == 2)
                return;
            var settingsCondition = new[] { "Löschen" };
            var allCondiditons = new[] { "Löschen", "Bearbeiten", "Buchen" };

            AlertDialog.Builder builder = new AlertDialog.Builder(_callContext);
            // The three-option menu (delete, edit, book) is offered only when spinner position 7
            // is selected; every other category gets the delete option alone. The option index
            // then picks the switch case below.
            builder.SetItems(_logTypeSpinner.SelectedItemPosition == 7 ? allCondiditons : settingsCondition, (o, iSelselected) =>
            {
                // Raised for any chosen option, before the action runs, even when the action later
                // turns out to be refused.
                HomeFragment.reloadevents = true;
                switch (iSelselected.Which)
                {
                    case 0:
                        // Calendar rows are handled separately: a booked appointment can't be
                        // deleted, and an unbooked one is deleted after a confirmation showing its
                        // details.
                        var cal = _currentList[e.Position] as Portable.ORM.Model.Calendar;
                        if (cal != null)
                        {
                            if (cal.IsBooked == 1)
                            {
                                MyDialog dialog = new MyDialog(_callContext, "Achtung!", "Leistung bereits gebucht!");
                                dialog.ShowDialog();
                                return;
                            }
                            AlertDialog.Builder alert = new AlertDialog.Builder(_callContext);
                            alert.SetMessage(PortableGlobalHelper.GetDeleteCalendarMessage(cal));

                            alert.SetNegativeButton("Nein", (senderAlert, args2) =>
                            {
                                return;
                            });

                            alert.SetPositiveButton("Ja", (senderAlert, args2) =>
                            {
                                try
                                {
                                    // Deletion returns false when the record can't be removed,
                                    // which is shown as the already-billed message. On success,
                                    // logs are reloaded and the same category is redrawn so the
                                    // row disappears.
                                    if (DbRepository.DeleteRecordAsync(_currentList[e.Position]))
                                    {
                                        _allLogs = DbLog.GetStudentLogs(_currStudent.StudentId);
                                        Spinner_execution(_logTypeSpinner.GetItemAtPosition(_logTypeSpinner.SelectedItemPosition).ToString());

                                    }
                                    else
                                    {
                                        MyDialog dialog = new MyDialog(_callContext, "Oops!", "Diese Leistung ist bereits abgerechnet und kann nicht gelöscht oder geändert werden. Bitte löschen/ändern Sie am PC!");
                                        dialog.ShowDialog();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Crashes.TrackError(ex, new Dictionary<string, string> {
                                        { "UserName", AppSettings.UserName.ToString()}});
                                    MyDialog.ItemBilledError();
                                }
                            });

                            Dialog diag = alert.Create();
                            diag.Show();
                        }
                        else {
                            //logs
                            var canSync = true;
                            if (_currentList[e.Position] != null) {
                                var log = _currentList[e.Position] as Log;
                                if (log != null) {
                                    canSync = log.Synced;
                                }
                            }
                            
                            // The calendar entry linked to the row, found through its lesson, its
                            // log or its own id, is used only to choose the confirmation text.
                            Portable.ORM.Model.Calendar calendarEvent = null;
                            var lessonDetail = _currentList[e.Position] as LessonDetail;
                            var logEntry = _currentList[e.Position] as Log;
                            var cg = _currentList[e.Position] as Portable.ORM.Model.Calendar;
                            if (lessonDetail != null)
                            {
                                calendarEvent = DbCalendar.GetCalendarByLessonId(lessonDetail.LessonId);
                            }
                            else if (logEntry != null)
                            {
                                calendarEvent = DbCalendar.GetCalendarByLogId(logEntry.LogId);
                            }
                            else if (cg != null)
                            {
                                calendarEvent = DbCalendar.GetById(cg.CalendarId);
                            }

                            // Message precedence: the generic question is used when no calendar
                            // entry is found, a service-specific question when the entry is a log,
                            // and the calendar description otherwise.
                            var messageText = "Möchten Sie den Datensatz löschen?";
                            if (calendarEvent != null) {
                                if (calendarEvent.IsLog)
                                {
                                    messageText = "Sind Sie sicher, dass Sie diese Leistung löschen wollen?";
                                }
                                else {
                                    messageText = PortableGlobalHelper.GetDeleteCalendarMessage(calendarEvent);
                                }
                            }
                            // Null when there is no current teacher, which compares unequal to 1.
                            int? canDelete = DbTeacher.GetCurrenTeacher()?.CanDeleteOtherLogs;
                            // Deletion is allowed when the teacher may delete other logs, or when
                            // the row is a log not yet synced. For example, an unsynced log with
                            // canDelete 0 is still deletable, while a synced log with canDelete 0
                            // falls to the no-rights message.
                            if (canDelete == 1 || !canSync)
                            {
                                AlertDialog.Builder alert = new AlertDialog.Builder(_callContext);
                                alert.SetMessage(messageText);

                                alert.SetNegativeButton("Nein", (senderAlert, args2) =>
                                {
                                    return;
                                });

                                alert.SetPositiveButton("Ja", (senderAlert, args2) =>
                                {
                                    try
                                    {
                                        if (DbRepository.DeleteRecordAsync(_currentList[e.Position]))
                                        {
                                            // Only deleted Log rows can have a linked calendar
                                            // appointment that needs a follow-up decision.
                                            var logInfo = _currentList[e.Position] as Log;
                                            if (logInfo != null) {
                                                //Find the Cal record in local db
                                                var taskCal = DbLog.GetCalendarFromLog(logInfo);
                                                if (taskCal != null) {
                                                    // Sets the appointment to unbooked in memory first,
                                                    // so both answers below start from an unbooked
                                                    // appointment.
                                                    taskCal.IsBooked = 0;

                                                    //Ask user as to what he wants to do with the Fahrstunde
                                                    AlertDialog.Builder alertSync = new AlertDialog.Builder(_callContext);
                                                    alertSync.SetMessage(PortableGlobalHelper.GetDeleteCalendarMessage(taskCal));

                                                    // Keeping the appointment: it stays unbooked, is
                                                    // pushed to the external calendar, and its returned
                                                    // external id is stored before the local update.
                                                    alertSync.SetNegativeButton("Nein", async (senderAlert2, args3) =>
                                                    {
                                                        taskCal.IsBooked = 0;
                                                        taskCal.ExternaCalendarlID = await PortableCalendarHepler.CreateOrUpdateEventAsync(taskCal);
                                                        DbRepository.Update(taskCal);
                                                        // A synced appointment has its unbooking sent to the
                                                        // server. If a booking upload is still waiting,
                                                        // removing it is enough; otherwise an unbook upload
                                                        // is queued.
                                                        if (taskCal.Synced)
                                                        {
                                                            ToUpload localCheckEventUpate = DbToUpload.GetToUploadByOriginalId("services/calendar", "bookevent", taskCal.CalendarId);
                                                            if (localCheckEventUpate != null)
                                                            {
                                                                //delet if there is an edit record
                                                                DbToUpload.DeleteToUploadById(localCheckEventUpate.Id);
                                                            }
                                                            else {
                                                                //insert the sync record for deleted booking to sever
                                                                DbRepository.Insert(new ToUpload() { Controller = "tabcontent/calendar", Function = "unbookevent", Parameter = taskCal.CalendarId.ToString(), Bemerkung = taskCal.CalendarTitle, DateTime = taskCal.StartDateTime.Value});
                                                            }
                                                        }
                                                        else
                                                        {
                                                            //signle record just update fail record
                                                            ToUpload localCheck = DbToUpload.GetToUploadByOriginalId("services/calendar", "createevent", taskCal.CalendarId);
                                                            // An appointment never synced still has its pending
                                                            // create upload, which is changed to unbooked and
                                                            // cleared of its failed state so it is sent again in
                                                            // that form.
                                                            localCheck.IsBooked = "0";
                                                            localCheck.IsFailed = false;
                                                            DbRepository.Update(localCheck);
                                                        }
                                                    });
                                                    // Answering yes removes the appointment record
                                                    // itself.
                                                    alertSync.SetPositiveButton("Ja", (senderAlert2, args3) =>
                                                    {
                                                        DbRepository.DeleteRecordAsync(taskCal);
                                                    });

                                                    Dialog diagSync = alertSync.Create();
                                                    diagSync.Show();
                                                }

                                            }

                                            // Runs right after the follow-up dialog is shown,
                                            // without waiting for the user's answer, so the list
                                            // is redrawn from the logs already reloaded.
                                            _allLogs = DbLog.GetStudentLogs(_currStudent.StudentId);
                                            Spinner_execution(_logTypeSpinner.GetItemAtPosition(_logTypeSpinner.SelectedItemPosition).ToString());

                                        }
                                        else
                                        {
                                            MyDialog dialog = new MyDialog(_callContext, "Oops!", "Diese Leistung ist bereits abgerechnet und kann nicht gelöscht oder geändert werden. Bitte löschen/ändern Sie am PC!");
                                            dialog.ShowDialog();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Crashes.TrackError(ex, new Dictionary<string, string> {
                                            { "UserName", AppSettings.UserName.ToString()}});
                                        MyDialog.ItemBilledError();
                                    }
                                });

                                Dialog diag = alert.Create();
                                diag.Show();
                            }
                            else
                            {
                                MyDialog dialog = new MyDialog(_callContext, "Achtung !", "Sie haben keine Rechte diese Leistung zu löschen!");
                                dialog.ShowDialog();
                            }
                        }

                        break;
                    // Editing applies only to unbooked calendar rows. It opens FahrstundeActivity
                    // in edit mode with request code 1, and any other row type does nothing.
                    case 1:
                        var cal2 = _currentList[e.Position] as Portable.ORM.Model.Calendar;
                        if (cal2 != null)
                        {
                            if (cal2.IsBooked == 1)
                            {
                                MyDialog dialog = new MyDialog(_callContext, "Achtung!", "Leistung bereits gebucht!");
                                dialog.ShowDialog();
                                return;
                            }
                            var intent = new Intent(_callContext, typeof(FahrstundeActivity));
                            intent.PutExtra("isedit", "1");
                            intent.PutExtra("editid", cal2.CalendarId.ToString());
                            ((Activity)_callContext).StartActivityForResult(intent, 1);
                        }
                        break;
                    // Booking applies only to unbooked calendar rows. It opens FahrstundeActivity
                    // in booking mode with request code 7, and any other row type does nothing.
                    case 2:
                        var cal3 = _currentList[e.Position] as Portable.ORM.Model.Calendar;
                        if (cal3 != null)
                        {
                            if (cal3.IsBooked == 1)
                            {
                                MyDialog dialog = new MyDialog(_callContext, "Achtung!", "Leistung bereits gebucht!");
                                dialog.ShowDialog();
                                return;
                            }
                            var intent = new Intent(_callContext, typeof(FahrstundeActivity));
                            intent.PutExtra("isbooking", "1");
                            intent.PutExtra("bookid", cal3.CalendarId.ToString());
                            ((Activity)_callContext).StartActivityForResult(intent, 7);
                        }
                        break;
                    default:
                        break;
                }
            });
            builder.Show();

        }

        private void _logTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            string selectedString = ((Spinner) sender).GetItemAtPosition(e.Position).ToString();
            Spinner_execution(selectedString);
        }

        /// <summary>
        /// Redraws the current category on every resume, using the cached _allLogs, so changes made
        /// in a launched activity show up when control returns.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            Spinner_execution(_logTypeSpinner.GetItemAtPosition(_logTypeSpinner.SelectedItemPosition).ToString());
        }

        /// <summary>
        /// Maps a dropdown label, lowercased, to a Fill_ method. A label matching no case leaves
        /// the list and _currentList as they were.
        /// </summary>
        private void Spinner_execution(string selectedString)
        {
            switch (selectedString.ToLower())
            {
                case "gesamtübersicht":
                    Fill_all();
                    break;
                case "zahlungen":
                    Fill_zahlingen();
                    break;
                case "theoriestunden":
                case "modul":
                    Fill_theory();
                    break;
                case "prüfungen":
                    Fill_test();
                    break;
                case "fahrstunden":
                    Fill_fahrstunden();
                    break;
                case "termine":
                    // In mode 2 the appointments category shows unbooked lessons only, not
                    // calendar entries.
                    if (_modul == 2)
                        Fill_theory(true);
                    else
                        Fill_termins();
                    break;
                case "gebühren":
                    Fill_gebuhren();
                    break;
                case "notizen":
                    Fill_coments();
                    break;
            }
        }

        /// <summary>
        /// Overview list: all logs plus booked lesson details in mode 2, or tests otherwise, merged
        /// into one list of mixed types.
        /// </summary>
        private void Fill_all()
        {
            var retList = new List<object>();
            if (_allLogs != null)
            {
                retList.AddRange(_allLogs);
            }

            if (_modul == 2)
            {
                retList.AddRange(DbLesson.GetStudentBookedLessonsDetails(_currStudent.StudentId).OrderByDescending(o => o.DateTime()).ToList());
            }
            else
            {
                var tests = DbTest.GetStudentTests(_currStudent.StudentId);
                if (tests != null)
                    retList.AddRange(tests);
            }

            // The comparison is reversed (p2 against p1), so the merged list is newest first. An
            // entry dated later sorts before an earlier one whatever its type, since the date is
            // read through a helper that works on any object.
            retList.Sort((p1, p2) => PortableGlobalHelper.GetObjectPropertyDateTime(p2).CompareTo(PortableGlobalHelper.GetObjectPropertyDateTime(p1)));

            //Show header if there is something
            _h1Name.Text = "Datum";
            _h2Name.Text = "Art";
            _h3Name.Text = "Betrag";
            // Header and list are hidden together when there is nothing to show.
            _headerLayout.Visibility = retList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Visibility = retList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            // The extra arguments tell the adapter the mode and that the list is the mixed
            // overview.
            _logListView.Adapter = new LogListViewAdapter(_callContext, retList, _modul, true);
            System.GC.Collect();
            _currentList = new List<object>(retList);
        }

        /// <summary>
        /// Collects the logs of every driving log type. Each group is sorted as it is added, but
        /// the whole list is sorted again below, so the final order is newest first across all
        /// types.
        /// </summary>
        private void Fill_fahrstunden()
        {
            List<Log> logs = new List<Log>();
            var drivingLogTypes = DbLogType.GetDrivingLogTypes();
            foreach (var d in drivingLogTypes)
            {
                logs.AddRange(_allLogs.FindAll(
                    s => s.LogType == d.log_type_id).OrderByDescending(o => o.DateTime).ToList());
            }

            logs = logs?.OrderByDescending(o => o.DateTime).ToList();
            
            //Show header if there is something
            _h1Name.Text = "Datum";
            _h2Name.Text = "Art";
            _h3Name.Text = "Fl.";
            _headerLayout.Visibility = logs.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Visibility = logs.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Adapter = new LogListViewAdapter(_callContext, logs);
            System.GC.Collect();
            //Copy also the current list
            _currentList = new List<object>(logs);
        }

        private void Fill_zahlingen()
        {
            List<Log> logs = new List<Log>();
            // Payment types are found by their idiom value rather than by fixed ids.
            var paymentLogTypes = DbLogType.GetAllLogTypes()?.FindAll(r => r.log_type_idiom == "payment").ToList();
            foreach (var d in paymentLogTypes)
            {
                logs.AddRange(_allLogs.FindAll(
                    s => s.LogType == d.log_type_id).OrderByDescending(o => o.DateTime).ToList());
            }

            logs = logs?.OrderByDescending(o => o.DateTime).ToList();

            //Show header if there is something
            _h1Name.Text = "Datum";
            _h2Name.Text = "Konto";
            _h3Name.Text = "Betrag";
            _headerLayout.Visibility = logs.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Visibility = logs.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Adapter = new LogListViewAdapter(_callContext, logs);
            System.GC.Collect();
            //Copy also the current list
            _currentList = new List<object>(logs);
        }

        private void Fill_gebuhren()
        {
            // Fees are picked by the fixed log type ids 8, 10 and 16, newest first.
            var logs = _allLogs.FindAll(
                s => s.LogType == 8 || s.LogType == 10 || s.LogType == 16).OrderByDescending(o => o.DateTime)
                .ToList();

            //Show header if there is something
            _h1Name.Text = "Datum";
            _h2Name.Text = "Art";
            _h3Name.Text = "Betrag";
            _headerLayout.Visibility = logs.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Visibility = logs.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Adapter = new LogListViewAdapter(_callContext, logs);
            System.GC.Collect();
            //Copy also the current list
            _currentList = new List<object>(logs);
        }

        /// <summary>
        /// Notes are picked by log types whose idiom is "note". The third header is blanked because
        /// this view shows no amount or class column.
        /// </summary>
        private void Fill_coments()
        {
            List<Log> logs = new List<Log>();
            var noteLogTypes = DbLogType.GetAllLogTypes()?.FindAll(r => r.log_type_idiom == "note").ToList();
            foreach (var d in noteLogTypes)
            {
                logs.AddRange(_allLogs.FindAll(s => s.LogType == d.log_type_id)
                    .OrderByDescending(o => o.DateTime).ToList());
            }

            logs = logs?.OrderByDescending(o => o.DateTime).ToList();

            //Show header if there is something
            _h1Name.Text = "Datum";
            _h2Name.Text = "Notiz";
            _h3Name.Text = "";
            _headerLayout.Visibility = logs.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Visibility = logs.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Adapter = new LogListViewAdapter(_callContext, logs);
            //Copy also the current list
            _currentList = new List<object>(logs);
        }

        /// <summary>
        /// Chooses lessons by mode. Mode 2 with onlyUnbooked keeps lessons whose matching lesson
        /// reports LessonIsBooked 0, and rows with no matching lesson are dropped because null
        /// never equals 0. Mode 2 alone shows booked lesson details, and mode 1 shows all the
        /// student's lessons. Each result is sorted newest first.
        /// </summary>
        private void Fill_theory(bool onlyUnbooked = false)
        {
            List<LessonDetail> theoryLogs = new List<LessonDetail>();
            if (_modul == 2 & onlyUnbooked)
            {
                theoryLogs = DbLesson.GetStudentLessons(_currStudent.StudentId).Where(r => r.ApropirateLesson()?.LessonIsBooked == 0).OrderByDescending(o => o.DateTime()).ToList();
            }
            else if (_modul == 2)
            {
                theoryLogs = DbLesson.GetStudentBookedLessonsDetails(_currStudent.StudentId).OrderByDescending(o => o.DateTime()).ToList();
            }
            else {
                theoryLogs = DbLesson.GetStudentLessons(_currStudent.StudentId).OrderByDescending(o => o.DateTime()).ToList();
            }
            //Show header if there is something
            _h1Name.Text = "Datum";
            _h2Name.Text = "Inhalt";
            _h3Name.Text = "Kl.";
            _headerLayout.Visibility = theoryLogs?.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Visibility = theoryLogs?.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Adapter = new LogListViewAdapter(_callContext, theoryLogs, _modul);
            System.GC.Collect();
            //Copy also the current list
            _currentList = theoryLogs != null ? new List<object>(theoryLogs) : new List<object>();
        }

        /// <summary>
        /// Tests are fetched fresh from the database rather than from _allLogs; a null result hides
        /// the header and list and leaves _currentList empty.
        /// </summary>
        private void Fill_test()
        {
            var testLogs = DbTest.GetStudentTests(_currStudent.StudentId);
            testLogs = testLogs?.OrderByDescending(o => o.DateTime).ToList();

            //Show header if there is something
            _h1Name.Text = "Datum";
            _h2Name.Text = "Art";
            _h3Name.Text = "Kl.";
            _headerLayout.Visibility = testLogs == null || testLogs.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Visibility = testLogs == null || testLogs.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Adapter = new LogListViewAdapter(_callContext, testLogs);
            System.GC.Collect();
            //Copy also the current list
            _currentList = testLogs != null ? new List<object>(testLogs) : new List<object>();
        }
        /// <summary>
        /// Calendar appointments are sorted by start time, newest first. These are the Calendar
        /// rows that the click handler's delete, edit and book branches act on.
        /// </summary>
        private void Fill_termins()
        {
            var calLogs = DbCalendar.GetStudentCalendars(_currStudent.StudentId);
            calLogs = calLogs?.OrderByDescending(o => o.StartDateTime).ToList();

            //Show header if there is something
            _h1Name.Text = "Datum";
            _h2Name.Text = "Fahrstunde";
            _h3Name.Text = "Kl.";
            _headerLayout.Visibility = calLogs == null || calLogs?.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Visibility = calLogs == null || calLogs?.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _logListView.Adapter = new LogListViewAdapter(_callContext, calLogs);
            System.GC.Collect();
            //Copy also the current list
            _currentList = calLogs != null ? new List<object>(calLogs) : new List<object>();
        }
    }
}
