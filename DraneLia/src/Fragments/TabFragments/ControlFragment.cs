/*
 * Shows one teacher's records for a single day (driving logs, payments, fees, notes, lessons,
 * tests, upload errors), filtered by the category chosen in a spinner. The date buttons, the date
 * picker, the teacher picker, the spinner, deletions and external refreshes all end in
 * SpinnerChanged. SpinnerChanged resets the column header, lets one Fill method query the database
 * and rebuild the list adapter, and then recomputes the minute totals. The shared state is _date,
 * _currenTeacher and _currentList, which must stay in step with the adapter because item clicks
 * index it by row position. The host context must be a MainTabPage; otherwise the app is
 * restarted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.Fragment.App;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using DraneLia.Fragments.EventFragments;
using DraneLia.Fragments.OtherFragmants;
using DraneLia.Library.Adapters;
using DraneLia.Library.Other;
using Java.Lang;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Exception = System.Exception;
using Application = Android.App.Application;
using Android.Content.PM;

namespace DraneLia.Fragments.TabFragments
{
    [Activity(Label = "Service", Theme = "@style/MyTheme", Icon = "@drawable/trans", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ControlFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Host passed in by the constructor below. It is cast to Activity and MainTabPage
        /// throughout, so it must be an activity of that type.
        /// </summary>
        private Context context;
        public ControlFragment(Context cont) => this.context = cont;
        /// <summary>
        /// Overwritten by every Fill method that reads logs; each call holds only the current
        /// teacher's logs for _date.
        /// </summary>
        private List<Log> _allLogs;
        private ListView _controListView;
        private Spinner _controlTypeSpinner;
        /// <summary>
        /// Loaded once, when the fragment is constructed. Later teacher changes in the database are
        /// not seen by the teacher picker until a new instance is made.
        /// </summary>
        private List<Teacher> _allTeachers = DbTeacher.GetInstructors();
        private Teacher _currenTeacher;
        /// <summary>
        /// Mirrors the rows handed to the current adapter, in the same order. The item click
        /// handler uses the clicked row position as an index into it, so every Fill method replaces
        /// it together with the adapter.
        /// </summary>
        private List<object> _currentList;
        /// <summary>
        /// Selected day including a time of day; day navigation keeps the time and shifts only the
        /// date.
        /// </summary>
        private DateTime _date;
        private TextView _h1Name, _h2Name, _h3Name, _h4Name, _minpraTextView, _minallTextView;
        private LinearLayout _headerLayout, _minutesLinearLayout;
        private Button _selectDateButton, _selectTeacherButton, _nextDateButton, _prevDateButton;
        /// <summary>
        /// Without a context every later cast of context would fail, so this constructor records
        /// the event, stores the Kontrolle resume point and schedules an app restart instead of
        /// working normally.
        /// </summary>
        public ControlFragment()
        {
          Analytics.TrackEvent("ControlFragment() consturction called", new Dictionary<string, string>
          {
            { "UserName", AppSettings.UserName.ToString() },
            { "Location", "ControlFragment()" }
          });
          AppSettings.ResumePoint = (int)ResumePoints.Kontrolle;
          RestartApp();
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
          base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
          // Inflated outside the try block, so a view is returned even when the setup below throws
          // part way through.
          var rootView = inflater.Inflate(Resource.Layout.Control, container, false);
          // Any failure during setup is reported to Crashes, and the partly wired view is still
          // returned.
          try
          {
            CrossCurrentActivity.Current.Init((Activity)context, savedInstanceState);
            UserDialogs.Init((Activity)context);
            _h1Name = rootView.FindViewById<TextView>(Resource.Id.feld_1_name);
            _h2Name = rootView.FindViewById<TextView>(Resource.Id.feld_2_name);
            _h3Name = rootView.FindViewById<TextView>(Resource.Id.feld_3_name);
            _h4Name = rootView.FindViewById<TextView>(Resource.Id.feld_4_name);
            _minpraTextView = rootView.FindViewById<TextView>(Resource.Id.minpra_textview);
            _minallTextView = rootView.FindViewById<TextView>(Resource.Id.minall_textview);
            _selectDateButton = rootView.FindViewById<Button>(Resource.Id.selectDateButton);
            _nextDateButton = rootView.FindViewById<Button>(Resource.Id.nextDateButton);
            _prevDateButton = rootView.FindViewById<Button>(Resource.Id.prevDateButton);
            _selectTeacherButton = rootView.FindViewById<Button>(Resource.Id.selectTeacherButton);
            _controlTypeSpinner = rootView.FindViewById<Spinner>(Resource.Id.controlSpinner);
            _headerLayout = rootView.FindViewById<LinearLayout>(Resource.Id.header_layout);
            var _heldLayout = rootView.FindViewById<LinearLayout>(Resource.Id.Held_layout);
            _minutesLinearLayout = rootView.FindViewById<LinearLayout>(Resource.Id.minutes_linearlayout);
            _controListView = rootView.FindViewById<ListView>(Resource.Id.control_listview);
            // Only the status bar height is used; it pads the top of the held layout so its
            // content starts below the status bar.
            GetContextActivity().GetFragmentDimensions(out _, out var statusbarHeight, out _);
            _heldLayout.SetPadding(0, statusbarHeight, 0, 0);
            _date = DateTime.Now.ToLocalTime();
            // Rounds the minutes down to a multiple of five, e.g. 14:37 gives 37 % 5 = 2, so the
            // value becomes 14:35. Seconds are left as they are.
            _date = _date.AddMinutes(-(_date.Minute % 5));
            _selectDateButton.Text = PortableGlobalHelper.ToGermanDateWithDay(_date);
            _currenTeacher = DbTeacher.GetCurrenTeacher();
            // Falls back to the first known teacher when no current teacher is stored. If the list
            // is empty too, the teacher stays null and the button text is null.
            if (_currenTeacher == null && _allTeachers.Count > 0)
            {
              _currenTeacher = _allTeachers[0];
            }
            // The spinner gets the further-training variant of the category list only when that
            // module is present.
            _controlTypeSpinner.Adapter = new ArrayAdapter<string>((Activity)context, Android.Resource.Layout.SimpleSpinnerDropDownItem, DbModule.HasThisModule((int)ModuleEnumaration.Weiterbildung) ? PortableConstants.KontrolleWBDropdown : PortableConstants.KontrolleDropdown);
            GC.Collect();
            _selectTeacherButton.Text = _currenTeacher?.ToString();
            ActionBarTitleInstallize();
            // No list is loaded directly here; all loading goes through the handlers wired below,
            // starting with the spinner's selection handler.
            _controlTypeSpinner.ItemSelected += _controlTypeSpinner_ItemSelected;
            _controListView.ItemClick += _controListView_ItemClick;
            _selectDateButton.Click += DateSelect_OnClick;
            _nextDateButton.Click += _nextDateButton_Click;
            _prevDateButton.Click += _prevDateButton_Click;
            _selectTeacherButton.Click += _selectTeacherButton_Click;
          }
          catch (Exception ex)
          {
            Crashes.TrackError(ex, new Dictionary<string, string>
            {
              { "UserName", AppSettings.UserName.ToString() },
              { "Location", "ControlFragment.OnCreateView" }
            });
          }
          return rootView;
        }

        /// <summary>
        /// Sets the host's action bar to the title "Service", a click handler that does nothing and
        /// a hidden dropdown.
        /// </summary>
        private void ActionBarTitleInstallize()
        {
          GetContextActivity().SetActionBarTitle("Service");
          GetContextActivity().SetActionBarClickHandler(() => { });
          GetContextActivity().SetActionBarDropdownVisibility(false);
        }

        private MainTabPage GetContextActivity()
        {
          if (context is MainTabPage activity)
            return activity;
          else
          {
            RestartApp();
            return new MainTabPage();//Not a solution but at least no crash request
          }
        }

        #region Events
        /// <summary>
        /// Moves one day back, keeps the time of day, and reloads whatever category the spinner
        /// currently shows.
        /// </summary>
        private void _prevDateButton_Click(object sender, EventArgs e)
        {
            _date = _date.AddDays(-1);
            _selectDateButton.Text = PortableGlobalHelper.ToGermanDateWithDay(_date);
            SpinnerChanged(_controlTypeSpinner.GetItemAtPosition(_controlTypeSpinner.SelectedItemPosition).ToString());
        }
        /// <summary>
        /// Same as the previous-day handler, but moves one day forward.
        /// </summary>
        private void _nextDateButton_Click(object sender, EventArgs e)
        {
            _date = _date.AddDays(1);
            _selectDateButton.Text = PortableGlobalHelper.ToGermanDateWithDay(_date);
            SpinnerChanged(_controlTypeSpinner.GetItemAtPosition(_controlTypeSpinner.SelectedItemPosition).ToString());
        }
        /// <summary>
        /// Offers a single "Löschen" action for the clicked row. Further-training lessons get no
        /// menu at all. Deleting needs either the current teacher's CanDeleteOtherLogs right or an
        /// unsynced Log. After a confirmation, lessons are refused with an alert, and logs are
        /// deleted through DbRepository. When a deleted log has a linked calendar entry, the user
        /// then chooses between deleting that entry and only unbooking it.
        /// </summary>
        private void _controListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {   
            // e.Position indexes _currentList, which relies on the list matching the adapter's row
            // order.
            if (_currentList[e.Position] is LessonDetail ld && ld.ApropirateLesson()?.LessonFWModule == (int)ModuleEnumaration.Weiterbildung)
                return;

            var items = new[] { "Löschen" };
            var builder = new AlertDialog.Builder(context);
            // Captured when the row is clicked. A non-null value means a lesson row, which is
            // later refused instead of deleted.
            var someObject = _currentList[e.Position] as LessonDetail;
            builder.SetItems(items, (o, einside) =>
            {
                if (einside.Which == 0)
                {
                    // Starts as true, so only a Log row can turn it false. Every other row type
                    // needs the CanDeleteOtherLogs right to be deleted.
                    var synced = true;

                    if (_currentList[e.Position] != null)
                    {
                        var currentLess = _currentList[e.Position] as Log;
                        if (currentLess != null)
                        {
                            synced = currentLess.Synced;
                        }
                    }

                    // For example, an unsynced Log passes even for a teacher without rights, while
                    // a synced Log or any lesson or test row needs CanDeleteOtherLogs == 1.
                    if (DbTeacher.GetCurrenTeacher()?.CanDeleteOtherLogs == 1 || !synced)
                    {
                        var valert2 = new AlertDialog.Builder(context);
                        valert2.SetMessage("Möchten Sie den Datensatz löschen?");
                        valert2.SetNegativeButton("Nein", (senderAlert, args2) =>
                        { });
                        valert2.SetPositiveButton("Ja", (senderAlert, args2) =>
                        {
                            // Set as soon as the user confirms, before the row type is checked, so
                            // a refused lesson deletion also sets it.
                            HomeFragment.reloadevents = true;
                            if (someObject == null)
                            {
                                // The return value decides the path: true continues with the
                                // calendar handling and a reload, false shows the billed-item
                                // error.
                                if (DbRepository.DeleteRecordAsync(_currentList[e.Position]))
                                {
                                    var log = _currentList[e.Position] as Log;
                                    if (log != null)
                                    {
                                        // Looks up a calendar entry linked to the deleted log.
                                        // Only when one exists is the second question asked.
                                        var cal = DbLog.GetCalendarFromLog(log);
                                        if (cal != null)
                                        {
                                            var valert = new AlertDialog.Builder(context);
                                            valert.SetMessage("Möchten Sie auch den geplanten Termin löschen?");
                                            valert.SetNegativeButton("Nein", async (senderAlert2, args3) =>
                                            {
                                                // Unbooks the entry, pushes it to the external
                                                // calendar, and stores the returned external id
                                                // before saving the record locally.
                                                cal.IsBooked = 0;
                                                cal.ExternaCalendarlID = await PortableCalendarHepler.CreateOrUpdateEventAsync(cal);
                                                DbRepository.Update(cal);
                                                // A synced entry is already known to the server, so
                                                // the booking state has to be corrected through the
                                                // upload queue.
                                                if (cal.Synced)
                                                {
                                                    // If a "bookevent" upload for this entry is still
                                                    // pending, removing it is enough; otherwise an
                                                    // "unbookevent" upload is queued.
                                                    var up = DbToUpload.GetToUploadByOriginalId("services/calendar", "bookevent", cal.CalendarId);
                                                    if (up != null)
                                                    {
                                                        DbToUpload.DeleteToUploadById(up.Id);
                                                    }
                                                    else
                                                    {
                                                        // StartDateTime.Value throws when the start time is
                                                        // null, so this branch needs calendar entries that
                                                        // have a start time.
                                                        DbRepository.Insert(new ToUpload
                                                        {
                                                            Controller = "tabcontent/calendar",
                                                            Function = "unbookevent",
                                                            Parameter = cal.CalendarId.ToString(),
                                                            Bemerkung = cal.CalendarTitle,
                                                            DateTime = cal.StartDateTime.Value
                                                        });
                                                    }
                                                }
                                                else
                                                {
                                                    // An unsynced entry still has its pending
                                                    // "createevent" upload. That upload is changed to
                                                    // unbooked and its failed flag is cleared, so it is
                                                    // sent in that state.
                                                    var up = DbToUpload.GetToUploadByOriginalId("services/calendar", "createevent", cal.CalendarId);
                                                    up.IsBooked = "0";
                                                    up.IsFailed = false;
                                                    DbRepository.Update(up);
                                                }
                                            });
                                            valert.SetPositiveButton("Ja", (senderAlert2, args3) =>
                                            {
                                                DbRepository.DeleteRecordAsync(cal);
                                            });
                                            valert.Show();
                                        }
                                    }
                                    // Reloads the list right after a successful delete. This
                                    // happens without waiting for the answer to the calendar
                                    // question, which is only shown, not awaited.
                                    SpinnerChanged(
                                                            _controlTypeSpinner.GetItemAtPosition(
                                                                _controlTypeSpinner.SelectedItemPosition).ToString());
                                }
                                else
                                {
                                    MyDialog.ItemBilledError();
                                }
                            }
                            else
                                UserDialogs.Instance.Alert("Diese Leistung kann nicht gelöscht oder geändert werden. Bitte löschen/ändern Sie am PC!", "Fehler !", "OK");
                        });
                        valert2.Show();
                    }
                    else
                    {
                        MyDialog dlg =
                            new MyDialog(context, "Achtung !", "Sie haben keine Rechte diese Leistung zu löschen!");
                        dlg.ShowDialog();
                    }
                }
            });
            builder.Show();
        }
        /// <summary>
        /// Public entry point that re-runs the current spinner category. Any exception is
        /// swallowed, for example when it is called before OnCreateView has assigned the spinner.
        /// </summary>
        public void Refresh()
        {
            try
            {
                SpinnerChanged(_controlTypeSpinner.GetItemAtPosition(_controlTypeSpinner.SelectedItemPosition).ToString());
            }
            catch
            {
                //ignored
            }
        }
        /// <summary>
        /// Reloads the stored current teacher when none is set, which also happens after "Alle" was
        /// picked. Only if the database has no current teacher either does the app restart.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (_currenTeacher == null)
            {
              _currenTeacher = DbTeacher.GetCurrenTeacher();
            }
            if (_currenTeacher == null)
              RestartApp();
        }

        /// <summary>
        /// Relaunches the app from its own launch intent. Task.Run moves the work off the caller,
        /// and the Handler posts the start back to the main looper. NewTask is needed because the
        /// start comes from the application context, not from an activity. ClearTask and ClearTop
        /// drop the existing activity stack. The analytics event is sent from the background task
        /// and may go out before the posted start runs.
        /// </summary>
        private void RestartApp()
        {
            Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                  var intent = Application.Context.PackageManager.GetLaunchIntentForPackage(Application.Context.PackageName);
                  intent.AddFlags(ActivityFlags.ClearTask);
                  intent.AddFlags(ActivityFlags.ClearTop);
                  intent.AddFlags(ActivityFlags.NewTask);
                  Application.Context.StartActivity(intent);
                });
              Analytics.TrackEvent("AppRestarted ControlActivity", new Dictionary<string, string>
              {
                { "UserName", AppSettings.UserName.ToString() }
              });
            });
        }

        /// <summary>
        /// Passes the label of the chosen spinner item on to SpinnerChanged.
        /// </summary>
        private void _controlTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = (Spinner) sender;
            var selectedString = spinner.GetItemAtPosition(e.Position).ToString();
            SpinnerChanged(selectedString);
        }
        /// <summary>
        /// Central reload: the header is reset first, so each Fill method only sets the columns
        /// that differ from the default. The label is matched in lower case. A label that matches
        /// no case leaves the previous adapter and _currentList in place, but the minutes are still
        /// recomputed. Exceptions from any step are reported to Crashes and stop the remaining
        /// steps.
        /// </summary>
        private void SpinnerChanged(string selectedString)
        {
            try
            {
                RefresHeader();
                switch (selectedString.ToLower())
                {
                    case "fahrstunden":
                        Fill_fahrstunden();
                        break;

                    case "zahlungen":
                        Fill_zahlingen();
                        break;

                    case "gebühren":
                        Fill_gebuhren();
                        break;

                    case "gesamtübersicht":
                        Fill_all();
                        break;

                    case "notizen":
                        Fill_coments();
                        break;

                    case "theoriestunden":
                        Fill_theory();
                        break;

                    case "weiterbildung":
                        Fill_WB();
                        break;

                    case "prüfungen":
                        Fill_test();
                        break;
                }
                // Runs after the Fill method, because the totals are computed from the
                // _currentList it has just set.
                RefreshMinutes();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName.ToString() }
                });
            }
        }
        /// <summary>
        /// Both totals are computed from the rows currently shown. The second call passes true and
        /// feeds the "Gesamt" label, while the first feeds "Praktisch".
        /// </summary>
        private void RefreshMinutes()
        {
            _minpraTextView.Text = "Praktisch: " +
                                   (DbTeacher.CalculateTeachersLogMinutes(_currentList)) +
                                   " min.";
            _minallTextView.Text = "Gesamt: " + DbTeacher.CalculateTeachersLogMinutes(_currentList, true) +
                                   " min.";
        }
        /// <summary>
        /// Keeps only the lessons whose lesson module is further training, newest first, with the
        /// header "Text" in the third column.
        /// </summary>
        private  void Fill_WB()
        {
            List<LessonDetail> logList =
                DbLesson.GetTeacherLessons(_currenTeacher?.TeacherId, _date)
                    ?.Where(r => r.ApropirateLesson()?.LessonFWModule ==
                                 (int)ModuleEnumaration.Weiterbildung)
                    ?.OrderByDescending(o => o.DateTime()).ToList();

            _headerLayout.Visibility = logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _controListView.Visibility = logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;

            _h3Name.Text = "Text";
            _controListView.Adapter = new ControlListViewAdapter(context, logList, true);
            GC.Collect();
            _currentList = logList != null ? new List<object>(logList) : new List<object>();
        }
        /// <summary>
        /// Builds the overview from four sources: logs, lessons, tests and upload errors for the
        /// teacher and day. Upload errors are queried by the date as a "dd.MM.yyyy" string. Tests
        /// and uploads are added only when not null.
        /// </summary>
        private void Fill_all()
        {
            var controlList = new List<object>();
            _allLogs =
                DbLog.GetTeachertLogs(_currenTeacher?.TeacherId, _date);
            controlList.AddRange(_allLogs);
            controlList.AddRange(DbLesson.GetTeacherLessons(_currenTeacher?.TeacherId, _date));
            var teacherTests = DbTest.GetTeacherTests(_currenTeacher?.TeacherId, _date);
            var teacherUploads = DbToUpload.GetTeacherUploadErrors(_currenTeacher?.TeacherId, _date.ToString("dd.MM.yyyy"));
            if (teacherTests != null)
                controlList.AddRange(teacherTests);
                
            if (teacherUploads != null)
              controlList.AddRange(teacherUploads);
            // Compares p2 with p1, so the list is ordered newest first. An entry at 15:00 comes
            // before one at 09:30.
            controlList.Sort((p1, p2) => PortableGlobalHelper.GetObjectPropertyDateTime(p2).CompareTo(PortableGlobalHelper.GetObjectPropertyDateTime(p1)));
            _headerLayout.Visibility = controlList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _controListView.Visibility = controlList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _controListView.Adapter = new ControlListViewAdapter(context, controlList, true);            
            GC.Collect();
            _currentList = new List<object>(controlList);
        }

        /// <summary>
        /// Collects the logs of each driving log type and then sorts all of them together. The sort
        /// inside the loop is overridden by the final sort.
        /// </summary>
        private void Fill_fahrstunden()
        {
            _allLogs =
                DbLog.GetTeachertLogs(_currenTeacher?.TeacherId, _date);
            List<Log> logList = new List<Log>();
            foreach (var drivingLogType in DbLogType.GetDrivingLogTypes())
            {
                logList.AddRange(_allLogs?.FindAll(s => s.LogType == drivingLogType.log_type_id)
                    .OrderByDescending(o => o.DateTime).ToList());
            }

            logList = logList?.OrderByDescending(o => o.DateTime).ToList();
            _headerLayout.Visibility = logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _controListView.Visibility = logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            // Header becomes Zeit/Min/Kunden/Art with weights 20/15/35/30, which still add up to
            // 100 like the default.
            _h2Name.Text = "Min";
            _h2Name.LayoutParameters = new LinearLayout.LayoutParams(0, -1) { Weight = 15 };
            _h3Name.LayoutParameters = new LinearLayout.LayoutParams(0, -1) { Weight = 35 };
            _h3Name.Text = "Kunden";
            _h4Name.Text = "Art";
            _controListView.Adapter = new ControlListViewAdapter(context, logList, false);            
            GC.Collect();
            _currentList = new List<object>(logList);
        }
        /// <summary>
        /// Same pattern as the driving logs, but for log types whose idiom is "payment". The second
        /// column is headed "Konto" and the widths are 20/15/35/30.
        /// </summary>
        private  void Fill_zahlingen()
        {
            _allLogs =
                DbLog.GetTeachertLogs(_currenTeacher?.TeacherId, _date);
            List<Log> logList = new List<Log>();
            foreach (var drivingLogType in DbLogType.GetAllLogTypes()
                ?.FindAll(r => r.log_type_idiom == "payment"))
            {
                logList.AddRange(_allLogs
                    ?.FindAll(s => s.LogType == drivingLogType.log_type_id)
                    .OrderByDescending(o => o.DateTime).ToList());
            }

            logList = logList?.OrderByDescending(o => o.DateTime).ToList();
            _headerLayout.Visibility = logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _controListView.Visibility = logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _h2Name.Text = "Konto";
            _h2Name.LayoutParameters = new LinearLayout.LayoutParams(0, -1) { Weight = 15 };
            _h3Name.LayoutParameters = new LinearLayout.LayoutParams(0, -1) { Weight = 35 };
            _controListView.Adapter = new ControlListViewAdapter(context, logList, false);            
            GC.Collect();
            _currentList = new List<object>(logList);
        }
        /// <summary>
        /// Takes only the three fee log types, newest first, and keeps the default header.
        /// </summary>
        private void Fill_gebuhren()
        {
            _allLogs =
                DbLog.GetTeachertLogs(_currenTeacher?.TeacherId, _date);

            var logList = _allLogs
                ?.FindAll(s => s.LogType == (int)LogTypeId.Fuhrungszeugnis ||
                               s.LogType == (int)LogTypeId.Jugendführungszeugnis ||
                               s.LogType == (int)LogTypeId.Referalgebuhren)
                .OrderByDescending(o => o.DateTime).ToList();


            _headerLayout.Visibility = logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _controListView.Visibility = logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;


            _controListView.Adapter = new ControlListViewAdapter(context, logList, false);            
            _currentList = new List<object>(logList);
        }
        /// <summary>
        /// Collects logs of the log types whose idiom is "note".
        /// </summary>
        private void Fill_coments()
        {
            _allLogs = DbLog.GetTeachertLogs(_currenTeacher?.TeacherId, _date);
            List<Log> logList = new List<Log>();
            foreach (var drivingLogType in DbLogType.GetAllLogTypes()
                ?.FindAll(r => r.log_type_idiom == "note"))
            {
                logList.AddRange(
                    _allLogs
                        .FindAll(s => s.LogType == drivingLogType.log_type_id)
                        .OrderByDescending(o => o.DateTime).ToList());
            }

            logList = logList?.OrderByDescending(o => o.DateTime).ToList();
            _headerLayout.Visibility = logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _controListView.Visibility = logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            // Hides the second column and widens the fourth to 40, so the visible weights are 20 +
            // 40 + 40 = 100.
            _h2Name.Visibility = ViewStates.Gone;
            _h4Name.LayoutParameters = new LinearLayout.LayoutParams(0, -1) { Weight = 40 };
            _h3Name.Text = "Kunden";
            _h4Name.Text = "Inhalt";
            _controListView.Adapter = new ControlListViewAdapter(context, logList, false);
            GC.Collect();
            _currentList = new List<object>(logList);
        }
        /// <summary>
        /// Keeps only the lessons whose module is Teorie. A null query result hides the list, and
        /// _currentList becomes an empty list.
        /// </summary>
        private void Fill_theory()
        {         
            List<LessonDetail> logList =
                DbLesson.GetTeacherLessons(
                        _currenTeacher?.TeacherId, _date)
                    ?.Where(r => r.ApropirateLesson()?.LessonFWModule ==
                                 (int)ModuleEnumaration.Teorie)
                    ?.OrderByDescending(o => o.DateTime()).ToList();

            _headerLayout.Visibility = logList == null || logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _controListView.Visibility = logList == null|| logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            // Hides the second column and widens the third to 50, so the visible weights are 20 +
            // 50 + 30 = 100.
            _h2Name.Visibility = ViewStates.Gone;
            _h3Name.LayoutParameters = new LinearLayout.LayoutParams(0, -1)
            {
                Weight = 50
            };
            _h3Name.Text = "Kl.";
            _h4Name.Text = "Min.";
            _controListView.Adapter = new ControlListViewAdapter(context, logList, false);
            
            GC.Collect();
            _currentList = logList != null ? new List<object>(logList) : new List<object>();
        }
        /// <summary>
        /// Shows the teacher's tests for the day, newest first, using the same 20/50/30 column
        /// layout as the theory lessons.
        /// </summary>
        private void Fill_test()
        {
            List<TestDetail> logList =
                DbTest.GetTeacherTests(_currenTeacher?.TeacherId, _date)
                    ?.OrderByDescending(o => o.DateTime).ToList();
            _headerLayout.Visibility = logList == null || logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _controListView.Visibility = logList == null || logList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _h2Name.Visibility = ViewStates.Gone;
            _h3Name.LayoutParameters = new LinearLayout.LayoutParams(0, -1)
            {
                Weight = 50
            };
            _h3Name.Text = "Kunden";
            _h4Name.Text = "Kl.";
            _controListView.Adapter = new ControlListViewAdapter(context, logList, false);
            GC.Collect();
            _currentList = logList != null ? new List<object>(logList) : new List<object>();
        }
        /// <summary>
        /// Builds a picker with "Alle" at index 0 and the non-archived teachers after it. Each
        /// choice reloads the current category for that teacher.
        /// </summary>
        private void _selectTeacherButton_Click(object sender, EventArgs e)
        {

            var teachersNames = new List<string>() {"Alle"};
            List<Teacher> allTeachers = _allTeachers.FindAll(r => r.IsTeacherArchived == 0);
            teachersNames.AddRange(allTeachers.Select(teacher => teacher.ToString()));
            var builder = new AlertDialog.Builder(context);
            builder.SetItems(teachersNames.ToArray(), (o, einter) =>
            {
                // The list shift is undone by subtracting one, e.g. Which = 2 selects
                // allTeachers[1]. "Alle" sets the teacher to null, so the queries receive a null
                // teacher id and the minute totals are hidden.
                _currenTeacher = einter.Which == 0 ? null : allTeachers[einter.Which - 1];
                _minutesLinearLayout.Visibility = einter.Which == 0 ? ViewStates.Gone : ViewStates.Visible;
                _selectTeacherButton.Text = _currenTeacher?.ToString() ?? "Alle";
                SpinnerChanged(
                    _controlTypeSpinner.GetItemAtPosition(
                        _controlTypeSpinner.SelectedItemPosition).ToString());
            });
            builder.Show();
        }
        /// <summary>
        /// Opens a date picker preset to _date. Its callback updates the button text and _date
        /// through the ref parameter, then reloads the current category. Errors while opening the
        /// picker are reported to Crashes.
        /// </summary>
        private void DateSelect_OnClick(object sender, EventArgs eventArgs)
        {
            try
            {
              var newFragment = DatePickerFragment.NewInstance(
                      delegate(DateTime time)
                      {
                          StaticGlobalHelper.DateSelectOnClick(_selectDateButton, time, ref _date, true);
                          SpinnerChanged(
                              _controlTypeSpinner.GetItemAtPosition(
                                  _controlTypeSpinner.SelectedItemPosition).ToString());
                      }, _date);
                // Uses the platform FragmentManager of the host activity, not the support manager
                // used for the new-entry dialog below.
                newFragment.Show(((Activity)context).FragmentManager, DatePickerFragment.TAG);
            }
            catch (Exception ex)
            {
              Crashes.TrackError(ex, new Dictionary<string, string>
              {
                { "UserName", AppSettings.UserName.ToString() },
                { "Location", "ControlActivity.DateSelect_OnClick" }
              });
            }
          
        }
        /// <summary>
        /// Restores the default header Zeit/Art/Kunden/Betrag with all four columns visible and
        /// weights 20/10/40/30 (sum 100). The Fill methods then change only what differs.
        /// </summary>
        private void RefresHeader()
        {
            _h1Name.LayoutParameters = new LinearLayout.LayoutParams(0, -1)
            {
                Weight = 20
            };
            _h2Name.LayoutParameters = new LinearLayout.LayoutParams(0, -1)
            {
                Weight = 10
            };
            _h3Name.LayoutParameters = new LinearLayout.LayoutParams(0, -1)
            {
                Weight = 40
            };
            _h4Name.LayoutParameters = new LinearLayout.LayoutParams(0, -1)
            {
                Weight = 30
            };
            _h1Name.Visibility = ViewStates.Visible;
            _h2Name.Visibility = ViewStates.Visible;
            _h3Name.Visibility = ViewStates.Visible;
            _h4Name.Visibility = ViewStates.Visible;
            _h1Name.Text = "Zeit";
            _h2Name.Text = "Art";
            _h3Name.Text = "Kunden";
            _h4Name.Text = "Betrag";
        }
        #endregion
        /// <summary>
        /// Inflates the teacher menu into the given menu through the host activity. The event and
        /// filter items are hidden, and the new-entry item is always shown in the action bar.
        /// </summary>
        public void CreateMenu(IMenu menu)
        {
            ((Activity) GetContextActivity()).MenuInflater.Inflate(Resource.Menu.TeacherActivityMenu, menu);
            menu.FindItem(Resource.Id.action_event).SetVisible(false);
            menu.FindItem(Resource.Id.action_new_lession).SetShowAsAction(ShowAsAction.Always);
            menu.FindItem(Resource.Id.action_filter).SetVisible(false);
        }

        /// <summary>
        /// Both new-entry item ids open the same dialog for the selected date, with Refresh as its
        /// callback so the list reloads afterwards. The result of the base handler is returned for
        /// every item.
        /// </summary>
        public bool MenuSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_new_lession:
                case Resource.Id.action_new_lession_v2:
                    var dialogFragment =
                        new NewLeistungClick((MainTabPage) context, _date, Refresh, null);
                    dialogFragment.SetStyle((int) DialogFragmentStyle.Normal, Resource.Style.Dialog);
                    dialogFragment.Show(((MainTabPage)context).SupportFragmentManager, "modalMenu");
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// Reloads the list after any activity result, whatever the request or result code.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            Refresh();
        }

    }
}
