/*
 * Shows a bottom sheet where the user picks a rating value for one student class, category and
 * type, with earlier ratings listed below. The parameterised constructor stores the ids, title and
 * a refresh callback. SetupDialog then builds one clickable row per rating value read from the
 * database, and a row click saves that value through RaitingHelper and dismisses the sheet. Every
 * dismissal, whether by a row, the close button or an error, runs the refresh callback in
 * OnDismiss. The parameterless constructor leaves context null, logs an analytics event and
 * relaunches the app instead of showing content.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DraneLia.Library.Adapters;
using Google.Android.Material.BottomSheet;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DraneLia.Fragments.EventFragments
{
    [Activity(Label = "DriverRaitingClick")]
    public class DriverRaitingClick : BottomSheetDialogFragment
    {
        private Context context;
        private int _categoryId;
        private int _typeId;
        private int _studentClassId;
        private string Title;
        private ListView historyListView;
        private Student _student;
        /// <summary>
        /// The empty default lets OnDismiss invoke the callback even when the parameterless
        /// constructor was used.
        /// </summary>
        private Action RefreshCallback = delegate { };

        /// <summary>
        /// cont must be an Activity, because OnCreateView and ReloadList cast it to one.
        /// </summary>
        public DriverRaitingClick(Context cont, string title, int catId, int typeId, int stdClsId, Action Refresh)
        {
            this.context = cont;
            this._categoryId = catId;
            this._typeId = typeId;
            this._studentClassId = stdClsId;
            this.Title = title;
            RefreshCallback = Refresh;
        }

        /// <summary>
        /// Android uses a no-argument constructor when it recreates a fragment, and no id or title
        /// survives that, so the app is restarted.
        /// </summary>
        public DriverRaitingClick()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>
            {
                { "UserName", AppSettings.UserName.ToString() }
            };
            dictionary.Add("Location", "DriverRaitingClick()");
            Analytics.TrackEvent("DriverRaitingClick() consturction called", dictionary);
            RestartApp();
        }

        private void RestartApp()
        {
            // context is unset on this path, so the application context is used inside the
            // UI-thread callback.
            Task.Run(delegate
            {
                // The launch intent is started from the main thread, while the analytics event
                // below is sent from the background task and may go out first.
                new Handler(Looper.MainLooper).Post(delegate
                {
                    Intent launchIntentForPackage = global::Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(global::Android.App.Application.Context.PackageName);
                    // ClearTask together with NewTask starts the launch activity in a fresh task,
                    // discarding the current back stack.
                    launchIntentForPackage.AddFlags(ActivityFlags.ClearTask);
                    launchIntentForPackage.AddFlags(ActivityFlags.ClearTop);
                    launchIntentForPackage.AddFlags(ActivityFlags.NewTask);
                    global::Android.App.Application.Context.StartActivity(launchIntentForPackage);
                });
                Dictionary<string, string> dictionary = new Dictionary<string, string>
                {
                    { "UserName", AppSettings.UserName.ToString() }
                };
                Analytics.TrackEvent("AppRestarted DriverRaitingClick", dictionary);
            });
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // The inflated view is discarded and any failure in this block is ignored,
                // including a null context in the Activity casts; the visible content is built in
                // SetupDialog.
                _ = (ViewGroup)inflater.Inflate(Resource.Layout.driver_rating, container, attachToRoot: true);
                SetStyle(0, Resource.Style.RatingStyle);
                CrossCurrentActivity.Current.Init((Activity)context, savedInstanceState);
                Acr.UserDialogs.UserDialogs.Init((Activity)context);
            }
            catch
            {
            }
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void SetupDialog(Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);
            // A null context means the parameterless constructor ran, so the dialog is left
            // without content.
            if (context == null)
            {
                return;
            }
            try
            {
                View view = LayoutInflater.From(context).Inflate(Resource.Layout.driver_rating_layout, null);
                ImageView imageView = view.FindViewById<ImageView>(Resource.Id.rateMeCloseBtn);
                LinearLayout linearLayout = view.FindViewById<LinearLayout>(Resource.Id.rateMeLottoValuesLayout);
                TextView textView = view.FindViewById<TextView>(Resource.Id.ratingBarTitle);
                historyListView = view.FindViewById<ListView>(Resource.Id.ratingHistoryList);
                LinearLayout mainContent = view.FindViewById<LinearLayout>(Resource.Id.MainHolder);
                historyListView.NestedScrollingEnabled = true;
                // Nested scrolling on the outer holder is switched off while the history list's
                // horizontal scroll offset is zero.
                historyListView.ScrollChange += delegate (object o, View.ScrollChangeEventArgs a)
                {
                    if (historyListView.ScrollX == 0)
                    {
                        mainContent.NestedScrollingEnabled = false;
                    }
                    else
                    {
                        mainContent.NestedScrollingEnabled = true;
                    }
                };
                StudentClass studentClass = DbStudentClass.GetStudentClass(_studentClassId);
                _student = DbStudent.GetStudentById(studentClass.StudentId);
                textView.Text = Title;
                List<RaitingValue> raitingValues = DbRaitingStudents.GetRaitingValues();
                // num collects the peek height: 130 dp plus 60 dp per row (30 dp swatch plus three
                // 10 dp margins). At density 3 with three values, that is 390 + 3 × 180 = 930 px.
                int num = DpToPixels(130);
                foreach (RaitingValue item in raitingValues)
                {
                    int num2 = DpToPixels(30);
                    ViewGroup.MarginLayoutParams layoutParams = new ViewGroup.MarginLayoutParams(num2, num2);
                    // MATCH_PARENT width and WRAP_CONTENT height for the label; the row parameters
                    // below get no bottom margin.
                    ViewGroup.MarginLayoutParams layoutParams2 = new ViewGroup.MarginLayoutParams(-1, -2);
                    ViewGroup.MarginLayoutParams layoutParams3 = new ViewGroup.MarginLayoutParams(-1, -2);
                    int num3 = DpToPixels(10);
                    layoutParams.SetMargins(num3, num3, num3, num3);
                    layoutParams2.SetMargins(num3, num3, num3, num3);
                    layoutParams3.SetMargins(num3, num3, num3, 0);
                    LinearLayout linearLayout2 = new LinearLayout(context);
                    linearLayout2.Orientation = Orientation.Horizontal;
                    linearLayout2.LayoutParameters = layoutParams3;
                    View view2 = new View(context);
                    view2.LayoutParameters = layoutParams;
                    // An unparsable colour string throws here, which lands in the catch block and
                    // closes the sheet.
                    view2.SetBackgroundColor(Color.ParseColor(item.DriveRatingColor));
                    TextView textView2 = new TextView(context);
                    textView2.Text = PortableGlobalHelper.FirstCharToUpper(item.DriveRatingName);
                    textView2.TextSize = 20f;
                    textView2.Gravity = GravityFlags.AxisPullBefore;
                    textView2.LayoutParameters = layoutParams2;
                    linearLayout2.AddView(view2);
                    linearLayout2.AddView(textView2);
                    // Each loop iteration captures its own item, so each row saves its own rating
                    // value.
                    linearLayout2.Click += delegate (object a, EventArgs b)
                    {
                        RaitingHelper.SetRaiting(_studentClassId, _categoryId, _typeId, item.DriveRatingValue);
                        CloseDialog();
                    };
                    linearLayout.AddView(linearLayout2);
                    num = num + num2 + num3 * 3;
                }
                ReloadList();
                imageView.Click += CloseBtn_Click;
                dialog.SetContentView(view);
                // The view only has the bottom-sheet container as its parent after SetContentView,
                // so the peek height can only be set here.
                BottomSheetBehavior.From((View)view.Parent).PeekHeight = num;
            }
            catch (Exception ex)
            {
                // Setup errors are reported to App Center and the sheet is closed, which still
                // runs the refresh callback.
                Dictionary<string, string> dictionary = new Dictionary<string, string>
                {
                    { "Username", AppSettings.UserName },
                    { "Location:", "DriverRaitingClick.SetupDialog" }
                };
                Crashes.TrackError(ex, dictionary);
                CloseDialog();
            }
        }

        private void ReloadList()
        {
            try
            {
                List<RaitingCellHistory> raitingHistoryCell = DbRaitingStudents.GetRaitingHistoryCell(_studentClassId, _categoryId, _typeId);
                // A new adapter is built on every reload, and ReloadList is passed in so the
                // adapter can trigger a rebuild itself.
                RaitingHistoryListViewAdapter raitingHistoryListViewAdapter = new RaitingHistoryListViewAdapter((Activity)context, raitingHistoryCell, ReloadList);
                historyListView.Adapter = raitingHistoryListViewAdapter;
            }
            catch (Exception ex)
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>
                {
                    { "Username", AppSettings.UserName },
                    { "Location:", "DriverRaitingClick.ReloadList" }
                };
                Crashes.TrackError(ex, dictionary);
            }
        }

        private void CloseDialog()
        {
            // With no dialog attached, nothing happens.
            Dialog?.Dismiss();
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            // The caller's refresh runs before the base dismissal logic.
            RefreshCallback();
            base.OnDismiss(dialog);
        }
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return base.OnCreateDialog(savedInstanceState);
        }
        /// <summary>
        /// Converts dp to pixels rounded to the nearest pixel; for example, 30 dp at density 2.75
        /// gives 82.5 + 0.5, which truncates to 83. A density of zero is replaced with 3.
        /// </summary>
        private int DpToPixels(int measuere)
        {
            float? num = base.Resources?.DisplayMetrics?.Density;
            if (num == 0f)
            {
                num = 3f;
            }
            return (int)((float)measuere * num + 0.5f);
        }
    }
}
