/*
 * Fills the rows of a list of test entries, one row per TestDetail, with a student number, name,
 * class, teacher initials, a test count and a status icon. The constructor walks the list once and
 * gives each new run of adjacent entries with the same StudentId the next number, kept in
 * _rowNumber. GetView looks that number up when a row starts a run and prints it only there, so a
 * student with several adjacent entries shows one number. Student, class, teacher and test data
 * are fetched from the Db helpers on each GetView call.
 */
using System.Linq;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using Portable.ORM.Model;
using Portable.ORM.Db;
using Portable.Helpers;

namespace DraneLia.Library.Adapters
{
    class PlannerDetailListViewAdapter : BaseAdapter<TestDetail>
    {
        readonly Context _mContext;
        readonly List<TestDetail> _testList;
        /// <summary>
        /// Replaced on every GetView with the tests found for the row's student, class, test type
        /// and date; only its count is read.
        /// </summary>
        private List<TestDetail> _tests;
        private int _runNumber;
        /// <summary>
        /// One pair of StudentId and row number per run of adjacent entries, in list order; a
        /// student whose entries form two separate runs gets two pairs, and the lookup in GetView
        /// returns the first.
        /// </summary>
        private List<KeyValuePair<int, int>> _rowNumber = new List<KeyValuePair<int, int>>();

        public PlannerDetailListViewAdapter(Context cont, List<TestDetail> stList)
        {
            _runNumber = 0;
            _mContext = cont;
            _testList = stList;
            var nextNumber = 1;
            // Starting at 0 means the first entry opens a run unless its StudentId is 0; such a
            // student gets no pair, and GetView then falls back to number 1.
            var previousStudentId = 0;
            // For StudentIds 5, 5, 7, 5 this yields (5,1), (7,2), (5,3).
            foreach (var d in stList)
            {
                if (d.StudentId != previousStudentId)
                {
                    _rowNumber.Add(new KeyValuePair<int, int>(d.StudentId, nextNumber));
                    previousStudentId = d.StudentId;
                    nextNumber++;
                }
            }
        }

        public override int Count => _testList.Count;

        public override TestDetail this[int position] => _testList[position];

        public override long GetItemId(int position)
        {
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {   
            // _runNumber carries over between GetView calls; the blank-number test below uses runStart,
            // which depends only on list order.
            var runStart = false;
            // Position 0 always starts a run because ElementAtOrDefault returns null for index -1;
            // any other row starts one where its StudentId differs from the row above.
            if (_testList.ElementAtOrDefault(position) == null || _testList.ElementAtOrDefault(position-1) == null || _testList[position]?.StudentId != _testList[(position-1)]?.StudentId)
            {
                var numberOfStudent = _rowNumber.FirstOrDefault(r => r.Key == _testList[position].StudentId);
                // A missing pair comes back as the default KeyValuePair with Value 0, which is
                // shown as 1.
                _runNumber = numberOfStudent.Value == 0 ? 1 : numberOfStudent.Value;
                runStart = true;
            }

            // Reuses the recycled row when one is passed; otherwise inflates the layout without
            // attaching it to the parent.
            var view = convertView ?? LayoutInflater.From(_mContext).Inflate(Resource.Layout.SinglePlannerDetailRow, null, false);

            if (_testList.ElementAtOrDefault(position) == null || _testList[position]?.StudentId == null)
            {
                return view;
            }

            var stud = DbStudent.GetStudentById(_testList[position].StudentId);

            var rowTxt = view.FindViewById<TextView>(Resource.Id.txRow);
            var stdNameTxt = view.FindViewById<TextView>(Resource.Id.txStdName);
            var classNameTxt = view.FindViewById<TextView>(Resource.Id.txClassName);
            var testStatusIco = view.FindViewById<ImageView>(Resource.Id.icoTestStatus);
            var teacherTxt = view.FindViewById<TextView>(Resource.Id.tecLehrer);
            var testResultTxt = view.FindViewById<TextView>(Resource.Id.txTestResult);
            if (stud != null)
            {
                // Prints the number only on the first row of a student's run, leaving later
                // rows of the same student blank.
                rowTxt.Text = runStart ? _runNumber.ToString() : "";
                stdNameTxt.Text = stud.ToString();
                var classTrm = DbStudentClass.StudentClassName(_testList[position].StudentClassId);
                classNameTxt.Text = classTrm;
                var student = DbStudent.GetStudentById(_testList[position].StudentId);
                // The suffix lines are added below the class name only for the exact class names
                // tested and only when the student's flag is 1.
                if ((classTrm == "A" || classTrm == "A2") && student?.Aufstieg == 1)
                {
                    classNameTxt.Text += Environment.NewLine + "[Auf]";
                }
                if (classTrm == "B" && student?.Bf17 == 1)
                {
                    classNameTxt.Text += Environment.NewLine + "[17]";
                }

                _tests = DbTest.GetStudentTestNumber(_testList[position].StudentId, _testList[position].StudentClassId,
                    _testList[position].TestType, _testList[position].DateTime);

                // Teacher initials appear only for TestType 0 with a positive StudentTeacher1;
                // every other case clears the field so a reused row does not keep initials from
                // another student.
                if (_testList[position].TestType == 0)
                {
                    if (student != null && student.StudentTeacher1 > 0)
                    {
                        teacherTxt.Text = DbTeacher.GetTeacherById(student.StudentTeacher1)?.TeacherInit;
                    }
                    else
                    {
                        teacherTxt.Text = "";
                    }
                }
                else
                {
                    teacherTxt.Text = "";
                }

                // Shows the number of matching tests plus one, so two found tests display 3.
                testResultTxt.Text = (_tests.Count + 1).ToString();

                // The translated status loses its spaces and is lowercased before matching, so a
                // label such as "Mit Erfolg" reaches the "miterfolg" case; any unmatched label
                // gets the empty drawable.
                switch (PortableTranslatorHelper.TestStatus(_testList[position].TestStatus).Replace(" ", string.Empty).ToLower())
                {
                    case "gemeldet":
                        testStatusIco.SetImageResource(Resource.Drawable.dotBlue);
                        break;
                    case "krank":
                        testStatusIco.SetImageResource(Resource.Drawable.stackPurple);
                        break;
                    case "miterfolg":
                        testStatusIco.SetImageResource(Resource.Drawable.dotGreen);
                        break;
                    case "ohneerfolg":
                        testStatusIco.SetImageResource(Resource.Drawable.dotRed);
                        break;
                    case "abgebrochen":
                        testStatusIco.SetImageResource(Resource.Drawable.stackBlack);
                        break;
                    case "nichterschienen":
                        testStatusIco.SetImageResource(Resource.Drawable.stackOrange);
                        break;
                    default:
                        testStatusIco.SetImageResource(Resource.Drawable.empty);
                        break;
                }
                return view;

            }
            // Reached when the student lookup returned null: the row gets a fixed label, a blank
            // class and an empty icon.
            stdNameTxt.Text = "ARCHIVED STD";
            classNameTxt.Text = " ";
            testStatusIco.SetImageResource(Resource.Drawable.empty);
            return view;
        }
    }
}
