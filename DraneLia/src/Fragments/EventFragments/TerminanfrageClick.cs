/*
 * Shows a bottom sheet for one calendar entry with its date, teacher, class group and description,
 * and lets the user close, edit or copy it, open its student list, or delete it. SetupDialog fills
 * the layout from the entry given to the constructor and shows either the edit button or the
 * students button, depending on whether the entry is synced. Edit and copy hand the entry to a
 * TerminanfrageFragment, and the students button opens a TerminanfrageStudentsFragment; all of
 * them receive RefreshContextEvents. Deletion requires internet, and
 * TerminanfrageHelper.DeleteAsync must return null before the local record is removed and the host
 * page is notified.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.Core.Widget;
using Android.Widget;
using Google.Android.Material.BottomSheet;
using DraneLia.Fragments.BottomSheetFragmants;
using DraneLia.Library.Other;
using Portable.Library.Other;
using Portable.ORM.Db;
using Google.Android.Material.BottomNavigation;
using Portable.ORM.Model;
using Android.OS;
using Android.Content;
using static Android.Views.View;
using Portable.Helpers;
using Android.App;
using Xamarin.Essentials;
using Android.Text.Util;
using Android.Text.Method;
using Acr.UserDialogs;

namespace DraneLia.Fragments.EventFragments
{
    [Activity(Label = "Terminanfrage")]
    public class TerminanfrageClick : BottomSheetDialogFragment
    {
        /// <summary>
        /// Host context. It is cast to Activity and to MainTabPage, so it must be a MainTabPage for
        /// the edit, copy, students and delete-notification paths.
        /// </summary>
        Context context;
        Portable.ORM.Model.Calendar cal;
        Teacher _teacher;
        /// <summary>
        /// Starts as a no-op and is replaced by the constructor argument; it is invoked only
        /// through RefreshContextEvents.
        /// </summary>
        Action RefreshCallback = () => { };
        /// <summary>
        /// Progress dialog for deletion. It is created on the first confirmed delete made with
        /// internet access, then reused and shown and hidden around each DeleteAsync call.
        /// </summary>
        IProgressDialog pbar;

        public TerminanfrageClick(Context cont, Portable.ORM.Model.Calendar calendar, Action Refresh)
        {
            context = cont;
            cal = calendar;
            RefreshCallback = Refresh;
        }
        /// <summary>
        /// Android calls a parameterless constructor when it re-creates a fragment. No context or
        /// calendar is available here, so the call is logged and the app is relaunched.
        /// </summary>
        public TerminanfrageClick()
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("TerminanfrageClick() consturction called",
                                new System.Collections.Generic.Dictionary<string, string>() {
                                    { "UserName", AppSettings.UserName.ToString() },
                                    { "Location", $"TerminanfrageClick()" }
                                });
            RestartApp();
            return;
        }

        private void RestartApp()
        {
            // The launcher activity is restarted in a fresh task (ClearTop, NewTask, ClearTask) on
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

                Microsoft.AppCenter.Analytics.Analytics.TrackEvent("AppRestarted TerminanfrageClick", new System.Collections.Generic.Dictionary<string, string>() {
                    { "UserName", AppSettings.UserName.ToString() }
                });
            });
            return;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // UserDialogs must be initialised with the activity before the progress dialog, toast
            // and alert in the delete handler can use UserDialogs.Instance. Exceptions here are
            // swallowed so the base view is still returned.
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

            // Context is null after the parameterless constructor; the dialog is then left empty
            // while the app restarts.
            if (context == null)
            {
                return;
            }
            var contentView = LayoutInflater.From(context).Inflate(2131427489, null);
            // Only the lookups and filling below are inside the try; an exception there, for
            // example a null StartDateTime or TeacherId hitting .Value, is reported to AppCenter
            // and closes the sheet.
            try
            {
                var CloseBtn = contentView.FindViewById<ImageView>(Resource.Id.closeBtn);
                var StudentBtn = contentView.FindViewById<ImageView>(Resource.Id.studentsBtn);
                var EditBtn = contentView.FindViewById<ImageView>(Resource.Id.editBtn);
                var DeleteBtn = contentView.FindViewById<ImageView>(Resource.Id.deleteBtn);
                var CopyBtn = contentView.FindViewById<ImageView>(Resource.Id.copyBtn);
                var eventTitle = contentView.FindViewById<TextView>(Resource.Id.eventTitle);
                var eventDate = contentView.FindViewById<TextView>(Resource.Id.eventDate);
                var eventTeacher = contentView.FindViewById<TextView>(Resource.Id.eventTeacher);
                var Classes = contentView.FindViewById<TextView>(Resource.Id.Classes);
                var CalendarDescript = contentView.FindViewById<TextView>(Resource.Id.CalendarDescript);
                var DesciptionBox = contentView.FindViewById<RelativeLayout>(Resource.Id.descriptionBox);
                var ClassesBox = contentView.FindViewById<RelativeLayout>(Resource.Id.classesBox);
                var mainContent = contentView.FindViewById<LinearLayout>(Resource.Id.linear_content);
                var scrollview = contentView.FindViewById<NestedScrollView>(Resource.Id.scroll);

                // Nested scrolling on the inner layout is off while the horizontal offset is zero
                // and on otherwise, checked on every scroll change.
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
                // A start at 09:30 and an end at 11:00 gives the German date with weekday, two
                // spaces, then "09:30 - 11:00".
                eventDate.Text = PortableGlobalHelper.ToGermanDateWithDay(cal.StartDateTime.Value) + cal.StartDateTime.Value.ToString("  HH:mm - ") + cal.EndDateTime.Value.ToString("HH:mm");
                _teacher = DbTeacher.GetTeacherById(cal.TeacherId.Value);
                // An unknown teacher id leaves the text null instead of throwing.
                eventTeacher.Text = _teacher?.ToString();

                // ClassTypes is parsed as a single theory class id; a null or non-numeric value
                // leaves the id at 0. The group text falls back to empty, so "12" shows class 12's
                // group in parentheses, while an id with no class shows "Klasse ()".
                int classesID = 0;
                int.TryParse(cal?.ClassTypes, out classesID);
                //get theory class group
                string classGroup = DBTheoryClasses.GetTheoryClassById(classesID)?.ClassGroup ?? "";

                Classes.Text = $"Klasse ({classGroup})";

                // The description box is hidden when the text is null or empty. Otherwise the text
                // is made selectable, Linkify turns web addresses, e-mail addresses, phone numbers
                // and map addresses into links, and LinkMovementMethod makes those links
                // clickable.
                if (cal?.CalendarDescript == null || cal?.CalendarDescript == "")
                {
                    DesciptionBox.Visibility = ViewStates.Gone;
                }
                else
                {
                    string text = cal?.CalendarDescript;
                    CalendarDescript.Text = text;
                    CalendarDescript.SetTextIsSelectable(true);
                    Linkify.AddLinks(CalendarDescript, MatchOptions.All);
                    CalendarDescript.MovementMethod = LinkMovementMethod.Instance;
                }

                //App life calendar can not be modified
                if (cal.Synced)
                {
                    // Synced entries hide only the edit button and unsynced ones hide only the
                    // students button, so exactly one of the two is shown.
                    EditBtn.Visibility = ViewStates.Gone;
                }
                else
                {
                    StudentBtn.Visibility = ViewStates.Gone;

                }
                // Handlers are attached only when every view was filled without an exception.
                CloseBtn.Click += CloseBtn_Click;
                EditBtn.Click += EditBtn_Click;
                DeleteBtn.Click += DeleteBtn_Click;
                CopyBtn.Click += CopyBtn_Click;
                StudentBtn.Click += StudentBtn_Click;

                dialog.SetContentView(contentView);
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new System.Collections.Generic.Dictionary<string, string>()
                                    {
                                        { "Username", AppSettings.UserName },
                                        { "Location:", $"TheriestundeClick.SetupDialog" },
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
            // Opens a copy in a TerminanfrageFragment on the activity's fragment manager with tag
            // modalMenu, then closes this sheet.
            TerminanfrageFragment newEvent = new TerminanfrageFragment(context, cal, RefreshContextEvents, _teacher);
            newEvent.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.AppBottomSheetDialogTheme);
            newEvent._isCopy = true;
            newEvent.Show((((MainTabPage)context) as AndroidX.Fragment.App.FragmentActivity).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }

        private void DeleteBtn_Click(object sender, EventArgs e)
        {
            // The alert is built on the activity, so it stays on screen after this sheet is
            // dismissed below; its handler uses this instance's cal and pbar fields.
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetMessage(cal.GetDeleteCalendarMessage());
            builder.SetNegativeButton("Nein", (object senderAlert, DialogClickEventArgs args2) =>
            {
            });
            builder.SetPositiveButton("Ja", async (object senderAlert, DialogClickEventArgs args2) =>
            {
                try
                {
                    // Without internet nothing is deleted and an alert is shown. With internet,
                    // the progress dialog covers the awaited DeleteAsync. A null result counts as
                    // success: the local record is then deleted and the date reported. Any other
                    // result is shown as a toast, and the local record stays.
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        if (pbar == null)
                        {
                            pbar = UserDialogs.Instance.Progress(new ProgressDialogConfig { Title = "App-Daten werden synchronisiert", AutoShow = false });
                        }

                        pbar?.Show();
                        string result = await TerminanfrageHelper.DeleteAsync(cal);
                        if (result == null)
                        {
                            DbRepository.Delete(cal);
                            NotifyDeletedItem(cal.StartDateTime.Value);
                            pbar?.Hide();
                        }
                        else
                        {
                            pbar?.Hide();
                            UserDialogs.Instance.Toast(result);
                        }
                    }
                    else
                    {
                        pbar?.Hide();
                        UserDialogs.Instance.Alert("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", "Kein Internetzugriff!");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception hides the progress dialog and is reported to AppCenter; the
                    // user gets no message.
                    pbar?.Hide();
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string>() {
                            { "UserName", AppSettings.UserName.ToString() },
                            { "Location", $"TerminanfrageClick.DeleteBtn_Click" },
                            { "Line", ex.GetLineNumber().ToString() },
                        });
                }



            });

            Dialog dialog = builder.Create();
            dialog.Show();
            // Dismisses this sheet at once; the answer is handled only by the alert.
            CloseDialog();
        }

        private void EditBtn_Click(object sender, EventArgs e)
        {
            TerminanfrageFragment editEvent = new TerminanfrageFragment(context, cal, RefreshContextEvents, _teacher);
            editEvent.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.AppBottomSheetDialogTheme);
            // Same pattern as copying, with _isEdit set instead of _isCopy; this button is shown
            // only for unsynced entries.
            editEvent._isEdit = true;
            editEvent.Show((((MainTabPage)context) as AndroidX.Fragment.App.FragmentActivity).SupportFragmentManager, "modalMenu");
            CloseDialog();

       
        }

        private void StudentBtn_Click(object sender, EventArgs e)
        {
            // The students sheet receives an empty list together with the entry, plus
            // RefreshContextEvents so the refresh action can run from there.
            List<TerminanfrageStudents> lstStudents = new List<TerminanfrageStudents>();

            AndroidX.Fragment.App.DialogFragment DialogFragment = new TerminanfrageStudentsFragment(context, cal, lstStudents, RefreshContextEvents);
            DialogFragment.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.AppBottomSheetDialogTheme);
            DialogFragment.Show((((MainTabPage)context) as AndroidX.Fragment.App.FragmentActivity).SupportFragmentManager, "modalMenu");

            CloseDialog();
        }

        private void NotifyDeletedItem(DateTime itemDate)
        {
            try
            {
                // Builds a result intent with the German-formatted date and time of the deleted
                // entry and deletedItem set to "1". It sets the intent as the activity's OK result
                // and passes it to MainTabPage.FragmentResult; failures are reported to AppCenter
                // with their line number.
                Intent intent = new Intent((Android.App.Activity)context, typeof(Fragments.TabFragments.MCalendarFragment));
                intent.PutExtra("date", PortableGlobalHelper.ToGermanDate(itemDate));
                intent.PutExtra("time", PortableGlobalHelper.ToGermanTime(itemDate));
                intent.PutExtra("deletedItem", "1");
                ((MainTabPage)context).SetResult(Result.Ok, intent);
                ((MainTabPage)context).FragmentResult(intent);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string>() {
                    { "UserName", AppSettings.UserName.ToString() },
                    { "Location", $"TerminanfrageClick.NotifyDeletedItem" },
                    { "Line", ex.GetLineNumber().ToString() }
                });
            }
        }

        /// <summary>
        /// Forwards to the refresh action given to the constructor; the sheets opened from here
        /// call it.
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
