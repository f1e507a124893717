/*
 * Lists students who accepted an appointment request and lets the user pick at most one of them
 * with a radio button per row. Each radio button's Tag holds the student id, or null when the
 * student is archived. The chosen id, or -1 when nothing is chosen, is pushed to the owner through
 * the SetSelectedStudent callback. Selection changes come either from tapping the row or from the
 * radio button's own checked listener. Both paths end in UnCheckOthers, which clears every other
 * radio button that has been bound so far. Listeners are detached while the code sets Checked
 * itself, so that its own changes do not fire selection callbacks again.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using System;
using System.Collections.Generic;


namespace DraneLia.Library.Adapters
{
    public class TerminanfrageStudentsAdapter : BaseAdapter<object>
    {
        Context context;
        List<TerminanfrageStudents> list;
        /// <summary>
        /// Collects every radio button handed out by GetView, so that UnCheckOthers can reach rows
        /// bound earlier.
        /// </summary>
        List<RadioButton> checkBoxes;
        /// <summary>
        /// Debounce flag for row taps. While it is set, further taps are ignored.
        /// </summary>
        bool clicked;

        Action<int> SetSelectedStudent = (a) => { };
        public TerminanfrageStudentsAdapter(Context context, List<TerminanfrageStudents> list, Action<int> setSelectedStudent) : base()
        {
            this.context = context;
            this.list = list;
            this.SetSelectedStudent = setSelectedStudent;
            checkBoxes = new List<RadioButton>();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var convertedView = convertView;
            if (convertedView == null)
            {
                convertedView = LayoutInflater.From(context).Inflate(Resource.Layout.ListviewTerminanfrage_Studenten, null, false);
            }

            TextView textView = convertedView.FindViewById<TextView>(Resource.Id.tv_listview_terminanfrage_student_name);
            TextView datum = convertedView.FindViewById<TextView>(Resource.Id.tv_listview_terminanfrage_student_date);
            RadioButton chk = convertedView.FindViewById<RadioButton>(Resource.Id.rb_lvt_student);

            Student student = DbStudent.GetStudentById(list[position].StudentId);
            textView.Text = student == null ? "FS ist archiviert" : student.ToString();
            datum.Text = "Angenommen " + PortableGlobalHelper.ToGermanDateTimeShort(list[position].DateTime);
            // An archived student gets a null tag, which UnCheckOthers reports as -1.
            chk.Tag = student != null ? (Java.Lang.Object)student.StudentId : null;

            // A row tap toggles the radio button by hand. The listener is detached first so that
            // the toggle does not run the selection logic a second time through OnCheckedChanged.
            convertedView.Click += (a, b) =>
            {
                try
                {
                    if (!clicked)
                    {
                        clicked = true;
                        chk.SetOnCheckedChangeListener(null);
                        chk.Checked = !chk.Checked;

                        if (chk.Checked)
                            UnCheckOthers(chk.Tag);
                        else
                            SetSelectedStudent(-1);

                        chk.SetOnCheckedChangeListener(new CheckedChangeListener(this));

                        // Clears the debounce flag 500 ms later on a background task, so taps
                        // within that window do nothing.
                        System.Threading.Tasks.Task.Run(async () =>
                        {
                            await System.Threading.Tasks.Task.Delay(500);
                            clicked = false;
                        });
                    }
                }
                catch { }
            };


            // Restores the saved selection with the listener detached, so rebinding a row does not
            // report a selection change.
            chk.SetOnCheckedChangeListener(null);
            chk.Checked = list[position].IsSelected;
            chk.SetOnCheckedChangeListener(new CheckedChangeListener(this));

            checkBoxes.Add(chk);

            return convertedView;
        }

        /// <summary>
        /// Reports the student of the button whose Tag is the same object as the one passed in (the
        /// comparison is by reference). Every other collected button is unchecked, with its
        /// listener detached so that unchecking does not report -1.
        /// </summary>
        public void UnCheckOthers(object tag)
        {
            try
            {
                foreach (RadioButton item in checkBoxes)
                    if (tag == item.Tag)
                        SetSelectedStudent(item.Tag == null ? -1 : (int)item.Tag);
                    else
                    {
                        item.SetOnCheckedChangeListener(null);
                        item.Checked = false;
                        item.SetOnCheckedChangeListener(new CheckedChangeListener(this));
                    }
            }
            catch { }
        }

        /// <summary>
        /// Forwards user changes on a radio button: checking one runs UnCheckOthers with its tag,
        /// and unchecking one reports -1.
        /// </summary>
        private class CheckedChangeListener : Java.Lang.Object, CompoundButton.IOnCheckedChangeListener
        {
            TerminanfrageStudentsAdapter terminanfrageStudentsAdapter;

            public CheckedChangeListener(TerminanfrageStudentsAdapter terminanfrageStudentsAdapter)
            {
                this.terminanfrageStudentsAdapter = terminanfrageStudentsAdapter;
            }

            public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
            {
                if (isChecked)
                    terminanfrageStudentsAdapter?.UnCheckOthers(buttonView?.Tag);
                else
                    terminanfrageStudentsAdapter?.SetSelectedStudent(-1);
            }
        }

        public override int Count => list.Count;

        /// <summary>
        /// Returns the position itself, not the row data. The indexer gives the
        /// TerminanfrageStudents entry.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override object this[int position] => list[position];
    }
}
