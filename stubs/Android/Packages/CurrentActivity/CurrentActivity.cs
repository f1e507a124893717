// Stands in for Plugin.CurrentActivity (CrossCurrentActivity): the phone tells it which activity is on top.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        void Init(Activity activity, Bundle bundle);
    }
    public static class CrossCurrentActivity
    {
        sealed class Impl : ICurrentActivity
        {
            Activity activity;
            public Activity Activity { get => activity != null && !activity.IsFinishing ? activity : Android.StandIn.Phone.TopActivity ?? activity; set => activity = value; }
            /// <summary>
            /// Only stores the activity; the plugin also registers lifecycle callbacks to follow
            /// later ones.
            /// </summary>
            public void Init(Activity a, Bundle b) { activity = a; }
        }
        public static ICurrentActivity Current { get; } = new Impl();
        internal static void Track(Activity a) => Current.Activity = a;
    }
}
