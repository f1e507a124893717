/*
 * Binds calendar entries held in a UniversalRecycler to a RecyclerView. Entries with no
 * EndDateTime act as date header rows and the rest as appointments. UniversalRecycler can send
 * change notifications through its Adapter property, and this adapter only reads from it. Tapping
 * an appointment creates a TerminEventClick with the entry and the refresh callback. Every tap
 * records the position in HomeFragment.lastSelectedPosition. Binding and clicks catch all
 * exceptions and report them to crash reporting.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;
using DraneLia.Fragments.TabFragments;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Calendar = Portable.ORM.Model.Calendar;

namespace DraneLia.Library.Adapters
{
    internal class RecyclerAdapterTermine : RecyclerView.Adapter
    {
        private readonly UniversalRecycler<Calendar> _mCalendar;
        private readonly Context _mContext;
        private DateTime _startTime;
        private DateTime _endTime;
        /// <summary>
        /// A no-op until the constructor replaces it with the given action, which may itself be
        /// null.
        /// </summary>
        private Action CallbackRefresh = () => { };

        public RecyclerAdapterTermine(UniversalRecycler<Calendar> calendars, Context curcont, Action action)
        {           
            _mContext = curcont;
            _mCalendar = calendars;
            CallbackRefresh = action;
        }

        public override int ItemCount => _mCalendar.Count;

        /// <summary>
        /// Defers to the base, which gives one view type for all rows, so headers and appointments
        /// share holders.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return base.GetItemViewType(position);
        }

        /// <summary>
        /// The base returns no id, so items have no stable ids.
        /// </summary>
        public override long GetItemId(int position)
        {
            return base.GetItemId(position);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView =
                LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ListViewEditRowdetails, parent, false);
            var color = itemView.FindViewById<View>(Resource.Id.planner_suche_calendar_row);
            var title = itemView.FindViewById<TextView>(Resource.Id.planner_table_planner_title);
            var time = itemView.FindViewById<TextView>(Resource.Id.planner_table_planner_uhrzeit);
            var description = itemView.FindViewById<TextView>(Resource.Id.planner_suche_calendar_description);

            var vh = new TermineViewHolder(itemView)
            {
                Title = title,
                Description = description,
                Time = time,
                Color = color
            };
            itemView.Click += (object sender, EventArgs args) => {
            try{
                // A stale position such as -1 does not throw here. The UniversalRecycler indexer
                // falls back to the first item instead.
                var position = vh.Position;
                var item = _mCalendar[position];
                // Header rows open nothing but still update lastSelectedPosition below.
                if (item.EndDateTime != null)
                    new TerminEventClick(_mContext, item, CallbackRefresh);

                HomeFragment.lastSelectedPosition = position;
            }catch (Exception err)
                {
                    var parameters = new Dictionary<string, string> {
                { "UserName", AppSettings.UserName.ToString() },
                { "Location", "RecyclerAdapterTermine.OnCreateViewHolder.row.Click" }
            };
                    Crashes.TrackError(err, parameters);
                }
            };

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as TermineViewHolder;
            try
            {
                // If _mCalendar is null, the lifted comparison is false and the else branch runs
                // instead of throwing.
                if (_mCalendar?.Count > position)
                {
                    // No EndDateTime marks a header row. Its title is the start date with its
                    // weekday, and description and time are hidden.
                    if (_mCalendar[position]?.EndDateTime == null)
                    {
                        vh.Title.Text = PortableGlobalHelper.ToGermanDateWithDay(_mCalendar[position]?.StartDateTime, false);
                        vh.Description.Visibility = ViewStates.Gone;
                        vh.Time.Visibility = ViewStates.Gone;
                        var color = Color.Rgb(248, 248, 248);
                        // Strip and row get the same color, so a header shows as a single band.
                        vh.Color.SetBackgroundColor(color);
                        vh.SetBgColor(color);
                    }
                    else
                    {
                        // PortableList derives the title, description and time text from the
                        // entry.
                        PortableList pListRow = new PortableList(_mCalendar[position]);
                        vh.Description.Visibility = ViewStates.Visible;
                        vh.Time.Visibility = ViewStates.Visible;
                        vh.Title.Text = pListRow.Title;
                        vh.Description.Text = pListRow.Description;
                        vh.Time.Text = pListRow.Time;
                        Color eventcolor = StaticGlobalHelper.FindOutEventColor(_mCalendar[position]);
                        vh.Color.SetBackgroundColor(eventcolor);
                        // White is set explicitly because the holder may have shown a header
                        // before.
                        vh.SetBgColor(Color.White);
                    }
                }
                else
                {
                    // Out-of-range binds leave the holder showing whatever it held before.
                    Console.WriteLine("");
                }
            }
            catch (Exception err)
            {
                var parameters = new Dictionary<string, string> {
                { "UserName", AppSettings.UserName.ToString() },
                { "Location", "RecyclerAdapterTermine.OnBindViewHolder" }
            };
                Crashes.TrackError(err, parameters);
            }
        }

        public class TermineViewHolder : RecyclerView.ViewHolder
        {
            public TermineViewHolder(View view) : base(view)
            {
                MMainView = view;
            }

            public void SetBgColor(Color color)
            {
                MMainView.SetBackgroundColor(color);
            }

            private View MMainView { get; }
            public int EventType { get; set; }
            public int CalendarId { get; set; }
            public TextView Title { get; set; }
            public TextView Description { get; set; }
            public TextView Time { get; set; }
            public View Color { get; set; }
        }
    }
}
