/*
 * Supplies a ListView with vehicle events, one row per event showing the event's ToString text
 * next to a color strip. Rows are reused when convertView is given and inflated otherwise. The
 * strip color is parsed from the event's vehicle_event_color string, with a fixed fallback when
 * that string is null.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Portable.ORM.Model;

namespace DraneLia.Library.Adapters
{
    internal class VehicleEventAdapter : BaseAdapter
    {
        Context context;
        List<VehicleEvents> events;

        public VehicleEventAdapter(Context context, List<VehicleEvents> events)
        {
            this.context = context;
            this.events = events;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position itself, converted to a Java object, not the event.
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null) // no view to re-use, create new
                view = LayoutInflater.From(context).Inflate(Resource.Layout.VehicleEventsRow, null, false);
            var txt_title = view.FindViewById<TextView>(Resource.Id.vehicle_events_text);
            var view_eventColor = view.FindViewById<View>(Resource.Id.vehicle_events_color);

            txt_title.Text = events[position].ToString();

            // ParseColor accepts #RRGGBB or #AARRGGBB strings and throws on anything else. That
            // exception is not caught here.
            Color bgColor = Color.ParseColor(events[position].vehicle_event_color ?? "#FFA500");
            view_eventColor.SetBackgroundColor(bgColor);

            return view;
        }

        public override int Count => events.Count;
    }

    class VehicleEventAdapterViewHolder : Java.Lang.Object
    {
        public View EventColor { get; set; }
        public TextView Title { get; set; }
    }

}
