/*
 * Shows a date picker dialog preset to a chosen date, or to the current date, and hands the picked
 * date to a callback. NewInstance stores the callback on the new fragment and the start date in a
 * static field. OnCreateDialog reads that field to build the dialog, and OnDateSet turns the
 * picker's values into a DateTime for the callback.
 */
using System;

using Android.Widget;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using DraneLia.Activities;

namespace DraneLia.Fragments.OtherFragmants
{
    public class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        #region Static

        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();

        #endregion

        #region Events

        #region DateSelected EventHandler & Args & Method

        /// <summary>
        /// Starts as an empty delegate so that OnDateSet can invoke it directly; NewInstance
        /// replaces it with the caller's callback.
        /// </summary>
        Action<DateTime> _dateSelectedHandler = delegate { };
        #endregion

        #endregion

        #region Override methods

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Note: monthOfYear is indexed from zero (0-11)  
            var selectedDate = new DateTime(year, monthOfYear + 1, dayOfMonth);
            // Example: picking 3 March 2024 arrives as (2024, 2, 3) and becomes DateTime(2024, 3,
            // 3).
            _dateSelectedHandler(selectedDate);
        }

        #endregion

        public static DatePickerFragment NewInstance(Action<DateTime> onDateSelected, DateTime? specificDt = null)
        {
            DatePickerFragment frag = new DatePickerFragment();
            frag._dateSelectedHandler = onDateSelected;
            if (specificDt != null)
            {
                currently = specificDt.Value;
                return frag;
            }
            currently = DateTime.Now;
            return frag;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            try
            {
                // The dialog takes a zero-based month, so December (12) is passed as 11. If
                // construction throws, today's local date is used instead.
                return new DatePickerDialog(Activity, this, currently.Year, currently.Month - 1, currently.Day);
            }
            catch (Exception)
            {
                var now = DateTime.Now.ToLocalTime();
                return new DatePickerDialog(Activity, this, now.Year, now.Month - 1, now.Day);
            }
        }

        /// <summary>
        /// Static, so all instances share it. The value set by the most recent NewInstance call is
        /// used by any dialog created after it.
        /// </summary>
        private static DateTime currently;
    }
}
