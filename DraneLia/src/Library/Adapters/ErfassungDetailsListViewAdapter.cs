/*
 * Binds the detail rows of one lesson to a list view: each LessonDetail becomes a row with a
 * running number, the student's full name, the class name and a mark that shows whether the entry
 * is signed. The student and the class name are looked up in the database from the detail's
 * StudentClassId each time a row is drawn.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Portable.ORM.Db;
using Portable.ORM.Model;
using System.Collections.Generic;

namespace DraneLia.Library.Adapters
{
    internal class ErfassungDetailsListViewAdapter : BaseAdapter<object>
    {
        List<LessonDetail> _current_list;
        Context _mContext;

        /// <summary>
        /// Keeps the caller's list reference, so Count and the indexer always reflect that list's
        /// current contents.
        /// </summary>
        public ErfassungDetailsListViewAdapter(Context cont, List<LessonDetail> stList) : base()
        {
            _mContext = cont;
            _current_list = stList;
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
                // A layout is inflated only when the list view offers no recycled row. Otherwise
                // the recycled row is reused and every field is overwritten below.
                convertedView = LayoutInflater.From(_mContext).Inflate(Resource.Layout.ListViewCell_lesson_entry_details_row, null, false);
            }
            var student = DbStudentClass.GetStudentByStudentClass(_current_list[position].StudentClassId);

            TextView number = convertedView.FindViewById<TextView>(Resource.Id.tv_lved_number);
            TextView name = convertedView.FindViewById<TextView>(Resource.Id.tv_lved_name);
            TextView group = convertedView.FindViewById<TextView>(Resource.Id.tv_lved_group);
            ImageView signature = convertedView.FindViewById<ImageView>(Resource.Id.iv_entry_detail_row_signed);


            // The number is 1-based: position 0 shows "1".
            number.Text = (position + 1).ToString();
            name.Text = student.StudentName + " " + student.StudentSurname;
            // If the class name lookup returns null, the row shows "G".
            group.Text = DbSchclass.GetClassNameFromClassId(DbStudentClass.GetStudentClassById(_current_list[position].StudentClassId).ClassId) ?? "G";

            // Invisible hides the icon but keeps its space, so rows with and without a signature
            // stay aligned.
            if (_current_list[position].SignatureDate == null)
                signature.Visibility = Android.Views.ViewStates.Invisible;
            else
                signature.Visibility = Android.Views.ViewStates.Visible;
            return convertedView;
        }

        public override object this[int position] => _current_list[position];
    }
}
