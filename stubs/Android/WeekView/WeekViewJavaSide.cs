// Stands in for the Java side of the week-view library (com.taltetix.weekview: WeekView, WeekViewEvent,
// WeekLoader, MonthLoader, WeekViewUtil, WeekWorkingHours), written from what the binding (ComTaltetixWeekview) and the
// app call. It is reached through the JNI stand-in (JavaSide) and calls the app's listeners back with
// JavaSide.CallPeer, i.e. through the binding's own n_* callbacks and invokers, as on a phone. A view
// without pixels: it keeps the visible days and the events its loader gave for them, the screen dump
// lists them, and Phone.Slot taps an event or an empty slot at a date and time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Android.StandIn;
using Android.Views;
using Java.Interop;
using JCalendar = Java.Util.Calendar;

namespace Com.Taltetix.Weekview.JavaSide
{
    /// <summary>Registers the library's Java classes with the JNI stand-in when the phone loads.</summary>
    static class Registration
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Java.Interop.JavaSide.RegisterClass("com/taltetix/weekview/WeekView", (sig, args) => new JavaWeekView());
            Java.Interop.JavaSide.RegisterClass("com/taltetix/weekview/WeekViewEvent", (sig, args) => new JavaWeekViewEvent(sig, args));
            Java.Interop.JavaSide.RegisterClass("com/taltetix/weekview/WeekLoader", (sig, args) => new JavaWeekLoader(args[0], args.Length > 1 ? (int)args[1] : 1));
            Java.Interop.JavaSide.RegisterClass("com/taltetix/weekview/MonthLoader", (sig, args) => new JavaMonthLoader(args[0]));
            Java.Interop.JavaSide.RegisterClass("class:com/taltetix/weekview/WeekViewUtil", (sig, args) => new JavaWeekViewUtil());
        }
    }

    /// <summary>Java-side objects that keep what setters get (setX/getX/isX), as plain Java beans do.</summary>
    abstract class Bean : IJavaSideObject
    {
        protected readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
        public virtual object Invoke(string name, string signature, object[] args)
        {
            if (name.StartsWith("set") && args.Length >= 1) { Fields[name.Substring(3)] = Plain(args[0]); return null; }
            var key = name.StartsWith("get") ? name.Substring(3) : name.StartsWith("is") ? name.Substring(2) : name;
            Fields.TryGetValue(key, out var v);
            return v;
        }
        /// <summary>A java.lang.Boolean argument is kept as its value.</summary>
        protected static object Plain(object o) => o is Java.Lang.Boolean b ? b.Value : o;
        /// <summary>The Java object behind an element a managed list holds (its peer's Java side).</summary>
        protected static object JavaObject(object o) => o is Java.Lang.Object jo ? Java.Interop.JavaSide.Resolve(jo.Handle) ?? o : o;
        protected static JCalendar Calendar(DateTime t) => new Java.Util.GregorianCalendar { Value = t };
    }

    /// <summary>com.taltetix.weekview.WeekViewEvent: id, name, location, start and end, type, colours, flags.</summary>
    sealed class JavaWeekViewEvent : Bean
    {
        public JavaWeekViewEvent(string signature, object[] a)
        {
            switch (a.Length)
            {
                case 12: // (id, name, startYear, startMonth, startDay, startHour, startMinute, endYear, …)
                    Set(a[0], a[1], null, Calendar(new DateTime((int)a[2], (int)a[3], (int)a[4], (int)a[5], (int)a[6], 0)),
                        Calendar(new DateTime((int)a[7], (int)a[8], (int)a[9], (int)a[10], (int)a[11], 0)));
                    break;
                case 10: // (id, name, location, start, end, eventType, logType, isLog, isBooked, allDay)
                    Set(a[0], a[1], a[2], a[3], a[4]);
                    Fields["EventType"] = a[5]; Fields["LogType"] = a[6]; Fields["mIslog"] = Plain(a[7]) ?? false;
                    Fields["IsBooked"] = Plain(a[8]) ?? false; Fields["AllDay"] = a[9];
                    break;
                case 8: // (id, name, start, end, eventType, logType, isLog, isBooked)
                    Set(a[0], a[1], null, a[2], a[3]);
                    Fields["EventType"] = a[4]; Fields["LogType"] = a[5]; Fields["mIslog"] = Plain(a[6]) ?? false; Fields["IsBooked"] = Plain(a[7]) ?? false;
                    break;
            }
        }
        void Set(object id, object name, object location, object start, object end)
        { Fields["Id"] = id; Fields["Name"] = name; Fields["Location"] = location; Fields["StartTime"] = start; Fields["EndTime"] = end; }

        public long Id => Convert.ToInt64(Get("Id") ?? 0L);
        public string Name => Get("Name") as string;
        public DateTime? Start => (Get("StartTime") as JCalendar)?.Value;
        public DateTime? End => (Get("EndTime") as JCalendar)?.Value;
        public bool AllDay => Get("AllDay") is bool b && b;
        object Get(string key) { Fields.TryGetValue(key, out var v); return v; }

        public override object Invoke(string name, string signature, object[] args)
        {
            // An event that runs over midnight is drawn as one event per day.
            if (name == "splitWeekViewEvents") return Split();
            return base.Invoke(name, signature, args);
        }
        List<object> Split()
        {
            var list = new List<object>();
            if (Start == null || End == null || Start.Value.Date == End.Value.Date) { list.Add(this); return list; }
            for (var d = Start.Value.Date; d <= End.Value.Date; d = d.AddDays(1))
            {
                var part = new JavaWeekViewEvent("()V", new object[0]);
                foreach (var f in Fields) part.Fields[f.Key] = f.Value;
                part.Fields["StartTime"] = Calendar(d == Start.Value.Date ? Start.Value : d);
                part.Fields["EndTime"] = Calendar(d == End.Value.Date ? End.Value : d.AddDays(1).AddMinutes(-1));
                list.Add(part);
            }
            return list;
        }
    }

    /// <summary>Something the view asks for the events of a period (WeekViewLoader).</summary>
    interface IPeriodLoader
    {
        double ToWeekViewPeriodIndex(JCalendar day);
        IList OnLoad(int periodIndex);
    }

    /// <summary>com.taltetix.weekview.WeekLoader: periods of RangeNumber days, each asked of the
    /// WeekChangeListener with the period's day and its index. A period's day is the day after its
    /// first day, so a period covers that day minus one up to RangeNumber - 1 days on.</summary>
    sealed class JavaWeekLoader : Bean, IPeriodLoader
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1);
        object listener;
        readonly int range;
        public JavaWeekLoader(object listener, int range) { this.listener = listener; this.range = Math.Max(1, range); }
        public double ToWeekViewPeriodIndex(JCalendar day) => ((day.Value.Date - Epoch).Days + 1) / (double)range;
        public IList OnLoad(int periodIndex)
        {
            if (listener == null) return new List<object>();
            var day = Calendar(Epoch.AddDays((long)periodIndex * range));
            var r = Java.Interop.JavaSide.CallPeer(listener, "onWeekChange", "(Ljava/util/Calendar;I)Ljava/util/List;", new object[] { day, periodIndex });
            return r as IList ?? new List<object>();
        }
        public override object Invoke(string name, string signature, object[] args)
        {
            switch (name)
            {
                case "toWeekViewPeriodIndex": return ToWeekViewPeriodIndex((JCalendar)args[0]);
                case "onLoad": return OnLoad((int)args[0]);
                case "getWeekChangeListener": return listener;
                case "setDayChangeListener": listener = args[0]; return null;
            }
            return base.Invoke(name, signature, args);
        }
    }

    /// <summary>com.taltetix.weekview.MonthLoader: one period per month, asked of the
    /// MonthChangeListener with year and month (1-12).</summary>
    sealed class JavaMonthLoader : Bean, IPeriodLoader
    {
        object listener;
        public JavaMonthLoader(object listener) { this.listener = listener; }
        public double ToWeekViewPeriodIndex(JCalendar day) => day.Value.Year * 12 + day.Value.Month - 1 + (day.Value.Day - 1) / 30.0;
        public IList OnLoad(int periodIndex)
        {
            if (listener == null) return new List<object>();
            var r = Java.Interop.JavaSide.CallPeer(listener, "onMonthChange", "(II)Ljava/util/List;", new object[] { periodIndex / 12, periodIndex % 12 + 1 });
            return r as IList ?? new List<object>();
        }
        public override object Invoke(string name, string signature, object[] args)
        {
            switch (name)
            {
                case "toWeekViewPeriodIndex": return ToWeekViewPeriodIndex((JCalendar)args[0]);
                case "onLoad": return OnLoad((int)args[0]);
                case "getOnMonthChangeListener": return listener;
                case "setOnMonthChangeListener": listener = args[0]; return null;
            }
            return base.Invoke(name, signature, args);
        }
    }

    /// <summary>A loader the app implements itself (a managed WeekViewLoader), called back through JNI.</summary>
    sealed class ManagedLoader : IPeriodLoader
    {
        readonly object peer;
        public ManagedLoader(object peer) { this.peer = peer; }
        public double ToWeekViewPeriodIndex(JCalendar day) => Convert.ToDouble(Java.Interop.JavaSide.CallPeer(peer, "toWeekViewPeriodIndex", "(Ljava/util/Calendar;)D", new object[] { day }));
        public IList OnLoad(int periodIndex) => Java.Interop.JavaSide.CallPeer(peer, "onLoad", "(I)Ljava/util/List;", new object[] { periodIndex }) as IList ?? new List<object>();
    }

    /// <summary>com.taltetix.weekview.WeekViewUtil (static methods).</summary>
    sealed class JavaWeekViewUtil : IJavaSideObject
    {
        public object Invoke(string name, string signature, object[] args) => name switch
        {
            "isSameDay" => args[0] is JCalendar a && args[1] is JCalendar b && a.Value.Date == b.Value.Date,
            "today" => new Java.Util.GregorianCalendar { Value = DateTime.Today },
            _ => throw new InvalidOperationException("WeekViewUtil has no method " + name + signature),
        };
    }

    /// <summary>com.taltetix.weekview.WeekView: the visible days, the events its loader gave for them,
    /// the date-time interpreter that labels days and hours, and the click listeners.</summary>
    sealed class JavaWeekView : Bean, IJavaSideView
    {
        int visibleDays = 3;
        DateTime firstDay = DateTime.Today;
        double firstHour;
        IPeriodLoader loader;
        object eventClick, emptyViewClick, dateTimeInterpreter, scrollListener;
        List<JavaWeekViewEvent> shown = new List<JavaWeekViewEvent>();
        bool drawPending;

        DateTime LastDay => firstDay.AddDays(visibleDays - 1);

        public override object Invoke(string name, string signature, object[] args)
        {
            switch (name)
            {
                case "setOnEventClickListener": case "setEventClickListener": eventClick = args[0]; return null;
                case "getEventClickListener": return eventClick;
                case "setEmptyViewClickListener": emptyViewClick = args[0]; return null;
                case "getEmptyViewClickListener": return emptyViewClick;
                case "setScrollListener": scrollListener = args[0]; return null;
                case "getScrollListener": return scrollListener;
                case "setDateTimeInterpreter": dateTimeInterpreter = args[0]; Redraw(); return null;
                case "getDateTimeInterpreter": return dateTimeInterpreter;
                case "setWeekChangeListener":
                    loader = new JavaWeekLoader(args[0], args.Length > 1 ? (int)args[1] : 7); Fields["WeekChangeListener"] = args[0]; Redraw(); return null;
                case "setMonthChangeListener":
                    loader = new JavaMonthLoader(args[0]); Fields["MonthChangeListener"] = args[0]; Redraw(); return null;
                case "setWeekViewLoader":
                    loader = args[0] as IPeriodLoader ?? (args[0] != null ? new ManagedLoader(args[0]) : null); Fields["WeekViewLoader"] = args[0]; Redraw(); return null;
                case "setNumberOfVisibleDays": visibleDays = Math.Max(1, (int)args[0]); Redraw(); return null;
                case "getNumberOfVisibleDays": return visibleDays;
                case "goToDate": GoTo(((JCalendar)args[0]).Value.Date); return null;
                case "goToToday": GoTo(DateTime.Today); return null;
                case "goToHour": firstHour = Convert.ToDouble(args[0]); return null;
                case "getFirstVisibleHour": return firstHour;
                case "getFirstVisibleDay": return Calendar(firstDay);
                case "getLastVisibleDay": return Calendar(LastDay);
                case "notifyDatasetChanged": Redraw(); return null;
            }
            return base.Invoke(name, signature, args);
        }

        void GoTo(DateTime day)
        {
            var old = firstDay;
            firstDay = day;
            if (old != day && scrollListener != null)
                Java.Interop.JavaSide.CallPeer(scrollListener, "onFirstVisibleDayChanged", "(Ljava/util/Calendar;Ljava/util/Calendar;)V", new object[] { Calendar(day), Calendar(old) });
            Redraw();
        }

        /// <summary>Like invalidate(): the next frame on the UI thread asks the loader again.</summary>
        void Redraw()
        {
            if (drawPending) return;
            drawPending = true;
            Phone.Ui.Post(() => { drawPending = false; Load(); });
        }

        /// <summary>Asks the loader for the periods of the visible days and the one on each side,
        /// and keeps the events that fall on a visible day.</summary>
        void Load()
        {
            var events = new List<JavaWeekViewEvent>();
            if (loader != null)
            {
                int from = (int)Math.Floor(loader.ToWeekViewPeriodIndex(Calendar(firstDay))) - 1;
                int to = (int)Math.Floor(loader.ToWeekViewPeriodIndex(Calendar(LastDay))) + 1;
                for (int p = from; p <= to; p++)
                    foreach (var o in loader.OnLoad(p))
                        if (JavaObject(o) is JavaWeekViewEvent e && e.Start != null && e.End != null)
                            events.AddRange(((IList)e.Invoke("splitWeekViewEvents", "()Ljava/util/List;", new object[0])).Cast<JavaWeekViewEvent>());
            }
            shown = events.Where(e => e.Start.Value.Date >= firstDay && e.Start.Value.Date <= LastDay)
                .GroupBy(e => e).Select(g => g.Key).OrderBy(e => e.Start).ToList();
        }

        string DayLabel(DateTime day)
        {
            if (dateTimeInterpreter == null) return day.ToString("ddd dd.MM.", CultureInfo.GetCultureInfo("de-DE"));
            var s = Java.Interop.JavaSide.CallPeer(dateTimeInterpreter, "interpretDate", "(Ljava/util/Calendar;)Ljava/lang/String;", new object[] { Calendar(day) }) as string;
            return (s ?? "").Replace("\n", " ");
        }
        string HourLabel(int hour)
        {
            if (dateTimeInterpreter == null) return hour.ToString("00") + ":00";
            return Java.Interop.JavaSide.CallPeer(dateTimeInterpreter, "interpretTime", "(II)Ljava/lang/String;", new object[] { hour, 0 }) as string;
        }

        /// <summary>The screen line: the visible days with their labels and events, the hours from the first visible one.</summary>
        public string Describe(View peer)
        {
            var sb = new StringBuilder();
            sb.Append(peer.IdName ?? "-").Append(" WeekView ").Append(visibleDays).Append(visibleDays == 1 ? " Tag" : " Tage");
            for (var d = firstDay; d <= LastDay; d = d.AddDays(1))
            {
                sb.Append("\n      [").Append(d.ToString("dd.MM.yyyy")).Append("] ").Append(DayLabel(d));
                foreach (var e in shown.Where(e => e.Start.Value.Date == d))
                    sb.Append("\n        ").Append(e.AllDay ? "ganztägig" : e.Start.Value.ToString("HH:mm") + "-" + e.End.Value.ToString("HH:mm"))
                      .Append(" \"").Append((e.Name ?? "").Replace("\n", " ")).Append('"');
            }
            var h0 = (int)firstHour;
            sb.Append("\n      Stunden: ").Append(string.Join(" | ", Enumerable.Range(h0, Math.Min(12, 24 - h0)).Select(HourLabel)));
            return sb.ToString();
        }

        /// <summary>A tap at a day and time: on an event there the event-click listener hears it, on an
        /// empty slot the empty-view-click listener with that time. allDay taps the day's all-day row.</summary>
        public void TapAt(View peer, DateTime at, bool allDay)
        {
            // A day not shown is swiped to first, as the user scrolls the view there.
            if (at.Date < firstDay || at.Date > LastDay) { GoTo(at.Date); Load(); }
            var hit = shown.LastOrDefault(e => e.Start.Value.Date == at.Date && (allDay ? e.AllDay : !e.AllDay && e.Start <= at && at < e.End));
            if (hit != null)
            {
                if (eventClick != null)
                    Java.Interop.JavaSide.CallPeer(eventClick, "onEventClick", "(Lcom/taltetix/weekview/WeekViewEvent;Landroid/graphics/RectF;)V", new object[] { hit, new Android.Graphics.RectF() });
            }
            else if (!allDay && emptyViewClick != null)
                Java.Interop.JavaSide.CallPeer(emptyViewClick, "onEmptyViewClicked", "(Ljava/util/Calendar;)V", new object[] { Calendar(at) });
        }
    }
}
