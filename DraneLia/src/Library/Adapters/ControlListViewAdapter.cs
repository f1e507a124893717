/*
 * Turns a list of Log, LessonDetail, TestDetail and ToUpload items into rows of the announcerow
 * layout, each with four text columns. The constructors put the input into a single object list. A
 * flag picks one of two layouts. The full-log layout puts a fixed code in the second column and a
 * money amount in the fourth; the compact layout changes column weights and fills the fourth
 * column with other data. GetView checks the item against each type and fills the columns from the
 * item and from DbStudent, DbLogType and DbStudentClass lookups. Exceptions while filling are
 * reported to App Center, and the view is returned as far as it got.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;

namespace DraneLia.Library.Adapters
{
    internal class ControlListViewAdapter : BaseAdapter<object>
    {
        /// <summary>
        /// Set once at construction; every branch of GetView reads it to choose between the
        /// full-log and the compact layout.
        /// </summary>
        readonly bool _isFullLog;

        /// <summary>
        /// GetView recognises only Log, LessonDetail, TestDetail and ToUpload items. An item of any
        /// other type gets only the visibility and colour reset, so a recycled row keeps its old
        /// text.
        /// </summary>
        readonly List<object> _logList;
        readonly Context _mContext;


        /// <summary>
        /// Copies the list into a new object list, so the adapter does not see later changes to
        /// stList. A null stList throws here, because the List copy constructor needs a collection.
        /// </summary>
        public ControlListViewAdapter(Context cont, List<Log> stList, bool isall = false)
        {
            _mContext = cont;
            _logList = new List<object>(stList);
            _isFullLog = isall;
        }

        /// <summary>
        /// Copies like the Log overload, but a null list becomes an empty one, so Count is 0.
        /// </summary>
        public ControlListViewAdapter(Context cont, List<LessonDetail> stList, bool isall = false)
        {
            _mContext = cont;
            _logList = stList != null ? new List<object>(stList) : new List<object>();
            _isFullLog = isall;
        }

        /// <summary>
        /// Same copying and null handling as the LessonDetail overload.
        /// </summary>
        public ControlListViewAdapter(Context cont, List<TestDetail> stList, bool isall = false)
        {
            _mContext = cont;
            _logList = stList != null ? new List<object>(stList) : new List<object>();
            _isFullLog = isall;
        }

        /// <summary>
        /// Keeps the caller's list itself rather than a copy. Items the caller adds or removes
        /// later therefore change Count and what GetView shows. Mixed lists of different item types
        /// are passed in through this overload.
        /// </summary>
        public ControlListViewAdapter(Context cont, List<object> stList, bool isall = false)
        {
            _mContext = cont;
            _logList = stList;
            _isFullLog = isall;
        }

        public override int Count => _logList.Count;

        public override object this[int position] => _logList[position];

        /// <summary>
        /// The position doubles as the id, so an item's id changes when items before it are added
        /// or removed.
        /// </summary>
        public override long GetItemId(int position) => position;

        /// <summary>
        /// Uses each TextView's Tag to store its colours as inflated. On the first fill Tag holds
        /// no ColorStateList, so the current colours are saved there. On later fills of the
        /// recycled view the saved colours are put back, which undoes the red set for a ToUpload
        /// item.
        /// </summary>
        private static void ResetTextColor(TextView tv)
        {
            if (tv.Tag is ColorStateList colors)
                tv.SetTextColor(colors);
            else
                tv.Tag = tv.TextColors;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Recycled rows keep the text and layout weights set for their previous item, and
            // only fields set below are overwritten. The second column's visibility and the text
            // colours are reset before filling.
            var view = convertView ?? LayoutInflater.From(_mContext).Inflate(Resource.Layout.announcerow, null, false);

            try
            {
#pragma warning disable CS0618 // Type or member is obsolete
                var textView1 = view.FindViewById<TextView>(Resource.Id.announceDate);
                var textView2 = view.FindViewById<TextView>(Resource.Id.announceStd);
                var textView3 = view.FindViewById<TextView>(Resource.Id.announceStudent);
                var textView4 = view.FindViewById<TextView>(Resource.Id.announceCost);
                textView2.Visibility = ViewStates.Visible;
                ResetTextColor(textView1);
                ResetTextColor(textView2);
                ResetTextColor(textView3);
                ResetTextColor(textView4);


                // Each cast gives null when the item is of another type, and each block below runs
                // only when its own cast succeeded.
                var log = _logList[position] as Log;
                var tdLog = _logList[position] as LessonDetail;
                var testLog = _logList[position] as TestDetail;
                var toUpload = _logList[position] as ToUpload;

                if (log != null)
                {
                    // A LogType that is not 0 but whose text does not parse as an int becomes -1.
                    // It is then never looked up as log type 0. A type that parses, such as 6, is
                    // used as it is.
                    int.TryParse(log.LogType.ToString(), out var logType);
                    if ((log.LogType != 0) && (logType == 0))
                        logType = -1;
                    var logTypeObj = DbLogType.GetLogTypeById(logType);
                    // Log types whose driving flag is 1 show the date and the student. If the
                    // student lookup returns null, the third column shows a fixed text instead.
                    if (logTypeObj?.log_type_is_driving == 1)
                    {
                        var student = DbStudent.GetStudentById(log.StudentId);
                        textView1.Text = log.DateTime.ToGermanTime();
                        textView3.Text = student?.ToString() ?? "FS ist archiviert";
                        if (_isFullLog)
                        {
                            textView2.Text = "FS";
                            // An IsBPLog of "1" picks BPLogCost; any other value, including null,
                            // picks LogCost.
                            textView4.Text = (log?.IsBPLog == "1" ? log.BPLogCost : log.LogCost).ToMoney();
                        }
                        else
                        {
                            // The compact layout puts the minutes in the second column and gives
                            // the second to fourth columns weights of 15, 45 and 20.
                            textView2.Text = log.LogMin;
                            textView2.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
                            {
                                Weight = 15f
                            };
                            textView3.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
                            {
                                Weight = 45f
                            };
                            // Same mapping as for LogType. For example, a ClassId of "" or null
                            // fails to parse and is not "0", so stclassId becomes -1. A ClassId of
                            // "0" stays 0.
                            int.TryParse(log.ClassId, out var stclassId);
                            if ((log.ClassId != "0") && (stclassId == 0))
                                stclassId = -1;
                            // The fourth column shows the class name followed by a shortcut, in
                            // parentheses, that is derived from LogText.
                            textView4.Text = DbStudentClass.StudentClassName(stclassId) + " (" + log.LogText.LessonTypeToCalendarShortcut() + ")";
                            textView4.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
                            {
                                Weight = 20f
                            };
                        }
                    }
                    // These type checks are separate ifs, not else-ifs. If a log type matched more
                    // than one of them, the later block would overwrite the earlier text.
                    if (logTypeObj?.log_type_id == 6 || logTypeObj?.log_type_id == 16)
                    {
                        var student = DbStudent.GetStudentById(log.StudentId);
                        textView1.Text = log.DateTime.ToGermanTime();
                        textView3.Text = student?.ToString();
                        // This reads as LogType == 6 ? LogPayment : (IsBPLog == "1" ? BPLogCost :
                        // LogCost). A type 6 log shows its payment. A type 16 log shows BPLogCost
                        // when IsBPLog is "1" and LogCost otherwise.
                        textView4.Text = (log.LogType == 6 ? log.LogPayment : log?.IsBPLog == "1" ? log.BPLogCost : log.LogCost).ToMoney();
                        if (_isFullLog)
                        {
                            textView2.Text = (log.LogType == 6 ? "ZG" : "SK");
                        }
                        else if (log.LogType != 6)
                        {
                            textView2.Text = "SK";
                        }
                        else
                        {
                            // Only compact type 6 rows get the second words of LogText and the
                            // 15/35 weights. Compact type 16 rows keep the fixed code and whatever
                            // weights the view already had.
                            textView2.Text = log.LogText.GetSecondWords();
                            textView2.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
                            {
                                Weight = 15f
                            };
                            textView3.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
                            {
                                Weight = 35f
                            };
                        }
                    }
                    if (logTypeObj?.log_type_id == 8 || logTypeObj?.log_type_id == 10)
                    {
                        var student = DbStudent.GetStudentById(log.StudentId);
                        textView1.Text = log.DateTime.ToGermanTime();
                        // Of the two ids that reach this block, only LogType 8 gets the first
                        // code; type 10 gets the second.
                        textView2.Text = (log.LogType == 8 ? "LM" : "GG");
                        textView3.Text = (DbStudent.GetStudentById(log.StudentId))?.ToString();
                        textView4.Text = (log?.IsBPLog == "1" ? log.BPLogCost : log.LogCost).ToMoney();
                    }
                    if (logTypeObj?.log_type_id == 7)
                    {
                        textView1.Text = log.DateTime.ToGermanTime();
                        textView3.Text = (DbStudent.GetStudentById(log.StudentId))?.ToString();
                        if (_isFullLog)
                        {
                            // In the full log, type 7 rows show no amount.
                            textView2.Text = "NT";
                            textView4.Text = "";
                        }
                        else
                        {
                            // Hiding textView2 here is undone at the start of the next fill.
                            textView2.Visibility = ViewStates.Gone;
                            textView4.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
                            {
                                Weight = 40f
                            };
                            // The compact layout shows the log's own text right-aligned in the
                            // wide fourth column.
                            textView4.Text = log.LogText;
                            textView4.Gravity = GravityFlags.Right;
                        }
                    }
                }
                if (tdLog != null)
                {
                    textView1.Text = tdLog.DateTime().ToGermanTime();

                    // The lesson can be null. Each access below uses ?., so a missing lesson gives
                    // the fixed prefix with nothing after it.
                    var lesson = tdLog.ApropirateLesson();
                    if (lesson?.LessonFWModule == 2)
                    {
                        textView3.Text = "Theoriestunde Modul " + lesson?.LessonModule;
                    }
                    else
                    {
                        textView3.Text = "Theoriestunde " + lesson?.LessonChapter;
                    }
                    if (_isFullLog)
                    {
                        textView2.Text = "TS";
                        // Full-log cost applies only to lessons whose LessonFWModule is 2, using
                        // BPLessonCost when IsBPLesson is 1 and LessonCost otherwise. Every other
                        // lesson, including a missing one, shows "0" formatted as money.
                        textView4.Text = lesson?.LessonFWModule == 2 ? (tdLog.IsBPLesson == 1 ? tdLog.BPLessonCost : tdLog.LessonCost).ToMoney() : "0".ToMoney();
                    }
                    else
                    {
                        textView2.Visibility = ViewStates.Gone;
                        textView3.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
                        {
                            Weight = 50f
                        };
                        // The compact layout hides the second column and shows the lesson's
                        // minutes, taken from the lesson rather than from tdLog.
                        textView4.Text = lesson?.LessonMin;
                        textView4.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
                        {
                            Weight = 30f
                        };
                    }
                }
                if (testLog != null)
                {
                    var student = DbStudent.GetStudentById(testLog.StudentId);
                    textView1.Text = testLog.DateTime.ToGermanTime();
                    textView3.Text = student?.ToString() ?? "FS ist archiviert";
                    if (_isFullLog)
                    {
                        // A TestType of 1 gives "TP"; any other value gives "PP".
                        textView2.Text = testLog.TestType == 1 ? "TP" : "PP";
                        textView4.Text = (testLog?.IsBPLog == "1" ? testLog.BPLogCost : testLog.TestCost).ToMoney();
                    }
                    else
                    {
                        textView2.Visibility = ViewStates.Gone;
                        textView3.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
                        {
                            Weight = 50f
                        };
                        // The compact layout shows the test's class name by its StudentClassId,
                        // with no -1 mapping.
                        textView4.Text = DbStudentClass.StudentClassName(testLog.StudentClassId);
                        textView4.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
                        {
                            Weight = 30f
                        };
                    }
                }
                if (toUpload != null)
                {
                    // Red text is reset to the inflated colours at the start of the next fill.
                    textView1.SetTextColor(Android.Graphics.Color.Red);
                    textView2.SetTextColor(Android.Graphics.Color.Red);
                    textView3.SetTextColor(Android.Graphics.Color.Red);
                    textView4.SetTextColor(Android.Graphics.Color.Red);
                    // Time is shown as stored, without date formatting. The student name gets a
                    // leading space, and a missing student leaves only that space.
                    textView1.Text = toUpload.Time;
                    textView3.Text = " " + (DbStudent.GetStudentById(toUpload.StudentId))?.ToString();
                    if (_isFullLog)
                    {
                        textView2.Text = "FS";
                        // The full log adds a minute suffix; the compact layout shows the bare
                        // number followed by a space.
                        textView4.Text = toUpload.Minute.ToString() + " min";
                    }
                    else
                    {
                        textView2.Visibility = ViewStates.Gone;
                        textView3.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
                        {
                            Weight = 55f
                        };
                        textView4.Text = toUpload.Minute.ToString() + " ";
                        textView4.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent)
                        {
                            Weight = 25f
                        };
                    }
                }
#pragma warning restore CS0618 // Type or member is obsolete
            }
            catch (Exception ex)
            {
                // The report carries the location and the current user name. The row is returned
                // with whatever the try block had set before the exception.
                var properties = new Dictionary<string, string> { { "Location:", "ControlListViewAdapter.GetView" }, { "Username", AppSettings.UserName } };
                Crashes.TrackError(ex, properties);
            }

            return view;
        }
    }
}
