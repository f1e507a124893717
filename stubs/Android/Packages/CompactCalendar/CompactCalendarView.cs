// Stands in for the CompactCalendarView binding (Com.Github.Sundeepk.Compactcalendarview): a month
// view holding events per day; the user taps a day or scrolls the month, the listener hears it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.StandIn;
using Android.Util;
using Com.Github.Sundeepk.Compactcalendarview.Domain;

namespace Com.Github.Sundeepk.Compactcalendarview.Domain
{
    public class Event : Java.Lang.Object
    {
        public Event(int color, long timeInMillis) { Color = color; TimeInMillis = timeInMillis; }
        public int Color { get; } public long TimeInMillis { get; }
    }
}

namespace Com.Github.Sundeepk.Compactcalendarview
{
    public class CompactCalendarView : Android.Views.View, ITypeable
    {
        readonly List<Event> events = new List<Event>();
        ICompactCalendarViewListener listener;
        public CompactCalendarView(Context c, IAttributeSet a) : base(c, a) { }
        /// <summary>The month shown (first day) and the selected day, in the view's time zone.</summary>
        public DateTime CurrentDate { get; private set; } = DateTime.Today;
        public int FirstDayOfWeek { get; private set; } = 1;
        public Java.Util.TimeZone TimeZone { get; private set; } = Java.Util.TimeZone.Default;
        public Java.Util.Locale Locale { get; private set; } = Java.Util.Locale.Default;
        public bool UseThreeLetterAbbreviation { get; private set; }
        /// <summary>
        /// This and the three-letter setting are only stored here: the stub draws no weekday
        /// header, which the library orders from this day and abbreviates when asked.
        /// </summary>
        public void SetFirstDayOfWeek(int day) { FirstDayOfWeek = day; }
        public void SetLocale(Java.Util.TimeZone timeZone, Java.Util.Locale locale) { TimeZone = timeZone; Locale = locale; }
        public void SetUseThreeLetterAbbreviation(bool v) { UseThreeLetterAbbreviation = v; }
        public void SetCurrentDate(Java.Util.Date date) { CurrentDate = date.ToDateTime().Date; Phone.Changed(); }
        public void SetListener(ICompactCalendarViewListener l) { listener = l; }
        public void AddEvent(Event e) { lock (events) events.Add(e); Phone.Changed(); }
        public void RemoveAllEvents() { lock (events) events.Clear(); Phone.Changed(); }
        DateTime Day(Event e) => DateTimeOffset.FromUnixTimeMilliseconds(e.TimeInMillis).UtcDateTime.AddMilliseconds(TimeZone.GetOffset(e.TimeInMillis)).Date;
        static Java.Util.Date Date(DateTime d) => new Java.Util.Date(new DateTimeOffset(d).ToUnixTimeMilliseconds());
        /// <summary>The user taps a day of the shown month.</summary>
        public void ClickDay(DateTime day) { CurrentDate = day.Date; listener?.OnDayClick(Date(day.Date)); Phone.Changed(); }
        /// <summary>The user swipes to the next (+1) or previous (-1) month.</summary>
        public void ScrollMonth(int months)
        {
            var first = new DateTime(CurrentDate.Year, CurrentDate.Month, 1).AddMonths(months);
            CurrentDate = first;
            listener?.OnMonthScroll(Date(first));
            Phone.Changed();
        }
        /// <summary>Typing a date (dd.MM.yyyy) taps that day; "+1"/"-1" scrolls the month.</summary>
        public void TypeText(string text)
        {
            if (text.StartsWith("+") || text.StartsWith("-")) ScrollMonth(int.Parse(text));
            else ClickDay(DateTime.Parse(text, new System.Globalization.CultureInfo("de-DE")));
        }
        public override string Describe()
        {
            List<Event> es; lock (events) es = events.ToList();
            var days = es.Select(Day).Where(d => d.Year == CurrentDate.Year && d.Month == CurrentDate.Month).GroupBy(d => d.Day).OrderBy(g => g.Key).Select(g => g.Key + "(" + g.Count() + ")");
            return (IdName ?? "-") + " CompactCalendarView " + CurrentDate.ToString("MM.yyyy") + " selected " + CurrentDate.ToString("dd.MM.") + " events: " + string.Join(" ", days);
        }
        public interface ICompactCalendarViewListener : IJavaObject { void OnDayClick(Java.Util.Date dateClicked); void OnMonthScroll(Java.Util.Date firstDayOfNewMonth); }
    }
}
