/*
 * Shows a scrollable day, three-day or five-day calendar of appointments for either a teacher or a
 * vehicle, switched by two header tabs and an action-bar dropdown. Static fields hold the chosen
 * teacher, vehicle, mode, date and view type between instances and are copied to MCalendarFragment
 * when switching views. The week view pulls events through OnWeekChange one period at a time, and
 * each period covers loadRange days counted from ZeroDate. Results are cached in _loadedMonths by
 * period index. CreateWeekViewEventsByPeriod queries the database, adds per-day minute summaries
 * and holidays, and patches the cache. UpdateTableEvents and OnActivityResult refresh the affected
 * days after an appointment is edited.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Com.Taltetix.Weekview;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Text.Format;
using Android.Graphics;
using Android.Util;
using Plugin.CurrentActivity;
using DraneLia.Library.Other;
using Portable.ORM.Db;
using Portable.Helpers;
using Acr.UserDialogs;
using Java.Util;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using Portable.Library.Other;
using Java.Text;
using AndroidX.Core.Content;
using Portable.ORM.Model;
using WeekView = Com.Taltetix.Weekview.WeekView;
using Calendar = Java.Util.Calendar;
using View = Android.Views.View;
using Color = Android.Graphics.Color;
using DraneLia.Library;
using Android.Content;
using AndroidX.Fragment.App;

namespace DraneLia.Fragments.TabFragments
{
    /// <summary>
    /// Implements the week view's event-click callback and its week-change callback, which asks for
    /// the events of one period index at a time.
    /// </summary>
    [Activity(Label = "WeekViewFragment", Theme = "@style/MyTheme", Icon = "@drawable/baseline_arrow_drop_down_24", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class WeekViewFragment : AndroidX.Fragment.App.Fragment, WeekView.IEventClickListener, WeekLoader.IWeekChangeListener
    {
        #region variables
        WeekView mWeekView;
        /// <summary>
        /// Current layout mode: 1, 3 or 7. Mode 7 shows only five visible days, and
        /// ShowCalendarByDayNumber compares against this value to skip re-applying the same mode.
        /// </summary>
        public static int mWeekViewType = 3;
        public static DateTime _selectedDate;
        LinearLayout _benutzerHeaderLayout, _fahrzeugHeaderLayout;
        LinearLayout mainLayout;
        private View _benutzerLine = null;
        private View _fahrzeugLine = null;
        Android.Graphics.Color _primaryColor;
        /// <summary>
        /// Cache of loaded events keyed by the period index the week view passes to OnWeekChange.
        /// Any path that changes the teacher, vehicle or mode clears it so every period is queried
        /// again.
        /// </summary>
        private List<YearMonthEvents> _loadedMonths = new List<YearMonthEvents>();
        /// <summary>
        /// Gate for OnWeekChange: until UpdateTableEvents has set this, uncached periods return an
        /// empty list and nothing is stored in the cache.
        /// </summary>
        private bool isLoaded = false;
        IProgressDialog pbar;
        /// <summary>
        /// Counts OnWeekChange calls since the last UpdateTableEvents reset it to 0; the progress
        /// dialog is hidden once it reaches 3.
        /// </summary>
        private int loadedMonth = -1;
        /// <summary>
        /// The event last tapped in OnEventClick. After the edit dialog closes, UpdateTableEvents
        /// and OnActivityResult use its old start time to reload the day it came from, then
        /// UpdateTableEvents clears it.
        /// </summary>
        WeekViewEvent _editingWVEvent;
        public static bool isVehicle = false;
        /// <summary>
        /// -1 means no period has been requested yet; the first OnWeekChange call stores its period
        /// index here and treats that period as the anchor for all others.
        /// </summary>
        private int DefaultPeriodIndex = -1;
        /// <summary>
        /// Number of days per period. The same value is given to the week view's change listener
        /// and used by OnWeekChange and GetPeriodIndex, so the three must stay equal.
        /// </summary>
        private int loadRange = 5;
        /// <summary>
        /// Anchor date for period windows. Period index DefaultPeriodIndex + k covers ZeroDate - 1
        /// + 5k through ZeroDate + 3 + 5k.
        /// </summary>
        private DateTime ZeroDate = DateTime.Now;
        public static Teacher _currenTeacher;
        public static Portable.ORM.Model.Vehicle _currenVehicle;

        private Context context;

        #endregion

        /// <summary>
        /// The context must be a MainTabPage, because GetContextActivity restarts the app for
        /// anything else.
        /// </summary>
        public WeekViewFragment(Context cont)
        {
            context = cont;
        }

        /// <summary>
        /// Without a context the fragment cannot reach its host page, so this constructor records
        /// an analytics event, sets AppSettings.ResumePoint and relaunches the app.
        /// </summary>
        public WeekViewFragment()
        {
            Analytics.TrackEvent("WeekViewFragment() consturction called", new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "WeekViewFragment()" } });
            AppSettings.ResumePoint = 2;
            RestartApp();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.weekview_fragment_layout, container, false);

            try
            {
                // The current-activity plugin and the dialog library are bound to the host page
                // here, before the progress dialog is created and any alerts are shown.
                CrossCurrentActivity.Current.Init(GetContextActivity(), savedInstanceState);
                Acr.UserDialogs.UserDialogs.Init(GetContextActivity());

                int topFixedLayoutHeight, navigationBarHeight, toolBarHeight;
                mainLayout = rootView.FindViewById<LinearLayout>(Resource.Id.MCalendarMainLayout);
                _benutzerHeaderLayout = rootView.FindViewById<LinearLayout>(Resource.Id.btnUserPick);
                _fahrzeugHeaderLayout = rootView.FindViewById<LinearLayout>(Resource.Id.btnVehiclePick);
                _benutzerLine = rootView.FindViewById<View>(Resource.Id.viewUserPick);
                _fahrzeugLine = rootView.FindViewById<View>(Resource.Id.viewVehiclePick);
                // Only the navigation bar height is used: it becomes the top padding so the
                // calendar starts below it.
                GetContextActivity().GetFragmentDimensions(out topFixedLayoutHeight, out navigationBarHeight, out toolBarHeight);
                mainLayout.SetPadding(0, navigationBarHeight, 0, 0);
                _selectedDate = DateTime.Now;
                // A teacher kept from an earlier instance is shown again only if the logged-in
                // teacher may still see that teacher; otherwise the selection falls back to the
                // logged-in teacher.
                if (_currenTeacher == null)
                {
                    _currenTeacher = DbTeacher.GetCurrenTeacher();
                }
                else
                {
                    Teacher logedTeacher = DbTeacher.GetCurrenTeacher();
                    bool canSee = DbCanSee.CanSee(logedTeacher.TeacherId, _currenTeacher.TeacherId);
                    if (!canSee)
                    {
                        _currenTeacher = logedTeacher;
                    }
                }
                // Re-resolves the static vehicle against the current teacher's vehicles, so a
                // vehicle that is no longer assigned becomes null.
                VehicleConfig();
                // _selectedDate was just set to now, so ZeroDate becomes today's midnight here.
                // OnWeekChange replaces it on its first call.
                if (_selectedDate == DateTime.MinValue)
                {
                    _selectedDate = DateTime.Now;
                    ZeroDate = _selectedDate.Date;
                }
                else
                {
                    ZeroDate = _selectedDate.Date;
                }

                if (!isVehicle)
                {
                    if (_currenTeacher == null)
                    {
                        _currenTeacher = DbTeacher.GetCurrenTeacher();
                    }
                }
                else
                {
                    // In vehicle mode, passing true turns vehicle mode off when no vehicle could
                    // be resolved, so the teacher calendar is shown instead.
                    VehicleConfig(true);
                }



                // Created hidden; UpdateTableEvents shows it and HideLoader closes it after enough
                // periods have been served.
                pbar = UserDialogs.Instance.Progress(new ProgressDialogConfig
                {
                    Title = "Wird geladen",
                    AutoShow = false
                });
                _primaryColor = new Color(ContextCompat.GetColor(GetContextActivity(), Resource.Color.colorPrimary));

                mWeekView = (WeekView)rootView.FindViewById(Resource.Id.weekView);

                mWeekView.SetOnEventClickListener(this);
                // Registers OnWeekChange as the source of events, using loadRange as the number of
                // days per period.
                mWeekView.SetWeekChangeListener(this, loadRange);
                mWeekView.EmptyViewClick += MWeekView_EmptyViewClick;

                setupDateTimeInterpreter(false);

                mWeekView.GoToDate(ConvertToJavaCalendar(_selectedDate));
                mWeekView.GoToHour(8);
                mWeekView.ShowDistinctWeekendColor = true;
                mWeekView.ShowDistinctPastFutureColor = true;
                mWeekView.ShowNowLine = true;
                // The type is set to 3 before the call, so ShowCalendarByDayNumber(3) finds no
                // change and leaves the view's own dimensions untouched.
                mWeekViewType = 3;
                ShowCalendarByDayNumber(mWeekViewType);

                ActionBarTitleInstallize();

                _benutzerHeaderLayout.Click += _benutzerHeaderLayout_Click;
                _fahrzeugHeaderLayout.Click += _fahrzeugHeaderLayout_Click;
                // Colours the underline of the active tab, which depends on isVehicle as decided
                // above.
                TabLinePosition();
                // Triggers the first data load through UpdateTableEvents, after the listeners and
                // the date interpreter are in place.
                OnResume();

            }
            catch (System.Exception ex)
            {
                // Any failure during setup is reported with the user name and a location tag; the
                // inflated view is still returned, possibly only partly wired.
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "WeekViewFragment.OnCreateView" } });
            }
            return rootView;
        }

        /// <summary>
        /// Builds the week view's working-hour bands from the teacher's stored hours, converting
        /// each weekday to a Java calendar day number. Vehicle mode gets an empty list. If an error
        /// occurs, the hours collected up to that point are returned.
        /// </summary>
        private List<Com.Taltetix.Weekview.WeekWorkingHours> SetWorkingHours()
        {
            List<Com.Taltetix.Weekview.WeekWorkingHours> ret = new List<Com.Taltetix.Weekview.WeekWorkingHours>();
            try
            {
                if (!isVehicle)
                {
                    List<WorkingHours> workingHours = DbWorkingHours.GetTeacherWorkingHours(_currenTeacher.TeacherId);
                    foreach (WorkingHours w in workingHours)
                    {
                        ret.Add(new WeekWorkingHours(w.WeekDay.GetDayOfWeekForJavaCalendarNumber(), w.StartTime, w.EndTime, w.IsWorking == 1));
                    }
                }

            }
            catch { }
            return ret;
        }

        /// <summary>
        /// Callers always get a non-null page. If the context is not a MainTabPage, a relaunch is
        /// queued and a new, unattached MainTabPage is returned so the call chain can continue
        /// until the restart happens.
        /// </summary>
        MainTabPage GetContextActivity()
        {
            if (context is MainTabPage)
            {
                return (MainTabPage)context;
            }
            RestartApp();
            return new MainTabPage();
        }

        /// <summary>
        /// Sets the action-bar title to the selected vehicle or teacher and attaches the picker
        /// handler. The dropdown arrow shows only when there is something to pick. The working-hour
        /// bands are refreshed at the end, because they depend on the current mode and teacher.
        /// </summary>
        private void ActionBarTitleInstallize()
        {
            if (isVehicle)
            {
                GetContextActivity().SetActionBarTitle(_currenVehicle?.ToString());
                GetContextActivity().SetActionBarClickHandler(GetActionBarTitle_Click());
                GetContextActivity().SetActionBarDropdownVisibility(DbVehicle.GetCurrentTeacherVehicles(true).Count > 0);
            }
            else
            {
                GetContextActivity().SetActionBarTitle(_currenTeacher?.ToString());
                GetContextActivity().SetActionBarClickHandler(GetActionBarTitle_Click());
                GetContextActivity().SetActionBarDropdownVisibility(GetCanseeTeachers()?.Count > 0);
            }
            mWeekView?.SetWeekWorkingHours(SetWorkingHours());
        }

        /// <summary>
        /// Returns the teachers that the logged-in teacher's permission rows grant, mapping each
        /// row's CanSeeId to a teacher. The list is empty when nobody is logged in.
        /// </summary>
        private List<Teacher> GetCanseeTeachers()
        {
            Teacher logedInTeacher = DbTeacher.GetCurrenTeacher();
            List<Teacher> ret = new List<Teacher>();
            if (logedInTeacher != null)
            {
                List<CanSee> currListCanSee = DbCanSee.GetPermission(logedInTeacher.TeacherId);
                foreach (CanSee c in currListCanSee)
                {
                    if (c.TeacherId == logedInTeacher.TeacherId)
                    {
                        ret.Add(DbTeacher.GetTeacherById(c.CanSeeId));
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the handler for tapping the action-bar title: a list dialog of the teacher's
        /// vehicles in vehicle mode, or of the visible teachers otherwise. Picking an entry
        /// replaces the static selection, empties the cache and reloads.
        /// </summary>
        private Action GetActionBarTitle_Click()
        {
            return () =>
            {
                try
                {
                    if (isVehicle) //Bei Vehicle view multiple
                    {
                        List<Portable.ORM.Model.Vehicle> currListVehicles = DbVehicle.GetCurrentTeacherVehicles(true);
                        string[] fahrzeuge = new string[currListVehicles.Count];
                        for (int i = 0; i < currListVehicles.Count; i++)
                        {
                            fahrzeuge[i] = currListVehicles[i].ToString();
                        }
                        new AlertDialog.Builder(GetContextActivity()).SetItems(fahrzeuge, async (o, einside) =>
                        {
                            _currenVehicle = currListVehicles[einside.Which];
                            _loadedMonths.Clear();
                            UpdateTableEvents();
                        }).Show();
                    }
                    else
                    {
                        List<Teacher> currListTeachers = GetCanseeTeachers();
                        // The teacher dialog opens only when at least one other teacher is
                        // visible; the vehicle dialog above has no such check.
                        if (currListTeachers.Count() > 0)
                        {
                            string[] lehrers = new string[currListTeachers.Count];
                            for (int i = 0; i < currListTeachers.Count; i++)
                            {
                                lehrers[i] = currListTeachers[i].ToString();
                            }
                            new AlertDialog.Builder(GetContextActivity()).SetItems(lehrers, async (o, einside) =>
                            {
                                _currenTeacher = currListTeachers[einside.Which];
                                _loadedMonths.Clear();
                                UpdateTableEvents();
                            }).Show();
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "WeekviewActivity.GetActionBarTitle_Click" } });
                }
            };
        }
        /// <summary>
        /// Every time the fragment resumes, it makes sure a teacher is selected, restarts the app
        /// if none can be found, and reloads the visible periods.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (_currenTeacher == null)
            {
                _currenTeacher = DbTeacher.GetCurrenTeacher();
            }

            if (_currenTeacher == null)
            {
                RestartApp();
            }
            UpdateTableEvents();

        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            // Closes the progress dialog so it does not stay on screen after the fragment is gone.
            HideLoader();
        }
        private void RestartApp()
        {
            // The restart is queued on the main thread; ClearTask with
            // NewTask clears the old task before the launch activity starts.
            Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    Intent intent = Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(Android.App.Application.Context.PackageName);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.NewTask);
                    intent.AddFlags(ActivityFlags.ClearTask);
                    Android.App.Application.Context.StartActivity(intent);
                });
                // Runs on the background task, not inside the posted block, so the event may be
                // sent before the relaunch runs.
                Analytics.TrackEvent("AppRestarted WeekViewFragment", new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
            });
        }
        /// <summary>
        /// When no vehicle is set, the first vehicle is taken. Otherwise the stored vehicle is
        /// looked up again by id among the current teacher's vehicles, and it becomes null if it is
        /// no longer assigned. Only when checkIsVehcile is true does vehicle mode follow the
        /// result.
        /// </summary>
        private void VehicleConfig(bool checkIsVehcile = false)
        {
            try
            {
                if (_currenVehicle == null)
                {
                    _currenVehicle = DbVehicle.GetFirstVehicle();
                }
                else
                {
                    _currenVehicle = DbVehicle.GetCurrentTeacherVehicles(true).Find(r => r.vehicle_id == _currenVehicle.vehicle_id);
                }

                if (checkIsVehcile)
                {
                    isVehicle = _currenVehicle != null;
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "WeekviewActivity.VehicleConfig" } });
            }
        }
        private void _fahrzeugHeaderLayout_Click(object sender, EventArgs e)
        {
            // Keeps a previously chosen vehicle and falls back to the first one otherwise.
            _currenVehicle = _currenVehicle ?? DbVehicle.GetFirstVehicle();
            if (_currenVehicle != null)
            {
                isVehicle = true;
                TabLinePosition();
                _loadedMonths.Clear();
                UpdateTableEvents();
            }
            else
            {
                isVehicle = false;
                // With no vehicle available, the alert says whether the school has no vehicles at
                // all or only none assigned to this user.
                if (DbVehicle.GetAllVehicles(false).Count() == 0)
                {
                    UserDialogs.Instance.Alert("In Ihrer Fahrschule sind keine Fahrzeuge konfiguriert", "Oops!", null);
                }
                else
                {
                    UserDialogs.Instance.Alert("Ihnen sind keine Fahrzeuge zugewiesen", "Oops!", null);
                }
            }
        }
        private void _benutzerHeaderLayout_Click(object sender, EventArgs e)
        {
            // Switches to teacher mode and refills the whole cache for the kept or logged-in
            // teacher.
            isVehicle = false;
            TabLinePosition();
            _loadedMonths.Clear();
            _currenTeacher = _currenTeacher ?? DbTeacher.GetCurrenTeacher();
            UpdateTableEvents();
        }
        /// <summary>
        /// The active tab's underline takes the primary colour and the other one white.
        /// </summary>
        private void TabLinePosition()
        {
            if (isVehicle)
            {
                _benutzerLine.SetBackgroundColor(Color.White);
                _fahrzeugLine.SetBackgroundColor(_primaryColor);
            }
            else
            {
                _benutzerLine.SetBackgroundColor(_primaryColor);
                _fahrzeugLine.SetBackgroundColor(Color.White);
            }
        }
        private void MWeekView_EmptyViewClick(object sender, WeekView.EmptyViewClickEventArgs e)
        {
            try
            {
                _selectedDate = PortableGlobalHelper.JavaTimeStampToDateTime(e.P0.TimeInMillis);
                // Rounds the tapped minute down to the hour or half hour, so a new appointment
                // starts on a slot: 14:31 becomes 14:30, while 14:30 and 14:10 become 14:00.
                var date = new DateTime(_selectedDate.Year, _selectedDate.Month, _selectedDate.Day, _selectedDate.Hour, _selectedDate.Minute > 30 ? 30 : 0, 0);
                // Opens the new-appointment flow for the current teacher, with UpdateTableEvents
                // as the callback to refresh after saving. Errors here are silently ignored.
                new TerminEventClick(GetContextActivity(), null, UpdateTableEvents).New_appointment(date, _currenTeacher?.TeacherId, true);
            }
            catch { }
        }
        /// <summary>
        /// Inflates the calendar menu into the host's menu and keeps the new-appointment item
        /// always visible.
        /// </summary>
        public void CreateMenu(IMenu menu)
        {
            GetContextActivity().MenuInflater.Inflate(Resource.Menu.monthcalendar_main, menu);
            menu.FindItem(Resource.Id.action_newappointment).SetShowAsAction(Android.Views.ShowAsAction.Always);
        }
        public bool MenuSelected(IMenuItem item)
        {
            // Resets the interpreter to long day labels on every menu selection, before the chosen
            // action runs.
            setupDateTimeInterpreter(false);
            var date = PortableGlobalHelper.JavaTimeStampToDateTime(mWeekView.FirstVisibleDay.TimeInMillis);
            var time = DateTime.Now;
            // Combines the first visible day with the current time, rounded down to 5 minutes: at
            // 09:43 the minute becomes 43 - 3 = 40. Subtracting less than 5 minutes never crosses
            // into the previous hour.
            _selectedDate = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.AddMinutes(-(time.Minute % 5)).Minute, 0);
            switch (item.ItemId)
            {
                // Hands the date, mode and selected teacher or vehicle to MCalendarFragment's
                // static fields before loading that tab, so the month view opens on the same
                // selection.
                case Resource.Id.action_weekviewtoweeview:
                    MCalendarFragment._date = _selectedDate;
                    VehicleConfig();
                    MCalendarFragment.isVehicle = isVehicle;
                    if (isVehicle)
                    {
                        MCalendarFragment._currenVehicle = _currenVehicle;
                    }
                    else
                    {
                        _currenTeacher = _currenTeacher ?? DbTeacher.GetCurrenTeacher();
                        MCalendarFragment._currenTeacher = _currenTeacher;
                    }
                    GetContextActivity().loadFragment(MainTabPage.Tab.Mcalendar);
                    break;
                case Resource.Id.action_today:
                    _selectedDate = DateTime.Now;
                    mWeekView.GoToToday();
                    break;
                case Resource.Id.action_day_view:
                    ShowCalendarByDayNumber(1);
                    break;
                case Resource.Id.action_three_day_view:
                    ShowCalendarByDayNumber(3);
                    break;
                case Resource.Id.action_week_view:
                    ShowCalendarByDayNumber(7);
                    break;
                case Resource.Id.action_newappointment:
                    new TerminEventClick(GetContextActivity(), null, UpdateTableEvents).New_appointment(_selectedDate, _currenTeacher?.TeacherId, true);
                    break;
            }
            // The menu item is still passed to the base handler after the local action, and its
            // result is returned.
            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// Refreshes the calendar after an appointment screen returns. A missing intent or a
        /// "reload" extra empties the cache. A "dates" array reloads the day of each parseable
        /// date. Otherwise a "date" and "time" pair reloads the new day and, if the edited event
        /// moved to another date, its old day too.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                DateTime? startTime = null;
                if (data != null)
                {

                    var stringExtra = data.GetStringExtra("reload");
                    var stringArrayExtra = data.GetStringArrayExtra("dates");
                    if (stringExtra != null)
                    {
                        _loadedMonths.Clear();
                    }
                    else if (stringArrayExtra != null && stringArrayExtra.Count() > 0)
                    {
                        foreach (var s in stringArrayExtra)
                        {
                            if (s != null)
                            {
                                // startTime is not reset between entries, so after a null entry
                                // the previous date is reloaded again.
                                startTime = PortableGlobalHelper.GermanLongStingToDateTime(s, true);
                            }
                            if (startTime != null)
                            {
                                var st = startTime.Value;
                                CreateWeekViewEventsByPeriod(st, startTime.Value);
                            }

                        }

                    }
                    else
                    {
                        var date = data.GetStringExtra("date");
                        var time = data.GetStringExtra("time");
                        if (date != null && time != null)
                        {
                            startTime = PortableGlobalHelper.GermanLongStingToDateTime(date + " " + time);
                        }
                        if (startTime != null)
                        {
                            var st = startTime.Value;
                            CreateWeekViewEventsByPeriod(st, startTime.Value);
                        }
                        if (_editingWVEvent != null)
                        {
                            DateTime oldSt = PortableGlobalHelper.JavaTimeStampToDateTime(_editingWVEvent.StartTime.TimeInMillis);
                            if (startTime != null)
                            {
                                if (startTime.Value.Date != oldSt.Date)
                                {
                                    CreateWeekViewEventsByPeriod(oldSt, oldSt);
                                }
                            }
                        }
                    }
                    // Tells the week view its data changed after the cached day lists were patched
                    // in place.
                    mWeekView.NotifyDatasetChanged();
                }
                else
                {
                    _loadedMonths.Clear();
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "weekViewActity.OnActivityResult" } });
            }
        }

        /// <summary>
        /// Shows the loader, then on the UI thread waits 100 ms, resets the period counter and
        /// opens the OnWeekChange gate. If an event was being edited, it reloads the day the event
        /// now falls on and the day it used to be on, then notifies the week view. The action-bar
        /// refresh at the end runs right away, before the delayed block.
        /// </summary>
        public void UpdateTableEvents()
        {
            GetContextActivity().RunOnUiThread(() =>
            {
                if (pbar != null)
                {
                    if (!pbar.IsShowing)
                    {
                        pbar.Show();
                    }
                }
            });
            Task.Run(() =>
            {
                GetContextActivity().RunOnUiThread(async () =>
                {
                    await Task.Delay(100);
                    loadedMonth = 0;
                    isLoaded = true;
                    if (_editingWVEvent != null)
                    {
                        // Events of type 5 or 6 are skipped, and _editingWVEvent stays set for
                        // them.
                        if (_editingWVEvent?.EventType != 5)
                        {
                            if (_editingWVEvent?.EventType != 6)
                            {
                                int id = Convert.ToInt32(_editingWVEvent.Id);
                                Portable.ORM.Model.Calendar calendar = null;
                                // Same lookup as in OnEventClick: booked type-3 events by lesson
                                // id, type-2 log events by log id, and all others by calendar id.
                                if (_editingWVEvent.EventType == 3 && _editingWVEvent.IsBooked)
                                {
                                    calendar = DbCalendar.GetCalendarByLessonId(id);
                                }
                                else
                                    if (_editingWVEvent.EventType == 2 && _editingWVEvent.IsmIslog())
                                {
                                    calendar = DbCalendar.GetCalendarByLogId(id);
                                }
                                else
                                {
                                    calendar = DbCalendar.GetById(id);
                                }
                                DateTime oldStartTime = PortableGlobalHelper.JavaTimeStampToDateTime(_editingWVEvent.StartTime.TimeInMillis);
                                if (calendar != null)
                                {
                                    DateTime st = calendar.StartDateTime.Value;
                                    // The new day is reloaded only when the saved start date
                                    // differs from the old one; the old day is always reloaded.
                                    if (st.Date != oldStartTime.Date)
                                    {
                                        CreateWeekViewEventsByPeriod(st, st);
                                    }
                                }
                                CreateWeekViewEventsByPeriod(oldStartTime, oldStartTime);
                                _editingWVEvent = null;
                            }
                        }
                    }
                    mWeekView.NotifyDatasetChanged();
                });
            });
            ActionBarTitleInstallize();
        }

        /// <summary>
        /// Switches between the 1-, 3- and 7-mode layouts. A mode is applied only when it differs
        /// from mWeekViewType, so repeated selections do nothing. The first visible day is captured
        /// first and restored afterwards, so the view stays on the same date.
        /// </summary>
        private void ShowCalendarByDayNumber(int numberOfDays)
        {
            switch (numberOfDays)
            {
                case 1:
                    if (mWeekViewType != 1)
                    {
                        var tmpDate = mWeekView.FirstVisibleDay;
                        mWeekViewType = 1;
                        mWeekView.NumberOfVisibleDays = 1;
                        // Lets change some dimensions to best fit the view.
                        mWeekView.ColumnGap = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 8, Resources.DisplayMetrics);
                        mWeekView.TextSize = (int)TypedValue.ApplyDimension(ComplexUnitType.Sp, 12, Resources.DisplayMetrics);
                        mWeekView.EventTextSize = (int)TypedValue.ApplyDimension(ComplexUnitType.Sp, 12, Resources.DisplayMetrics);
                        mWeekView.GoToDate(tmpDate);
                    }

                    break;
                case 3:
                    if (mWeekViewType != 3)
                    {
                        var tmpDate = mWeekView.FirstVisibleDay;
                        mWeekViewType = 3;
                        mWeekView.NumberOfVisibleDays = 3;
                        // Lets change some dimensions to best fit the view.
                        mWeekView.ColumnGap = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 8, Resources.DisplayMetrics);
                        mWeekView.TextSize = (int)TypedValue.ApplyDimension(ComplexUnitType.Sp, 12, Resources.DisplayMetrics);
                        mWeekView.EventTextSize = (int)TypedValue.ApplyDimension(ComplexUnitType.Sp, 12, Resources.DisplayMetrics);
                        mWeekView.GoToDate(tmpDate);
                    }
                    break;
                case 7:
                    if (mWeekViewType != 7)
                    {
                        var tmpDate = mWeekView.FirstVisibleDay;

                        // Only the five-day mode switches to short day labels, and it uses smaller
                        // gaps and text sizes to fit the extra columns.
                        setupDateTimeInterpreter(true);
                        mWeekViewType = 7;
                        mWeekView.NumberOfVisibleDays = 5;
                        // Lets change some dimensions to best fit the view.
                        mWeekView.ColumnGap = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 2, Resources.DisplayMetrics);
                        mWeekView.TextSize = (int)TypedValue.ApplyDimension(ComplexUnitType.Sp, 10, Resources.DisplayMetrics);
                        mWeekView.EventTextSize = (int)TypedValue.ApplyDimension(ComplexUnitType.Sp, 10, Resources.DisplayMetrics);
                        mWeekView.GoToDate(tmpDate);
                    }
                    break;
            }

        }

        /// <summary>
        /// Replaces the week view's label formatter; shortDate selects the compact day format.
        /// Failures are reported and the previous formatter stays in place.
        /// </summary>
        private void setupDateTimeInterpreter(bool shortDate)
        {
            try
            {
                mWeekView.DateTimeInterpreter = new MyDateTimeInterpreter(shortDate, _selectedDate, this);
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "WeekviewFragment.setupDateTimeInterpreter" } });

            }
        }

        /// <summary>
        /// Formats the week view's day headers in German and its hour labels in German, with a moon
        /// prefix for hours outside daylight. Sunrise and sunset are recomputed whenever a date
        /// header is formatted, so the hour labels use the sun times of the most recently drawn
        /// date.
        /// </summary>
        private class MyDateTimeInterpreter : Java.Lang.Object, IDateTimeInterpreter
        {
            private bool mShortDate;
            DateTime cDate;
            int sunset = 0;
            int sunrise = 0;
            static WeekViewFragment _owner;
            public MyDateTimeInterpreter(bool shortDate, DateTime cDate, WeekViewFragment owner)
            {
                mShortDate = shortDate;
                this.cDate = cDate;
                _owner = owner;
                IsDark();

            }
            public string InterpretDate(Calendar date)
            {
                cDate = PortableGlobalHelper.JavaTimeStampToDateTime(date.TimeInMillis);
                IsDark();
                // mShortDate chooses the compact day format used in five-day mode.
                return PortableGlobalHelper.ToGermanDateWithDayWithNewLine(cDate, false, mShortDate);
            }
            public string InterpretTime(int p0, int p1)
            {
                try
                {
                    int f = PortableGlobalHelper.CombineHourMinute(p0, p1);
                    var hourMinuteDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, p0, p1, 0);
                    // The moon appears when the combined hour-minute value is at or before
                    // sunrise, or at or after the sunset value minus 30.
                    return (f <= sunrise || f >= sunset - 30 ? "🌙 " : "") + PortableGlobalHelper.ToGermanTime(hourMinuteDate);
                }
                catch
                {
                    // If formatting fails, falls back to zero-padded hour and minute: 7 and 5 give
                    // "07:05".
                    return p0.ToString("00") + ":" + p1.ToString("00");
                }
            }
            /// <summary>
            /// Computes sunrise and sunset for cDate's calendar day and stores both in the combined
            /// hour-minute form that InterpretTime compares against.
            /// </summary>
            private void IsDark()
            {
                var tmp = cDate;
                DayNight dayNight = new DayNight(new DateTime(tmp.Year, tmp.Month, tmp.Day));
                var ssr = dayNight.GetSunRise();
                var sst = dayNight.GetSunSet();
                sunrise = PortableGlobalHelper.CombineHourMinute(ssr.Hour, ssr.Minute);
                sunset = PortableGlobalHelper.CombineHourMinute(sst.Hour, sst.Minute);
            }


        }
        #region chektetse

        /// <summary>
        /// Remembers the tapped event for the later refresh, then loads its calendar row: booked
        /// Fahrstunden by lesson id, flagged log events by log id, and others by calendar id.
        /// FZusatzEvent only shows its name as a toast. A found row opens the edit view, which
        /// calls UpdateTableEvents when done.
        /// </summary>
        public void OnEventClick(WeekViewEvent e, RectF p1)
        {
            try
            {
                _editingWVEvent = e;
                int id = Convert.ToInt32(e.Id);
                Portable.ORM.Model.Calendar calendar = null;
                EventTypes eType = (EventTypes)e.EventType;

                if (eType == EventTypes.Fahrstunden && e.IsBooked)
                {
                    calendar = DbCalendar.GetCalendarByLessonId(id);
                }
                else
                    if (eType == EventTypes.LogEvent && e.IsmIslog())
                {
                    calendar = DbCalendar.GetCalendarByLogId(id);
                }
                else
                    if (eType == EventTypes.FZusatzEvent)
                {
                    UserDialogs.Instance.Toast(e.Name);
                }
                else
                {
                    calendar = DbCalendar.GetById(id);
                }
                if (calendar != null)
                {
                    //open view to edit appontment
                    new TerminEventClick(GetContextActivity(), calendar, UpdateTableEvents);
                }
                else
                {
                    // When no row exists for an ordinary event, its day is reloaded, which drops
                    // the event from the cache. Zusatz and calculator entries have no row by
                    // design and are left as they are.
                    switch (eType)
                    {
                        case EventTypes.FZusatzEvent:
                        case EventTypes.MCalculatorEvent:
                        case EventTypes.PCalculatorEvent:
                            break;
                        default:
                            DateTime oldStartTime = PortableGlobalHelper.JavaTimeStampToDateTime(e.StartTime.TimeInMillis);
                            CreateWeekViewEventsByPeriod(oldStartTime, oldStartTime);
                            mWeekView.NotifyDatasetChanged();
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "WeekViewActity.OnEventClick" } });
            }

        }

        /// <summary>
        /// Called by the week view for each period it needs. The first call fixes the anchor index
        /// and date, and the 5-day window is derived from the distance to that index. Cached
        /// periods are returned directly. New ones are queried only after UpdateTableEvents has
        /// run, and are then cached. Before that, an empty list is returned and not stored.
        /// </summary>
        public IList<WeekViewEvent> OnWeekChange(Calendar jc, int periodIndex)
        {
            List<WeekViewEvent> falseWEV = new List<WeekViewEvent>();
            loadedMonth++;
            try
            {
                if (DefaultPeriodIndex == -1)
                {
                    DefaultPeriodIndex = periodIndex;
                    ZeroDate = PortableGlobalHelper.JavaTimeStampToDateTime(jc.TimeInMillis);
                }
                if (!DateTime.TryParse(ZeroDate.ToString(), out _))
                {
                    ZeroDate = DateTime.Now.Date;
                }
                var startTime = ZeroDate;
                var endTime = startTime.AddDays(loadRange - 1);
                // Worked example with DefaultPeriodIndex 10 and loadRange 5: index 11 gives
                // indexDiff -1 and a shift of 5 - 1 = 4 days (ZeroDate+4 to +8); index 9 gives a
                // shift of -6 (ZeroDate-6 to -2). The equal-index branch is the same formula with
                // indexDiff 0.
                int indexDiff = DefaultPeriodIndex - periodIndex;
                if (DefaultPeriodIndex == periodIndex)
                {
                    startTime = startTime.AddDays(-1);
                    endTime = endTime.AddDays(-1);
                }
                else
                {
                    startTime = startTime.AddDays(-1 * indexDiff * loadRange - 1);
                    endTime = endTime.AddDays(-1 * indexDiff * loadRange - 1);
                }

                var lMonth = _loadedMonths.Find(r => r.Index == periodIndex);
                if (lMonth != null)
                {
                    // The loader stays up until three periods have been served since the last
                    // UpdateTableEvents, which covers the visible period and its neighbours.
                    if (loadedMonth >= 3)
                    {
                        HideLoader();
                    }
                    return lMonth.Events;
                }
                if (isLoaded)
                {
                    falseWEV = CreateWeekViewEventsByPeriod(startTime, endTime, true);
                    _loadedMonths.Add(new YearMonthEvents(periodIndex, falseWEV));
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "WeekViewActivity.OnWeekChange" } });
                HideLoader();
            }
            if (loadedMonth >= 3)
            {
                HideLoader();
            }
            return falseWEV;
        }
        /// <summary>
        /// Inverse of OnWeekChange's window formula: it maps a date to the period index whose 5-day
        /// window contains it, counting whole days from ZeroDate - 1. Example with
        /// DefaultPeriodIndex 10: ZeroDate+3 is 4 days in and stays in 10; ZeroDate+4 is 5 days in
        /// and gives 11. ZeroDate-2 is 1 day before and rounds up to 1 period back, giving 9;
        /// ZeroDate-7 is 6 days before and gives 8.
        /// </summary>
        private int GetPeriodIndex(DateTime time)
        {
            var zScale = ZeroDate.AddDays(-1);
            var timeSpan = time - zScale;
            int dIndex = DefaultPeriodIndex;
            if (timeSpan.Days < 0)
            {
                dIndex -= (System.Math.Abs(timeSpan.Days) / loadRange) + (System.Math.Abs(timeSpan.Days) % loadRange == 0 ? 0 : 1);
            }
            else
            {
                if (timeSpan.Days >= loadRange)
                {
                    dIndex += timeSpan.Days / loadRange;
                }
            }
            return dIndex;
        }

        /// <summary>
        /// Loads one date range for the current teacher or vehicle from midnight of startTime to
        /// 23:59 of endTime. It appends a per-day minutes summary and holidays, sorts only the
        /// calendar rows, and converts every entry that has both a start and an end. The result is
        /// written into the cached period as well as returned.
        /// </summary>
        private List<WeekViewEvent> CreateWeekViewEventsByPeriod(DateTime startTime, DateTime endTime, bool isWeekLoading = false)
        {
            List<WeekViewEvent> events = new List<WeekViewEvent>();
            // Add calendar minutes
            try
            {
                List<Portable.ORM.Model.Calendar> tmpList = new List<Portable.ORM.Model.Calendar>();
                var start = new DateTime(startTime.Year, startTime.Month, startTime.Day, 0, 0, 0);
                var end = new DateTime(endTime.Year, endTime.Month, endTime.Day, 23, 59, 0);


                if (_currenTeacher == null)
                {
                    _currenTeacher = DbTeacher.GetCurrenTeacher();
                }
                // Re-resolves the vehicle first, so an unassigned vehicle yields an empty vehicle
                // calendar rather than stale data.
                VehicleConfig();
                if (isVehicle)
                {
                    if (_currenVehicle != null)
                    {
                        tmpList = DbCalendar.GetVehicleCalendarBetweenDates(_currenVehicle.vehicle_id, start, end);
                    }
                    else
                    {
                        tmpList = new List<Portable.ORM.Model.Calendar>();
                    }
                }
                else
                {
                    if (_currenTeacher != null)
                    {
                        tmpList = DbCalendar.GetTeacherCalendarBetweenDates(_currenTeacher.TeacherId, start, end);
                    }
                    else
                    {
                        tmpList = new List<Portable.ORM.Model.Calendar>();
                    }
                }

                tmpList = tmpList.OrderBy(r => r.StartDateTime).ToList();

                // One synthetic all-day entry per day carries the minute totals shown in the
                // header row.
                var minCalList = CalculateMinutes(start, end);

                tmpList.AddRange(minCalList);

                if (isVehicle && _currenVehicle != null)
                {
                    // Vehicle events are added only when a vehicle is set, as in the query above.
                    var lags = DbCalendar.GetVehicleEventsFromTo(_currenVehicle.vehicle_id, start, end);
                    tmpList.AddRange(lags);
                }
                var tmpHolidays = DbCalendar.GetHolidaysBetweenDates(start, end);
                tmpList.AddRange(tmpHolidays);

                foreach (Portable.ORM.Model.Calendar c in tmpList)
                {
                    if (c.StartDateTime != null)
                    {
                        if (c.EndDateTime != null)
                        {
                            WeekViewEvent t = GetWeekViewEventFromCalendarEvent(c);
                            events.Add(t);
                        }
                    }

                }
                var tmpStartDate = start;
                // During a week load, the whole cached period starting at start is replaced. For a
                // new period it is usually not cached yet, so nothing changes here and
                // OnWeekChange stores the list itself.
                if (isWeekLoading)
                {
                    var index = GetPeriodIndex(tmpStartDate.Date);
                    var m = _loadedMonths.Find(r => r.Index == index);
                    m?.Events.Clear();
                    m?.Events.AddRange(events);
                }
                else
                {
                    // Outside week loading, the range is walked from start until a day falls in a
                    // cached period. That day's events are swapped for the fresh ones, and the
                    // loop stops. Callers in this class pass a one-day range, so exactly that day
                    // is patched, and nothing happens if its period is not cached.
                    do
                    {
                        var index = GetPeriodIndex(tmpStartDate.Date);
                        var m = _loadedMonths.Find(r => r.Index == index);
                        if (m != null)
                        {
                            m.Events.RemoveAll(r => PortableGlobalHelper.JavaTimeStampToDateTime(r.StartTime.TimeInMillis).Date == tmpStartDate.Date);
                            m.Events.AddRange(events.FindAll(t => PortableGlobalHelper.JavaTimeStampToDateTime(t.StartTime.TimeInMillis).Date == tmpStartDate.Date));
                            break;
                        }
                        tmpStartDate = tmpStartDate.AddDays(1);
                    } while (tmpStartDate.Date < end.Date);
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "WeekviewActivity.CreateWeekViewEventsByPeriod" } });
            }
            return events;
        }

        /// <summary>
        /// Hides the progress dialog on the UI thread, and only while it is showing.
        /// </summary>
        private void HideLoader()
        {
            if (pbar != null)
            {
                if (pbar.IsShowing)
                {
                    Task.Run(() =>
                    {
                        GetContextActivity().RunOnUiThread(() =>
                        {
                            pbar.Hide();
                        });
                    });

                }
            }
        }

        /// <summary>
        /// This method will convert an Calendar-Booking into an weekView Event
        /// </summary>
        /// <param name="c">The calendar-booking which has to been converted.</param>
        /// <returns></returns>
        private WeekViewEvent GetWeekViewEventFromCalendarEvent(Portable.ORM.Model.Calendar c)
        {
            try
            {
                // Both times are unwrapped without checks; the caller has already skipped entries
                // missing either value. Any other failure yields an empty event.
                DateTime startDatetime = c.StartDateTime.Value;
                DateTime endDatetime = c.EndDateTime.Value;

                var startTime = ConvertToJavaCalendar(startDatetime);
                var endTime = ConvertToJavaCalendar(endDatetime);

                PortableList pl = new PortableList(c);

                // The calendar id becomes the event id, which OnEventClick and UpdateTableEvents
                // convert back to an int for database lookups.
                WeekViewEvent eventa = new WeekViewEvent(c.CalendarId, pl.TitleForCalendar, null, startTime, endTime, c.EventType, c.LogType, (Java.Lang.Boolean)c.IsLog, (Java.Lang.Boolean)(c.IsBooked == 1), c.IsAllDay == 1);

                Android.Graphics.Color eventColor = c.FindOutEventColor();
                eventa.Color = (int)eventColor;
                // The text colour is chosen to contrast with the event colour, so titles stay
                // readable on any background.
                eventa.TextColor = (int)StaticGlobalHelper.GetTextColorByContrast(eventColor);
                return eventa;
            }
            catch
            {
                return new WeekViewEvent();
            }
        }

        /// <summary>
        /// Berechnet die aktuelle Minuten
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        private List<Portable.ORM.Model.Calendar> CalculateMinutes(DateTime start, DateTime end)
        {
            // Builds one entry per day from start to end inclusive, with the totals from two
            // minute calculations per day, one with the flag false and one with it true. The unit
            // is shortened to "m." in five-day mode. Each entry has id -1, is all-day, lasts an
            // hour and is of calculator type, which OnEventClick ignores. If the current vehicle
            // or teacher is null, the access throws and an empty list is returned.
            try
            {
                List<Portable.ORM.Model.Calendar> cal = new List<Portable.ORM.Model.Calendar>();
                for (var day = start; day <= end; day = day.AddDays(1d))
                {
                    decimal tag;
                    decimal gesamt;
                    if (isVehicle)
                    {
                        tag = DbTeacher.CalulateVehicleCalendarMinutes(day, _currenVehicle.vehicle_id, false, false);
                        gesamt = DbTeacher.CalulateVehicleCalendarMinutes(day, _currenVehicle.vehicle_id, true, false);
                    }
                    else
                    {
                        tag = DbTeacher.CalculateTeachersCalendarMinutes(day, _currenTeacher.TeacherId, false, false);
                        gesamt = DbTeacher.CalculateTeachersCalendarMinutes(day, _currenTeacher.TeacherId, true, false);
                    }
                    var title = "P: " + tag.ToString() + (mWeekView.NumberOfVisibleDays > 3 ? " m.\n" : " min.\n");
                    title += "G: " + gesamt.ToString() + (mWeekView.NumberOfVisibleDays > 3 ? " m." : " min.");

                    Portable.ORM.Model.Calendar c = new Portable.ORM.Model.Calendar { CalendarId = -1, CalendarTitle = title, StartDateTime = day, EndDateTime = day.AddMinutes(60d), EventType = (int)EventTypes.MCalculatorEvent, IsAllDay = 1, IsLog = false, IsBooked = 0 };
                    cal.Add(c);
                }
                return cal;
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "WeekviewActivity.CalculateMinutes" } });
                return new List<Portable.ORM.Model.Calendar>();
            }
        }

        /// <summary>
        /// Converts a DateTime object to a (Java) Calendar.
        /// </summary>
        /// <param name="date">The Date to be converted.</param>
        /// <returns>The result of the conversion.</returns>
        private static Calendar ConvertToJavaCalendar(DateTime date)
        {
            // Calendar.Instance starts at the current time, and Set does not touch the millisecond
            // field, so that field keeps the current milliseconds.
            Calendar conv = Calendar.Instance;
            // Java calendar months start at 0, so March (3) is stored as 2.
            conv.Set(date.Year, (date.Month - 1), date.Day, date.Hour, date.Minute, date.Second);
            return conv;
        }
        #endregion      
    }
}
