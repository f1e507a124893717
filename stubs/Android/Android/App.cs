// Stands in for Android.App: Activity with the stack and lifecycle, Application, Service, dialogs
// (Dialog, AlertDialog, date/time pickers) as windows, and the framework Fragment/DialogFragment.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Only Canceled and Ok exist in this stub; Android's Result also has FirstUser for custom
    /// codes.
    /// </summary>
    public enum Result { Canceled = 0, Ok = -1 }
    public enum DialogFragmentStyle { Normal = 0 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; } public string Theme { get; set; } public string Icon { get; set; } public string RoundIcon { get; set; }
        public string Name { get; set; } public bool MainLauncher { get; set; } public bool NoHistory { get; set; } public bool Exported { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { public bool Exported { get; set; } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { public string Label { get; set; } public string Icon { get; set; } public string Theme { get; set; } }

    public class Application : ContextWrapper
    {
        public Application() : base(null) { }
        /// <summary>The application context (the phone's one application).</summary>
        public static Context Context => Phone.Application;
    }

    /// <summary>Runs activity starts and finishes on the phone's UI thread.</summary>
    static class ActivityManager
    {
        public static void Start(Intent intent, Context from, Activity caller, int requestCode)
        {
            if (intent.ComponentType == null)
            {   // another app's intent (dial, mail, map, browser, store): recorded, not performed
                lock (Phone.OutgoingIntents) Phone.OutgoingIntents.Add(intent);
                Phone.Write("intent: " + intent);
                Phone.Changed();
                return;
            }
            // As on Android, the start happens after the current callback returns.
            Phone.Ui.Post(() => Launch(intent, from, caller, requestCode));
        }

        static void Launch(Intent intent, Context from, Activity caller, int requestCode)
        {
            if (typeof(Service).IsAssignableFrom(intent.ComponentType)) { Service.Start(from, intent); return; }
            var top = Phone.TopActivity;
            if ((intent.Flags & ActivityFlags.ClearTask) != 0 && (intent.Flags & ActivityFlags.NewTask) != 0)
                foreach (var a in Phone.Activities.ToList()) a.Destroy();
            else if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                var existing = Phone.Activities.LastOrDefault(a => a.GetType() == intent.ComponentType && !a.IsFinishing);
                if (existing != null)
                {
                    foreach (var a in Phone.Activities.SkipWhile(a => a != existing).Skip(1).ToList()) a.Destroy();
                    if ((intent.Flags & ActivityFlags.SingleTop) != 0) { existing.NewIntent(intent); existing.Resume(); return; }
                    existing.Destroy();
                }
            }
            top = Phone.TopActivity;
            var act = (Activity)Activator.CreateInstance(intent.ComponentType);
            act.Launch(intent, caller, requestCode);
            top?.Leave();
            Phone.Push(act);
            act.Create();
            if (top != null && top.NoHistory && !top.IsFinishing) top.Destroy();
        }
    }

    public class Activity : ContextThemeWrapper
    {
        enum State { New, Created, Resumed, Paused, Stopped, Destroyed }
        State state;
        Activity caller; int requestCode = -1; Result resultCode = Result.Canceled; Intent resultData;
        readonly PhoneWindow window;
        readonly Android.Views.Menu optionsMenu = new Android.Views.Menu();
        public Activity() { window = new PhoneWindow(this); }

        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public bool IsResumed => state == State.Resumed;
        public string Title { get; set; }
        public ScreenOrientation RequestedOrientation { get; set; }
        public Window Window => window;
        public IWindowManager WindowManager { get; } = new WindowManagerImpl();
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public FragmentManager FragmentManager { get; } = new FragmentManager();
        internal bool NoHistory => GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true;
        /// <summary>The options menu as built by OnCreateOptionsMenu.</summary>
        public IEnumerable<string> MenuItems => optionsMenu.All.Where(m => m.IsVisible).Select(m => m.ToString())
            .Concat(Phone.AllViews(window.DecorView).OfType<Google.Android.Material.BottomNavigation.BottomNavigationView>().SelectMany(b => b.Menu.All.Select(m => "nav " + m)));

        internal void Launch(Intent intent, Activity caller, int requestCode)
        {
            Intent = intent; this.caller = caller; this.requestCode = requestCode;
            Title = Res.Text(GetType().GetCustomAttribute<ActivityAttribute>()?.Label);
            var o = GetType().GetCustomAttribute<ActivityAttribute>()?.ScreenOrientation;
            if (o.HasValue) RequestedOrientation = o.Value;
        }
        internal void Create()
        {
            state = State.Created;
            Plugin.CurrentActivity.CrossCurrentActivity.Track(this);
            OnCreate(null);
            if (IsFinishing) return;
            OnPostCreate(null);
            OnStart();
            Resume();
            BuildOptionsMenu();     // once per activity; again only after InvalidateOptionsMenu
        }
        internal void Resume()
        {
            if (IsFinishing || state == State.Resumed) return;
            if (state == State.Stopped) { OnRestart(); OnStart(); }
            state = State.Resumed;
            Plugin.CurrentActivity.CrossCurrentActivity.Track(this);
            OnResume();
            OnPostResume();
            ResumeFragments();
        }
        internal virtual void ResumeFragments() { }
        internal virtual void PauseFragments() { }
        internal void Leave()
        {
            // An activity always goes on from Paused to Stopped here, whatever covers it; on
            // Android an activity stays only paused while a dialog-themed or translucent one sits
            // on top.
            if (state == State.Resumed) { state = State.Paused; PauseFragments(); OnPause(); }
            if (state == State.Paused) { state = State.Stopped; OnStop(); }
        }
        internal void Destroy()
        {
            IsFinishing = true;
            Leave();
            if (state != State.Destroyed && state != State.New) { state = State.Destroyed; OnDestroy(); }
            state = State.Destroyed;
            Phone.Remove(this);
        }
        internal void NewIntent(Intent intent) { Intent = intent; OnNewIntent(intent); }

        // ---- lifecycle the app overrides ----
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState) => OnCreate(savedInstanceState);
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        // ---- content ----
        public virtual void SetContentView(int layoutResID) { SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null)); }
        public virtual void SetContentView(View view)
        {
            var decor = (ViewGroup)window.DecorView;
            decor.RemoveAllViews();
            decor.AddView(view);
        }
        public View FindViewById(int id) => window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)window.DecorView.FindViewById(id);
        /// <summary>
        /// Always true here and the feature is ignored; Android applies the feature and throws if
        /// content has already been added.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
        public void RunOnUiThread(Action action) { if (Phone.Ui.IsCurrent) action(); else Phone.Ui.Post(action); }

        // ---- menu ----
        /// <summary>As on Android, the menu is rebuilt after the current callback returns.</summary>
        public void InvalidateOptionsMenu() => Phone.Ui.Post(BuildOptionsMenu);
        internal void BuildOptionsMenu()
        {
            if (IsFinishing) return;
            optionsMenu.Clear();
            if (OnCreateOptionsMenu(optionsMenu)) OnPrepareOptionsMenu(optionsMenu); else optionsMenu.Clear();
        }
        public IMenu OptionsMenu => optionsMenu;
        /// <summary>Selects an options-menu or bottom-navigation item by id name or title.</summary>
        public bool SelectMenuItem(string nameOrTitle)
        {
            bool Match(Android.Views.MenuItem m) => m.IdName == nameOrTitle || string.Equals(m.Title, nameOrTitle, StringComparison.OrdinalIgnoreCase);
            var item = optionsMenu.All.FirstOrDefault(m => Match(m) && m.IsVisible);
            if (item != null)
            {
                if (item.SubMenu != null && item.SubMenu.Items.Count > 0 && item.IsCheckable == false && OnOptionsItemSelected(item)) return true;
                if (item.IsCheckable) item.SetChecked(!item.IsChecked);
                if (!OnOptionsItemSelected(item)) DispatchOptionsItemToFragments(item);
                return true;
            }
            foreach (var nav in Phone.AllViews(window.DecorView).OfType<Google.Android.Material.BottomNavigation.BottomNavigationView>())
            {
                var n = nav.Menu.All.FirstOrDefault(Match);
                if (n != null) { nav.Select(n); return true; }
            }
            return false;
        }
        internal virtual void DispatchOptionsItemToFragments(IMenuItem item) { }

        // ---- activities ----
        public override void StartActivity(Intent intent) => ActivityManager.Start(intent, this, this, -1);
        public void StartActivityForResult(Intent intent, int requestCode) => ActivityManager.Start(intent, this, this, requestCode);
        public void SetResult(Result resultCode) { this.resultCode = resultCode; }
        public void SetResult(Result resultCode, Intent data) { this.resultCode = resultCode; resultData = data; }
        /// <summary>Closes the activity; the one below gets the result (if it asked for one) and resumes.</summary>
        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            void Run()
            {
                var wasTop = Phone.TopActivity == null || Phone.Activities.LastOrDefault() == this;
                Destroy();
                if (caller != null && requestCode >= 0 && !caller.IsFinishing) caller.DeliverResult(requestCode, resultCode, resultData);
                if (wasTop) Phone.TopActivity?.Resume();
            }
            if (Phone.Ui.IsCurrent) Phone.Ui.Post(Run); else Phone.Ui.Post(Run);
        }
        internal virtual void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public override string ToString() => GetType().Name;
    }

    /// <summary>A background service: started once, OnStartCommand per start; runs on the UI thread as on Android.</summary>
    public abstract class Service : ContextWrapper
    {
        static readonly Dictionary<Type, Service> running = new Dictionary<Type, Service>();
        protected Service() : base(null) { }
        internal static ComponentName Start(Context from, Intent intent)
        {
            Phone.Ui.Post(() =>
            {
                Service s;
                lock (running)
                {
                    if (!running.TryGetValue(intent.ComponentType, out s)) { s = (Service)Activator.CreateInstance(intent.ComponentType); running[intent.ComponentType] = s; s.OnCreate(); }
                }
                // Flags are always 0 and startId always 1 here; Android gives each start a new,
                // increasing startId that StopSelf(int) can check.
                s.OnStartCommand(intent, 0, 1);
            });
            return new ComponentName(from, intent.ComponentType);
        }
        public void StopSelf() { lock (running) running.Remove(GetType()); Phone.Ui.Post(OnDestroy); }
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.NotSticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnDestroy() { }
    }
    /// <summary>
    /// This stub defines no members; Android's StartCommandFlags has Redelivery and Retry.
    /// </summary>
    [Flags] public enum StartCommandFlags { }

    /// <summary>A dialog window over its activity.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface, IPhoneWindow
    {
        readonly PhoneWindow window;
        IDialogInterfaceOnKeyListener keyListener;
        public Dialog(Context context) { Context = context; Owner = context as Activity ?? Phone.TopActivity; window = new PhoneWindow(context); }
        /// <summary>
        /// The theme is ignored in this stub; Android builds the dialog with the given theme.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context) { }
        public Context Context { get; }
        internal Activity Owner { get; }
        public Window Window => window;
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        string title;
        public virtual string Title => title;
        public View ContentView => ((ViewGroup)window.DecorView).ChildCount > 0 ? window.DecorView : null;
        public virtual void SetContentView(View view) { var d = (ViewGroup)window.DecorView; d.RemoveAllViews(); d.AddView(view); }
        public void SetOnKeyListener(IDialogInterfaceOnKeyListener l) { keyListener = l; }
        public void SetCancelable(bool flag) { Cancelable = flag; }
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;
        internal Action Dismissed;
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        bool created;
        public virtual void Show()
        {
            if (!Phone.Ui.IsCurrent) { Phone.Ui.Post(Show); return; }
            if (!created) { created = true; OnCreate(null); }
            IsShowing = true; Phone.Show(this); ShowEvent?.Invoke(this, EventArgs.Empty);
        }
        public virtual void Dismiss()
        {
            if (!Phone.Ui.IsCurrent) { Phone.Ui.Post(Dismiss); return; }
            if (!IsShowing) return;
            IsShowing = false; Phone.Hide(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
            Dismissed?.Invoke();
        }
        /// <summary>Back: the key listener may take it; otherwise a cancelable dialog closes.</summary>
        public virtual void Cancel()
        {
            if (keyListener != null)
            {
                var down = keyListener.OnKey(this, Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
                var up = keyListener.OnKey(this, Keycode.Back, new KeyEvent(KeyEventActions.Up, Keycode.Back));
                if (down || up) return;
            }
            // In this stub Cancel honours Cancelable and the key listener, as a Back press would;
            // Android's Dialog.Cancel closes even a non-cancelable dialog and never consults the
            // key listener.
            if (!Cancelable) return;
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
        void IPhoneWindow.Cancel() => Cancel();
    }

    /// <summary>An alert: title, message or list items, an optional view and up to three buttons.</summary>
    public class AlertDialog : Dialog
    {
        protected internal AlertDialog(Context context) : base(context) { }
        internal string AlertTitle, Message; internal string[] Items; internal EventHandler<DialogClickEventArgs> ItemsHandler; internal View CustomView;
        internal readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        public override string Title => AlertTitle ?? Message;
        bool IsBuilt;
        public override void Show() { if (!IsBuilt && HasSpec) Build(); base.Show(); }
        bool HasSpec => AlertTitle != null || Message != null || Items != null || CustomView != null || Buttons.Count > 0;
        internal void Build()
        {
            IsBuilt = true;
            var c = Context;
            var root = new LinearLayout(c) { IdName = "parentPanel", Orientation = Orientation.Vertical };
            if (AlertTitle != null) root.AddView(new TextView(c) { IdName = "alertTitle", Text = AlertTitle });
            if (Message != null) root.AddView(new TextView(c) { IdName = "message", Text = Message });
            if (Items != null)
            {
                var list = new ListView(c) { IdName = "select_dialog_listview" };
                for (int i = 0; i < Items.Length; i++)
                {
                    int which = i;
                    var row = new TextView(c) { IdName = "text1", Text = Items[i] };
                    row.Click += (s, e) => { ItemsHandler?.Invoke(this, new DialogClickEventArgs(which)); Dismiss(); };
                    list.AddView(row);
                }
                root.AddView(list);
            }
            if (CustomView != null) root.AddView(CustomView);
            foreach (var which in new[] { DialogButtons.Negative, DialogButtons.Neutral, DialogButtons.Positive })
            {
                if (!Buttons.TryGetValue(which, out var b)) continue;
                var btn = new Button(c) { IdName = "button" + (-which), Text = b.Text };
                btn.Click += (s, e) => { b.Handler?.Invoke(this, new DialogClickEventArgs(which)); Dismiss(); };
                root.AddView(btn);
            }
            SetContentView(root);
        }

        public class Builder : Java.Lang.Object
        {
            protected readonly AlertDialog d;
            public Builder(Context context) { d = new AlertDialog(context); }
            internal Builder(AlertDialog dialog) { d = dialog; }
            public Builder SetTitle(string title) { d.AlertTitle = title; return this; }
            public Builder SetMessage(string message) { d.Message = message; return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { d.Items = items; d.ItemsHandler = handler; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { d.Buttons[DialogButtons.Positive] = (text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { d.Buttons[DialogButtons.Negative] = (text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { d.Buttons[DialogButtons.Neutral] = (text, handler); return this; }
            public AlertDialog Create() { d.Build(); return d; }
            public AlertDialog Show() { var x = Create(); x.Show(); return x; }
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly DatePicker picker;
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            picker = new DatePicker(context) { IdName = "datePicker" };
            picker.UpdateDate(year, month, dayOfMonth);
            CustomView = picker;
            // Button texts are fixed German strings here; Android takes them from system resources
            // in the device language.
            Buttons[DialogButtons.Negative] = ("Abbrechen", null);
            Buttons[DialogButtons.Positive] = ("OK", (s, e) => listener?.OnDateSet(picker, picker.Year, picker.Month, picker.DayOfMonth));
        }
        public interface IOnDateSetListener : IJavaObject { void OnDateSet(DatePicker view, int year, int month, int dayOfMonth); }
    }
    public class TimePickerDialog : AlertDialog
    {
        readonly TimePicker picker;
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            picker = new TimePicker(context) { IdName = "timePicker", Hour = hourOfDay, Minute = minute, Is24Hour = is24HourView };
            CustomView = picker;
            Buttons[DialogButtons.Negative] = ("Abbrechen", null);
            Buttons[DialogButtons.Positive] = ("OK", (s, e) => listener?.OnTimeSet(picker, picker.Hour, picker.Minute));
        }
        public interface IOnTimeSetListener : IJavaObject { void OnTimeSet(TimePicker view, int hourOfDay, int minute); }
    }

    /// <summary>The framework (non-AndroidX) fragment manager: only dialog fragments are shown through it.</summary>
    public class FragmentManager : Java.Lang.Object { }
    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnDestroy() { }
    }
    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }
        public string Tag { get; private set; }
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        public virtual void OnDismiss(IDialogInterface dialog) { }
        /// <summary>
        /// The manager is ignored and the fragment is not added to it, so it cannot be found by its
        /// tag; Android commits a transaction that adds it under that tag.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            Tag = tag;
            Activity ??= Phone.TopActivity;
            Phone.Ui.Run(() =>
            {
                OnCreate(null);
                Dialog = OnCreateDialog(null);
                Dialog.Dismissed = () => { OnDismiss(Dialog); OnDestroy(); };
                Dialog.Show();
            });
        }
    }
}
