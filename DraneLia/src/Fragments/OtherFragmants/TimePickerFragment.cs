/*
 * Shows the platform time picker, starting at the hour and minute of a time given to NewInstance,
 * and hands the chosen time to a callback. The callback gets that time on today's date.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Text.Format;
using Android.Widget;

namespace DraneLia.Fragments.OtherFragmants
{
    public class TimePickerFragment : DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        public static readonly string TAG = "MyTimePickerFragment";
        /// <summary>
        /// This field is static, so every instance shares it; the last NewInstance call sets the
        /// start time for any picker created afterwards.
        /// </summary>
        static DateTime currentTime = DateTime.Now;

        Action<DateTime> timeSelectedHandler = delegate { };
        public static TimePickerFragment NewInstance(Action<DateTime> onTimeSelected, DateTime specificDt)
        {
            TimePickerFragment frag = new TimePickerFragment();
            frag.timeSelectedHandler = onTimeSelected;
            currentTime = specificDt;

            return frag;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            bool is24HourFormat = DateFormat.Is24HourFormat(Activity);
            TimePickerDialog dialog = new TimePickerDialog(Activity, this, currentTime.Hour, currentTime.Minute, is24HourFormat);
            return dialog;
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            var dt = DateTime.Now;
            // The date comes from DateTime.Now, not from specificDt, and seconds are zero. For
            // example, picking 14:05 yields today at 14:05:00.
            var newDt = new DateTime(dt.Year, dt.Month, dt.Day, hourOfDay, minute, 0);

            Android.Util.Log.Debug(TAG, newDt.ToLongTimeString());
            timeSelectedHandler(newDt);
        }
    }
}
