/*
 * Shows the details of one calendar entry in a bottom sheet and lets the user close it, edit it,
 * copy it, delete it or open its students. The three-argument constructor stores the context, the
 * calendar entry and a refresh callback. The parameterless constructor, which Android uses when it
 * recreates a fragment, has none of these, so it logs an analytics event and restarts the app.
 * SetupDialog fills the sheet from the calendar entry and from teacher, lesson and branch lookups,
 * hides sections whose data is missing, and wires the button handlers. Every handler casts the
 * shared context field to Activity or MainTabPage, so the sheet must be opened from a MainTabPage.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Text.Util;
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
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using Plugin.Messaging;
using Portable;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
namespace DraneLia.Fragments.EventFragments
{
    /// <summary>
    /// Bottom sheet for one theory calendar entry; all its state comes from the three-argument
    /// constructor and from SetupDialog.
    /// </summary>
    [Activity(Label = "TheoriestundeClick")]
    public class TheoriestundeClick : BottomSheetDialogFragment
    {
        /// <summary>
        /// Set only by the three-argument constructor; it stays null after the parameterless one,
        /// and SetupDialog then returns early.
        /// </summary>
        Android.Content.Context context;
        ImageView closeButton;
        ImageView copyBtn;
        ImageView editBtn;
        ImageView deleteBtn;
        ImageView studentsBtn;

        /// <summary>
        /// The calendar entry being shown; its CalendarId is also used as the lesson id for
        /// lookups, deletion and the students screen.
        /// </summary>
        private Portable.ORM.Model.Calendar cal;
        private Portable.ORM.Model.Lesson lesson;

        //Displayed Items
        TextView lblDate;
        TextView lblTime;
        TextView lblTeacher;
        TextView lblKlasse;
        TextView lblSchulname;
        TextView lblSchooleTitle;
        TextView lblLessonTitle;
        TextView lblNotes;
        TextView lblContent;
        RelativeLayout lessionArea;
        RelativeLayout unitArea;
        LinearLayout contentArea;
        RelativeLayout klasseArea;
        RelativeLayout notesArea;
        /// <summary>
        /// Loaded from cal.TeacherId in SetupDialog and handed to the edit and copy fragments; it
        /// is null if the lookup finds nothing.
        /// </summary>
        private Teacher _teacher;

        /// <summary>
        /// The no-op default stays only for instances built without arguments; the three-argument
        /// constructor replaces it with whatever callback it is given.
        /// </summary>
        private Action RefreshCallback = () => { };
        public TheoriestundeClick(Android.Content.Context cont, Portable.ORM.Model.Calendar calendar, Action Refresh)
        {
            context = cont;
            cal = calendar;
            RefreshCallback = Refresh;
        }

        /// <summary>
        /// Without a context or calendar entry the sheet has nothing to show, so this path records
        /// the event and relaunches the app.
        /// </summary>
        public TheoriestundeClick()
        {
            var eventName = "TheoriestundeClick() consturction called";
            var eveProperties = new Dictionary<string, string>();
            eveProperties.Add("UserName", AppSettings.UserName.ToString());
            eveProperties.Add("Location", "TheoriestundeClick()");
            Analytics.TrackEvent(eventName, eveProperties);
            RestartApp();
        }

        private void RestartApp()
        {
            // The launch intent with ClearTop, ClearTask and NewTask clears the existing task and
            // starts the launcher activity fresh. NewTask is required because the activity is
            // started from the application context. The restart is posted, so the analytics event
            // below may be sent before it runs.
            Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    // Activity calls are posted to the main looper because the outer work runs on a
                    // thread-pool thread.
                    Android.Content.PM.PackageManager pm = Application.Context.PackageManager;
                    Intent intent = pm.GetLaunchIntentForPackage(Application.Context.PackageName);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.ClearTask);
                    intent.AddFlags(ActivityFlags.NewTask);
                    Application.Context.StartActivity(intent);
                });
                var eventName = "AppRestarted TheoriestundeClick";
                var eveProperties = new Dictionary<string, string>();
                eveProperties.Add("UserName", AppSettings.UserName.ToString());
                Analytics.TrackEvent(eventName, eveProperties);
            });
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Exceptions from setting up the plugins are swallowed so the view is still created;
        /// StudentBtn_Click later relies on CrossCurrentActivity for its current activity.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                CrossCurrentActivity.Current.Init((Activity)context, savedInstanceState);
                Acr.UserDialogs.UserDialogs.Init((Activity)context);
            }
            catch { }
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// The sheet content is built here rather than in OnCreateView. When context is null
        /// (parameterless constructor), the dialog is left without a content view.
        /// </summary>
        public override void SetupDialog(Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);
            if (context == null)
            {
                return;
            }

            // Inflated without a parent; dialog.SetContentView attaches it only after every field
            // has been filled and every handler wired.
            View contentView = LayoutInflater.From(context).Inflate(Resource.Layout.calendar_event_bottom_sheet, null);
            try
            {
                //declare item place holder to assign values
                closeButton = contentView.FindViewById<ImageView>(Resource.Id.imgClose);
                studentsBtn = contentView.FindViewById<ImageView>(Resource.Id.imgStudents);
                editBtn = contentView.FindViewById<ImageView>(Resource.Id.imgEdit);
                deleteBtn = contentView.FindViewById<ImageView>(Resource.Id.imgDelete);
                copyBtn = contentView.FindViewById<ImageView>(Resource.Id.imgCopy);
                lblDate = contentView.FindViewById<TextView>(Resource.Id.imgDate);
                lblTime = contentView.FindViewById<TextView>(Resource.Id.imgTime);
                lblTeacher = contentView.FindViewById<TextView>(Resource.Id.imgTeacher);
                klasseArea = contentView.FindViewById<RelativeLayout>(Resource.Id.klasseContent);
                lblKlasse = contentView.FindViewById<TextView>(Resource.Id.imgKlasse);
                lblSchulname = contentView.FindViewById<TextView>(Resource.Id.imlSchulname);
                lblSchooleTitle = contentView.FindViewById<TextView>(Resource.Id.schulnameTitle);
                lblContent = contentView.FindViewById<TextView>(Resource.Id.imgContent);
                lblLessonTitle = contentView.FindViewById<TextView>(Resource.Id.lessonTitle);
                lessionArea = contentView.FindViewById<RelativeLayout>(Resource.Id.lessonContent);
                unitArea = contentView.FindViewById<RelativeLayout>(Resource.Id.unitContent);
                contentArea = contentView.FindViewById<LinearLayout>(Resource.Id.ContentArea);
                notesArea = contentView.FindViewById<RelativeLayout>(Resource.Id.notesContent);
                lblNotes = contentView.FindViewById<TextView>(Resource.Id.imgNotes);

                NestedScrollView scrollview = contentView.FindViewById<NestedScrollView>(Resource.Id.scroll_view);
                // Turns nested scrolling of the content area off while the horizontal scroll
                // offset is 0 and on otherwise.
                scrollview.ScrollChange += (object o, NestedScrollView.ScrollChangeEventArgs a) =>
                {
                    if (scrollview.ScrollX == 0)
                    {
                        contentArea.NestedScrollingEnabled = false;
                    }
                    else
                    {
                        contentArea.NestedScrollingEnabled = true;
                    }
                };

                //Calendar card
                PortableList pl = new PortableList(cal);
                lblTeacher.Text = pl.TitleForCalendar;
                // Start 09:00 and end 10:30 give the formatted start date followed by "  09:00 -
                // 10:30". A missing start, end or teacher id throws here, and the catch below
                // reports it and closes the sheet.
                lblDate.Text = PortableGlobalHelper.ToGermanDateWithDay(cal.StartDateTime.Value, false) +
                            cal.StartDateTime.Value.ToString("  HH:mm - ") +
                            cal.EndDateTime.Value.ToString("HH:mm");
                _teacher = DbTeacher.GetTeacherById(cal.TeacherId.Value);
                lblTime.Text = _teacher?.ToString();

                // The lesson is looked up by the calendar id. If there is no lesson, every
                // lesson-specific section is hidden and only the calendar card remains.
                lesson = DbLesson.GetLessonByLessonId(cal.CalendarId);

                if (lesson == null)
                {
                    unitArea.Visibility = ViewStates.Gone;
                    contentArea.Visibility = ViewStates.Gone;
                    lessionArea.Visibility = ViewStates.Gone;
                    klasseArea.Visibility = ViewStates.Gone;
                    notesArea.Visibility = ViewStates.Gone;
                }
                else
                {
                    // If the branch id text does not parse, filialId stays 0 and that id is passed
                    // to the branch lookup.
                    int.TryParse(lesson?.LessonFilialeId.ToString(), out int filialId);
                    var schule = DbFilaile.GetFilialeById(filialId);

                    // Spaces are stripped from the class group, so "B 1" is shown as "Klasse
                    // (B1)".
                    lblKlasse.Text = "Klasse (" + lesson?.ClassGroup?.Replace(" ", string.Empty) + ")";
                    lblSchulname.Text = schule != null ? schule.ToString() : null;

                    if (string.IsNullOrEmpty(lesson?.LessonNote))
                    {
                        notesArea.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        var notes = lesson?.LessonNote;
                        lblNotes.Text = notes;
                        lblNotes.SetTextIsSelectable(true);
                        // Linkify marks URLs, phone numbers and similar text as links, and
                        // LinkMovementMethod makes them tappable while the text stays selectable.
                        Linkify.AddLinks(lblNotes, MatchOptions.All);
                        lblNotes.MovementMethod = LinkMovementMethod.Instance;
                    }

                    //Hint => ModuleHeader
                    if (lesson?.LessonFWModule == 2)
                    {
                        var geb = PortableTranslatorHelper.GetLessonKnowledgeAreas(lesson?.LessonKnowledgeAreas);
                        if (!string.IsNullOrEmpty(geb))
                        {
                            lblContent.Text = geb;
                        }
                        else
                        {
                            contentArea.Visibility = ViewStates.Gone;
                        }

                        if (!string.IsNullOrEmpty(lesson?.LessonModule))
                        {
                            lblLessonTitle.Text = "Modul " + lesson?.LessonModule;
                        }
                        else
                        {
                            lessionArea.Visibility = ViewStates.Gone;
                        }
                    }
                    else
                    {
                        contentArea.Visibility = ViewStates.Gone;
                        if (string.IsNullOrEmpty(lesson?.LessonChapter))
                        {
                            lessionArea.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            lblLessonTitle.Text = lesson.LessonChapter;
                        }
                    }

                    // A lesson with enrolled students cannot be deleted from here.
                    if (DbLesson.CountStudentInLesson(lesson.LessonId) > 0)
                    {
                        deleteBtn.Visibility = ViewStates.Gone;
                    }

                    // For module 2 lessons, copy, delete and edit are all hidden, leaving only
                    // close and students.
                    if (lesson.LessonFWModule == 2)
                    {
                        copyBtn.Visibility = ViewStates.Gone;
                        deleteBtn.Visibility = ViewStates.Gone;
                        editBtn.Visibility = ViewStates.Gone;
                    }
                }

                // Handlers are attached only when everything above succeeded; after an exception
                // the sheet is dismissed without them.
                closeButton.Click += CloseBtn_Click;
                editBtn.Click += EditBtn_Click;
                deleteBtn.Click += DeleteBtn_Click;
                copyBtn.Click += CopyBtn_Click;
                studentsBtn.Click += StudentBtn_Click;

                dialog.SetContentView(contentView);
            }
            catch (Exception ex)
            {
                // Any failure while filling the sheet is reported to App Center with the user
                // name, and the sheet is closed instead of showing partial content.
                var attr = new Dictionary<string, string>();
                attr.Add("Username", AppSettings.UserName);
                attr.Add("Location:", "TheriestundeClick.SetupDialog");
                Crashes.TrackError(ex, attr);
                CloseDialog();
            }
        }
        private void CloseDialog()
        {
            Dialog?.Dismiss();
        }

        void CloseBtn_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }

        void CopyBtn_Click(object sender, EventArgs e)
        {
            // The new fragment gets RefreshContextEvents, so saving the copy can refresh the
            // screen that opened this sheet. This sheet closes right after showing the new
            // fragment.
            TheoriestundeFragment newFragment = new TheoriestundeFragment((Android.Content.Context)context, cal, RefreshContextEvents, _teacher);

            newFragment.SetStyle((int)StyleNormal, Resource.Style.AppTheme);
            newFragment._isCopy = true;
            newFragment.Show(((MainTabPage)context).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }

        void DeleteBtn_Click(object sender, EventArgs e)
        {
            // The delete flow depends on IsBooked: 0 deletes the calendar record and may offer to
            // delete a linked log, while any other value deletes the lesson and updates the upload
            // queue.
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetMessage(PortableGlobalHelper.GetDeleteCalendarMessage(cal));
            builder.SetNegativeButton("Nein", (senderAlert, args2) =>
            {
                return;
            });
            if (cal.IsBooked == 0)
            {
                builder.SetPositiveButton("Ja", (senderAlert, args2) =>
                {
                    // When the calendar record is deleted, the host is told first, and then the
                    // linked log is looked up. That lookup is by id when the entry is itself a
                    // log, otherwise it is derived from the entry.
                    if (DbRepository.DeleteRecordAsync(cal))
                    {
                        NotifyDeletedItem((DateTime)cal.StartDateTime);

                        Log log = null;
                        if (cal.IsLog)
                        {
                            log = DbLog.GetById(cal.CalendarId);
                        }
                        else
                        {
                            log = DbLog.GetLogFromCalendar(cal);
                        }

                        if (log != null)
                        {
                            // The second prompt is offered only if the current teacher may delete
                            // other logs (flag equal to 1) or the log has not been synced yet.
                            if (DbTeacher.GetCurrenTeacher()?.CanDeleteOtherLogs == 1 || !log.Synced)
                            {
                                AlertDialog.Builder builder3 = new AlertDialog.Builder(context);
                                builder3.SetMessage("Möchten Sie den Fahrstunden löschen?");
                                builder3.SetNegativeButton("Nein", (senderAlert3, args3) =>
                                {
                                    return;
                                });
                                builder3.SetPositiveButton("Ja", (senderAlert3, args3) =>
                                {
                                    // A failed log deletion shows the billed-item error, but the
                                    // host is still notified afterwards.
                                    if (!DbRepository.DeleteRecordAsync(log))
                                    {
                                        MyDialog.ItemBilledError();
                                    }
                                    NotifyDeletedItem((DateTime)cal.StartDateTime);
                                });
                                builder3.Create().Show();
                            }
                        }
                    }
                    else
                    {
                        MyDialog.ItemBilledError();
                    }
                });
            }
            else
            {
                builder.SetPositiveButton("Ja", (senderAlert, args2) =>
                {
                    if (DbLesson.DeleteLessonById(cal.CalendarId))
                    {
                        // A synced lesson needs a queued delete_record_lesson call so the deletion
                        // reaches the server on the next upload.
                        if (cal.Synced)
                        {
                            ToUpload tu = new ToUpload()
                            {
                                LessonId = cal.CalendarId,
                                Controller = "lesson",
                                Function = "delete_record_lesson",
                                Parameter = cal.CalendarId.ToString(),
                                DateTime = (DateTime)cal.StartDateTime,
                                Bemerkung = cal.CalendarTitle
                            };
                            DbRepository.Insert(tu);
                        }
                        else
                        {
                            //Remove all not yet synced records from ToUpload queue
                            var unsyncedToUploads = DbToUpload.GetAllUploads()
                                .FindAll(r => r.LessonId == cal.CalendarId)
                                .FindAll(r => r.Controller == "lesson")
                                .FindAll(r => (r.Function == "write_record_lesson" || r.Function == "update_record_lesson"))
                                .FindAll(r => r.Parameter == cal.CalendarId.ToString());

                            if (unsyncedToUploads.Count > 0)
                            {
                                foreach (var item in unsyncedToUploads)
                                {
                                    DbToUpload.DeleteToUploadByOriginalId("lesson", null, item.OriginalTableId);
                                }
                            }
                        }
                        NotifyDeletedItem((DateTime)cal.StartDateTime);

                        // Deleting the matching calendar event runs in the background and is not
                        // awaited, so the sheet does not wait for it.
                        Task task = new Task(async () =>
                        {
                            await PortableCalendarHepler.DeleteEventAsync(cal);
                        });
                        task.Start();

                    }
                });
            }

            // The confirmation is shown and the sheet is dismissed at once; the button callbacks
            // still use this instance's context and cal fields.
            builder.Create().Show();
            CloseDialog();
        }

        void EditBtn_Click(object sender, EventArgs e)
        {
            TheoriestundeFragment newFragment = new TheoriestundeFragment((Android.Content.Context)context, cal, RefreshContextEvents, _teacher);

            newFragment.SetStyle((int)StyleNormal, Resource.Style.AppTheme);
            newFragment._isEdit = true;
            newFragment.Show(((MainTabPage)context).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }

        void StudentBtn_Click(object sender, EventArgs e)
        {
            // The students screen gets the calendar id as a string extra named "lessonid".
            Intent intent = new Intent(CrossCurrentActivity.Current.Activity, typeof(TheorieDetailsActivity));
            intent.PutExtra("lessonid", cal.CalendarId.ToString());
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
            CloseDialog();
        }

        private void NotifyDeletedItem(DateTime itemDate)
        {
            try
            {
                // The intent carries the German-formatted date and time plus the deletedItem flag
                // "1". It is set as the activity result and also passed to
                // MainTabPage.FragmentResult so the calendar view can refresh. Failures are
                // reported to App Center, not thrown.
                var deletedIntent = new Intent(((Android.App.Activity)context), typeof(MCalendarFragment));
                deletedIntent.PutExtra("date", PortableGlobalHelper.ToGermanDate(itemDate));
                deletedIntent.PutExtra("time", PortableGlobalHelper.ToGermanTime(itemDate));
                deletedIntent.PutExtra("deletedItem", "1");
                ((MainTabPage)context).SetResult(Result.Ok, deletedIntent);
                ((MainTabPage)context).FragmentResult(deletedIntent);
            }
            catch (Exception ex)
            {
                var attr = new Dictionary<string, string>();
                attr.Add("UserName", AppSettings.UserName.ToString());
                attr.Add("Location", "TheoriestundeClick.NotifyDeletedItem");
                attr.Add("Line", StaticGlobalHelper.GetLineNumber(ex).ToString());
                Crashes.TrackError(ex, attr);
            }
        }

        //This method will call interface method to refesh
        //current fragment from where bottomsheet is triggered
        void RefreshContextEvents()
        {
            // Fragments receive this method rather than the field, so they invoke whatever
            // callback the constructor stored.
            RefreshCallback();
        }
        /// <summary>
        /// Only delegates to the base class; the content is added later in SetupDialog.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return base.OnCreateDialog(savedInstanceState);
        }
    }
}
