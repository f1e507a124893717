/*
 * Builds a student filter form for one module and, on apply, turns the chosen entries back into
 * ids, queries the matching students and hands them to the student screens. OnCreate loads the
 * distinct classes, courses, payment types and teachers from DbStudent, keeps them in the list
 * fields and shows them in four spinners. ApplyFilter relies on each spinner position matching an
 * index in those lists, shifted by the fixed entries at the top of each spinner. Any failure is
 * reported to crash tracking and shown in a dialog, and the screen stays open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraneLia.Fragments.TabFragments;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;

namespace DraneLia.Activities
{
    /// <summary>
    /// Student filter: class, course, payment type, instructor and passed theory test. Applying it
    /// fills the static student lists of StudentActivity and StudentFragment and sets IsFiltered.
    /// </summary>
    [Activity(Label = "Filter", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FilterActivity : AppCompatActivity
    {
        /// <summary>
        /// The module whose students are filtered (set by the caller before starting).
        /// </summary>
        public static int _modul = 1;

        private Spinner _classSpinner;
        private Spinner _courseSpinner;
        private Spinner _paymentSpinner;
        private Spinner _teacherSpinner;
        private CheckBox _theoryPassed;

        private List<string> _classes = new List<string>();
        private List<string> _courses = new List<string>();
        private List<short> _payments = new List<short>();
        private List<string> _teachers = new List<string>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_filter);

            // A module below 1 is treated as 1; for example _modul 0 loads and filters module 1.
            var module = _modul < 1 ? 1 : _modul;

            _classes = DbStudent.GetClassesDist(module);
            _courses = DbStudent.GetKursDist(module);
            _payments = DbStudent.GetZahlungDist(module);
            _teachers = DbStudent.GetTeachersDist(module);

            _classSpinner = FillSpinner(Resource.Id.filterClass, _classes);
            _courseSpinner = FillSpinner(Resource.Id.filterCourse, _courses);
            // A payment id with no known type gets a null label, but its position still matches
            // the same index in _payments.
            _paymentSpinner = FillSpinner(Resource.Id.filterPayment, _payments.Select(p => DbPaymentTypes.GetPaymentTypeById(p)?.payment_method_name).ToList());
            // The teacher spinner has two fixed entries, "Alle" at 0 and "Ohne Fahrlehrer" at 1,
            // so teachers start at position 2.
            _teacherSpinner = FillSpinner(Resource.Id.filterTeacher, new[] { "Ohne Fahrlehrer" }.Concat(_teachers).ToList());
            _theoryPassed = FindViewById<CheckBox>(Resource.Id.filterTheory);
            FindViewById<Button>(Resource.Id.filterApply).Click += (sender, e) => ApplyFilter(module);
        }

        private Spinner FillSpinner(int id, List<string> values)
        {
            var spinner = FindViewById<Spinner>(id);
            // "Alle" at position 0 means no filter, which shifts every value one position down
            // against its list; position 3 is list index 2.
            var items = new List<string> { "Alle" };
            items.AddRange(values);
            spinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, items);
            return spinner;
        }

        private void ApplyFilter(int module)
        {
            try
            {
                int? classId = null;
                if (_classSpinner.SelectedItemPosition > 0)
                {
                    classId = DbSchclass.GetClassId(_classes[_classSpinner.SelectedItemPosition - 1]);
                }

                // The course labels are "Name (dd.MM.yy)" (DbStudent.GetKursDist); the course with that label is filtered on.
                int? courseId = null;
                if (_courseSpinner.SelectedItemPosition > 0)
                {
                    var label = _courses[_courseSpinner.SelectedItemPosition - 1];
                    // All courses are loaded and their labels rebuilt; the first match wins, and
                    // no match leaves courseId null, as with "Alle".
                    courseId = DbRepository.GetInstance().Table<Courses>().ToList()
                        .FirstOrDefault(c => c.CourseStart.HasValue && c.CourseName + " (" + c.CourseStart.Value.ToString("dd.MM.yy") + ")" == label)?.CourseID;
                }

                int? payment = _paymentSpinner.SelectedItemPosition > 0 ? _payments[_paymentSpinner.SelectedItemPosition - 1] : (int?)null;

                int? teacherId = null;
                if (_teacherSpinner.SelectedItemPosition == 1)
                {
                    // The second entry filters with teacher id 0, which is not the same as null,
                    // where no teacher filter is set.
                    teacherId = 0;
                }
                else if (_teacherSpinner.SelectedItemPosition > 1)
                {
                    // The labels are Teacher.ToString: "Name, Surname".
                    var name = _teachers[_teacherSpinner.SelectedItemPosition - 2].Split(", ");
                    // An unknown name gives a null id, and a label without ", " throws here and
                    // ends in the catch below.
                    teacherId = DbTeacher.GetTeacherByName(name[0], name[1])?.TeacherId;
                }

                // An unchecked box sends null, not 0, so it does not restrict to students who
                // failed.
                int? theoryPassed = _theoryPassed.Checked ? 1 : (int?)null;

                var students = DbStudent.GetFilteredStudents(module, classId, courseId, payment, teacherId, theoryPassed);
                // Each screen gets its own list built from the same results.
                StudentActivity.AllstudensList = new List<Student>(students);
                StudentActivity.IsFiltered = true;
                StudentFragment.AllstudensList = new List<Student>(students);
                StudentFragment.IsFiltered = true;

                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                // The crash report carries the user name, the location and the stack trace line
                // number.
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName }, { "Location", "FilterActivity.ApplyFilter" }, { "Line", ex.GetLineNumber().ToString() } });
                new MyDialog(this, "Der Filter konnte nicht angewendet werden.").ShowDialog();
            }
        }
    }
}
