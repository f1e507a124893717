/*
 * Shows bell notifications in a RecyclerView and lets the user dismiss or open each one. Click
 * handlers are attached once for each holder in OnCreateViewHolder. They look up the notification
 * by the holder's position at click time, so they stay correct after the holder is rebound to
 * another row. Both handlers change the database through DbRepository and then invoke the
 * constructor's callback, which is the caller's cue to reload. The adapter never edits its own
 * list. OnBindViewHolder only copies text and picks colors from the notification's type and read
 * state.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Xamarin.Essentials;
using static AndroidX.RecyclerView.Widget.RecyclerView;
using Android.Views;

namespace DraneLia.Library.Adapters
{
    internal class NotificationRecyclerAdapter : Adapter
    {
        /// <summary>
        /// Called after every dismiss and after every opened notification, with no null check, so a
        /// callback must be supplied.
        /// </summary>
        private Action Callback;
        Context context;
        List<BellNotification> notifications;

        public NotificationRecyclerAdapter(Context context, List<BellNotification> notifications, Action callback)
        {
            this.context = context;
            this.notifications = notifications;
            Callback = callback;
        }

        public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because RecyclerView attaches the row itself.
            View row = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.NotificationRows, parent, false);
            var view = row.FindViewById<View>(Resource.Id.notification_default_color);
            var clse = row.FindViewById<View>(Resource.Id.notification_close);
            var title = row.FindViewById<TextView>(Resource.Id.notification_title);
            var description = row.FindViewById<TextView>(Resource.Id.notification_description);
            var timeago = row.FindViewById<TextView>(Resource.Id.notification_time);

            NotificationRecyclerAdapterViewHolder holder = new NotificationRecyclerAdapterViewHolder(row)
            {
                Title = title,
                Description = description,
                TimeAgo = timeago,
                Color = view,
                Close = clse
            };

            // Dismiss deletes the stored notification and then calls Callback even if the delete
            // threw, since the call sits after the catch.
            clse.Click += (object sender, EventArgs args) =>
            {
                try
                {
                    // Position is read when the click happens, not when the holder was created,
                    // because holders are recycled.
                    var notify = notifications[holder.Position];
                    DbRepository.Delete(notify);
                }
                catch (Exception err)
                {
                    var parameters = new Dictionary<string, string> {
                { "UserName", AppSettings.UserName.ToString() },
                { "Location", "NotificationRecyclerAdapter.OnCreateViewHolder.close.Click" }
            };
                    Crashes.TrackError(err, parameters);
                }
                Callback();
            };


            // An async lambda, so the browser launch is awaited before the notification is marked
            // read.
            row.Click += async (object sender, EventArgs args) =>
            {
                try
                {
                    var pos = holder.Position;
                    var thisnotification = notifications[pos];
                    // FSM notifications open their ExternalLink in the browser, and an FSM
                    // notification without a link shows nothing. Any other type shows its message
                    // in an alert.
                    if (thisnotification.Type == BellNotificationType.FSM) {
                        if (!string.IsNullOrEmpty(thisnotification.ExternalLink))
                        {
                            await Browser.OpenAsync(thisnotification.ExternalLink, new BrowserLaunchOptions
                            {
                                LaunchMode = BrowserLaunchMode.SystemPreferred,
                                TitleMode = BrowserTitleMode.Show
                            });
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(thisnotification.Message, thisnotification.Title);
                    }
                   
                    // Every type is marked read and saved, including an FSM notification that had
                    // no link.
                    thisnotification.IsRead = true;
                    DbRepository.Update(thisnotification);
                    Callback();
                }
                catch (Exception err)
                {
                    var parameters = new Dictionary<string, string> {
                { "UserName", AppSettings.UserName.ToString() },
                { "Location", "NotificationRecyclerAdapter.OnCreateViewHolder.row.Click" }
            };
                    // Failures from Callback are caught here too, unlike in the dismiss handler,
                    // where Callback runs outside the try.
                    Crashes.TrackError(err, parameters);
                }

            };

            return holder;
        }

        public override void OnBindViewHolder(ViewHolder viewHolder, int position)
        {
            var item = notifications[position];

            // Only this adapter creates holders, so the cast is expected to succeed. A null holder
            // would throw on the next line.
            var holder = viewHolder as NotificationRecyclerAdapterViewHolder;

            holder.Title.Text = item.Title;
            holder.Description.Text = item.Message;
            // Shows the notification time as relative text through PortableTranslatorHelper.
            holder.TimeAgo.Text = PortableTranslatorHelper.TimeAgo(item.NotificationTime);

            // The side strip gets one fixed color for FSM notifications and another for every
            // other type.
            Color bgColor = item.Type == BellNotificationType.FSM ? Color.Rgb(245, 102, 66) : Color.Rgb(48, 186, 106);
            // Read rows are white and unread rows get a fixed tint. The tint is set on every bind
            // because holders are reused.
            Color itemBgColor = item.IsRead ? Color.Rgb(255, 255, 255) : Color.Rgb(240, 250, 255);

            holder.Color.SetBackgroundColor(bgColor);
            holder.ItemView.SetBackgroundColor(itemBgColor);
        }

        public override int ItemCount => notifications.Count;
    }

    public class NotificationRecyclerAdapterClickEventArgs : EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }

    /// <summary>
    /// Keeps the row's subviews found once in OnCreateViewHolder, so binding does not search the
    /// layout again.
    /// </summary>
    public class NotificationRecyclerAdapterViewHolder : ViewHolder
    {
        public TextView Title { get; set;}
        public TextView Description { get; set; }
        public TextView TimeAgo { get; set; }
        public View Color { get; set; }
        public View Close { get; set; }
        public NotificationRecyclerAdapterViewHolder(View itemView) : base(itemView) { }
    }
}
