// Stands in for Plugin.CurrentActivity (CrossCurrentActivity): the phone tells it which activity is on top.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Android.Content.Context AppContext { get; }
        void Init(Activity activity, Bundle bundle);
        void Init(Application application);
    }
    public static class CrossCurrentActivity
    {
        sealed class Impl : ICurrentActivity
        {
            Activity activity;
            public Activity Activity { get => activity != null && !activity.IsFinishing ? activity : Android.StandIn.Phone.TopActivity ?? activity; set => activity = value; }
            public Android.Content.Context AppContext => Android.StandIn.Phone.Application;
            public void Init(Activity a, Bundle b) { activity = a; }
            public void Init(Application app) { }
        }
        public static ICurrentActivity Current { get; } = new Impl();
        internal static void Track(Activity a) => Current.Activity = a;
    }
}
