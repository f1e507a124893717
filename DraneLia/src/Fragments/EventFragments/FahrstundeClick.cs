/*
 * Shows a bottom sheet with the details of one calendar entry and sends taps on its icons to other
 * dialogs and activities. The three-argument constructor supplies the host context, the entry and
 * a refresh callback; the parameterless constructor lacks all three, so it logs an analytics event
 * and relaunches the app. SetupDialog builds the content view, fills it from the entry and from
 * teacher, student, class, log type and vehicle lookups, and attaches a handler to each icon.
 * Handlers that open a FahrstundeFragment or TerminanfrageFragment pass RefreshContextEvents, so
 * the caller's callback can run later. A deletion is reported back to the host through
 * NotifyDeletedItem, and several handlers cast the context to MainTabPage or Activity, so the host
 * must be one.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Widget;
using AndroidX.Fragment.App;
using DraneLia.Activities;
using DraneLia.Fragments.BottomSheetFragmants;
using DraneLia.Fragments.TabFragments;
using DraneLia.Library.Other;
using Google.Android.Material.BottomSheet;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Plugin.Settings;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DraneLia.Fragments.EventFragments
{
    [Activity(Label = "FahrstundeClick")]
    public class FahrstundeClick : BottomSheetDialogFragment
    {
        /// <summary>
        /// Host context from the constructor; it stays null when the parameterless constructor is
        /// used, and SetupDialog then returns without building any content.
        /// </summary>
        Context context;
        /// <summary>
        /// The entry being shown; every handler reads it, so it must be set before the sheet is
        /// displayed.
        /// </summary>
        Calendar cal;
        /// <summary>
        /// Filled in SetupDialog from cal.TeacherId and handed on to the fragments opened from this
        /// sheet.
        /// </summary>
        Teacher _teacher;

        /// <summary>
        /// Starts as a no-op delegate; the three-argument constructor replaces it with the caller's
        /// action.
        /// </summary>
        Action RefreshCallback = () => { };

        public FahrstundeClick(Context cont, Calendar calendar, Action Refresh)
        {
            this.context = cont;
            this.cal = calendar;
            RefreshCallback = Refresh;
        }

        /// <summary>
        /// Android calls a public parameterless constructor when it recreates a fragment; here the
        /// context, entry and callback are missing, so the constructor records the event and
        /// restarts the app instead of showing anything.
        /// </summary>
        public FahrstundeClick()
        {
            Analytics.TrackEvent($"FahrstundeClick() consturction called", new Dictionary<string, string>()
            {
                {"UserName", AppSettings.UserName.ToString() },
                {"Location", "FahrstundeClick()" }
            });

            RestartApp();
        }

        /// <summary>
        /// The launch is posted from a thread-pool task, and the analytics event is sent from that
        /// same task right after posting, without waiting for the activity to start.
        /// </summary>
        void RestartApp()
        {

            // The launch intent is resolved and started on the main thread through the application context.
            // ClearTask together with NewTask wipes the existing back stack, so the app starts
            // fresh from its launch activity.
            Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(new Action(() =>
                {
                    Intent mStartActivity = global::Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(global::Android.App.Application.Context.PackageName);
                    mStartActivity.AddFlags(ActivityFlags.ClearTop);
                    mStartActivity.AddFlags(ActivityFlags.NewTask);
                    mStartActivity.AddFlags(ActivityFlags.ClearTask);
                    global::Android.App.Application.Context.StartActivity(mStartActivity);
                }));

                Analytics.TrackEvent($"AppRestarted FahrstundeClick", new Dictionary<string, string>()
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
            });
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);


        }

        /// <summary>
        /// Inflates the event sheet layout into the container and registers the host activity with
        /// CrossCurrentActivity and UserDialogs, so the later Alert calls have an activity to show
        /// on. Any exception is swallowed, and the returned view comes from the base class, not
        /// from the inflate call.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                inflater.Inflate(Resource.Layout.bottom_detail_sheet_event, container, true);
                this.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.Theme_Transparent);

                CrossCurrentActivity.Current.Init((Activity)context, savedInstanceState);
                Acr.UserDialogs.UserDialogs.Init((Activity)context);
            }
            catch
            {

            }
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// The dialog's visible content is built here rather than in OnCreateView; without a
        /// context there is nothing to inflate, so the dialog is left empty.
        /// </summary>
        public override void SetupDialog(Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);

            if (context == null)
            {
                return;
            }

            try
            {
                // Inflated without a parent because it becomes the dialog's content through
                // SetContentView at the end of this block.
                View contentView = LayoutInflater.From(context).Inflate(Resource.Layout.fragment_calender_item_detail, null);

                ImageView star = contentView.FindViewById<ImageView>(Resource.Id.iv_event_star);
                ImageView close = contentView.FindViewById<ImageView>(Resource.Id.iv_event_close);
                ImageView avatar = contentView.FindViewById<ImageView>(Resource.Id.iv_event_avatar);
                ImageView edit = contentView.FindViewById<ImageView>(Resource.Id.iv_event_edit);
                ImageView booking = contentView.FindViewById<ImageView>(Resource.Id.iv_event_booking);
                ImageView delete = contentView.FindViewById<ImageView>(Resource.Id.iv_event_delete);
                ImageView copy = contentView.FindViewById<ImageView>(Resource.Id.iv_event_copy);

                TextView tvEventType = contentView.FindViewById<TextView>(Resource.Id.tv_event_type);
                TextView tvEventTime = contentView.FindViewById<TextView>(Resource.Id.tv_event_time);
                TextView tvTeacher = contentView.FindViewById<TextView>(Resource.Id.tv_event_teacher);
                TextView tvStudent = contentView.FindViewById<TextView>(Resource.Id.tv_event_student);
                TextView tvClass = contentView.FindViewById<TextView>(Resource.Id.tv_event_class);
                TextView tvLogType = contentView.FindViewById<TextView>(Resource.Id.tv_event_logtype);
                TextView tvVehicle1 = contentView.FindViewById<TextView>(Resource.Id.tv_event_vehicle1);
                TextView tvVehicle2 = contentView.FindViewById<TextView>(Resource.Id.tv_event_vehicle2);
                TextView tvDescription = contentView.FindViewById<TextView>(Resource.Id.tv_event_des);

                RelativeLayout studentRL = contentView.FindViewById<RelativeLayout>(Resource.Id.rl_event_student);
                RelativeLayout classRL = contentView.FindViewById<RelativeLayout>(Resource.Id.rl_event_class);
                RelativeLayout logTypeRL = contentView.FindViewById<RelativeLayout>(Resource.Id.rl_event_logtype);
                RelativeLayout vehicle1RL = contentView.FindViewById<RelativeLayout>(Resource.Id.rl_event_vehicle1);
                RelativeLayout vehicle2RL = contentView.FindViewById<RelativeLayout>(Resource.Id.rl_event_vehicle2);
                RelativeLayout descriptionRL = contentView.FindViewById<RelativeLayout>(Resource.Id.rl_event_des);


                LinearLayout mainContent = contentView.FindViewById<LinearLayout>(Resource.Id.ll_item_detail_container);
                View stripe = contentView.FindViewById<View>(Resource.Id.stripe);


                NestedScrollView scrollview = contentView.FindViewById<NestedScrollView>(Resource.Id.nestedScroll);
                // Nested scrolling of the inner container is off while the horizontal offset
                // ScrollX is 0 and on for any other offset.
                scrollview.ScrollChange += (object o, NestedScrollView.ScrollChangeEventArgs a) =>
                {
                    if (scrollview.ScrollX == 0)
                    {
                        mainContent.NestedScrollingEnabled = false;
                    }
                    else
                    {
                        mainContent.NestedScrollingEnabled = true;
                    }
                };

                // PortableList wraps the entry only to supply its display title.
                PortableList tempList = new PortableList(cal);

                tvEventType.Text = tempList.TitleForCalendar;
                stripe.SetBackgroundColor(StaticGlobalHelper.FindOutEventColor(cal));

                // Produces the German date with weekday followed by a time span such as "  09:00 -
                // 10:30"; a null StartDateTime or EndDateTime makes .Value throw, which lands in
                // the catch below and closes the dialog.
                tvEventTime.Text = PortableGlobalHelper.ToGermanDateWithDay(cal.StartDateTime.Value, false) + cal.StartDateTime.Value.ToString("  HH:mm - ") + cal.EndDateTime.Value.ToString("HH:mm");

                // TeacherId must have a value; an unknown teacher leaves the text null rather than
                // failing.
                _teacher = DbTeacher.GetTeacherById(cal.TeacherId.Value);
                tvTeacher.Text = _teacher?.ToString();

                int sId;
                // A null or non-numeric StudentId leaves sId at 0, and that id is still looked up;
                // if no student comes back, the placeholder text is shown.
                int.TryParse(cal.StudentId, out sId);
                var temp = DbStudent.GetStudentById(sId);
                if (temp?.ToString() != null)
                {
                    tvStudent.Text = temp?.ToString();
                }
                else
                {
                    tvStudent.Text = "FS ist archiviert";
                }

                int cId;
                int.TryParse(cal.ClassId, out cId);
                // The class row is hidden only when ClassId is exactly "0". For example, "abc"
                // also parses to 0, but since it is not "0" the row stays visible and shows
                // ClassToString(0).
                if (cal.ClassId == "0" && cId == 0)
                {
                    classRL.Visibility = ViewStates.Gone;
                }
                else
                {
                    tvClass.Text = "Klasse (" + DbSchclass.ClassToString(cId) + ")";
                }

                int lId;
                int.TryParse(cal.LogType, out lId);
                // An unparseable or null LogType becomes -1 so it is not looked up as id 0; for
                // example "x" gives -1, while "0" stays 0.
                if (cal.LogType != "0" && lId == 0)
                {
                    lId = -1;
                }
                LogType temp2 = DbLogType.GetLogTypeById(lId);
                tvLogType.Text = temp2?.log_type_name;

                // The vehicle row is hidden when the id is null or default; otherwise kilometres
                // are appended only when set, giving text like "<vehicle> • 12500 km".
                if (PortableGlobalHelper.IsNullOrDefalultInt(cal.VehicleId))
                {
                    vehicle1RL.Visibility = ViewStates.Gone;
                }
                else
                {
                    tvVehicle1.Text = DbVehicle.GetVehicleById(cal.VehicleId.Value)?.ToString();
                    if (!PortableGlobalHelper.IsNullOrDefalultInt(cal.VehicleKM))
                    {
                        tvVehicle1.Text = tvVehicle1.Text + " • " + cal.VehicleKM.ToString() + " km";
                    }
                }

                // Same rule for the accompanying vehicle and its kilometre reading.
                if (PortableGlobalHelper.IsNullOrDefalultInt(cal.AccompanyingVehicleId))
                {
                    vehicle2RL.Visibility = ViewStates.Gone;
                }
                else
                {
                    tvVehicle2.Text = DbVehicle.GetVehicleById(cal.AccompanyingVehicleId.Value)?.ToString();
                    if (!PortableGlobalHelper.IsNullOrDefalultInt(cal.AccompanyingVehicleKM))
                    {
                        tvVehicle2.Text = tvVehicle2.Text + " • " + cal.AccompanyingVehicleKM.ToString() + " km";
                    }
                }

                if (string.IsNullOrEmpty(cal.CalendarDescript))
                {
                    descriptionRL.Visibility = ViewStates.Gone;
                }
                else
                {
                    tvDescription.Text = cal.CalendarDescript;
                }

                ImageView connection = contentView.FindViewById<ImageView>(Resource.Id.iv_event_sync);
                connection.Visibility = ViewStates.Gone;
                if (!cal.Synced)
                {
                    connection.Visibility = ViewStates.Gone;
                }

                // Log entries and booked entries (IsBooked == 1) lose the edit icon.
                if (cal.IsLog || cal.IsBooked == 1)
                {
                    edit.Visibility = ViewStates.Gone;
                    connection.Visibility = ViewStates.Gone;
                }

                // Handlers are attached only after every field has been filled, so an exception
                // above leaves no icon wired and the catch closes the sheet.
                star.Click += StarBtn_Click;
                close.Click += CloseBtn_Click;
                avatar.Click += StudentBtn_Click;
                booking.Click += BookBtn_Click;
                edit.Click += EditBtn_Click;
                delete.Click += DeleteBtn_Click;
                copy.Click += CopyBtn_Click;
                connection.Click += TerminanfrageBtn_Click;

                dialog.SetContentView(contentView);
            }
            catch (Exception ex)
            {
                // The failure is reported to App Center with the user name and location, then the
                // sheet is dismissed.
                Dictionary<string, string> p = new Dictionary<string, string>
                {
                    { "Username", AppSettings.UserName },
                    { "Location:", "FahrstundeClick.SetupDialog" }
                };
                Crashes.TrackError(ex, p);

                CloseDialog();
            }
        }

        /// <summary>
        /// Opens a TerminanfrageFragment in edit mode, flagged as a conversion of this entry, then
        /// closes this sheet. Errors are only reported and the sheet stays open.
        /// </summary>
        private void TerminanfrageBtn_Click(object sender, EventArgs e)
        {
            try
            {
                TerminanfrageFragment dialogAp = new TerminanfrageFragment((MainTabPage)context, cal, RefreshContextEvents, _teacher);
                dialogAp.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.AppBottomSheetDialogTheme);
                dialogAp._isEdit = true;
                dialogAp._isConvertingFromFahrstunde = true;
                dialogAp.Show(((MainTabPage)context).SupportFragmentManager, "modalMenu");
                CloseDialog();
            }
            catch (Exception ex)
            {
                Dictionary<string, string> p = new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName.ToString() },
                    { "Location", "MakeappointmentSwitch_CheckedChange" }
                };
                Crashes.TrackError(ex, p);
            }
        }

        /// <summary>
        /// Looks up the student-class link from the parsed StudentId and ClassId, each 0 when
        /// unparseable. If the link is found, its id goes as a string extra to
        /// DriveratingsActivity; if not, an alert is shown. The sheet closes in both cases.
        /// </summary>
        private void StarBtn_Click(object sender, EventArgs e)
        {
            int sId;
            int.TryParse(cal.StudentId, out sId);
            int cId;
            int.TryParse(cal.ClassId, out cId);
            StudentClass temp = DbStudentClass.GetStudentClassById(sId, cId);
            if (temp != null)
            {
                Intent intent = new Intent(context, typeof(DriveratingsActivity));
                intent.PutExtra("student_class_id", temp.StudentClassId.ToString());
                context.StartActivity(intent);
            }
            else
            {
                Acr.UserDialogs.UserDialogs.Instance.Alert("Dieser Kunden wurde nicht gefunden. Überprüfen Sie, ob er archiviert ist.", "Oops!", null);
            }

            CloseDialog();
        }

        /// <summary>
        /// The null-conditional makes this a no-op when the fragment has no dialog.
        /// </summary>
        private void CloseDialog()
        {
            Dialog?.Dismiss();
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }

        /// <summary>
        /// Opens a FahrstundeFragment prefilled from the same entry and teacher, with _isCopy set
        /// so it is used as a template.
        /// </summary>
        private void CopyBtn_Click(object sender, EventArgs e)
        {
            FahrstundeFragment dialogAp = new FahrstundeFragment(context, cal, RefreshContextEvents, _teacher);
            dialogAp.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.AppBottomSheetDialogTheme);

            dialogAp._isCopy = true;
            dialogAp.Show(((MainTabPage)context).SupportFragmentManager, "modalMenu");

            CloseDialog();
        }

        /// <summary>
        /// The sheet closes right after the confirmation is shown; the Yes and No lambdas still use
        /// cal and context after that.
        /// </summary>
        private void DeleteBtn_Click(object sender, EventArgs e)
        {
            global::Android.App.AlertDialog.Builder alert = new global::Android.App.AlertDialog.Builder(context);
            alert.SetMessage(PortableGlobalHelper.GetDeleteCalendarMessage(cal));

            alert.SetNegativeButton("Nein", (senderAlert, args2) =>
            {
                return;
            });

            alert.SetPositiveButton("Ja", (senderAlert, args2) =>
            {
                // For a log, deletion needs CanDeleteOtherLogs == 1 on the current teacher or an
                // unsynced log. After a successful local delete, the calendar event is removed on
                // a started Task that is not awaited. NotifyDeletedItem runs whether or not
                // anything was deleted.
                if (cal.IsLog)
                {
                    var log = DbLog.GetById(cal.CalendarId);
                    if (log != null)
                    {
                        var isAdmin = DbTeacher.GetCurrenTeacher()?.CanDeleteOtherLogs;
                        // isAdmin is a nullable int, and null == 1 is false, so without a current
                        // teacher only unsynced logs can be deleted.
                        if (isAdmin == 1 || !log.Synced)
                        {
                            if (DbRepository.DeleteRecordAsync(log))
                            {
                                new Task(async () =>
                                {
                                    await PortableCalendarHepler.DeleteEventAsync(cal);
                                }).Start();
                            }
                            else
                            {
                                MyDialog.ItemBilledError();
                            }
                        }
                    }
                    NotifyDeletedItem(cal.StartDateTime.Value);
                }
                else
                {
                    // For a plain entry, the calendar record is deleted first and the linked log
                    // second, under the same permission rule. If permission is denied, the log is
                    // left without any message; only a failed delete shows ItemBilledError.
                    if (DbRepository.DeleteRecordAsync(cal))
                    {
                        var log = DbLog.GetLogFromCalendar(cal);
                        if (log != null)
                        {
                            var isAdmin = DbTeacher.GetCurrenTeacher()?.CanDeleteOtherLogs;
                            if ((isAdmin == 1 || !log.Synced) && !DbRepository.DeleteRecordAsync(log))
                            {
                                MyDialog.ItemBilledError();
                            }
                        }
                    }
                    else
                    {
                        MyDialog.ItemBilledError();
                    }

                    NotifyDeletedItem(cal.StartDateTime.Value);
                }
            });

            // The confirmation is its own AlertDialog, so it stays on screen after this sheet is
            // dismissed.
            Dialog dialog = alert.Create();
            dialog.Show();

            CloseDialog();
        }

        /// <summary>
        /// Only entries with EventType 2 can be edited, and booked ones get a warning instead of
        /// the editor. The sheet closes in every case, including other event types where nothing
        /// opens.
        /// </summary>
        private void EditBtn_Click(object sender, EventArgs e)
        {
            if (cal.EventType == 2)
            {
                FahrstundeFragment dialogAp = new FahrstundeFragment(context, cal, RefreshContextEvents, _teacher);
                dialogAp.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.AppBottomSheetDialogTheme);

                if (cal?.IsBooked == 1)
                {
                    MyDialog myDialog = new MyDialog(context, "Achtung!", "Leistung bereits gebucht!");
                    myDialog.ShowDialog();
                }
                else
                {
                    dialogAp._isEdit = true;
                    dialogAp.Show(((MainTabPage)context).SupportFragmentManager, "modalMenu");
                }
            }

            CloseDialog();
        }
        /// <summary>
        /// Only EventType 2 is handled, and the mode is chosen in order: a log opens signature
        /// editing as a lesson, a booked and synced entry opens signature editing, and anything
        /// else opens booking. For example, IsLog false, IsBooked 1 and Synced false leads to
        /// _isBooking.
        /// </summary>
        private void BookBtn_Click(object sender, EventArgs e)
        {

            if (cal.EventType == 2)
            {
                FahrstundeFragment dialogAp = new FahrstundeFragment(context, cal, RefreshContextEvents, _teacher);
                dialogAp.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.AppBottomSheetDialogTheme);

                if (cal.IsLog)
                {
                    dialogAp._editSigniture = true;
                    dialogAp._isFahrstunde = true;
                }
                else if (cal.IsBooked == 1 && cal.Synced)
                {
                    dialogAp._editSigniture = true;
                }
                else
                {
                    dialogAp._isBooking = true;
                }

                dialogAp.Show(((MainTabPage)context).SupportFragmentManager, "modalMenu");
            }

            CloseDialog();
        }

        /// <summary>
        /// Opens the student's detail activity on page "2" when the student exists, and alerts
        /// otherwise; unlike the other handlers, this one leaves the sheet open.
        /// </summary>
        private void StudentBtn_Click(object sender, EventArgs e)
        {
            int sId;
            int.TryParse(cal.StudentId, out sId);
            if (DbStudent.GetStudentById(sId) != null)
            {
                Intent intent = new Intent(context, typeof(StudentDetailedActivity));
                intent.PutExtra("studentid", cal.StudentId.ToString());
                intent.PutExtra("pagenumber", "2");
                ((Activity)context).StartActivity(intent);
            }
            else
            {
                Acr.UserDialogs.UserDialogs.Instance.Alert("Dieser Kunden wurde nicht gefunden. Überprüfen Sie, ob er archiviert ist.", "Oops!", null);
            }
        }

        /// <summary>
        /// Builds an intent with the German-formatted date and time of the removed entry and the
        /// flag deletedItem "1". It is set as the host's result and also passed straight to
        /// MainTabPage.FragmentResult. Failures are reported along with the line number.
        /// </summary>
        private void NotifyDeletedItem(DateTime itemDate)
        {
            try
            {
                Intent intent = new Intent(((Activity)context), typeof(MCalendarFragment));

                intent.PutExtra("date", PortableGlobalHelper.ToGermanDate(itemDate));
                intent.PutExtra("time", PortableGlobalHelper.ToGermanTime(itemDate));
                intent.PutExtra("deletedItem", "1");
                ((MainTabPage)context).SetResult(Result.Ok, intent);
                ((MainTabPage)context).FragmentResult(intent);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>()
                {
                    {"UserName", AppSettings.UserName.ToString() },
                    {"Location", "FahrstundeClick.NotifyDeletedItem" },
                    {"Line", StaticGlobalHelper.GetLineNumber(e).ToString()  }
                });
            }
        }

        /// <summary>
        /// Handed to child fragments so they trigger whatever callback this sheet received.
        /// </summary>
        void RefreshContextEvents()
        {
            RefreshCallback();
        }

        /// <summary>
        /// Defers to the base dialog; its content is supplied later in SetupDialog.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return base.OnCreateDialog(savedInstanceState);
        }
    }
}
