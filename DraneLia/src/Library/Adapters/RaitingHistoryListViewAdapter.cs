/*
 * Shows a history of ratings. Each row has a colored swatch, the rating name with its first letter
 * capitalized, the rating date and a delete button. Name and color come from the RaitingValue
 * looked up by the entry's DriveRatingValueId. Deleting asks for confirmation, removes the entry
 * through RaitingHelper and then calls the refresh callback supplied by the owner, which is
 * expected to reload the list. Errors while binding a row are reported to App Center, and the row
 * view is returned anyway.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;


namespace DraneLia.Library.Adapters
{
    internal class RaitingHistoryListViewAdapter : BaseAdapter<object>
    {
        List<RaitingCellHistory> _current_list;
        Context _mContext;

        /// <summary>
        /// Shared by every row, so only one confirmation dialog can be open for the whole list.
        /// </summary>
        bool DeleteClicked;
        /// <summary>
        /// Starts as a no-op and is replaced by the constructor argument.
        /// </summary>
        Action RefreshCallback = ()=> { };

        public RaitingHistoryListViewAdapter(Context cont, List<RaitingCellHistory> stList, Action refresh) : base()
        {
            _mContext = cont;
            _current_list = stList;
            RefreshCallback = refresh;
            DeleteClicked = false;
        }

        public override int Count => _current_list.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            var convertedView = convertView;
            try
            {
                if (convertedView == null)
                {
                    convertedView = LayoutInflater.From(_mContext).Inflate(Resource.Layout.ListViewCell_RaitingHistory, null, false);
                }

                View figure = convertedView.FindViewById<View>(Resource.Id.v_rh_figure);
                TextView type = convertedView.FindViewById<TextView>(Resource.Id.tv_rh_type);
                TextView date = convertedView.FindViewById<TextView>(Resource.Id.tv_rh_date);
                Button delete = convertedView.FindViewById<Button>(Resource.Id.btn_rh_delete);
                // The tag is rewritten on every bind, so a recycled row's single click handler
                // always deletes the entry it currently shows.
                delete.Tag = position;

                RaitingCellHistory raiting = _current_list[position];

                RaitingValue raitingVal = DbRaitingStudents.GetRaitingValueById(raiting.DriveRatingValueId);
                // If no rating value is found, null is passed on as the name.
                type.Text = PortableGlobalHelper.FirstCharToUpper(raitingVal?.DriveRatingName);
                date.Text = PortableGlobalHelper.ToGermanDateTimeShort(raiting.DriveRatingDatetime);
                string colorString = raitingVal?.DriveRatingColor;
                // ParseColor accepts forms such as "#RRGGBB". Any parse exception falls into the
                // catch below, leaving the row partly bound.
                figure.SetBackgroundColor(Android.Graphics.Color.ParseColor(colorString));

                // The handler is added once per row view and reads the bound position from the button tag.
                // DeleteClicked stops more than one dialog from opening.
                if (convertedView.Tag == null)
                {
                convertedView.Tag = true;
                delete.Click += async (a, b) =>
                {
                    if (!DeleteClicked)
                    {
                        DeleteClicked = true;

                        if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync("Sind Sie sicher?", title: "", okText: "OK", cancelText: "Abbrechen"))
                        {
                            // The index is read from the button tag when the click happens, not
                            // when the handler was created.
                            RaitingHelper.RemoveItem(_current_list[(int)delete.Tag]);
                            // After the removal the caller's refresh runs, so the list view is
                            // redrawn from updated data.
                            RefreshCallback();
                            DeleteClicked = false;
                        }
                        else
                            DeleteClicked = false;
                    }
                };
                }

            }
            catch (Exception ex)
            {
                // The report records the user name, this location and the line number taken from
                // the exception.
                var attributes = new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "RaitingHistoryListViewAdapter.GetView" }, { "Line", DraneLia.Library.Other.StaticGlobalHelper.GetLineNumber(ex).ToString() } };
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, attributes);
            }
            return convertedView;
        }

        public override object this[int position] => _current_list[position];
    }
}
