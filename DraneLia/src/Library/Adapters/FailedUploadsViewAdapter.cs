/*
 * Shows a list of ToUpload entries in rows of the failedrow layout. Header entries show a sync
 * date and time. The other entries show an upload's time, a short kind code, a remark and an error
 * code. Row width and height are fixed at construction, and header rows get 60 percent of the
 * normal height. Because views are recycled, GetView resets colours, typefaces, background and
 * size on every call, then picks the kind code and its colour from the entry's Function string.
 * Exceptions while filling are dropped, and the view is returned as far as it got.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Model;

namespace DraneLia.Library.Adapters
{
    internal class FailedUploadsViewAdapter : BaseAdapter<ToUpload>
    {
        /// <summary>
        /// The caller's list itself, not a copy, so changes the caller makes show up in Count and
        /// GetView.
        /// </summary>
        readonly List<ToUpload> _uplList;
        readonly Context _mContext;
        int Height;
        int Width;
        int HeaderHeight;

        public FailedUploadsViewAdapter(Context cont, List<ToUpload> stList, int height, int width)
        {
            _mContext = cont;
            _uplList = stList;
            Height = height;
            Width = width;
            // The cast to int drops the fraction: a height of 125 gives 75, and 101 gives 60 (60.6
            // cut down).
            HeaderHeight = (int)(height * 0.6);
        }

        public override int Count => _uplList.Count;

        public override ToUpload this[int position] => _uplList[position];

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(_mContext).Inflate(Resource.Layout.failedrow, null, false);
            var textView1 = view.FindViewById<TextView>(Resource.Id.failedDate);
            var textView2 = view.FindViewById<TextView>(Resource.Id.failedType);
            var textView3 = view.FindViewById<TextView>(Resource.Id.failedText);
            var textView4 = view.FindViewById<TextView>(Resource.Id.failedFehler);

            // Indexing happens before the try block, so a position outside the list throws out of
            // GetView. A null entry skips all filling, and the recycled view keeps its old
            // content.
            var item = _uplList[position];

            try
            {
                if (item != null)
                {
                    // All four columns go back to grey first, because several switch cases below
                    // turn textView2 red or blue and recycled views would keep that colour.
                    textView1.SetTextColor(Color.Rgb(130, 130, 130));
                    textView2.SetTextColor(Color.Rgb(130, 130, 130));
                    textView3.SetTextColor(Color.Rgb(130, 130, 130));
                    textView4.SetTextColor(Color.Rgb(130, 130, 130));


                    if (item.IsHeader)
                    {
                        // FailedDate.Value needs a header to carry a date. A null date throws
                        // here, the catch drops the exception, and the row stays partly filled.
                        textView1.Text = item.FailedDate.Value.ToString("dd.MM.yy");
                        textView2.Text = item.FailedDate.ToGermanTime();
                        textView3.Text = "Sync-Zeit";
                        textView4.Text = "";
                        // Header text is bold italic in the first three columns; neither branch
                        // changes textView4's typeface.
                        textView1.SetTypeface(textView1.Typeface, TypefaceStyle.BoldItalic);
                        textView2.SetTypeface(textView2.Typeface, TypefaceStyle.BoldItalic);
                        textView3.SetTypeface(textView3.Typeface, TypefaceStyle.BoldItalic);
                        // Both branches set the layout size and background, so a recycled view
                        // that switches between header and entry gets the right height and colour.
                        view.LayoutParameters = new ViewGroup.LayoutParams(Width, HeaderHeight);
                        view.SetBackgroundColor(Color.Rgb(245, 245, 245));
                    }
                    else
                    {
                        // Outside the header case, textView2 gets its text only inside the switch
                        // below.
                        textView1.Text = item.DateTime.ToGermanDateTimeShort();
                        textView3.Text = item.Bemerkung;
                        textView4.Text = item.ErrorCode;
                        textView1.SetTypeface(textView1.Typeface, TypefaceStyle.Normal);
                        textView2.SetTypeface(textView2.Typeface, TypefaceStyle.Normal);
                        textView3.SetTypeface(textView3.Typeface, TypefaceStyle.Normal);

                        view.SetBackgroundColor(Color.Rgb(255, 255, 255));
                        view.LayoutParameters = new ViewGroup.LayoutParams(Width, Height);
                        // Red is set for deletelog, deleteevent, unbookevent and the other delete
                        // cases. Blue is set for updateexistingevent, updatestatus,
                        // updatesignature, update_record_lesson and uploaderfasungsignature. All
                        // other cases stay grey.
                        switch (item.Function)
                        {
                            case "writelesson":
                                textView2.Text = "FS";
                                break;
                            case "writesingletest":
                                // An item Type of "1" gives "TP"; any other Type, including null,
                                // gives "PP".
                                textView2.Text = item.Type == "1" ? "TP" : "PP";
                                break;
                            case "writepayment":
                                textView2.Text = "ZG";
                                break;
                            case "writedocument":
                                textView2.Text = "NT";
                                break;
                            case "deletelog":
                                textView2.SetTextColor(Color.Red);
                                textView2.Text = item.Type.TypeToString();
                                break;
                            case "deleteevent":
                                textView2.SetTextColor(Color.Red);
                                textView2.Text = "Term.";
                                // For deleted events, the third column shows Type instead of the
                                // remark set above.
                                textView3.Text = item.Type;
                                break;
                            case "createevent":
                                textView2.Text = "Term.";
                                textView3.Text = item.Text;
                                break;
                            case "updateexistingevent":
                                textView2.SetTextColor(Color.Blue);
                                textView2.Text = "Term.";
                                textView3.Text = item.Text;
                                break;
                            case "bookevent":
                                textView2.Text = "Term.\nBuch";
                                break;
                            case "unbookevent":
                                textView2.SetTextColor(Color.Red);
                                textView2.Text = "Term.\nBuch";
                                break;
                            case "insertstudentsfortp":
                                textView2.Text = item.Type == "1" ? "TP" : "PP";
                                break;
                            case "updatestatus":
                                textView2.SetTextColor(Color.Blue);
                                textView2.Text = item.Type == "1" ? "TP" : "PP";
                                break;
                            case "uploadsignature":
                                textView2.Text = "Unt.";
                                break;
                            case "updatesignature":
                                textView2.SetTextColor(Color.Blue);
                                textView2.Text = "Unt.";
                                break;
                            // The six record-lesson and erfasung cases share one rule. LessonType
                            // is shown, or "Erf." when it is null or empty. Text is shown, or
                            // Bemerkung when Text is null; an empty Text is shown as is.
                            case "update_record_lesson":
                                textView2.SetTextColor(Color.Blue);
                                textView2.Text = string.IsNullOrEmpty(item.LessonType) ? "Erf." : item.LessonType;
                                textView3.Text = item.Text == null ? item.Bemerkung : item.Text;
                                break;
                            case "write_record_lesson":
                                textView2.Text = string.IsNullOrEmpty(item.LessonType) ? "Erf." : item.LessonType;
                                textView3.Text = item.Text == null ? item.Bemerkung : item.Text;
                                break;
                            case "delete_record_lesson":
                                textView2.SetTextColor(Color.Red);
                                textView2.Text = string.IsNullOrEmpty(item.LessonType) ? "Erf." : item.LessonType;
                                textView3.Text = item.Text == null ? item.Bemerkung : item.Text;
                                break;
                            case "uploaderfasungsignature":
                                textView2.SetTextColor(Color.Blue);
                                textView2.Text = string.IsNullOrEmpty(item.LessonType) ? "Erf." : item.LessonType;
                                textView3.Text = item.Text == null ? item.Bemerkung : item.Text;
                                break;
                            case "inserterfasungstudent":
                                textView2.Text = string.IsNullOrEmpty(item.LessonType) ? "Erf." : item.LessonType;
                                textView3.Text = item.Text == null ? item.Bemerkung : item.Text;
                                break;
                            case "deleteerfasungstudent":
                                textView2.SetTextColor(Color.Red);
                                textView2.Text = string.IsNullOrEmpty(item.LessonType) ? "Erf." : item.LessonType;
                                textView3.Text = item.Text == null ? item.Bemerkung : item.Text;
                                break;
                            // Rating cases show Text even when it is null, which replaces the
                            // remark set above.
                            case "savenewrating":
                                textView2.Text = "AB";
                                textView3.Text = item.Text;
                                break;
                            case "deleterating":
                                textView2.SetTextColor(Color.Red);
                                textView2.Text = "AB";
                                textView3.Text = item.Text;
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            // Returned even when the try block stopped early on an exception.
            return view;
        }
    }
}
