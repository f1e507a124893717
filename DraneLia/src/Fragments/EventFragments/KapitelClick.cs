/*
 * Shows a bottom sheet of toggle buttons, one per KapitelRowData, laid out three per row, and
 * edits a title string made of the selected ids joined by '+'. The constructor with arguments
 * supplies the rows, the starting title and a callback. SetupDialog rebuilds title from the
 * starting title through CorrectTitle, and each button click then flips its row's IsSelected and
 * toggles the row's id in title through ClickedBtn. Save, or a tap on the title bar, passes title
 * to the callback and dismisses the sheet; Close dismisses without calling it. The parameterless
 * constructor instead relaunches the app and leaves context null, so SetupDialog adds no content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Widget;
using DraneLia.Library.Other;
using Google.Android.Material.BottomSheet;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Portable.Library.Sync;
using Portable.ORM.Db;
using CalendarModel = Portable.ORM.Model.Calendar;


namespace DraneLia.Fragments.EventFragments
{
    [Android.App.Activity(Label = "KapitelClick")]
    public class KapitelClick : BottomSheetDialogFragment
    {
        Android.Content.Context context;
        List<KapitelRowData> _list;
        /// <summary>
        /// Replaced by the caller's callback in the main constructor; the no-op default remains
        /// only on the parameterless path.
        /// </summary>
        Action<String> SetTitle = (s) => { };
        /// <summary>
        /// Working title, written only by ClickedBtn: ids sorted ascending without duplicates and
        /// joined by '+', or empty when none is selected.
        /// </summary>
        string title = "";
        /// <summary>
        /// Starting title from the caller; read once by CorrectTitle to seed title and never
        /// changed.
        /// </summary>
        string _currentTitle = "";

        public KapitelClick(Android.Content.Context cont, List<KapitelRowData> list, string currTitle, Action<String> setTitle)
        {
            this.context = cont;

            this._list = list;
            _currentTitle = currTitle;
            SetTitle = setTitle;

        }
        /// <summary>
        /// Runs when the fragment is created without arguments, so no rows or callback exist; it
        /// logs an analytics event and restarts the app instead of building an empty sheet.
        /// </summary>
        public KapitelClick()
        {
            Analytics.TrackEvent("KapitelClick() consturction called", new Dictionary<string, string>{
                    { "UserName", AppSettings.UserName + "" },
                    { "Location", "FahrstundeFragment()" }
                });
            RestartApp();

        }
        /// <summary>
        /// context is never assigned on this path, so the relaunch uses the application context
        /// and posts to the main looper instead of relying on context.
        /// </summary>
        private void RestartApp()
        {
            Task.Run(() =>
            {
                new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() =>
                {
                    var intent = Android.App.Application.Context.PackageManager?.GetLaunchIntentForPackage(Android.App.Application.Context.PackageName);
                    // NewTask is needed because the launch comes from the application context
                    // rather than an activity; ClearTop drops activities above the relaunched one.
                    intent.AddFlags(Android.Content.ActivityFlags.ClearTop);
                    intent.AddFlags(Android.Content.ActivityFlags.NewTask);
                    intent.AddFlags(Android.Content.ActivityFlags.SingleTop);
                    Android.App.Application.Context.StartActivity(intent);
                });
                // Sent from the background task right after posting, so it can be recorded before
                // the relaunch itself runs.
                Analytics.TrackEvent("AppRestarted KapitelClick", new Dictionary<string, string>{
                    {"UserName",AppSettings.UserName + "" } ,
                });
            });
        }
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            try
            {
                // Any failure in these steps is swallowed so the base view is still returned; the
                // sheet's visible content is set on the dialog in SetupDialog.
                inflater.Inflate(Resource.Layout.BottomSheetKnoten, container, true);
                this.SetStyle((int)Android.App.DialogFragmentStyle.Normal, Resource.Style.AppTheme);
                // Registers the host with the CurrentActivity and UserDialogs plugins, which
                // relies on context being an Activity.
                CrossCurrentActivity.Current.Init((Android.App.Activity)context, savedInstanceState);
                Acr.UserDialogs.UserDialogs.Init((Android.App.Activity)context);
            }
            catch
            {
            }
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void SetupDialog(Android.App.Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);

            // Null only after the parameterless constructor; the dialog is then left without
            // content while the app restarts.
            if (context == null)
            {
                return;
            }
            View contentView = Android.Views.LayoutInflater.From(context).Inflate(Resource.Layout.BottomSheetKnoten, null);
            try
            {
                var CloseBtn = contentView.FindViewById<ImageView>(Resource.Id.CloseBtn);
                ImageView SaveBtn = contentView.FindViewById<ImageView>(Resource.Id.SaveBtn);
                var mainContent = contentView.FindViewById<LinearLayout>(Resource.Id.mainContent);
                TextView titleOfBar = contentView.FindViewById<TextView>(Resource.Id.titleOfBar);
                RelativeLayout innerCal2Relative = contentView.FindViewById<RelativeLayout>(Resource.Id.innerCal2Relative);
                NestedScrollView scrollview = contentView.FindViewById<NestedScrollView>(Resource.Id.scrollview);
                // Nested scrolling of the inner content is switched off while the scroll view sits
                // at horizontal offset 0 and on otherwise.
                scrollview.ScrollChange += (o, a) =>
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
                // Seeds title from _currentTitle, keeping only ids that belong to a row in _list:
                // for rows 1 to 5 and "2+9+4", title becomes "2+4".
                CorrectTitle(_list, _currentTitle);

                titleOfBar.Text = title;

                // Grid of three columns with four 10dp gaps across the screen width. At 1080px and
                // density 3 the gap is 30px, each button is (1080-120)/3 = 320px wide and 180px
                // tall.
                int sparatorHV = DpToPixels(10);
                int rowBtnWidth = (Resources.DisplayMetrics.WidthPixels - 4 * sparatorHV) / 3;

                int rowBtnHeight = DpToPixels(60);
                // row is the column (1 to 3) of the button being placed; the margins hold that
                // button's position and are advanced only after it has taken them.
                int row = 1;
                int nextRowMarginTop = sparatorHV;
                int leftMargin = sparatorHV;

                foreach (var item in _list)
                {
                    Android.Widget.Button btn = new Android.Widget.Button(context);

                    btn.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(rowBtnWidth, rowBtnHeight);

                    // Selected rows are drawn mid grey with white text, the others near-white with
                    // dark grey text; the click handler uses the same pair.
                    btn.SetBackgroundColor(item.IsSelected ? Android.Graphics.Color.Rgb(150, 150, 150) : Android.Graphics.Color.Rgb(248, 248, 248));
                    btn.SetTextColor(item.IsSelected ? Android.Graphics.Color.White : Android.Graphics.Color.DarkGray);
                    btn.Text = item.Name;

                    Android.Widget.RelativeLayout.LayoutParams relativeparam = new Android.Widget.RelativeLayout.LayoutParams(btn.LayoutParameters);
                    relativeparam.TopMargin = nextRowMarginTop;
                    relativeparam.LeftMargin = leftMargin;
                    // Flips item.IsSelected, redraws this button to match, toggles item.id in
                    // title and then refreshes the bar text; the lambda captures this iteration's
                    // item and btn.
                    btn.Click += (a, b) =>
                    {
                        item.IsSelected = !item.IsSelected;
                        btn.SetTextColor(item.IsSelected ? Android.Graphics.Color.White : Android.Graphics.Color.DarkGray);

                        btn.SetBackgroundColor(item.IsSelected ? Android.Graphics.Color.Rgb(150, 150, 150) : Android.Graphics.Color.Rgb(248, 248, 248));

                        ClickedBtn(item.id);
                        titleOfBar.Text = title;
                    };
                    // Trace with 320px buttons and 30px gaps: the first row gets left margins 30,
                    // 380 and 730 at top 30; after the third button the top moves to 30+30+180 =
                    // 240 and the left margin returns to 30.
                    if (row == 3)
                    {
                        nextRowMarginTop = nextRowMarginTop + sparatorHV + rowBtnHeight;
                        leftMargin = sparatorHV;
                        row = 1;
                    }
                    else
                    {
                        leftMargin = leftMargin + sparatorHV + rowBtnWidth;
                        row++;
                    }
                    innerCal2Relative.AddView(btn, relativeparam);
                }


                CloseBtn.Click += CloseBtn_Click;
                SaveBtn.Click += SaveBtn_Click;
                // Tapping the title bar saves exactly like the save button.
                titleOfBar.Click += SaveBtn_Click;
                dialog.SetContentView(contentView);
            }
            catch (Exception e)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>();
                properties.Add("Username", AppSettings.UserName);
                properties.Add("Location:", "KapitelClick.SetupDialog");

                Crashes.TrackError(e, properties);
                CloseDialog();
            }
        }

        /// <summary>
        /// Toggles id no in title. It parses the title back into integers, dropping spaces and
        /// non-numeric parts, removes no if present or adds it otherwise, then rewrites title
        /// sorted, deduplicated and '+'-joined. Example: "2+5" with no 3 gives "2+3+5"; with no 5
        /// it gives "2".
        /// </summary>
        private void ClickedBtn(int no)
        {
            List<string> itemlist = title.Replace(" ", "").Trim()
                .Split("+", StringSplitOptions.RemoveEmptyEntries).ToList();
            bool isRemove = false;
            itemlist.RemoveAll(a => a == "");
            List<int> list = new List<int>();
            foreach (var item in itemlist)
            {
                if (int.TryParse(item, out var res))
                {
                    list.Add(res);
                }
            }
            foreach (var item in list)
            {
                if (item == no)
                {
                    isRemove = true;
                    break;
                }
            }
            if (isRemove)
            {
                list.Remove(no);
            }
            else
            {
                list.Add(no);
            }
            var intary = list.Distinct().OrderBy(s => s).ToArray();
            string titleStr = "";
            foreach (var item in intary)
            {
                titleStr += (item + "+");
            }

            // Every number is followed by '+', so a non-empty string always ends with one to cut:
            // "7+" becomes "7". With no numbers, title ends up empty.
            if (titleStr.Length > 1)
            {
                titleStr = titleStr.Substring(0, titleStr.Length - 1);
            }
            title = titleStr;
        }

        /// <summary>
        /// With title empty on entry, replays curtitle through ClickedBtn for each row whose id
        /// appears in it. An id listed twice in curtitle is toggled twice and ends up absent. The
        /// result goes into title, and the returned string is curtitle unchanged.
        /// </summary>
        private string CorrectTitle(List<KapitelRowData> list, string curtitle)
        {
            List<string> titleList = curtitle.Replace(" ", "").Trim()
                .Split("+", StringSplitOptions.RemoveEmptyEntries).ToList();
            titleList.RemoveAll(a => a == "");
            foreach (var item in list)
            {
                foreach (var titleitem in titleList)
                {
                    if (item.id.ToString() == titleitem)
                    {
                        ClickedBtn(item.id);
                    }
                }

            }

            return curtitle;
        }

        private void SaveBtn_Click(object sender, EventArgs e)
        {
            // Hands the edited title to the caller before dismissing; Close skips this step.
            SetTitle(title);
            CloseDialog();
        }

        private void CloseDialog()
        {
            Dialog?.Dismiss();
        }
        private void CloseBtn_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }

        /// <summary>
        /// Converts dp to pixels using the display density, falling back to 3.0 when the density
        /// reads 0. Adding 0.5 before the cast rounds to the nearest pixel, so 10dp at density 2.75
        /// gives (int)28.0 = 28.
        /// </summary>
        private int DpToPixels(int measuere)
        {
            float? len = Resources?.DisplayMetrics?.Density;
            float? a = len == 0 ? 3.0f : len;


            return (int)(measuere * a + 0.5f);
        }
        public override Android.App.Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState)
        {

            return base.OnCreateDialog(savedInstanceState);
        }

    }
}
