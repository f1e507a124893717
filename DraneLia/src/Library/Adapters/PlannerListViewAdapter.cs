/*
 * Fills one row per Test in a planner list with date, examiner initials and text, then lays the
 * row out by TestType. Type 1 rows show an occupancy count read from the database in place of the
 * points and list columns; all other rows show points and a check mark. Because rows are recycled,
 * each branch sets the visibility and layout weights it relies on.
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
    class PlannerListViewAdapter : BaseAdapter<Test>
    {
        readonly Context _mContext;
        readonly List<Test> _testList;

        public PlannerListViewAdapter(Context cont, List<Test> stList)
        {
            _mContext = cont;
            _testList = stList;
        }

        public override int Count => _testList.Count;

        public override Test this[int position] => _testList[position];

        public override long GetItemId(int position)
        {
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(_mContext).Inflate(Resource.Layout.SinglePlannerDataRow, null, false);

            var date = view.FindViewById<TextView>(Resource.Id.txPlannerDate);
            var testText = view.FindViewById<TextView>(Resource.Id.txTestText);
            var testPoints = view.FindViewById<TextView>(Resource.Id.txTestPoints);
            var testList = view.FindViewById<TextView>(Resource.Id.txTestList);
            var tuvTxt = view.FindViewById<TextView>(Resource.Id.txTestTuvInit);
            var occupiedTxt = view.FindViewById<TextView>(Resource.Id.txTestOccupied);


            date.Text = _testList[position].DateTime.ToGermanDateTimeShort();
            tuvTxt.Text = _testList[position].TuvInit;
            testText.Text = _testList[position].TestText;

            // Type 1 hides the points and list columns, shows the occupancy column, and gives the
            // text 40 and occupancy 20 of the row's layout weight.
            if (_testList[position].TestType == 1)
            {
                testPoints.Visibility = ViewStates.Gone;
                testList.Visibility = ViewStates.Gone;
                occupiedTxt.Visibility = ViewStates.Visible;
                var test1 = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent) { Weight = 40 };
                testText.LayoutParameters = test1;
                var test2 = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent) { Weight = 20 };
                occupiedTxt.LayoutParameters = test2;
                var occupancyText = "";
                // Without a Capacity string only the current occupancy is shown; with one it
                // becomes occupancy/capacity, so 3 and "8" give "3/8".
                if(string.IsNullOrEmpty(_testList[position].Capacity))
                {
                    var occupancy = DbTest.GetTestOccupancy(_testList[position].TestId);
                    occupancyText = occupancy.ToString();
                }
                else
                {
                    var occupancy = DbTest.GetTestOccupancy(_testList[position].TestId);
                    occupancyText = occupancy.ToString() + "/" + _testList[position].Capacity;
                }
                occupiedTxt.Text = occupancyText;
                return view;
            }
            // Undoes what a reused type 1 row may have changed: hides occupancy, shows points and
            // list, and restores the text column's weight.
            occupiedTxt.Visibility = ViewStates.Gone;
            testPoints.Visibility = ViewStates.Visible;
            testList.Visibility = ViewStates.Visible;
            var llParam = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent) { Weight = 40 };
            testText.LayoutParameters = llParam;

            // Empty or null points show as a dash.
            testPoints.Text = string.IsNullOrEmpty(_testList[position].TestPoint) ? "-" : _testList[position].TestPoint;

            // A ListeNummer that is missing or not a number leaves listNumber at 0, so only a
            // positive parsed number shows the check mark.
            int.TryParse(_testList[position].ListeNummer, out var listNumber);
            if (listNumber > 0)
            {
                testList.Text = "✓";
                return view;
            }

            testList.Text = "";
            return view;
        }
    }
}
