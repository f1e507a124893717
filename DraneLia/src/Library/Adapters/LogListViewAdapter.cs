/*
 * Turns Log, LessonDetail, TestDetail and Calendar items into rows of the lognewrow layout, with
 * date, text, cost and sync columns. The constructors copy typed lists or keep an object list. The
 * LessonDetail and object overloads also set the module number that decides how lessons are
 * labelled. GetView branches on the item's runtime type and builds each column from the item and
 * from Db helper lookups; the full-log flag chooses between showing costs and showing class or
 * teacher data. GetView has no exception handling, so a lookup or parse that throws passes up to
 * the list view.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;

namespace DraneLia.Library.Adapters
{
    internal class LogListViewAdapter : BaseAdapter<object>
    {
        readonly bool _isFullLog;
        /// <summary>
        /// Read only for LessonDetail items: 2 labels them by module, any other value by chapter.
        /// It stays 1 unless the LessonDetail or object constructor sets it.
        /// </summary>
        public int _modul = 1;

        readonly List<object> _logList;
        readonly Context _mContext;


        public LogListViewAdapter(Context cont, List<Log> stList, bool isall = false)
        {
            _mContext = cont;
            // Copies the list; a null stList throws because the List copy constructor needs a
            // collection.
            _logList = new List<object>(stList);
            _isFullLog = isall;
        }

        public LogListViewAdapter(Context cont, List<LessonDetail> stList, int modul, bool isall = false)
        {
            _mContext = cont;
            _logList = stList != null ? new List<object>(stList) : new List<object>();
            _isFullLog = isall;
            _modul = modul;
        }

        public LogListViewAdapter(Context cont, List<TestDetail> stList, bool isall = false)
        {
            _mContext = cont;
            _logList = stList != null ? new List<object>(stList) : new List<object>();
            _isFullLog = isall;
        }

        /// <summary>
        /// Keeps the caller's list itself, so later changes by the caller show up in Count and
        /// GetView.
        /// </summary>
        public LogListViewAdapter(Context cont, List<object> stList, int modul, bool isall = false)
        {
            _mContext = cont;
            _logList = stList;
            _isFullLog = isall;
            _modul = modul;
        }

        public LogListViewAdapter(Context cont, List<Calendar> stList, bool isall = false)
        {
            _mContext = cont;
            _logList = stList != null ? new List<object>(stList) : new List<object>();
            _isFullLog = isall;
        }

        public override int Count => _logList.Count;

        public override object this[int position] => _logList[position];

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(_mContext).Inflate(Resource.Layout.lognewrow, null, false);

            // A negative position, or one above Count, is reported to App Center with a new
            // exception that is never thrown. The report carries the count and the position, and
            // GetView then carries on as usual.
            if (position < 0 || _logList.Count < position)
            {
                Exception ex = new Exception();
                var properties = new Dictionary<string, string> { { "location", "LogListViewAdapter.GetView" }, { "teacher", AppSettings.UserName.ToString() } };
                properties.Add("position out of range (_logList.Count / position)", "(" + _logList.Count.ToString() + "/" + position.ToString() + ")");
                Crashes.TrackError(ex, properties);
            }

#pragma warning disable CS0618 // Type or member is obsolete
            Android.Widget.TextView textView1 = view.FindViewById<TextView>(Resource.Id.logDate);
            Android.Widget.TextView textView2 = view.FindViewById<TextView>(Resource.Id.logText);
            Android.Widget.TextView textView3 = view.FindViewById<TextView>(Resource.Id.logCost);
            Android.Widget.TextView textView4 = view.FindViewById<TextView>(Resource.Id.logSync);
#pragma warning restore CS0618 // Type or member is obsolete
            Log log = _logList[position] as Log;
            LessonDetail tdLog = _logList[position] as LessonDetail;
            TestDetail testLog = _logList[position] as TestDetail;
            Calendar calendar = _logList[position] as Calendar;

            if (log != null)
            {
                // The sync column is filled first, so a log whose type matches no branch below
                // still shows its sync state.
                textView4.Text = log.Synced.IsLogSynced();
                // A LogBill that converts to the decimal 1 puts a check mark in front of the text
                // shown in the second column.
                var paySign = log.LogBill.StringToDecimal() == 1 ? "✓ " : "";


                // A LogType that is not 0 but does not parse as an int becomes -1, so it is never
                // looked up as type 0.
                int.TryParse(log.LogType.ToString(), out var logType);
                if ((log.LogType != 0) && (logType == 0))
                    logType = -1;
                var logTypeObj = DbLogType.GetLogTypeById(logType);
                if (logTypeObj?.log_type_is_driving == 1)
                {
                    // Full log: short date in the first column; class, time and minutes in the
                    // text; cost left empty for logs whose IsBPLog is "1".
                    if (_isFullLog)
                    {
                        int.TryParse(log.ClassId, out var stClassId);
                        textView1.Text = log.DateTime.ToGermanDateShort();
                        textView2.Text = paySign + log.LogText+ " " + DbSchclass.ClassToString(stClassId) + "\num " + log.DateTime.ToGermanTime() + " Uhr " + log.LogMin + " min";
                        textView3.Text = log?.IsBPLog == "1" ? "" : log.LogCost.ToMoney();
                    }
                    else
                    {
                        int.TryParse(log.ClassId, out var stClassId);
                        // Compact: a full date-time in the first column and teacher initials in
                        // the third. A TeacherId that does not parse looks up teacher 0.
                        int.TryParse(log.TeacherId, out var teacherId);
                        textView1.Text = log.DateTime.ToGermanDateTimeShort();
                        textView2.Text = paySign + log.LogText + " " + DbSchclass.ClassToString(stClassId) + "\n" + log.LogMin + " min";
                        textView3.Text = DbTeacher.GetInitialsById(teacherId);
                    }
                }
                if (logTypeObj?.log_type_id == 6 || logTypeObj?.log_type_id == 16)
                {
                    textView1.Text = log.DateTime.ToGermanDateShort();
                    textView2.Text = paySign + log.LogText;
                    // Empty for IsBPLog "1"; otherwise type 6 shows LogPayment and other types
                    // show LogCost.
                    textView3.Text = log?.IsBPLog == "1" ? "" : (log.LogType == 6 ? log.LogPayment : log.LogCost).ToMoney();
                }
                if (logTypeObj?.log_type_id == 8 || logTypeObj?.log_type_id == 10)
                {
                    textView1.Text = log.DateTime.ToGermanDateShort();
                    textView2.Text = paySign + log.LogText;
                    textView3.Text = log?.IsBPLog == "1" ? "" : log.LogCost.ToMoney();
                }
                if (logTypeObj?.log_type_id == 7)
                {
                    textView1.Text = log.DateTime.ToGermanDateShort();
                    textView2.Text = paySign + log.LogText;
                    textView3.Text = "";
                }

            }
            if (tdLog != null)
            {
                var lesson = tdLog.ApropirateLesson();
                var stClass = DbStudentClass.StudentClassName(tdLog.StudentClassId);
                textView4.Text = tdLog.Synced.IsLogSynced();
                textView1.Text = tdLog.DateTime().ToGermanDateShort();
                // Module mode labels the row by module number and, in the full log, shows a cost;
                // chapter mode shows the chapter.
                if (_modul == 2)
                {
                    textView2.Text = "Modul " + lesson?.LessonModule;

                    if (_isFullLog)
                    {
                        // A missing lesson leaves the cost column empty.
                        textView3.Text = (lesson?.LessonIsBooked == 1 && tdLog.LessonCost != null) ? tdLog.LessonCost.ToMoney() : "";
                    }
                    else
                    {
                        textView3.Text = stClass;
                    }
                }
                else
                {
                    textView2.Text = lesson?.LessonChapter;

                    // Chapter mode never shows a cost: the full log leaves the column empty, and
                    // the compact log shows the class there.
                    textView3.Text = _isFullLog ? "" : stClass;
                }
                // The branch name is added only when the lesson has a filiale id. A lookup that
                // returns null adds the separator with nothing after it.
                if (lesson?.LessonFilialeId != null)
                    textView2.Text += " | " + DbFilaile.GetFilialeById(lesson.LessonFilialeId.Value)?.FilialeName;
                // Only the full log adds the class to the text, after any branch name. For
                // example, chapter C, branch B and class K read "C | B Klasse K". The compact log
                // shows the class in the third column instead.
                textView2.Text += _isFullLog && stClass != null ? " Klasse " + stClass : "";
            }
            if (testLog != null)
            {
                // Same check-mark rule as for logs, read from TestBill.
                var paySign = testLog.TestBill.StringToDecimal() == 1 ? "✓ " : "";
                textView1.Text = testLog.DateTime.ToGermanDateShort();
                textView4.Text = testLog.Synced.IsLogSynced();
                if (_isFullLog)
                {
                    textView2.Text = paySign;
                    textView2.Text += ((int)testLog.TestType).GetPracticeType();
                    textView2.Text += " Klasse " + DbStudentClass.StudentClassName(testLog.StudentClassId);
                    textView2.Text += " (" + ((int)testLog.TestStatus).TestStatus() + ")";
                    // Cost is left empty for tests whose IsBPLog is "1".
                    textView3.Text = testLog?.IsBPLog == "1" ? "" : testLog.TestCost.ToMoney();
                }
                else
                {
                    textView2.Text = paySign;
                    textView2.Text += ((int)testLog.TestType).GetPracticeType();
                    textView2.Text += " (" + ((int)testLog.TestStatus).TestStatus() + ")";
                    textView3.Text = DbStudentClass.StudentClassName(testLog.StudentClassId);
                }
            }
            if (calendar != null)
            {
                textView1.Text = calendar.StartDateTime.ToGermanDateTimeShort();
                int.TryParse(calendar.LogType, out var intType);
                // A null TeacherId gives empty text, so teacherId stays 0 and no initials are
                // added.
                int.TryParse(calendar?.TeacherId?.ToString(), out var teacherId);

                string tchr = "";
                if (teacherId > 0)
                    tchr = DbTeacher.GetInitialsById(calendar.TeacherId.Value) + " ";

                textView2.Text = tchr + intType.IntToLesonType();
                // Upper-cases the first letter. For example, "xy 5" becomes "Xy 5", while a text
                // of one character or none becomes empty.
                textView2.Text = textView2.Text.Length > 1
                    ? char.ToUpper(textView2.Text[0]) + textView2.Text.Substring(1)
                    : "";

                // Convert.ToInt32 throws on a non-numeric ClassId. An empty ClassId clears
                // textView3.
                if (!string.IsNullOrEmpty(calendar.ClassId))
                {
                    textView3.Text = DbSchclass.ClassToString(Convert.ToInt32(calendar.ClassId));
                }
                else
                {
                    textView3.Text = "";
                }
                // The sync column shows a check mark for booked entries instead of the sync state.
                textView4.Text = calendar.IsBooked == 1 ? "✓" : "";
            }

            return view;
        }
    }
}
