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
        private List<Teacher> _teachers = new List<Teacher>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var module = _modul < 1 ? 1 : _modul;
            var layout = new LinearLayout(this) { Orientation = Orientation.Vertical, IdName = "filterLayout" };

            _classes = DbStudent.GetClassesDist(module);
            _courses = DbStudent.GetKursDist(module);
            _payments = DbStudent.GetZahlungDist(module);
            _teachers = DbTeacher.GetAllTeachers();

            _classSpinner = AddSpinner(layout, "filterClass", "Klasse", _classes);
            _courseSpinner = AddSpinner(layout, "filterCourse", "Kurs", _courses);
            _paymentSpinner = AddSpinner(layout, "filterPayment", "Zahlungsart", _payments.Select(p => p == 0 ? "Überweisung" : p == 1 ? "Bar" : p.ToString()).ToList());
            _teacherSpinner = AddSpinner(layout, "filterTeacher", "Fahrlehrer", new[] { "Ohne Fahrlehrer" }.Concat(_teachers.Select(t => (t.TeacherName + " " + t.TeacherSurname).Trim())).ToList());

            _theoryPassed = new CheckBox(this) { Text = "Theorieprüfung bestanden", IdName = "filterTheory" };
            layout.AddView(_theoryPassed);

            var apply = new Button(this) { Text = "Filtern", IdName = "filterApply" };
            apply.Click += (sender, e) => ApplyFilter(module);
            layout.AddView(apply);

            SetContentView(layout);
        }

        private Spinner AddSpinner(LinearLayout layout, string id, string label, List<string> values)
        {
            layout.AddView(new TextView(this) { Text = label });
            var spinner = new Spinner(this) { IdName = id };
            var items = new List<string> { "Alle" };
            items.AddRange(values);
            spinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, items);
            layout.AddView(spinner);
            return spinner;
        }

        private void ApplyFilter(int module)
        {
            try
            {
                int? classId = null;
                if (_classSpinner.SelectedItemPosition > 0)
                {
                    var name = _classes[_classSpinner.SelectedItemPosition - 1];
                    classId = DbRepository.GetInstance().ExecuteScalar<int>("SELECT ClassId FROM Schclass WHERE ClassName = ? AND ClassFWModule = ?", name, module);
                }

                // The course labels are "Name (dd.MM.yy)" (DbStudent.GetKursDist); the course with that label is filtered on.
                int? courseId = null;
                if (_courseSpinner.SelectedItemPosition > 0)
                {
                    var label = _courses[_courseSpinner.SelectedItemPosition - 1];
                    courseId = DbRepository.GetInstance().Table<Courses>().ToList()
                        .FirstOrDefault(c => c.CourseStart.HasValue && c.CourseName + " (" + c.CourseStart.Value.ToString("dd.MM.yy") + ")" == label)?.CourseID;
                }

                int? payment = _paymentSpinner.SelectedItemPosition > 0 ? _payments[_paymentSpinner.SelectedItemPosition - 1] : (int?)null;

                int? teacherId = null;
                if (_teacherSpinner.SelectedItemPosition == 1)
                {
                    teacherId = 0;
                }
                else if (_teacherSpinner.SelectedItemPosition > 1)
                {
                    teacherId = _teachers[_teacherSpinner.SelectedItemPosition - 2].TeacherId;
                }

                int? theoryPassed = _theoryPassed.Checked ? 1 : (int?)null;

                var students = DbStudent.GetFilteredStudents(module, classId, courseId, payment, teacherId, theoryPassed);
                StudentActivity.AllstudensList = new List<Student>(students);
                StudentActivity.IsFiltered = true;
                StudentFragment.AllstudensList = new List<Student>(students);
                StudentFragment.IsFiltered = true;

                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName }, { "Location", "FilterActivity.ApplyFilter" }, { "Line", ex.GetLineNumber().ToString() } });
                new MyDialog(this, "Der Filter konnte nicht angewendet werden.").ShowDialog();
            }
        }
    }
}
