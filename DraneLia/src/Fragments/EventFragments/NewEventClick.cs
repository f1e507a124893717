/*
 * Starts creating a calendar entry from a bottom sheet. It holds a start time rounded down to a
 * five-minute step, a duration and a teacher, and lets the user change the date, time and duration
 * before choosing what kind of entry to create. The constructor with arguments stores the caller's
 * context, refresh callback and teacher. SetupDialog then inflates the layout, wires the controls
 * and shows the current values. Each kind row opens a follow-up bottom sheet with the same start
 * time, callback and teacher, then dismisses this sheet; the parameterless constructor logs an
 * analytics event and relaunches the app instead.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DraneLia.Fragments.BottomSheetFragmants;
using DraneLia.Fragments.OtherFragmants;
using DraneLia.Library.Other;
using Google.Android.Material.BottomSheet;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace DraneLia.Fragments.EventFragments
{
    [Activity(Label = "NewTerminFragment")]
    public class NewEventClick : BottomSheetDialogFragment
    {
        /// <summary>
        /// Start of the new entry. The constructor rounds it down to a five-minute step, and the
        /// date and time pickers replace its parts with the seconds set to zero.
        /// </summary>
        private DateTime _startDate;
        private ImageView _selectDateButton;
        private ImageView _selectTimeButton;
        private TextView _selectDateTimeText;
        private TextView _selectedDurationTxt;

        /// <summary>
        /// Set only by the constructor with arguments. It is cast to Activity and FragmentActivity
        /// in SetupDialog and in the click handlers, so it must be an activity that is a
        /// FragmentActivity.
        /// </summary>
        private Context context;
        private Teacher _teacher;
        /// <summary>
        /// Starts as a no-op, is replaced by the constructor's argument, and is handed unchanged to
        /// every follow-up fragment.
        /// </summary>
        Action RefreshCallBack = () => { };
        /// <summary>
        /// Only an initial value; SetupDialog overwrites it from the teacher or the app default
        /// before it is shown.
        /// </summary>
        int selectedMinutes = AppSettings.DefaultMinutes;

        public NewEventClick(Android.Content.Context cont, DateTime date, Action Refresh, Teacher teacher = null)
        {
            context = cont;
            // Subtracting the remainder modulo 5 rounds down, so 10:17 gives 17 % 5 = 2 and
            // becomes 10:15. The seconds are kept.
            _startDate = date.AddMinutes(-(date.Minute % 5));
            RefreshCallBack = Refresh;

            // Falls back to the current teacher from the database when the caller passes none.
            _teacher = teacher ?? DbTeacher.GetCurrenTeacher();

        }
        /// <summary>
        /// Used when the fragment is created without arguments, as the framework does when it
        /// restores a fragment. Date, callback and teacher would be missing, so the app is
        /// relaunched rather than showing the sheet.
        /// </summary>
        public NewEventClick()
        {
            //Logging Error
            Analytics.TrackEvent("NewEventClick() consturction called",
                new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() },
                    { "Location", "NewEventClick()" } });

            // Here context has not been assigned, so RestartApp works through the application
            // context.
            RestartApp();
        }

        /// <summary>
        /// The launch intent of the app's own package is started in a new task that replaces the
        /// existing one.
        /// </summary>
        private void RestartApp()
        {
            // The UI work is posted back to the main looper because Task.Run executes off the
            // main thread. The analytics event is sent from the background task.
            System.Threading.Tasks.Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    var appContext = global::Android.App.Application.Context;
                    var intent = appContext.PackageManager
                        .GetLaunchIntentForPackage(appContext.PackageName);

                    // ClearTask only takes effect together with NewTask, and NewTask is also
                    // needed to start an activity from the application context.
                    intent.AddFlags(ActivityFlags.ClearTask);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.NewTask);

                    global::Android.App.Application.Context.StartActivity(intent);
                });

                Analytics.TrackEvent("AppRestarted NewEventClick",
                    new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
            });
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// The inflated view is not returned; the base result is returned, and the visible content
        /// is built in SetupDialog. Any exception here, including a failed cast of context, is
        /// swallowed.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                var view = inflater.Inflate(Resource.Layout.event_fragment, container, true);
                SetStyle(DialogFragment.StyleNormal, Resource.Style.CustomBottomSheetDialogTheme);
                CrossCurrentActivity.Current.Init(((Activity)context), savedInstanceState);
                UserDialogs.Init(((Activity)context));
            }
            catch
            {
            }

            return base.OnCreateView(inflater, container, savedInstanceState);

        }
        /// <summary>
        /// Whenever the user starts dragging a sheet this callback is attached to, it forces the
        /// sheet back to expanded, so it cannot be dragged down.
        /// </summary>
        public class MyBottomSheetCallBack : BottomSheetBehavior.BottomSheetCallback
        {
            public override void OnSlide(View bottomSheet, float slideOffset) { }

            public override void OnStateChanged(View bottomSheet, int newState)
            {

                if (newState == BottomSheetBehavior.StateDragging)
                {
                    BottomSheetBehavior.From(bottomSheet).State = BottomSheetBehavior.StateExpanded;
                }
            }
        }
        /// <summary>
        /// Returns before adding content when context is null, which is the case after the
        /// parameterless constructor.
        /// </summary>
        public override void SetupDialog(Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);

            if (context == null) { return; }


            View contentView = null;
            contentView = View.Inflate(context, Resource.Layout.event_fragment, null);
            UserDialogs.Init(((Activity)context));

            try
            {
                var _icClose = contentView.FindViewById<ImageView>(Resource.Id.icClose);
                _selectDateButton = contentView.FindViewById<ImageView>(Resource.Id.selectDateButton);
                _selectTimeButton = contentView.FindViewById<ImageView>(Resource.Id.selectTimeButton);
                _selectDateTimeText = contentView.FindViewById<TextView>(Resource.Id.selectDateTimeText);
                _selectedDurationTxt = contentView.FindViewById<TextView>(Resource.Id.selectedDurationTxt);

                var txtFahrstunde = contentView.FindViewById<TextView>(Resource.Id.txtFahrstunde);
                var fahrstundeIndicator = contentView.FindViewById<View>(Resource.Id.fahrstundeIndicator);
                var txtTheoriestunde = contentView.FindViewById<TextView>(Resource.Id.txtTheoriestunde);
                var theoriestundeIndicator = contentView.FindViewById<View>(Resource.Id.theoriestundeIndicator);
                var txtPrivat = contentView.FindViewById<TextView>(Resource.Id.txtPrivat);
                var privatIndicator = contentView.FindViewById<View>(Resource.Id.privatIndicator);
                var txtSonstiges = contentView.FindViewById<TextView>(Resource.Id.txtSonstiges);
                var sonstigesIndicator = contentView.FindViewById<View>(Resource.Id.sonstigesIndicator);
                var txtTerminanfrage = contentView.FindViewById<TextView>(Resource.Id.txtTerminanfrage);
                var terminanfrageIndicator = contentView.FindViewById<View>(Resource.Id.terminanfrageIndicator);

                var FahrstundeRow = contentView.FindViewById<RelativeLayout>(Resource.Id.FahrstundeRow);
                var TheoriestundeRow = contentView.FindViewById<RelativeLayout>(Resource.Id.TheoriestundeRow);
                var PrivatRow = contentView.FindViewById<RelativeLayout>(Resource.Id.PrivatRow);
                var SonstigesRow = contentView.FindViewById<RelativeLayout>(Resource.Id.SonstigesRow);

                var TerminanfrageRow = contentView.FindViewById<RelativeLayout>(Resource.Id.TerminanfrageRow);


                // A teacher's nonzero default wins. For example, 45 gives 45, while 0 or no
                // teacher uses AppSettings.DefaultMinutes.
                if (_teacher != null && _teacher.DefaultMinutes != 0)
                {
                    selectedMinutes = _teacher.DefaultMinutes;
                }
                else
                {
                    selectedMinutes = AppSettings.DefaultMinutes;
                }

                _selectedDurationTxt.Text = selectedMinutes.ToString();

                // Called here because it does nothing until _selectDateTimeText has been found.
                SetSelectedDateTime();
                // The request row is hidden, although its click handler is still attached below.
                TerminanfrageRow.Visibility = ViewStates.Gone;

                //Events here
                _icClose.Click += CloseBtn_Click;
                _selectDateButton.Click += DateSelect_OnClick;
                _selectDateTimeText.Click += DateSelect_OnClick;
                _selectTimeButton.Click += SetDuration_Click;
                _selectedDurationTxt.Click += SetDuration_Click;
                FahrstundeRow.Click += Fahrstunde_Click;
                TheoriestundeRow.Click += Theoriestunde_Click;
                PrivatRow.Click += Privat_Click;
                SonstigesRow.Click += Sonstiges_Click;
                TerminanfrageRow.Click += TerminanfrageRow_Click;
            }
            catch (Exception ex)
            {
                // An exception stops the wiring at that point, but the content view is still set
                // below, so the sheet can open with some controls not wired.
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "NewEventFragment.OnCreate" },
                { "Line", StaticGlobalHelper.GetLineNumber(ex).ToString() } });
            }
            dialog.SetContentView(contentView);
        }

        private void TerminanfrageRow_Click(object sender, EventArgs e)
        {
            // The chosen duration is passed on, whether it came from a default or from the
            // duration picker.
            TerminanfrageFragment terminanfrageFragment = new TerminanfrageFragment(context, _startDate, RefreshCallBack, _teacher);
            terminanfrageFragment.duration = selectedMinutes;
            terminanfrageFragment.SetStyle(DialogFragment.StyleNormal, Resource.Style.CustomBottomSheetDialogTheme);
            terminanfrageFragment.Show(((FragmentActivity)context).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }

        private void Fahrstunde_Click(object sender, EventArgs e)
        {

            FahrstundeFragment bottomSheetStep = new FahrstundeFragment(context, _startDate, RefreshCallBack, _teacher);
            bottomSheetStep.duration = selectedMinutes;
            bottomSheetStep.SetStyle(DialogFragment.StyleNormal, Resource.Style.CustomBottomSheetDialogTheme);
            bottomSheetStep.Show(((FragmentActivity)context).SupportFragmentManager, "modalMenu");
            CloseDialog();

        }
        private void Theoriestunde_Click(object sender, EventArgs e)
        {
            var theoriestunde = new TheoriestundeFragment(context, _startDate, RefreshCallBack, _teacher);
            // The duration is passed only after the user picked one. Otherwise the field keeps
            // whatever value TheoriestundeFragment gives it.
            if (minutesChangedManual)
            {
                theoriestunde.duration = selectedMinutes;
            }
            
            theoriestunde.SetStyle(DialogFragment.StyleNormal, Resource.Style.CustomBottomSheetDialogTheme);
            theoriestunde.Show(((FragmentActivity)context).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }
        private void Privat_Click(object sender, EventArgs e)
        {
            PrivateSonstigeFragment bottomSheetStep = new PrivateSonstigeFragment(context, _startDate, RefreshCallBack, _teacher);
            bottomSheetStep.duration = selectedMinutes;
            // The same fragment class serves the private and the other kind; this flag tells them
            // apart and is false in Sonstiges_Click.
            bottomSheetStep._isPrivateType = true;
            bottomSheetStep.SetStyle(DialogFragment.StyleNormal, Resource.Style.CustomBottomSheetDialogTheme);
            bottomSheetStep.Show(((FragmentActivity)context).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }
        private void Sonstiges_Click(object sender, EventArgs e)
        {
            PrivateSonstigeFragment bottomSheetStep = new PrivateSonstigeFragment(context, _startDate, RefreshCallBack, _teacher);
            bottomSheetStep.duration = selectedMinutes;
            bottomSheetStep._isPrivateType = false;
            bottomSheetStep.SetStyle(DialogFragment.StyleNormal, Resource.Style.CustomBottomSheetDialogTheme);
            bottomSheetStep.Show(((FragmentActivity)context).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }
        /// <summary>
        /// Null-conditional so the call is a no-op when no dialog exists.
        /// </summary>
        private void CloseDialog()
        {
            Dialog?.Dismiss();
        }

        /// <summary>
        /// Chains two pickers. Choosing a date keeps the current hour and minute, then the time
        /// picker opens on the new value. For example, 10:15 on a new day stays 10:15 until a time
        /// such as 14:30 is picked, which gives that day at 14:30:00. If the time picker is
        /// dismissed, the new date with the old time remains.
        /// </summary>
        private void DateSelect_OnClick(object sender, EventArgs eventArgs)
        {
            try
            {
                //SELECT DATE
                DatePickerFragment frag = DatePickerFragment.NewInstance(delegate (DateTime date)
                {
                    _startDate = new DateTime(date.Year, date.Month, date.Day, _startDate.Hour, _startDate.Minute, 0);
                    SetSelectedDateTime();

                    //SELECT TIME
                    TimePickerFragment.NewInstance(delegate (DateTime time)
                              {
                                  _startDate = new DateTime(_startDate.Year, _startDate.Month, _startDate.Day, time.Hour, time.Minute, 0);
                                  SetSelectedDateTime();

                              }, _startDate)
                              .Show(((Activity)context).FragmentManager, TimePickerFragment.TAG);

                }, _startDate);

                // Uses the activity's framework FragmentManager, not the support manager used for
                // the follow-up sheets.
                frag.Show(((Activity)context).FragmentManager, DatePickerFragment.TAG);

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "NewEventFragment.DateSelect_OnClick" } });
            }
        }
        /// <summary>
        /// Set only by the duration picker and read only by Theoriestunde_Click.
        /// </summary>
        private bool minutesChangedManual = false;
        private void SetSelectedDateTime()
        {
            if (_selectDateTimeText != null)
            {
                // The date from the German date helper, followed by two spaces and the 24-hour
                // time.
                _selectDateTimeText.Text = PortableGlobalHelper.ToGermanDateWithDay(_startDate, false) + _startDate.ToString("  HH:mm");


            }
        }
        private void SetDuration_Click(object sender, EventArgs e)
        {
            try
            {
                // The choices are PortableConstants.MinuteTypes as strings, and the chosen index
                // maps straight back into this list.
                List<string> choses = PortableConstants.MinuteTypes.ConvertAll(x => x.ToString());

                //Select dropdown
                var dialog = new AlertDialog.Builder(((Activity)context));
                dialog.SetItems(choses.ToArray(), (o, einter) =>
                {
                    // If the text does not parse, intMinute is 0 and selectedMinutes becomes 0.
                    int.TryParse(choses[einter.Which], out int intMinute);
                    _selectedDurationTxt.Text = choses[einter.Which];
                    selectedMinutes = intMinute;
                    minutesChangedManual = true;
                    // Only the date and time text is refreshed here; the duration text was set two
                    // lines above.
                    SetSelectedDateTime();
                });
                dialog.Show();


            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "NewEventFragment._selectTimeButton_Click" } });
            }
        }
    }
}
