/*
 * Binds a list of lessons to a list view, one row per Lesson, showing its date, start value,
 * group, a topic column and a participant count. The _modul value given at construction decides
 * whether the topic column shows the lesson's module or its chapter. The participant count is read
 * from the database for each row as it is drawn.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using System.Collections.Generic;

namespace DraneLia.Library.Adapters
{
    internal class ErfassungListViewAdapter : BaseAdapter<object>
    {
        List<Lesson> _current_list;
        Context _mContext;
        /// <summary>
        /// Holds the tab value passed to the constructor. Only the value 2 changes the output,
        /// switching the topic column from chapter to module.
        /// </summary>
        int _modul;

        public ErfassungListViewAdapter(Context cont, List<Lesson> stList, int _tab) : base()
        {
            _mContext = cont;
            _current_list = stList;
            _modul = _tab;
        }

        public override int Count => _current_list.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            var convertedView = convertView;
            if (convertedView == null)
            {
                convertedView = LayoutInflater.From(_mContext).Inflate(Resource.Layout.ListViewCell_lesson_entry_row, null, false);
            }

            TextView date = convertedView.FindViewById<TextView>(Resource.Id.tv_le_date);
            TextView start = convertedView.FindViewById<TextView>(Resource.Id.tv_le_start);
            TextView gruppe = convertedView.FindViewById<TextView>(Resource.Id.tv_le_grp);
            TextView theme = convertedView.FindViewById<TextView>(Resource.Id.tv_le_theme);
            TextView participants = convertedView.FindViewById<TextView>(Resource.Id.tv_le_participants);

            date.Text = PortableGlobalHelper.ToGermanDateTimeShort(_current_list[position].LessonDateTime);
            start.Text = _current_list[position].LessonMin;
            // A non-empty group gets a trailing comma, so "A" shows as "A,". A null or empty group
            // shows nothing.
            gruppe.Text = !string.IsNullOrEmpty(_current_list[position].ClassGroup) ? _current_list[position].ClassGroup + "," : "";

            // For example, with _modul 2 and LessonModule 3 the cell reads "Modul 3".
            if (_modul == 2)
                theme.Text = "Modul " + _current_list[position].LessonModule;
            else
                theme.Text = _current_list[position].LessonChapter;

            // This is a database count query that runs on every bind, including when a recycled
            // row is rebound during scrolling.
            participants.Text = DbLesson.CountStudentInLesson(_current_list[position].LessonId).ToString();

            return convertedView;
        }

        public override object this[int position] => _current_list[position];
    }
}
