/*
 * Shows a bottom sheet with the details of one calendar entry and lets the user close it, open it
 * for editing, copying or booking, or delete it. The constructor with arguments stores the host
 * context, the entry and a refresh action. SetupDialog then fills the inflated layout from that
 * entry and wires the buttons. Edit, copy and book each hand the same entry to a
 * PrivateSonstigeFragment in a different mode and pass RefreshContextEvents on, so the refresh
 * action runs from that later sheet. Deletion asks for confirmation, removes the entry and any
 * linked log from the local database, and reports the deleted date to the host page through
 * NotifyDeletedItem.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.Core.Widget;
using Android.Widget;
using DraneLia.Fragments.BottomSheetFragmants;
using DraneLia.Library.Other;
using Portable.Library.Other;
using Portable.ORM.Db;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.BottomSheet;
using Portable.ORM.Model;
using Android.OS;
using Android.Content;
using static Android.Views.View;
using Portable.Helpers;
using Android.App;
using Xamarin.Essentials;
using Android.Graphics.Drawables;
using Android.Graphics;
using Microsoft.AppCenter.Analytics;

namespace DraneLia.Fragments.EventFragments
{
    [Activity(Label = "")]
    public class PrivateSonstigeClick : BottomSheetDialogFragment
    {
        /// <summary>
        /// Host context. It is later cast to Activity and to MainTabPage, so it must be a
        /// MainTabPage for the edit, copy, book and delete-notification paths to work.
        /// </summary>
        Context context;
        Portable.ORM.Model.Calendar cal;
        Portable.ORM.Model.Lesson lesson;
        /// <summary>
        /// Teacher of the entry, loaded in SetupDialog and passed to every PrivateSonstigeFragment
        /// opened from this sheet.
        /// </summary>
        Teacher _teacher;
        /// <summary>
        /// Starts as a no-op and is replaced by the constructor argument; it is invoked only
        /// through RefreshContextEvents.
        /// </summary>
        Action RefreshCallback = () => { };

        public PrivateSonstigeClick(Context cont, Portable.ORM.Model.Calendar calendar, Action Refresh)
        {
            context = cont;
            cal = calendar;
            RefreshCallback = Refresh;
        }
        /// <summary>
        /// Android calls a parameterless constructor when it re-creates a fragment, for example on
        /// state restore. On this path no context or calendar is set, so the call is logged and the
        /// whole app is relaunched instead of showing an empty sheet.
        /// </summary>
        public PrivateSonstigeClick()
        {
            Analytics.TrackEvent("PrivateSonstigeClick() consturction called",
                                new Dictionary<string, string>() {
                                    { "UserName", AppSettings.UserName.ToString() },
                                    { "Location", $"PrivateSonstigeClick()" }
                                });
            RestartApp();
            return;
        }
        private void RestartApp()
        {
            // The launch intent with ClearTop, NewTask and ClearTask starts the app's launcher
            // activity in a fresh task and drops the current back stack. Starting it is posted to
            // the main thread, while the analytics event is sent from the background task.
            Task.Run(() =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Intent restartIntent = Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(Android.App.Application.Context.PackageName);
                    restartIntent.AddFlags(ActivityFlags.ClearTop);
                    restartIntent.AddFlags(ActivityFlags.NewTask);
                    restartIntent.AddFlags(ActivityFlags.ClearTask);
                    Android.App.Application.Context.StartActivity(restartIntent);
                });
                
                Analytics.TrackEvent("AppRestarted PrivateSonstigeClick", new Dictionary<string, string>() {
                    { "UserName", AppSettings.UserName.ToString() }
                });
            });
            return;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Registers the host activity with CrossCurrentActivity and Acr.UserDialogs. Any
            // exception from either call is swallowed so the base class still creates the view;
            // the sheet's content is supplied later in SetupDialog.
            try
            {
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Init((Android.App.Activity)context, savedInstanceState);
                Acr.UserDialogs.UserDialogs.Init((Android.App.Activity)context);
            }
            catch { }
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void SetupDialog(Android.App.Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);

            // Context is null when the parameterless constructor ran; the dialog is then left
            // without content while the app restarts.
            if (context == null)
            {
                return;
            }

            // Any exception while filling the views, for example a null StartDateTime, EndDateTime
            // or TeacherId hitting .Value, is reported to AppCenter and closes the sheet.
            try
            {
                var contentView = LayoutInflater.From(context).Inflate(2131427470, null);
                var CloseBtn = contentView.FindViewById<ImageView>(Resource.Id.closeBtn);
                var EditBtn = contentView.FindViewById<ImageView>(Resource.Id.editBtn);
                var DeleteBtn = contentView.FindViewById<ImageView>(Resource.Id.deleteBtn);
                var CopyBtn = contentView.FindViewById<ImageView>(Resource.Id.copyBtn);
                var BookBtn = contentView.FindViewById<ImageView>(Resource.Id.BookBtn);
                var eventTitle = contentView.FindViewById<TextView>(Resource.Id.eventTitle);
                var eventDate = contentView.FindViewById<TextView>(Resource.Id.eventDate);
                var eventTeacher = contentView.FindViewById<TextView>(Resource.Id.eventTeacher);
                var MessageValue = contentView.FindViewById<TextView>(Resource.Id.msgValue);
                var MessageBox = contentView.FindViewById<RelativeLayout>(Resource.Id.messageBox);
                var CalendarDescript = contentView.FindViewById<TextView>(Resource.Id.CalendarDescript);
                var DescricontentView = contentView.FindViewById<RelativeLayout>(Resource.Id.DescripBox);
                var EventTypeBackground = contentView.FindViewById<View>(Resource.Id.eventtype);
                var mainContent = contentView.FindViewById<LinearLayout>(Resource.Id.linear_content);
                var scrollview = contentView.FindViewById<NestedScrollView>(Resource.Id.scroll);

                // Nested scrolling on the inner layout is turned off while the horizontal scroll
                // offset is zero and turned on otherwise; this is re-evaluated on every scroll
                // change.
                scrollview.ScrollChange += delegate (object o, NestedScrollView.ScrollChangeEventArgs a)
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

                PortableList _portableCalendar = new PortableList(cal);
                eventTitle.Text = _portableCalendar.TitleForCalendar;
                // The date line is the German date with weekday followed by the times; a start at
                // 09:30 and an end at 11:00 gives the date, two spaces, then "09:30 - 11:00".
                eventDate.Text = PortableGlobalHelper.ToGermanDateWithDay(cal.StartDateTime.Value) + cal.StartDateTime.Value.ToString("  HH:mm - ") + cal.EndDateTime.Value.ToString("HH:mm");
                _teacher = DbTeacher.GetTeacherById(cal.TeacherId.Value);
                // An id that finds no teacher leaves the text null instead of throwing.
                eventTeacher.Text = _teacher?.ToString();

                // Event type 4 gets its own background colour and keeps the book button unless it
                // is already booked, in which case both book and edit are hidden. Every other type
                // gets grey and never shows the book button.
                if (cal.EventType == 4)
                {
                    EventTypeBackground.SetBackgroundColor(Color.Rgb(173, 89, 63));

                    if (cal.IsBooked == 1)
                    {
                        BookBtn.Visibility = ViewStates.Gone;
                        EditBtn.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    EventTypeBackground.SetBackgroundColor(Color.Rgb(122, 122, 122));
                    BookBtn.Visibility = ViewStates.Gone;
                }

                // The title and description boxes are hidden when their text is null or empty, so
                // no blank sections appear.
                if (cal.CalendarTitle == null || cal.CalendarTitle == "")
                {
                    MessageBox.Visibility = ViewStates.Gone;
                }
                else
                {
                    MessageValue.Text = cal.CalendarTitle;
                }

                if (cal.CalendarDescript == null || cal.CalendarDescript == "")
                {
                    DescricontentView.Visibility = ViewStates.Gone;
                }
                else
                {
                    CalendarDescript.Text = cal.CalendarDescript;
                }

                // Handlers are attached only after all views are filled, and only when SetupDialog
                // gets this far without an exception.
                CloseBtn.Click += CloseBtn_Click;
                EditBtn.Click += EditBtn_Click;
                DeleteBtn.Click += DeleteBtn_Click;
                CopyBtn.Click += CopyBtn_Click;
                BookBtn.Click += BookBtn_Click;

                dialog.SetContentView(contentView);
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>()
                                    {
                                        { "Username", AppSettings.UserName },
                                        { "Location:", $"PrivateSonstigeClick.SetupDialog" },
                                    });
                CloseDialog();
            }
        }

        private void CloseDialog()
        {
            Dialog?.Dismiss();
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }

        private void CopyBtn_Click(object sender, EventArgs e)
        {
            // The copy opens in a new sheet on the activity's fragment manager with tag modalMenu,
            // and this sheet closes right after. _isPrivateType is true only for event type 1.
            PrivateSonstigeFragment newEvent = new PrivateSonstigeFragment(context, cal, RefreshContextEvents, _teacher);
            newEvent.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.AppBottomSheetDialogTheme);
            newEvent._isCopy = true;
            newEvent._isPrivateType = cal.EventType == 1;
            newEvent.Show((((MainTabPage)context) as AndroidX.Fragment.App.FragmentActivity).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }

        private void DeleteBtn_Click(object sender, EventArgs e)
        {
            // The confirmation alert is built on the activity, so it stays on screen after this
            // sheet is dismissed below; its Ja handler still uses this instance's cal field.
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetMessage(cal.GetDeleteCalendarMessage());
            builder.SetNegativeButton("Nein", (object senderAlert, DialogClickEventArgs args2) =>
            {
            });
            builder.SetPositiveButton("Ja", (object senderAlert, DialogClickEventArgs args2) =>
            {
                // For log-backed entries, the log with the same id is deleted only when the
                // current teacher has CanDeleteOtherLogs set to 1 or the log is not yet synced. On
                // success the calendar event is deleted by a started task that is not awaited; on
                // failure ItemBilledError is shown. A missing log or missing permission deletes
                // nothing, but the deletion is still reported.
                if (cal.IsLog == true)
                {
                    Portable.ORM.Model.Log _details = DbLog.GetById(cal.CalendarId);


                    if (_details != null)
                    {
                        if (DbTeacher.GetCurrenTeacher()?.CanDeleteOtherLogs == 1 || !_details.Synced)
                        {
                        if (DbRepository.DeleteRecordAsync(_details))
                        {
                            new Task(async () => await PortableCalendarHepler.DeleteEventAsync(cal)).Start();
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
                    // For plain entries, the calendar record is deleted first, then its linked log
                    // under the same permission rule. Either failed delete shows ItemBilledError,
                    // and the date is reported in every case.
                    if (DbRepository.DeleteRecordAsync(cal))
                    {
                        Portable.ORM.Model.Log log = DbLog.GetLogFromCalendar(cal);
                        if (log != null)
                        {
                            if (DbTeacher.GetCurrenTeacher()?.CanDeleteOtherLogs == 1 || !log.Synced)
                            {
                            if (!DbRepository.DeleteRecordAsync(log))
                            {
                                MyDialog.ItemBilledError();
                            }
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

            Dialog dialog = builder.Create();
            dialog.Show();
            // Dismisses this sheet at once; the user's answer is handled only by the alert.
            CloseDialog();
        }

        private void EditBtn_Click(object sender, EventArgs e)
        {
            // Same pattern as copying, with _isEdit set instead of _isCopy.
            PrivateSonstigeFragment editEvent = new PrivateSonstigeFragment(context, cal, RefreshContextEvents, _teacher);
            editEvent.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.AppBottomSheetDialogTheme);
            editEvent._isEdit = true;
            editEvent._isPrivateType = cal.EventType == 1;
            editEvent.Show((((MainTabPage)context) as AndroidX.Fragment.App.FragmentActivity).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }

        private void BookBtn_Click(object sender, EventArgs e)
        {
            // Same pattern with _isBooking set; the book button is visible only for type 4 entries
            // that are not booked.
            PrivateSonstigeFragment bookEvent = new PrivateSonstigeFragment(context, cal, RefreshContextEvents, _teacher);
            bookEvent.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.AppBottomSheetDialogTheme);
            bookEvent._isBooking = true;
            bookEvent._isPrivateType = cal.EventType == 1;
            bookEvent.Show((((MainTabPage)context) as AndroidX.Fragment.App.FragmentActivity).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }

        /// <summary>
        /// Builds a result intent carrying the deleted entry's German-formatted date and time plus
        /// deletedItem set to "1". It sets this as the activity's OK result and hands it to
        /// MainTabPage.FragmentResult. Any failure, such as context not being a MainTabPage, is
        /// reported to AppCenter with its line number.
        /// </summary>
        private void NotifyDeletedItem(DateTime itemDate)
        {
            try
            {
                Intent intent = new Intent((Android.App.Activity)context, typeof(Fragments.TabFragments.MCalendarFragment));
                intent.PutExtra("date", PortableGlobalHelper.ToGermanDate(itemDate));
                intent.PutExtra("time", PortableGlobalHelper.ToGermanTime(itemDate));
                intent.PutExtra("deletedItem", "1");
                ((MainTabPage)context).SetResult(Result.Ok, intent);
                ((MainTabPage)context).FragmentResult(intent);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string>() {
                    { "UserName", AppSettings.UserName.ToString() },
                    { "Location", $"PrivateSonstigeClick.NotifyDeletedItem" },
                    { "Line", ex.GetLineNumber().ToString() }
                });
            }
        }

        /// <summary>
        /// Passed to the sheets opened from here, so the refresh action given to this sheet runs
        /// from them.
        /// </summary>
        private void RefreshContextEvents()
        {
            RefreshCallback.Invoke();
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return base.OnCreateDialog(savedInstanceState);
        }
    }
}
