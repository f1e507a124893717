/*
 * Lists tests in a RecyclerView. Entries with TestId 0 act as date header rows and all others as
 * test rows. OnBindViewHolder resets padding, typeface, visibility and background on every bind,
 * because one holder may show a header at one time and a test at another. Tapping a test row opens
 * PlannerDetailActivity with the test id as a string extra. The activity is started for a result,
 * so the context given to the constructor must be an Activity.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

using DraneLia.Activities;
using Microsoft.AppCenter.Crashes;
using Portable.Library.Other;
using Portable.ORM.Model;

namespace DraneLia.Library.Adapters
{
    internal class RecyclerAdapterPrufunge : RecyclerView.Adapter
    {
        private readonly Context _mContext;

        private readonly List<Test> _mTest;

        /// <summary>
        /// Scratch value used only while a single row is bound.
        /// </summary>
        private DateTime _startTime;

        public RecyclerAdapterPrufunge(List<Test> tests, Context currcont)
        {
            _mTest = tests;
            _mContext = currcont;
        }

        public override int ItemCount => _mTest.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView =
                LayoutInflater.From(parent.Context).Inflate(Resource.Layout.PrufungRows, parent, false);

            var title = itemView.FindViewById<TextView>(Resource.Id.planner_table_planner_title);
            var utime = itemView.FindViewById<TextView>(Resource.Id.test_row_whattodo);

            var vh = new PrufungVievHolder(itemView)
            {
                Title = title,
                Time = utime
            };

            itemView.Click += (object sender, EventArgs args) => {
                var position = vh.Position;
                // Header rows, which have TestId 0, ignore taps.
                if (_mTest[position].TestId != 0)
                {
                    //take to details activity with this test id
                    var intent = new Intent(_mContext, typeof(PlannerDetailActivity));
                    // The extra uses the id stored on the holder during binding, which matches the
                    // entry at this position once it has been bound.
                    intent.PutExtra("testid", vh.TestId.ToString());
                    ((Activity)_mContext).StartActivityForResult(intent, 0);
                }
            };

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            short type = _mTest[position].TestType;
            if (holder is PrufungVievHolder vh)
            {
                vh.TestId = _mTest[position].TestId;
                if (_mTest[position].TestId == 0)
                {
                    // A header shows the entry's date with its weekday through
                    // PortableGlobalHelper, set in bold and indented further than test rows.
                    vh.Title.Text = PortableGlobalHelper.ToGermanDateWithDay(_mTest[position].DateTime, false);
                    vh.Title.SetPadding(100, 0, 0, 0);
                    vh.Title.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                    // The early return leaves the time hidden. The test-row branch must make it
                    // visible again.
                    vh.Time.Visibility = ViewStates.Gone;
                    var color = Color.Rgb(248, 248, 248);
                    vh.SetBgColor(color);
                    return;
                }
                // A reused holder may last have shown a header, so visibility, padding, typeface
                // and background are all restored.
                vh.Time.Visibility = ViewStates.Visible;
                var color2 = Color.White;
                vh.Title.SetPadding(20, 0, 0, 0);
                vh.Title.SetTypeface(Typeface.SansSerif, TypefaceStyle.Normal);
                vh.SetBgColor(color2);
                // Type 0 joins initials, text and points, and type 1 leaves out the points. Other
                // types leave the title as it was from the holder's last bind.
                switch (type)
                {
                    case 0:
                        // Empty parts are skipped with their separator. For example, TuvInit "AB",
                        // TestText "" and TestPoint "5" give "AB | 5 P.".
                        vh.Title.Text = _mTest[position].TuvInit + (_mTest[position].TestText == "" ? "" : " | " + _mTest[position].TestText) + (_mTest[position].TestPoint == "" ? "" : " | " + _mTest[position].TestPoint + " P.");
                        break;
                    case 1:
                        vh.Title.Text = _mTest[position].TuvInit + (_mTest[position].TestText == "" ? "" : " | " + _mTest[position].TestText);
                        break;
                }
                // DateTime is nullable. A set value is shown as 24-hour time, for example 14:05.
                if (_mTest[position].DateTime != null)
                {
                    _startTime = (DateTime)_mTest[position].DateTime;
                    vh.Time.Text = _startTime.ToString("HH:mm");
                }
                else
                {
                    vh.Time.Text = "No time";
                }
            }
        }
        /// <summary>
        /// Keeps the root view so SetBgColor can color the whole row.
        /// </summary>
        public class PrufungVievHolder : RecyclerView.ViewHolder
        {
            public PrufungVievHolder(View view) : base(view)
            {
                MMainView = view;
            }

            public void SetBgColor(Color color)
            {
                MMainView.SetBackgroundColor(color);
            }

            private View MMainView { get; }
            public int TestId { get; set; }
            public TextView Title { get; set; }
            public TextView Time { get; set; }
        }
    }
}
