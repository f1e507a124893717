/*
 * Shows one student's driving ratings as a scrollable table: a header row of rating categories, a
 * side column of rating types, and a GridLayout with one cell per type and category that holds a
 * small colored mark for each recorded rating. OnCreate loads the student class named by the
 * "student_class_id" intent extra, fills the class spinner and builds the grid. Choosing another
 * class replaces stdClass and rebuilds the whole grid, while a click on a cell opens a dialog
 * whose callback redraws only that cell. Four scroll handlers keep the header, side column and
 * grid aligned. Most handlers report exceptions to App Center Crashes with the user name and a
 * location tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using DraneLia.Fragments.EventFragments;
using DraneLia.Services;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;
using DraneLia.Fragments.BottomSheetFragmants;

namespace DraneLia.Activities
{
    [Activity(Label = "DriveratingsActivity", Theme = "@style/Theme.DesignDemo", Icon = "@drawable/ic_launcher", RoundIcon = "@drawable/ic_round_launcher", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DriveratingsActivity : AppCompatActivity
    {
        /// <summary>
        /// Bound once in OnCreate from activity_driverating; HeaderScroll follows the grid's
        /// horizontal scroll and SideScroll its vertical scroll.
        /// </summary>
        LinearLayout KlasseLayout;
        HorizontalScrollView HeaderScroll;
        LinearLayout headerLayout;
        ScrollView SideScroll;
        LinearLayout SideLayout;
        ScrollView gridVerticalScroll;
        HorizontalScrollView gridHorizontalScroll;
        GridLayout gridLayout;
        Spinner KlasseSpinner;

        /// <summary>
        /// Spinner entries of the form "Klasse " plus the class text, in the order
        /// GetStudentClasses returns them; the initial selection lookup and
        /// KlasseSpinner_ItemSelected both rely on this exact prefix.
        /// </summary>
        List<string> classNames = new List<string>();
        /// <summary>
        /// The student class whose ratings the grid shows; InstalizeGrid and every cell click read
        /// it, the spinner replaces it, and OnResume restarts the app when it is still null.
        /// </summary>
        StudentClass stdClass;
        Student student;
        

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);


            SetContentView(Resource.Layout.activity_driverating);
            // Any exception during setup is reported and swallowed, so the activity stays open
            // with whatever views were built before the failure.
            try
            {
                KlasseLayout = FindViewById<LinearLayout>(Resource.Id.KlasseLayout);
                HeaderScroll = FindViewById<HorizontalScrollView>(Resource.Id.HoScroll);
                headerLayout = FindViewById<LinearLayout>(Resource.Id.headerlayout);
                SideScroll = FindViewById<ScrollView>(Resource.Id.sideScroll);
                SideLayout = FindViewById<LinearLayout>(Resource.Id.sidelayout);
                gridVerticalScroll = FindViewById<ScrollView>(Resource.Id.gridscrollver);
                gridHorizontalScroll = FindViewById<HorizontalScrollView>(Resource.Id.gridScrollHor);
                gridLayout = FindViewById<GridLayout>(Resource.Id.gridlayout);
                KlasseSpinner = FindViewById<Spinner>(Resource.Id.klassespinner);

                var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);

                // The student and class are loaded only when the extra is present; without it both
                // stay null.
                if (Intent.GetStringExtra("student_class_id") != null)
                {
                    // Öffne die Fahrbeurteilung für den einzelnen Schüler

                    int studentClassId = 0;
                    // TryParse leaves 0 for text that is not a number, so "abc" and "0" both lead
                    // to Finish.
                    int.TryParse(Intent.GetStringExtra("student_class_id"), out studentClassId);
                    if (studentClassId == 0)
                        Finish();

                    stdClass = DbStudentClass.GetStudentClass(studentClassId);
                    student = DbStudent.GetStudentById(stdClass.StudentId);
                }

                if (student == null)
                    Finish();

                Title = student.ToString();



                foreach (StudentClass itm in DbStudentClass.GetStudentClasses(student.StudentId))
                {
                    classNames.Add("Klasse " + DbSchclass.ClassToString(itm.ClassId));
                }

                KlasseSpinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, classNames);

                // Preselects the entry built from the intent's class by comparing against the same
                // "Klasse " string used to fill the list.
                KlasseSpinner.SetSelection(classNames.FindIndex(a => a == "Klasse " + DbSchclass.ClassToString(stdClass.ClassId)));
            
            
                // The grid is built for the intent's class before the selection listener is
                // attached.
                InstalizeGrid();

                KlasseSpinner.ItemSelected += KlasseSpinner_ItemSelected;
            
                // Each handler copies its own scroll offset to a partner view; see the handlers
                // for how feedback loops are avoided.
                HeaderScroll.ScrollChange += HeaderScroll_ScrollChange;
                SideScroll.ScrollChange += SideScroll_ScrollChange;
                gridVerticalScroll.ScrollChange += GridVerticalScroll_ScrollChange;
                gridHorizontalScroll.ScrollChange += GridHorizontalScroll_ScrollChange;
            }
            catch (Exception ex)
            {
                // The same report pattern is used in every catch block: user name plus a location
                // tag naming the method.
                var dic = new Dictionary<string, string>();
                dic.Add("Username", AppSettings.UserName);
                dic.Add("Location:", "DriveratingsActivity.OnCreate");
                Crashes.TrackError(ex, dic);


            }
        }

        /// <summary>
        /// Called from OnCreate and again on each class change, so it first empties the header,
        /// side and grid containers. Categories become columns and types become rows.
        /// </summary>
        private void InstalizeGrid()
        {

            headerLayout.RemoveAllViews();
            SideLayout.RemoveAllViews();
            gridLayout.RemoveAllViews();
            List<RaitingCategory> driveRatingCategories = DbRaitingStudents.GetRaitingCategories();
            List<RaitingType> driveRatingTypes = DbRaitingStudents.GetRaitingTypes();

            // With no categories or no types there is nothing to lay out, so a toast is shown and
            // the activity is finished.
            if (driveRatingCategories.Count == 0 || driveRatingTypes.Count == 0)
            {
                Toast.MakeText(Android.App.Application.Context, "nicht unterstützt", ToastLength.Short).Show();
                Finish();
            }

            // Used for header text and as the side column fill, so header and side cells read as
            // one frame.
            Android.Graphics.Color primaryDarkColor = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.colorBadgeHistory));

            // These two drawables are shared by many views rather than created per cell.
            GradientDrawable drawableWhite = new GradientDrawable();
            drawableWhite.SetColor(Android.Graphics.Color.White);
            drawableWhite.SetStroke(1, Android.Graphics.Color.Gray);

            GradientDrawable drawableGray = new GradientDrawable();
            drawableGray.SetColor(primaryDarkColor);
            drawableGray.SetStroke(1, Android.Graphics.Color.Gray);


            // height is the real screen height minus the status bar and action bar heights.
            GetDimensions(out var height, out var topSpacing, out int screenHeight, out int screenWidth);
            
            int colcount = 0;

            // Sizes are given in dp and converted to pixels; at density 3, 150 dp becomes 450 px
            // and 80 dp becomes 240 px.
            int panelHeightDP = DpToPixels(150); // 150dp
            int cellSizeDP = DpToPixels(80);// 80dp
            // If all type rows plus the header row fit at 80 dp in the full screen height, the
            // rows are stretched. One cell height is kept for the header and the rest is split
            // evenly. Example at density 3: 5 types need 240 * 6 = 1440 < 2400, height 2400 - 240
            // = 2160, so each row is (2160 - 240) / 5 = 384 px. With 10 types, 2640 is not below
            // 2400, so 240 px stays.
            if (cellSizeDP * (driveRatingTypes.Count + 1) < screenHeight)
            {
                cellSizeDP = (height - cellSizeDP) / driveRatingTypes.Count;
            }
            int cellPaddingDP = DpToPixels(3);// 3dp

            headerLayout.SetVerticalGravity(GravityFlags.Center);
            // One header cell per category, using the same width and height as the grid cells so
            // the columns line up.
            foreach (RaitingCategory cat in driveRatingCategories)
            {
                TextView tv = new TextView(this) { Text = cat.DriveRatingCategoryName };
                tv.SetTextColor(primaryDarkColor);
                tv.SetBackgroundDrawable(drawableWhite);
                tv.LayoutParameters = new  ViewGroup.LayoutParams (panelHeightDP, cellSizeDP);
                tv.SetPadding(cellPaddingDP, cellPaddingDP, cellPaddingDP, cellPaddingDP);

                tv.Gravity = GravityFlags.FillVertical;
                headerLayout.AddView(tv);
            }

            colcount = 0;
            // One side cell per type, sized like the grid cells so the rows line up.
            foreach (RaitingType cat in driveRatingTypes)
            {
                TextView tv = new TextView(this) { Text = cat.DriveRatingTypeName };
                tv.SetBackgroundColor(primaryDarkColor);
                tv.SetTextColor(Android.Graphics.Color.White);
                tv.SetBackgroundDrawable(drawableGray);
                tv.Gravity = GravityFlags.CenterVertical;
                tv.LayoutParameters = new ViewGroup.LayoutParams(panelHeightDP, cellSizeDP);
                tv.SetPadding(cellPaddingDP, cellPaddingDP, cellPaddingDP, cellPaddingDP);
                SideLayout.AddView(tv);
                colcount++;
            }

            // No row or column spec is given to the children, so GridLayout places them in the
            // order they are added. The outer loop over rows and inner loop over columns matches
            // this order.
            gridLayout.RowCount = driveRatingTypes.Count;
            gridLayout.ColumnCount = driveRatingCategories.Count;

            // All histories for the class are read once and then filtered per cell in memory.
            var raitingHistories = DbRaitingStudents.GetRaitingHistoryByStudentClassId(stdClass.StudentClassId);

            for (int row = 0; row < driveRatingTypes.Count; row++)
            {
                for (int col = 0; col < driveRatingCategories.Count; col++)
                {

                    var catId = driveRatingCategories[col].DriveRatingCategoryId;
                    var typeId = driveRatingTypes[row].DriveRatingTypeId;
                    var title = driveRatingCategories[col].DriveRatingCategoryName + " " + driveRatingTypes[row].DriveRatingTypeName;
                    var raitings = raitingHistories.Where(q => q.DriveRatingCategoryId == catId && q.DriveRatingTypeId == typeId).ToList();

                    // Marks are placed inside the cell purely by their margins, which
                    // RelativeLayout honors for children at the top-left.
                    RelativeLayout layout = new RelativeLayout(this);
                    layout.LayoutParameters = new ViewGroup.LayoutParams(panelHeightDP, cellSizeDP);

                    layout.SetVerticalGravity(GravityFlags.Center);
                    layout.SetPadding(cellPaddingDP, cellPaddingDP, cellPaddingDP, cellPaddingDP);
                    // Wrapping the cell in a ScrollView lets a cell with more rows of marks than
                    // its height scroll vertically.
                    ScrollView innerscroll = new ScrollView(this);
                    innerscroll.SetBackgroundColor(Android.Graphics.Color.White);
                    innerscroll.SetBackgroundDrawable(drawableWhite);
                    innerscroll.LayoutParameters = new ViewGroup.LayoutParams(panelHeightDP, cellSizeDP);
                    innerscroll.NestedScrollingEnabled = true;

                    // x is the mark's column and y its row inside the cell; after six marks (x 0
                    // to 5) x resets and y advances. Example: the 8th mark (index 7) lands at x =
                    // 1, y = 1.
                    int x = 0; int y = 0;
                    foreach (var raiting in raitings)
                    {
                        CreateRaitingView(raiting.DriveRatingValueId, layout, x, y);
                        x++;
                        if (x > 5)
                        {
                            y++;
                            x = 0;
                        }

                    }

                    // catId, typeId, title and layout are declared inside the loop, so each click
                    // handler captures its own cell. stdClass is read at click time, so the
                    // handler uses whichever class is current then. The callback reloads that
                    // single cell from the database and redraws it with the same six-per-row wrap.
                    layout.Click += delegate
                    {
                        var driveRaitingFragment = new DriverRaitingClick(this,title, catId, typeId,stdClass.StudentClassId, () =>
                        {
                            layout.RemoveAllViews();
                            var raitings2 = DbRaitingStudents.GetRaitingHistoryCell(stdClass.StudentClassId, catId, typeId);
                            int x = 0; int y = 0;
                            foreach (var raiting in raitings2)
                            {
                                CreateRaitingView(raiting.DriveRatingValueId, layout, x, y);
                                x++;
                                if (x > 5)
                                {
                                    y++;
                                    x = 0;
                                }

                            }
                        });
                        // The dialog is shown with the tag "modalMenu", the same tag the note
                        // dialog uses.
                        driveRaitingFragment.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.AppTheme_DialogWhenLarge);
                        driveRaitingFragment.Show(
                            this.SupportFragmentManager, "modalMenu");
                    };
                    innerscroll.AddView(layout);
                    gridLayout.AddView(innerscroll);
                }
            }

        }

        /// <summary>
        /// Adds one colored mark for a rating value to a cell. The color string comes from the
        /// rating value record and is parsed by Color.ParseColor. A missing value, null color or
        /// unparsable string throws; the exception is reported and only this mark is skipped.
        /// Offsets step by mark size plus margin. Example at density 1: x = 2, y = 1 gives left 2 *
        /// 23 + 5 = 51 px and top 1 * 33 + 5 = 38 px.
        /// </summary>
        private void CreateRaitingView(int raitingNumber, RelativeLayout layout,int x, int y)
        {
            try
            {
                View cellView = new View(this);
                var cellViewColor = DbRaitingStudents.GetRaitingValueById(raitingNumber)?.DriveRatingColor;
                cellView.SetBackgroundColor(Android.Graphics.Color.ParseColor(cellViewColor));
                int viewWidthDP = DpToPixels(18);
                int viewHeightDP = DpToPixels(28);
                int viewMarginDP = DpToPixels(5);
                ViewGroup.MarginLayoutParams lp = new ViewGroup.MarginLayoutParams(viewWidthDP, viewHeightDP);

                int offsetX = x * (viewMarginDP + viewWidthDP) + viewMarginDP;
                int offsetY = y * (viewMarginDP + viewHeightDP) + viewMarginDP;

                lp.SetMargins(offsetX, offsetY, viewMarginDP, viewMarginDP);
                cellView.LayoutParameters = lp;

                layout.AddView(cellView);
            }
            catch (Exception ex)
            {
                var dic = new Dictionary<string, string>();
                dic.Add("Username", AppSettings.UserName);
                dic.Add("Location:", "DriveratingsActivity.CreateRaitingView");
                Crashes.TrackError(ex, dic);


            }
        }

        /// <summary>
        /// Removes the "Klasse " prefix from the selected text, looks the class up by that name,
        /// then finds the student's class record for it and rebuilds the grid. Any failure in these
        /// lookups is reported and leaves the previous grid in place.
        /// </summary>
        private void KlasseSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
            Schclass Klassenliste = DbSchclass.GetClassByName((KlasseSpinner?.SelectedItem?.ToString()).Replace("Klasse ", ""));

                stdClass = DbStudentClass.GetStudentClassById(student.StudentId, Klassenliste.ClassId);
                InstalizeGrid();
            }
            catch (Exception ex)
            {
                var dic = new Dictionary<string, string>();
                dic.Add("Username", AppSettings.UserName);
                dic.Add("Location:", "DriveratingsActivity.KlasseSpinner_ItemSelected");
                Crashes.TrackError(ex, dic);


            }
        }

        /// <summary>
        /// Mirrors the grid's vertical offset onto the side column. SideScroll's handler is
        /// detached while it is set, because that handler would otherwise write the value back to
        /// the grid and start a loop.
        /// </summary>
        private void GridVerticalScroll_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            try
            {
                HeaderScroll.ScrollChange -= HeaderScroll_ScrollChange;
                SideScroll.ScrollChange -= SideScroll_ScrollChange;
                SideScroll.ScrollY = e.ScrollY;
                HeaderScroll.ScrollChange += HeaderScroll_ScrollChange;
                SideScroll.ScrollChange += SideScroll_ScrollChange;
            }
            catch (Exception ex)
            {
                var dic = new Dictionary<string, string>();
                dic.Add("Username", AppSettings.UserName);
                dic.Add("Location:", "DriveratingsActivity.GridVerticalScroll_ScrollChange");
                Crashes.TrackError(ex, dic);


            }
        }
        /// <summary>
        /// Mirrors the grid's horizontal offset onto the header row, with the header and side
        /// handlers detached during the assignment.
        /// </summary>
        private void GridHorizontalScroll_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            try
            {
            HeaderScroll.ScrollChange -= HeaderScroll_ScrollChange;
            SideScroll.ScrollChange -= SideScroll_ScrollChange;
            HeaderScroll.ScrollX = e.ScrollX;
            HeaderScroll.ScrollChange += HeaderScroll_ScrollChange;
            SideScroll.ScrollChange += SideScroll_ScrollChange;
            }
            catch (Exception ex)
            {
                var dic = new Dictionary<string, string>();
                dic.Add("Username", AppSettings.UserName);
                dic.Add("Location:", "DriveratingsActivity.GridHorizontalScroll_ScrollChange");
                Crashes.TrackError(ex, dic);


            }
        }

        /// <summary>
        /// Mirrors the header's horizontal offset onto the grid; the grid's own handlers are
        /// detached so the grid does not push the value back to the header.
        /// </summary>
        private void HeaderScroll_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            try
            {
            SideScroll.ScrollChange -= SideScroll_ScrollChange;
            gridVerticalScroll.ScrollChange -= GridVerticalScroll_ScrollChange;
            gridHorizontalScroll.ScrollChange -= GridHorizontalScroll_ScrollChange;
            gridHorizontalScroll.ScrollX = e.ScrollX;
            SideScroll.ScrollChange += SideScroll_ScrollChange;
            gridVerticalScroll.ScrollChange += GridVerticalScroll_ScrollChange;
            gridHorizontalScroll.ScrollChange += GridHorizontalScroll_ScrollChange;
            }
            catch (Exception ex)
            {
                var dic = new Dictionary<string, string>();
                dic.Add("Username", AppSettings.UserName);
                dic.Add("Location:", "DriveratingsActivity.HeaderScroll_ScrollChange");
                Crashes.TrackError(ex, dic);


            }
        }

        /// <summary>
        /// Mirrors the side column's vertical offset onto the grid, with all four handlers detached
        /// during the assignment and then reattached.
        /// </summary>
        private void SideScroll_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            try
            {
            HeaderScroll.ScrollChange -= HeaderScroll_ScrollChange;
            SideScroll.ScrollChange -= SideScroll_ScrollChange;
            gridVerticalScroll.ScrollChange -= GridVerticalScroll_ScrollChange;
            gridHorizontalScroll.ScrollChange -= GridHorizontalScroll_ScrollChange;
            gridVerticalScroll.ScrollY = e.ScrollY;
            HeaderScroll.ScrollChange += HeaderScroll_ScrollChange;
            SideScroll.ScrollChange += SideScroll_ScrollChange;
            gridVerticalScroll.ScrollChange += GridVerticalScroll_ScrollChange;
            gridHorizontalScroll.ScrollChange +=GridHorizontalScroll_ScrollChange;
            }
            catch (Exception ex)
            {
                var dic = new Dictionary<string, string>();
                dic.Add("Username", AppSettings.UserName);
                dic.Add("Location:", "DriveratingsActivity.SideScroll_ScrollChange");
                Crashes.TrackError(ex, dic);


            }
        }



        /// <summary>
        /// Converts dp to pixels as dp * density + 0.5 and truncates, which rounds to nearest for
        /// positive values. Example: 80 dp at density 2.75 gives 220.5, which becomes 220. A
        /// density of 0 is replaced by 3.
        /// </summary>
        private int DpToPixels(int measuere)
        {
            float? density = Resources?.DisplayMetrics?.Density;
            if(density == 0)
                density = 3;
            float? f = measuere * density + 0.5f;
            return (int)(float)f;
        }

        /// <summary>
        /// Resolves the theme's actionBarSize attribute to pixels; 0 is returned when the attribute
        /// has no value.
        /// </summary>
        public int GetActionBarHeight()
        {
            int[] attritbutes = new int[] { Android.Resource.Attribute.ActionBarSize };
            TypedArray array = Theme.ObtainStyledAttributes(attritbutes);
            return (int)array.GetDimension(0, 0);
        }
        /// <summary>
        /// GetRealMetrics reports the full display size including system bars. Height subtracts the
        /// status bar and action bar heights from it, and TopSpacing is the action bar height
        /// alone.
        /// </summary>
        public void GetDimensions(out int Height, out int TopSpacing, out int ScreenHeight, out int Width)
        {
            DisplayMetrics displayMetrics = new DisplayMetrics();
            this.WindowManager.DefaultDisplay.GetRealMetrics(displayMetrics);
            ScreenHeight = displayMetrics.HeightPixels;
            int spaceTaken = GetStatusBarHeight() + GetActionBarHeight();
            Height = Convert.ToInt32(ScreenHeight - spaceTaken);
            Width = displayMetrics.WidthPixels;
            TopSpacing = GetActionBarHeight();
        }

        /// <summary>
        /// Reads the platform's status_bar_height dimension; when the identifier is not found, 0 is
        /// returned.
        /// </summary>
        public int GetStatusBarHeight()
        {
            int result = 0;
            int resourceId = Resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (resourceId > 0)
            {
                result += Resources.GetDimensionPixelOffset(resourceId);
            }
            return result;
        }

        /// <summary>
        /// Both the note item and the arrow item are forced into the action bar instead of the
        /// overflow menu.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_student_detail, menu);

            var item = menu.FindItem(Resource.Id.menu_add_note);
            item.SetShowAsAction(ShowAsAction.Always);

            var item2 = menu.FindItem(Resource.Id.menu_arrow_right);
            item2.SetShowAsAction(ShowAsAction.Always);
           

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_add_note:


                    // Opens the note dialog for this student with the current time and the current
                    // teacher; its callback does nothing, so the grid is not refreshed after a
                    // note is written.
                    var writebemerkungfreagment = new WriteBemerkungFragment(this, DateTime.Now, () =>
                    {
                        return;

                    }, DbTeacher.GetCurrenTeacher(), student);

                    writebemerkungfreagment.SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.AppTheme_DialogWhenLarge);
                    writebemerkungfreagment.Show(
                        this.SupportFragmentManager, "modalMenu");

                    break;

                case Resource.Id.menu_arrow_right:
                    if (student != null)
                    {
                        // Opens the student's detail screen, passing the id, page number and
                        // filter as strings.
                        var intent = new Intent(this, typeof(StudentDetailedActivity));
                        intent.PutExtra("studentid", student.StudentId.ToString());
                        intent.PutExtra("pagenumber", "3");
                        intent.PutExtra("filter", "notizen");

                        this.StartActivity(intent);
                    }
                    break;
            }
            // Every item, handled or not, is also passed to the base implementation.
            return base.OnOptionsItemSelected(item);
        }



        /// <summary>
        /// Runs after OnCreate and on each return to the activity. A null stdClass means no class
        /// was ever loaded, for example when the intent lacked the extra.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();




            if (stdClass == null)
            {
                RestartApp();
            }
        }

        /// <summary>
        /// The launch intent is built and started on the UI thread, while the analytics event is
        /// tracked on the background thread, possibly before the restart runs. NewTask is needed
        /// because the activity is started from the application context, and ClearTask together
        /// with ClearTop clears the existing task so the app starts from its launcher screen.
        /// </summary>
        private void RestartApp()
        {

            Task.Run(() => {
                RunOnUiThread(() =>
                {
                    Intent mStartActivity = BaseContext.PackageManager.GetLaunchIntentForPackage(BaseContext.PackageName);
                    mStartActivity.AddFlags(ActivityFlags.ClearTop);
                    mStartActivity.AddFlags(ActivityFlags.ClearTask);
                    mStartActivity.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(mStartActivity);
                });

                var userHasBeenAskedforRestarting = "AppRestarted DriverRaitingsActivity";
                var dict2 = new Dictionary<string, string>();
                dict2.Add("UserName", AppSettings.UserName.ToString());
                Analytics.TrackEvent(userHasBeenAskedforRestarting, dict2);
            });
        }

    }
}
