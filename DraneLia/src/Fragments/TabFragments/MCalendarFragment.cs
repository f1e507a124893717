/*
 * Shows a month calendar with one dot per appointment and, under it, the appointment list for the
 * selected day, either for a teacher or for a vehicle. The choice between the two, the selected
 * date and the current teacher and vehicle are held in static fields, so they outlive re-creation
 * of this fragment and are copied to WeekViewFragment when the user switches views. OnCreateView
 * resolves the teacher and vehicle, wires up the calendar listener and the click handlers, and
 * OnResume then does the first fill. Dots are added month by month on the UI thread, and
 * loadedMonths records which months already have dots. Each reload first clears both the
 * calendar's events and loadedMonths, then asks again for the current month and its two
 * neighbours, the day list, the monthly minute totals and the holiday and vehicle-event banner.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using Diacritics;
using DraneLia.Library.Adapters;
using DraneLia.Library.Other;
using DraneLia.SCalendar;
using Com.Github.Sundeepk.Compactcalendarview;
using Com.Github.Sundeepk.Compactcalendarview.Domain;
using Java.Util;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Calendar = Portable.ORM.Model.Calendar;

namespace DraneLia.Fragments.TabFragments
{
    [Activity(Label = "Terminkalender", Theme = "@style/MyTheme", Icon = "@drawable/baseline_arrow_drop_down_24", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MCalendarFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Shown when the selected day has no appointments; Fill_listview toggles it opposite to
        /// the day ListView.
        /// </summary>
        TextView calendarNoItems;
        TextView current_mont_name_tv;
        ListView lv;
        /// <summary>
        /// Rows that back the adapter currently on the day ListView. Lv_ItemClick indexes into it
        /// by position, so it is replaced together with the adapter in Fill_listview.
        /// </summary>
        List<Calendar> _currentList;
        CompactCalendarView cnew;
        TextView _minpraTextViewMonth;
        TextView _minallTextViewMonth;
        LinearLayout _benutzerHeaderLayout;
        LinearLayout _fahrzeugHeaderLayout;
        LinearLayout _headerLayout;
        LinearLayout mainLinearLayout;
        LinearLayout bottomLayout;

        ScrollView MCalendarScrolView;
        View _benutzerLine;
        View _fahrzeugLine;
        TextView _holidayView;
        ListView _vehicleLV;

        /// <summary>
        /// Created in OnCreateView. It supplies the time zone for the calendar locale and the raw
        /// offset that LoadMonthDots subtracts from event timestamps.
        /// </summary>
        GregorianCalendar jutil_calendar;
        Android.Graphics.Color _primaryColor;

        /// <summary>
        /// Selected day, shared across instances. The time of day is refreshed from the clock
        /// whenever the day changes or the fragment resumes.
        /// </summary>
        public static DateTime _date = DateTime.Now;
        public static Teacher _currenTeacher;
        /// <summary>
        /// True while the calendar shows a vehicle's appointments and false while it shows a
        /// teacher's. Most loading methods branch on it, and MenuSelected copies it into
        /// WeekViewFragment.
        /// </summary>
        public static bool isVehicle = false;
        private readonly List<Teacher> _allTeachers = new List<Teacher>();
        /// <summary>
        /// Months whose dots have already been added to the calendar. It must be cleared every time
        /// RemoveAllEvents is called, or those months would stay marked as loaded and never get
        /// their dots back.
        /// </summary>
        List<YearMonth> loadedMonths = new List<YearMonth>();

        /// <summary>
        /// Set only by the one-argument constructor. GetContextActivity needs it to be a
        /// MainTabPage.
        /// </summary>
        Context context;

        View _view;
        public static Vehicle _currenVehicle;

        /// <summary>
        /// Constructor the host activity uses. It keeps the context that every activity call in
        /// this class goes through.
        /// </summary>
        public MCalendarFragment(Context cont)
        {
            context = cont;
        }

        /// <summary>
        /// Parameterless constructor, the one Android uses when it re-creates the fragment by
        /// itself. That path has no context, so it logs an analytics event, records resume point 5
        /// and restarts the app instead of building a usable fragment.
        /// </summary>
        public MCalendarFragment()
        {
            Analytics.TrackEvent("FahrstundeFragment() consturction called", new Dictionary<string, string> {
                { "UserName", AppSettings.UserName.ToString() },
                { "Location", "FahrstundeFragment()" }
            });
            AppSettings.ResumePoint = 5;
            RestartApp();
        }

        public override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with attachToRoot false because the fragment manager attaches the returned
            // view itself.
            View view = inflater.Inflate(Resource.Layout.mcalendar, container, false);

            _view = view;

            try
            {
                // The dialogs and the shortcut-database load below need the host activity, so they
                // are initialised before any view work.
                CrossCurrentActivity.Current.Init(GetContextActivity(), savedInstanceState);
                UserDialogs.Init(GetContextActivity());

                AndroidShortcuts.LoadDbForShortcutsIfNotLoaded(GetContextActivity().Intent);

                cnew = view.FindViewById<CompactCalendarView>(Resource.Id.compactcalendar_view);
                calendarNoItems = view.FindViewById<TextView>(Resource.Id.calendarNoItems);
                current_mont_name_tv = view.FindViewById<TextView>(Resource.Id.current_mont_name);
                lv = view.FindViewById<ListView>(Resource.Id.listViewCal);

                _primaryColor = new Android.Graphics.Color(ContextCompat.GetColor(GetContextActivity(), Resource.Color.colorPrimary));
                _minpraTextViewMonth = view.FindViewById<TextView>(Resource.Id.minpraTextViewMonth);
                _minallTextViewMonth = view.FindViewById<TextView>(Resource.Id.minallTextViewMonth);

                _benutzerHeaderLayout = view.FindViewById<LinearLayout>(Resource.Id.benutzerHeaderLayout);
                _fahrzeugHeaderLayout = view.FindViewById<LinearLayout>(Resource.Id.fahrzeugHeaderLayout);
                _headerLayout = view.FindViewById<LinearLayout>(Resource.Id.headerLayout);

                mainLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.mainLinearLayout);
                MCalendarScrolView = view.FindViewById<ScrollView>(Resource.Id.mainScrollViewMCalendar);

                bottomLayout = view.FindViewById<LinearLayout>(Resource.Id.bottomLinearLayoutMCalendar);

                _benutzerLine = view.FindViewById<View>(Resource.Id.benutzerLine);
                _fahrzeugLine = view.FindViewById<View>(Resource.Id.fahrzeugLine);
                _holidayView = _view.FindViewById<TextView>(Resource.Id.holidayTextView);
                _vehicleLV = _view.FindViewById<ListView>(Resource.Id.vehicleLV);

                // Restores the teacher kept from an earlier instance. If the logged-in teacher may
                // no longer see the stored one, the view falls back to the logged-in teacher.
                if (_currenTeacher == null)
                {
                    _currenTeacher = DbTeacher.GetCurrenTeacher();
                }
                else
                {
                    Teacher teacher = DbTeacher.GetCurrenTeacher();

                    if (!DbCanSee.CanSee(teacher.TeacherId, _currenTeacher.TeacherId))
                    {
                        _currenTeacher = teacher;
                    }
                }

                // Refreshes _currenVehicle from the database. A stored vehicle that is no longer
                // among the current teacher's vehicles becomes null here.
                VehicleConfig();

                if (!isVehicle)
                {
                    if (_currenTeacher == null)
                    {
                        _currenTeacher = (DbTeacher.GetCurrenTeacher());
                    } 
                }
                else
                {
                    // In vehicle mode, this call sets isVehicle back to false when the refreshed
                    // vehicle is null, so the view does not open on a vehicle that has gone.
                    VehicleConfig(true); 
                }

                if (_currenTeacher == null)
                {
                    _currenTeacher = (DbTeacher.GetCurrenTeacher());
                }

                jutil_calendar = new GregorianCalendar();
                // Sets Monday as the first day of the week, in the numbering of java.util.Calendar
                // where Sunday is 1.
                cnew.SetFirstDayOfWeek(2);
                cnew.SetLocale(jutil_calendar.TimeZone, Java.Util.Locale.German);
                cnew.SetUseThreeLetterAbbreviation(true);
                var javaCal = StaticGlobalHelper.ConvertToJavaCalendar(_date);
                cnew.SetCurrentDate(javaCal.Time);
                int actionBarTotalHeight, notchHeight, tabHeight;
                // Only the notch height is used. It becomes top padding so the content starts
                // below a display cut-out.
                GetContextActivity().GetFragmentDimensions(out actionBarTotalHeight, out notchHeight, out tabHeight);

                mainLinearLayout.SetPadding(0, notchHeight, 0, 0);

                // The listener links the calendar widget to this fragment. Swiping to another
                // month moves _date and loads dots, and tapping a day moves _date and reloads only
                // the day list.
                MCalendarListener view_listenerInside = new MCalendarListener
                {
                    ActionMonthScroll = (Java.Util.Date d) =>
                    {
                        var date = PortableGlobalHelper.JavaTimeStampToDateTime(d.Time);
                        var now = DateTime.Now;

                        // Keeps the day picked in the calendar but takes the hour and minute from
                        // the clock, so a new appointment created from the menu starts at the
                        // current time on that day.
                        _date = new DateTime(date.Year, date.Month, date.Day, now.Hour, now.Minute, 0);
                        current_mont_name_tv.Text = _date.ToString("MMMM yyyy");

                        // Waits half a second on a worker task before loading dots. LoadMonthDots
                        // itself switches back to the UI thread.
                        Task.Run(async () =>
                        {
                            await Task.Delay(500);
                            Fill_current_mont(_date);
                        });
                    },
                    ActionOnDayClick = (Java.Util.Date date) =>
                    {
                        var newDate = PortableGlobalHelper.JavaTimeStampToDateTime(date.Time);
                        var now = DateTime.Now;

                        _date = new DateTime(newDate.Year, newDate.Month, newDate.Day, now.Hour, now.Minute, 0);
                        // Rebuilds only the day list, totals and banner. Dots for this month are
                        // already loaded, so the calendar is not cleared.
                        Fill_listview(_date);
                    }
                };

                cnew.SetListener(view_listenerInside);

                lv.ItemClick += Lv_ItemClick;

                _benutzerHeaderLayout.Click += _benutzerHeaderLayout_Click;
                _fahrzeugHeaderLayout.Click += _fahrzeugHeaderLayout_Click;

                // Depends on the mode and on the teacher or vehicle resolved above, so it must run
                // after that resolution.
                ActionBarTitleInstallize();
                TabLinePosition();

                _holidayView.Visibility = ViewStates.Gone;

                // The string has no interpolation holes, so the labels start as "0 min." until
                // RefreshMinutesMonthView fills in the real totals.
                _minpraTextViewMonth.Text = $"Praktisch: {0} min.";
                _minallTextViewMonth.Text = $"Gesamt: {0} min.";
                current_mont_name_tv.Text = _date.ToString("MMMM yyyy");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                                                    { "UserName", AppSettings.UserName.ToString() },
                                                    { "Location", "MCalendar.OnCreateView" }
                                                });
            }
            
            _view = view;
            return view;
        }

        /// <summary>
        /// Linear scan comparing year and month. YearMonth has no equality override, so
        /// List.Contains would compare references instead.
        /// </summary>
        bool IsLoaded(DateTime date)
        {
            foreach (YearMonth i in loadedMonths)
            {
                if (i.Year == date.Year && i.Month == date.Month)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Every activity call in this class goes through here. A context that is not a MainTabPage
        /// starts an app restart and returns a fresh, unattached MainTabPage.
        /// </summary>
        private MainTabPage GetContextActivity()
        { 
            if (context is MainTabPage)
            {
                return (MainTabPage)context;
            }
            else
            {
                RestartApp();
                return new MainTabPage();
            }
        }

        /// <summary>
        /// With no stored vehicle it takes the first vehicle. Otherwise it looks up the stored
        /// vehicle id among the current teacher's vehicles, and the result is null when the id is
        /// not there. Only when checkIsVehcile is true does the result also decide isVehicle.
        /// Failures are logged and _currenVehicle keeps whatever value it had.
        /// </summary>
        void VehicleConfig(bool checkIsVehcile = false)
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
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                                    { "UserName", AppSettings.UserName.ToString() },
                                    { "Location", "MCalendarFragment.VehicleConfig" }
                                });
            }
        }

        /// <summary>
        /// Puts the vehicle or teacher name in the action bar and installs the picker click
        /// handler. The dropdown arrow appears only when there is something to choose: the
        /// teacher's vehicles, or teachers this user may see.
        /// </summary>
        void ActionBarTitleInstallize()
        {
            if (isVehicle)
            {
                GetContextActivity().SetActionBarTitle(_currenVehicle.ToString());
                GetContextActivity().SetActionBarClickHandler(GetActionBarTitle_Click());
                GetContextActivity().SetActionBarDropdownVisibility(DbVehicle.GetCurrentTeacherVehicles(true).Count > 0);
            }
            else
            {
                GetContextActivity().SetActionBarTitle(_currenTeacher.ToString());
                GetContextActivity().SetActionBarClickHandler(GetActionBarTitle_Click());
                GetContextActivity().SetActionBarDropdownVisibility(GetCanseeTeachers().Count > 0);
            }
        }

        /// <summary>
        /// Switches to vehicle mode. Clearing the dots and loadedMonths first lets
        /// MCalendarResumeCall reload every month for the new subject.
        /// </summary>
        private void _fahrzeugHeaderLayout_Click(object sender, EventArgs e)
        {
            cnew.RemoveAllEvents();
            loadedMonths.Clear();

            // Keeps the vehicle chosen earlier; only when none is stored does it fall back to the
            // first vehicle.
            _currenVehicle = _currenVehicle ?? DbVehicle.GetFirstVehicle();

            if (_currenVehicle != null)
            {
                isVehicle = true;

                TabLinePosition();

                ActionBarTitleInstallize();
                MCalendarResumeCall();
            }
            else
            {
                // No vehicle could be chosen, so the view stays in teacher mode. The alert says
                // whether the school has no vehicles at all or just none assigned to this user.
                isVehicle = false;
                var allVehicles = DbVehicle.GetAllVehicles(false);

                if (allVehicles.Count == 0)
                {
                    UserDialogs.Instance.Alert("In Ihrer Fahrschule sind keine Fahrzeuge konfiguriert", "Oops!");
                }
                else
                {
                    UserDialogs.Instance.Alert("Ihnen sind keine Fahrzeuge zugewiesen", "Oops!");
                }
            }
        }

        /// <summary>
        /// Switches to teacher mode: it clears the dots, underlines the teacher tab, restores the
        /// title and reloads through OnResume.
        /// </summary>
        private void _benutzerHeaderLayout_Click(object sender, EventArgs e)
        {
            cnew.RemoveAllEvents();
            loadedMonths.Clear();

            isVehicle = false;
            TabLinePosition();

            _currenTeacher = _currenTeacher ?? DbTeacher.GetCurrenTeacher();
            ActionBarTitleInstallize();

            MCalendarResumeCall();
        }

        /// <summary>
        /// The active tab's underline gets the primary colour and the other one white.
        /// </summary>
        void TabLinePosition()
        {
            if (isVehicle)
            {
                _benutzerLine.SetBackgroundColor(Android.Graphics.Color.White);
                _fahrzeugLine.SetBackgroundColor(_primaryColor);
            }
            else
            {
                _benutzerLine.SetBackgroundColor(_primaryColor);
                _fahrzeugLine.SetBackgroundColor(Android.Graphics.Color.White);
            }
        }

        /// <summary>
        /// Collects the teachers the logged-in teacher may see. From each permission row that
        /// belongs to that teacher it resolves the CanSeeId into a Teacher. With no logged-in
        /// teacher the list is empty.
        /// </summary>
        private List<Teacher> GetCanseeTeachers()
        {
            var contextTeacher = DbTeacher.GetCurrenTeacher();
            var listTeachers = new List<Teacher>();

            if (contextTeacher != null)
            {  
                foreach (CanSee can in DbCanSee.GetPermission(contextTeacher.TeacherId))
                {
                    if (can.TeacherId == contextTeacher.TeacherId)
                    {
                        listTeachers.Add(DbTeacher.GetTeacherById(can.CanSeeId));
                    }
                }
            }
            return listTeachers;
        }

        /// <summary>
        /// Returns the handler that runs when the action-bar title is tapped. It shows a picker of
        /// the current teacher's vehicles or of the visible teachers, depending on the mode at the
        /// moment of the tap.
        /// </summary>
        private Action GetActionBarTitle_Click()
        {
            return () =>
            {
                try
                {
                    if (isVehicle)
                    {
                        List<Vehicle> vehicles = DbVehicle.GetCurrentTeacherVehicles(true);
                        // Item labels come from each vehicle's ToString, in list order. The
                        // dialog's Which index therefore points straight back into vehicles.
                        string[] s = new string[vehicles.Count];
                        for (int i = 0; i < vehicles.Count; i++)
                        {
                            s[i] = vehicles[i].ToString();
                        }

                        Android.App.AlertDialog.Builder SelectorBuilder = new Android.App.AlertDialog.Builder(GetContextActivity());

                        // Picking an item changes the selection, clears all dots and loadedMonths,
                        // and reloads the months, the day list and the banner for the same _date.
                        SelectorBuilder.SetItems(s, async (o, einside) =>
                        {
                            _currenVehicle = vehicles[einside.Which];

                            GetContextActivity().SetActionBarTitle(_currenVehicle.ToString());
                            GetContextActivity().SetActionBarDropdownVisibility(vehicles?.Count > 0);

                            cnew?.RemoveAllEvents();
                            loadedMonths.Clear();
                            Fill_current_mont(_date);
                            Fill_listview(_date);
                            RefreshHolidays();
                        });

                        SelectorBuilder.Show();
                    }
                    else
                    {
                        List<Teacher> currListTeachers = GetCanseeTeachers();

                        // In teacher mode the picker opens only when there is at least one teacher
                        // to choose, matching the dropdown visibility set in
                        // ActionBarTitleInstallize.
                        if (currListTeachers.Count > 0)
                        {
                            string[] s = new string[currListTeachers.Count];
                            for (int i = 0; i < currListTeachers.Count; i++)
                            {
                                s[i] = currListTeachers[i].ToString();
                            }

                            Android.App.AlertDialog.Builder SelectorBuilder = new Android.App.AlertDialog.Builder(GetContextActivity());

                            SelectorBuilder.SetItems(s, async (o, einside) =>
                            {
                                _currenTeacher = currListTeachers[einside.Which];

                                GetContextActivity().SetActionBarTitle(_currenTeacher.ToString());
                                GetContextActivity().SetActionBarDropdownVisibility(currListTeachers?.Count > 0);

                                cnew?.RemoveAllEvents();
                                loadedMonths.Clear();
                                Fill_current_mont(_date);
                                Fill_listview(_date);
                                RefreshHolidays();
                            });

                            SelectorBuilder.Show();
                        }
                    }
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e, new Dictionary<string, string>{
                    { "UserName", AppSettings.UserName.ToString() },
                    { "Location", "MCalendar.OnMenuItemSelected" }
                });
                }
            };
        }

        void Lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var item_position = e.Position;
                // The position indexes _currentList, which is safe because Fill_listview builds
                // the adapter from that same list.
                var item = _currentList[item_position];

                // Opens the appointment handling. OnResume is passed as the callback so the
                // calendar reloads after a change.
                new TerminEventClick(GetContextActivity(), item, OnResume);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                                { "UserName", AppSettings.UserName.ToString() },
                                { "Location", "MCalendar.Lv_ItemClick" }
                            });
            }
        }

        /// <summary>
        /// Loads the appointments for the day in dt for the current vehicle or teacher. With no
        /// vehicle or teacher selected it uses an empty list, which shows the "no items" text. It
        /// then refreshes the monthly totals and the banner, which read _date, not dt.
        /// </summary>
        public void Fill_listview(DateTime dt)
        {
            try
            {
                current_mont_name_tv.Text = dt.ToString("MMMM yyyy");

                if (isVehicle)
                {
                    if (_currenVehicle != null)
                    {
                        _currentList = DbCalendar.GetVehicleCalendarByDate(_currenVehicle.vehicle_id, dt);
                    }
                    else
                    {
                        _currentList = new List<Calendar>();
                    }
                }
                else
                {
                    if (_currenTeacher != null)
                    {
                        _currentList = DbCalendar.GetTeacherCalendarByDate(_currenTeacher.TeacherId, dt);
                    }
                    else
                    {
                        _currentList = new List<Calendar>();
                    }
                }

                if (_currentList?.Count > 0)
                {
                    lv.Adapter = new MCalendarListViewAdapter(GetContextActivity(), _currentList);

                    GC.Collect();

                    lv.Visibility = ViewStates.Visible;
                    calendarNoItems.Visibility = ViewStates.Gone;
                }
                else
                {
                    lv.Visibility = ViewStates.Gone;
                    calendarNoItems.Visibility = ViewStates.Visible;
                }

                RefreshMinutesMonthView();
                RefreshHolidays();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                    { "UserName", AppSettings.UserName.ToString() },
                    { "Location", "MCalendar.fill_listview" }
            });
            }
        }

        /// <summary>
        /// Queues dot loading for the month of the given date and for the months after and before
        /// it, so the dots are ready when the user swipes to either neighbour. For example, a date
        /// in January queues January, February and the previous December.
        /// </summary>
        private void Fill_current_mont(DateTime currentMouth)
        {
            Task.Run(async () =>
            {
                LoadMonthDots(currentMouth);
                LoadMonthDots(currentMouth.AddMonths(1));
                LoadMonthDots(currentMouth.AddMonths(-1));
            });
        }

        private void LoadMonthDots(DateTime currentMouth)
        {
            // Runs on the UI thread because it changes the calendar view and reads loadedMonths,
            // which the UI-thread reload paths also clear.
            GetContextActivity().RunOnUiThread(() =>
            {
                try
                {
                    // The month is marked as loaded before its rows are read. If the query then
                    // fails, the month keeps no dots until the next full clear.
                    if (!IsLoaded(currentMouth))
                    {
                        DateTime date_from = new DateTime(currentMouth.Year, currentMouth.Month, 1);
                        // The range covers the whole month. In February of a leap year DaysInMonth
                        // gives 29, so the range runs from day 1 to day 29.
                        DateTime date_to = new DateTime(currentMouth.Year, currentMouth.Month, DateTime.DaysInMonth(currentMouth.Year, currentMouth.Month));

                        loadedMonths.Add(new YearMonth(currentMouth.Year, currentMouth.Month));

                        if (_currenTeacher == null)
                        {
                            _currenTeacher = DbTeacher.GetCurrenTeacher();
                        }

                        VehicleConfig();

                        List<Calendar> rows;

                        if (isVehicle)
                        {
                            if (_currenVehicle != null)
                            {
                                rows = DbCalendar.GetVehicleCalendarBetweenDates(_currenVehicle.vehicle_id, date_from, date_to);
                            }
                            else
                            {
                                rows = new List<Calendar>();
                            }
                        }
                        else
                        {
                            if (_currenTeacher != null)
                            {
                                rows = DbCalendar.GetTeacherCalendarBetweenDates(_currenTeacher.TeacherId, date_from, date_to);
                            }
                            else
                            {
                                rows = new List<Calendar>();
                            }
                        }

                        foreach (Calendar item in rows)
                        {
                            int theColor = StaticGlobalHelper.FindOutEventColor(item).GetHashCode();
                            long evenTime = PortableGlobalHelper.DateTimeToJavaTimeStamp(item.StartDateTime.Value);
                            // Each appointment becomes one dot. The start time is turned into Java
                            // milliseconds, and the time zone's raw offset is subtracted before
                            // the widget places it on a day.
                            cnew.AddEvent(new Event(theColor, evenTime - jutil_calendar.TimeZone.RawOffset));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex, new Dictionary<string, string> {
                                        { "UserName", AppSettings.UserName.ToString() },
                                        { "Location", "MCalendar.LoadMonthDots" }
                                    });
                }
            }
            );
        }

        /// <summary>
        /// Public entry point used by the tab-header clicks. It runs the same full reload as
        /// OnResume.
        /// </summary>
        public void MCalendarResumeCall()
        {
            OnResume();
        }

        public override void OnResume()
        {
            base.OnResume();

            // If there is still no teacher after asking the database, the app restarts, because
            // the teacher-mode queries need one.
            if (_currenTeacher == null)
            {
                _currenTeacher = DbTeacher.GetCurrenTeacher();
            }

            if (_currenTeacher == null)
            {
                RestartApp();
            }

            // The reload is queued through a worker task and then posted to the UI thread, so it
            // runs after OnResume returns.
            Task.Run(async () =>
            {
                GetContextActivity().RunOnUiThread(() =>
                {
                    try
                    {
                        // Sets German culture on the UI thread, which affects month names such as
                        // the "MMMM yyyy" title on later calls from that thread.
                        var currCulture = new System.Globalization.CultureInfo("de");

                        System.Threading.Thread.CurrentThread.CurrentCulture = currCulture;

                        var tmpNow = DateTime.Now;
                        // Rounds the clock minute down to a multiple of five. At 14:37, 37 % 5 is
                        // 2, so the time becomes 14:35.
                        _date = new DateTime(_date.Year, _date.Month, _date.Day, tmpNow.Hour, tmpNow.AddMinutes(-(tmpNow.Minute % 5)).Minute, 0);

                        // Full reload: the dots are cleared together with loadedMonths, and then
                        // the months, the day list and the banner are filled again.
                        cnew?.RemoveAllEvents();
                        loadedMonths.Clear();
                        Fill_current_mont(_date);
                        Fill_listview(_date);
                        // Refresh holidays
                        RefreshHolidays();
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex, new Dictionary<string, string> {
                                        { "UserName",AppSettings.UserName.ToString() },
                                        { "Location", "MCalendar.OnResume" }
                                    });
                    }
                });
            });
        }

        /// <summary>
        /// Posts the relaunch to the main looper. The launch intent's activity is started as a new
        /// task, and ClearTask, which Android only honours together with NewTask, clears the
        /// existing back stack first. The analytics event is sent from the worker task.
        /// </summary>
        void RestartApp()
        {
            Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    var startActivity = new Intent(Application.Context.PackageManager.GetLaunchIntentForPackage(Application.Context.PackageName));
                    startActivity.AddFlags(ActivityFlags.ClearTask);
                    startActivity.AddFlags(ActivityFlags.ClearTop);
                    startActivity.AddFlags(ActivityFlags.NewTask);
                    Application.Context.StartActivity(startActivity);

                });

                Analytics.TrackEvent("AppRestarted MCalendarFragment", new Dictionary<string, string> {
                    { "UserName", AppSettings.UserName.ToString() }
                });
            });
        }

        /// <summary>
        /// Called by the host activity to build the menu for this tab. It hides the items this tab
        /// does not use and pins the create and change-view actions to the bar.
        /// </summary>
        public IMenu CreateMenu(IMenu menu)
        {
            ((Activity)(context as AppCompatActivity)).MenuInflater.Inflate(Resource.Menu.overflow_actions, menu);

            menu.FindItem(Resource.Id.menu_select_teacher).SetVisible(false);
            menu.FindItem(Resource.Id.menu_last_sync).SetVisible(false);
            menu.FindItem(Resource.Id.menu_search).SetVisible(false);
            menu.FindItem(Resource.Id.menu_crosscheck).SetVisible(false);

            menu.FindItem(Resource.Id.menu_changeView).SetShowAsAction(ShowAsAction.Always);
            menu.FindItem(Resource.Id.menu_create).SetShowAsAction(ShowAsAction.Always);

            return menu;
        }
        /// <summary>
        /// Rounds _date to five minutes the way OnResume does. Before acting on the item, it copies
        /// the date, the mode and the teacher or vehicle into WeekViewFragment's static fields, so
        /// the week view opens on the same selection.
        /// </summary>
        public void MenuSelected(IMenuItem item)
        {
            var tmpNow = DateTime.Now;
            _date = new DateTime(_date.Year, _date.Month, _date.Day, tmpNow.Hour, tmpNow.AddMinutes(-(tmpNow.Minute % 5)).Minute, 0);

            WeekViewFragment._selectedDate = _date;

            VehicleConfig();

            WeekViewFragment.isVehicle = isVehicle;

            if (isVehicle)
            {
                WeekViewFragment._currenVehicle = _currenVehicle;
            }
            else
            {
                if (_currenTeacher == null)
                {
                    _currenTeacher = DbTeacher.GetCurrenTeacher();
                }

                WeekViewFragment._currenTeacher = _currenTeacher;
            }

            //now handle the selection..
            switch (item.ItemId)
            {
                case Resource.Id.menu_create:
                    // A new appointment starts at the rounded _date. The teacher id is passed even
                    // in vehicle mode and may be null.
                    new TerminEventClick(GetContextActivity(), null, OnResume).New_appointment(_date, _currenTeacher?.TeacherId, false);
                    break;
                case Resource.Id.menu_changeView:
                    GetContextActivity().loadFragment(MainTabPage.Tab.WeekView);
                    break;
            }
        }

        /// <summary>
        /// Any returning activity result, whatever its code, triggers a reload of the dots and the
        /// day list.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            cnew?.RemoveAllEvents();
            loadedMonths.Clear();
            Fill_current_mont(_date);
            Fill_listview(_date);
        }

        /// <summary>
        /// Shows the holiday name for _date, or hides the banner when there is none. In vehicle
        /// mode it also lists that vehicle's events for the single day _date.
        /// </summary>
        void RefreshHolidays()
        {
            try
            {
                var hd = DbCalendar.HolidayName(_date);

                if (hd == null)
                {
                    _holidayView.Visibility = ViewStates.Gone;
                }
                else
                {
                    _holidayView.Visibility = ViewStates.Visible;
                    _holidayView.Text = hd;
                }

                VehicleConfig();

                if (isVehicle)
                {
                    var vehicleEvents = new List<VehicleEvents>();

                    if (_currenVehicle != null)
                    {
                        vehicleEvents = DbVehicle.GetVehicleEventsFromTo(_currenVehicle.vehicle_id, _date, _date);
                    }

                    // The list height depends on the event count: 35dp for one event, 70dp for two
                    // and 60dp for three or more.
                    if (vehicleEvents.Count > 0)
                    {
                        if (vehicleEvents.Count == 1)
                        {
                            _vehicleLV.LayoutParameters.Height = DpToPixels(35);
                        }
                        else if (vehicleEvents.Count == 2)
                        {
                            _vehicleLV.LayoutParameters.Height = DpToPixels(70);
                        }
                        else
                        {
                            _vehicleLV.LayoutParameters.Height = DpToPixels(60);
                        }

                        _vehicleLV.Visibility = ViewStates.Visible;
                        _vehicleLV.Adapter = new VehicleEventAdapter(GetContextActivity(), vehicleEvents);
                    }
                    else
                    {
                        _vehicleLV.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    _vehicleLV.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                { "UserName", AppSettings.UserName.ToString() },
                { "Location", "MCalendar.RefreshHolidays" }
            });
            }
        }

        /// <summary>
        /// Fills the two monthly labels. Both values come from the same DbTeacher method for the
        /// month of _date; only the boolean flag differs, false for the "Praktisch" total and true
        /// for the "Gesamt" total. In vehicle mode with no vehicle both show 0. In teacher mode it
        /// reads _currenTeacher directly, so the teacher must already be set.
        /// </summary>
        public void RefreshMinutesMonthView()
        {
            decimal p, w;

            if (isVehicle)
            {
                p = _currenVehicle == null ? 0m : DbTeacher.CalulateVehicleCalendarMinutes(_date, _currenVehicle.vehicle_id, false, false);
                w = _currenVehicle == null ? 0m : DbTeacher.CalulateVehicleCalendarMinutes(_date, _currenVehicle.vehicle_id, true, false);
            }
            else
            {
                p = DbTeacher.CalculateTeachersCalendarMinutes(_date, _currenTeacher.TeacherId, false, false);
                w = DbTeacher.CalculateTeachersCalendarMinutes(_date, _currenTeacher.TeacherId, true, false);
            }
            _minpraTextViewMonth.Text = $"Praktisch: {p} min.";
            _minallTextViewMonth.Text = $"Gesamt: {w} min.";
        }

        /// <summary>
        /// Converts dp to pixels by multiplying by the display density and adding 0.5 so the
        /// truncating cast rounds to nearest. At density 2.0, 35dp gives 70.5, which becomes 70. A
        /// density of exactly 0 is replaced by 3.
        /// </summary>
        int DpToPixels(int measuere)
        {
            float? density = Resources?.DisplayMetrics?.Density;
            if (density == 0)
            {
                density = 3;
            }
            return (int)(measuere * density + 0.5f).Value;
        }

        /// <summary>
        /// Key for loadedMonths that holds only a year and a month. IsLoaded compares the two
        /// fields directly.
        /// </summary>
        internal class YearMonth
        {
            public YearMonth(int year, int month)
            {
                Year = year;
                Month = month;
            }

            public int Year { get; set; }
            public int Month { get; set; }
        }
    }
}
