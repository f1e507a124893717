/*
 * Shows a titled message box with a single OK button that only closes it. When no context is
 * given, it uses the current activity, and when the context is an activity, it builds the dialog
 * on that activity's UI thread.
 */
using Android.App;
using Android.Content;
using Plugin.CurrentActivity;
using Portable.Helpers;

namespace DraneLia.Library.Other
{
    /// <summary>
    /// A simple message box with an OK button; the title defaults to "Hinweis".
    /// </summary>
    public class MyDialog
    {
        private readonly Context _context;
        private readonly string _title;
        private readonly string _message;

        public MyDialog(Context context, string message) : this(context, "Hinweis", message)
        {
        }

        public MyDialog(Context context, string title, string message)
        {
            _context = context;
            _title = title;
            _message = message;
        }

        public void ShowDialog()
        {
            // With no context and no current activity, nothing is shown and the call returns
            // quietly.
            var context = _context ?? CrossCurrentActivity.Current.Activity;
            if (context == null)
            {
                return;
            }

            var activity = context as Activity;
            void Show()
            {
                var builder = new AlertDialog.Builder(context);
                builder.SetTitle(_title);
                builder.SetMessage(_message);
                builder.SetPositiveButton("OK", (sender, args) => { });
                builder.Create().Show();
            }

            // This lets ShowDialog be called from a background thread; any other context builds
            // the dialog on the calling thread.
            if (activity != null)
            {
                activity.RunOnUiThread(Show);
            }
            else
            {
                Show();
            }
        }

        /// <summary>
        /// Shown when a booked (billed) entry is to be changed or deleted.
        /// </summary>
        public static void ItemBilledError()
        {
            new MyDialog(CrossCurrentActivity.Current.Activity, StaticStrings.CantDelete.Title,
                StaticStrings.CantDelete.Message).ShowDialog();
        }
    }
}
