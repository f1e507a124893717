/*
 * Supplies a ListView with calendar entries, one row for each entry in the list passed to the
 * constructor. The list is stored as given and not copied, so the caller's later edits show up
 * once the view refreshes. GetView reuses or inflates a row, then fills its title, description and
 * time from a PortableList built from the entry, and tints a color strip. Exceptions go to App
 * Center crash reporting instead of being thrown.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Crashes;
using Portable.Library.Other;
using Portable.ORM.Model;
using Calendar = Portable.ORM.Model.Calendar;

namespace DraneLia.Library.Adapters
{
    internal class MCalendarListViewAdapter : BaseAdapter<object>
    {
        private readonly List<Calendar> _current_list;

        private readonly Context _mContext;

        public MCalendarListViewAdapter(Context cont, List<Calendar> stList)
        {
            _mContext = cont;
            _current_list = stList;
        }

        public override int Count => _current_list.Count;

        /// <summary>
        /// Hands back the Calendar entry itself, typed as object to fit BaseAdapter&lt;object&gt;.
        /// </summary>
        public override object this[int position] => _current_list[position];

        public override long GetItemId(int position)
        {
            // The id is just the position, so it does not stay tied to an entry when the list is
            // reordered.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var curview = convertView;
            try
            {
                if (curview == null)
                {
                    // Inflated with a null root, so the row's own layout parameters are not
                    // resolved against the list.
                    curview = LayoutInflater.From(_mContext).Inflate(Resource.Layout.ListViewEditRowdetails, null, false);
                }
                var view_eventColor = curview.FindViewById<View>(Resource.Id.planner_suche_calendar_row);
                var txt_title = curview.FindViewById<TextView>(Resource.Id.planner_table_planner_title);
                var txt_uhrzeit = curview.FindViewById<TextView>(Resource.Id.planner_table_planner_uhrzeit);
                var txt_events = curview.FindViewById<TextView>(Resource.Id.planner_suche_calendar_description);

                PortableList portableList = new PortableList(_current_list[position]);
                txt_title.Text = portableList.Title;
                txt_events.Text = portableList.Description;
                txt_uhrzeit.Text = portableList.Time;
                // If inflation itself failed, curview is still null here and the catch below runs,
                // so null is returned.
                view_eventColor.SetBackgroundColor(StaticGlobalHelper.FindOutEventColor(_current_list[position]));
            }
            catch (Exception e)
            {
                // Reports the user, the method and the line taken from the exception, then falls
                // through to return the row as far as it was filled.
                var parameters = new Dictionary<string, string> {
                { "UserName", Portable.Helpers.AppSettings.UserName.ToString() },
                { "Location", "MCalendarListViewAdapter.GetView" },
                { "Line", StaticGlobalHelper.GetLineNumber(e).ToString() }
            };
                Crashes.TrackError(e, parameters);
            }

            return curview;
        }
    }
}
