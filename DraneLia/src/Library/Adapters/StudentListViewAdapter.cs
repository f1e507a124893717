/*
 * Fills one row per Student with "name, surname", a class string built from the database and a
 * progress icon. When the PortableGlobalHelper check returns true the row shows an exclamation
 * icon and ProgressColor is not read; otherwise the icon is picked from ProgressColor.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;

namespace DraneLia.Library.Adapters
{
    class StudentListViewAdapter : BaseAdapter<Student>
    {
        readonly Context _mContext;
        readonly List<Student> _studentList;
        private int _modul;

        public StudentListViewAdapter(Context cont, List<Student> stList, int tab)
        {
            _mContext = cont;
            _studentList = stList;
            _modul = tab;
        }

        public override int Count => _studentList.Count;

        public override Student this[int position] => _studentList[position];

        /// <summary>
        /// Ids are list positions, so an item's id changes when the list order changes.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Reuses the recycled row if one is passed, so the name and class text are overwritten
            // for each position.
            var view = convertView ?? LayoutInflater.From(_mContext).Inflate(Resource.Layout.SingleStudentRow, null, false);

            var stdNameTxt = view.FindViewById<TextView>(Resource.Id.txStudentName);
            var classNameTxt = view.FindViewById<TextView>(Resource.Id.txStudentClass);
            var progressIco = view.FindViewById<ImageView>(Resource.Id.icoProgress);

            stdNameTxt.Text = $"{_studentList[position].StudentName}, {_studentList[position].StudentSurname}";
            classNameTxt.Text = DbStudent.GenerateCalssString(_studentList[position].StudentId);

            // The early return keeps the switch below from replacing the exclamation icon.
            if (PortableGlobalHelper.should_be_ckech_in_student_view(_studentList[position].StudentId))
            {
                progressIco.SetImageResource(Resource.Drawable.exclamation);
                return view;
            }

            // ProgressColor is matched as an exact, case-sensitive string; any other value,
            // including null, matches no case and sets no image, leaving the ImageView as it was.
            switch (_studentList[position].ProgressColor)
            {
                case "guest":
                    progressIco.SetImageResource(Resource.Drawable.circleGray);
                    break;
                case "none":
                    progressIco.SetImageResource(Resource.Drawable.standGray);
                    break;
                case "red":
                    progressIco.SetImageResource(Resource.Drawable.circleRedNormal);
                    break;
                case "green":
                    progressIco.SetImageResource(Resource.Drawable.circleGreen);
                    break;
                case "yellow":
                    progressIco.SetImageResource(Resource.Drawable.circleYellow);
                    break;
            }
            return view;
        }
    }
}
