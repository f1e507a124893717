using System;
using Com.Github.Sundeepk.Compactcalendarview;

namespace DraneLia.SCalendar
{
    /// <summary>
    /// Listener of the month calendar that forwards day clicks and month scrolls to actions.
    /// </summary>
    public class MCalendarListener : Java.Lang.Object, CompactCalendarView.ICompactCalendarViewListener
    {
        public Action<Java.Util.Date> ActionOnDayClick { get; set; }
        public Action<Java.Util.Date> ActionMonthScroll { get; set; }

        public void OnDayClick(Java.Util.Date dateClicked)
        {
            ActionOnDayClick?.Invoke(dateClicked);
        }

        public void OnMonthScroll(Java.Util.Date firstDayOfNewMonth)
        {
            ActionMonthScroll?.Invoke(firstDayOfNewMonth);
        }
    }
}
