// The stand-in phone itself (no Android counterpart): UI thread with its message queue, the window
// stack (activities, dialogs, sheets), host data (contacts, shortcuts, permissions, outgoing intents)
// and the public driving API used by the device program and the tests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
    /// <summary>The UI thread: one thread running posted messages in order; await continues on it.</summary>
    public sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int busy;
        public UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }
        public bool IsCurrent => Thread.CurrentThread == thread;
        /// <summary>Errors thrown by messages (the app would crash on a phone); the last ones are kept.</summary>
        public readonly List<Exception> Errors = new List<Exception>();
        public event Action<Exception> Crashed;
        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var a in queue.GetConsumingEnumerable())
            {
                try { a(); }
                catch (Exception e) { lock (Errors) Errors.Add(e); Console.Error.WriteLine("UI thread: " + e); Crashed?.Invoke(e); }
                finally { Interlocked.Decrement(ref busy); Phone.Changed(); }
            }
        }
        public void Post(Action a) { Interlocked.Increment(ref busy); queue.Add(a); }
        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
        /// <summary>Runs an action on the UI thread and waits for it (inline when already there).</summary>
        public void Run(Action a)
        {
            if (IsCurrent) { a(); return; }
            Exception err = null;
            using var done = new ManualResetEventSlim();
            Post(() => { try { a(); } catch (Exception e) { err = e; } finally { done.Set(); } });
            done.Wait();
            if (err != null) throw new TargetInvocationException(err.Message, err);
        }
        public T Run<T>(Func<T> f) { T r = default; Run(() => { r = f(); }); return r; }
        public bool Idle => Volatile.Read(ref busy) == 0;
    }

    /// <summary>A view the user can type into (text fields, search views, date and time pickers).</summary>
    public interface ITypeable { void TypeText(string text); }

    /// <summary>A view drawn by a library's Java side (the week view): it says what it shows and takes a tap at a date and time.</summary>
    public interface IJavaSideView { string Describe(View peer); void TapAt(View peer, DateTime at, bool allDay); }

    /// <summary>Something shown over the activity: a dialog, a bottom sheet, a toast-like window.</summary>
    public interface IPhoneWindow
    {
        string Title { get; }
        View ContentView { get; }
        bool IsShowing { get; }
        /// <summary>What Back does on this window.</summary>
        void Cancel();
    }

    /// <summary>The phone: state and the driving API.</summary>
    public static class Phone
    {
        static readonly object gate = new object();
        public static UiThread Ui { get; private set; } = new UiThread();
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly List<IPhoneWindow> Windows = new List<IPhoneWindow>();
        /// <summary>Intents the phone would hand to other apps (dial, mail, map, browser, store, share).</summary>
        public static readonly List<Intent> OutgoingIntents = new List<Intent>();
        /// <summary>Short messages shown (Toast, UserDialogs.Toast), newest last.</summary>
        public static readonly List<string> Toasts = new List<string>();
        /// <summary>Notifications delivered to the phone's shade.</summary>
        public static readonly List<string> Notifications = new List<string>();
        /// <summary>Answer to runtime permission requests (the user's choice).</summary>
        public static bool GrantPermissions { get; set; } = true;
        /// <summary>The permissions the user granted, kept in permissions.json of the data folder.</summary>
        public static HashSet<string> GrantedPermissions => LoadState<HashSet<string>>("permissions.json");
        /// <summary>The installed app's package name and version, from its manifest.</summary>
        static readonly System.Xml.Linq.XElement Manifest = System.Xml.Linq.XElement.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));
        public static string PackageName { get; set; } = (string)Manifest.Attribute("package");
        public static string VersionName { get; set; } = (string)Manifest.Attribute(Res.AndroidNs + "versionName");
        public static Assembly AppAssembly { get; set; }
        /// <summary>The phone's data folder (Environment Personal; made when missing, since .NET
        /// returns an empty path for a Personal folder that does not exist).</summary>
        public static string DataFolder => Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
        static Phone() { _ = DataFolder; }
        /// <summary>The phone's own state (permissions, shortcuts) in a file of the data folder, kept between starts.</summary>
        internal static T LoadState<T>(string file) where T : new()
        { lock (stateGate) return File.Exists(Path.Combine(DataFolder, file)) ? System.Text.Json.JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(DataFolder, file))) : new T(); }
        internal static void SaveState<T>(string file, T value) { lock (stateGate) File.WriteAllText(Path.Combine(DataFolder, file), System.Text.Json.JsonSerializer.Serialize(value)); }
        static readonly object stateGate = new object();
        public static string ResourceFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Application Application { get; } = new Application();
        public static event Action<string> Log;
        internal static void Write(string line) => Log?.Invoke(line);

        static readonly object changed = new object();
        internal static void Changed() { lock (changed) Monitor.PulseAll(changed); }

        /// <summary>Starts the app: the activity whose [Activity] says MainLauncher = true.</summary>
        public static Activity Launch(Assembly app)
        {
            AppAssembly = app;
            var launcher = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true && typeof(Activity).IsAssignableFrom(t))
                ?? throw new InvalidOperationException("no launcher activity");
            lock (gate) { launcherType = launcher; launched = null; }
            Ui.Run(() => Application.StartActivity(new Intent(Application, launcher).AddFlags(ActivityFlags.NewTask)));
            WaitIdle();
            // The launcher activity itself, even when it has already routed on (and, NoHistory, is gone).
            lock (gate) return launched ?? TopActivity;
        }

        /// <summary>Forgets every activity and window (a fresh phone for the next test).</summary>
        public static void Reset()
        {
            Ui.Run(() =>
            {
                lock (gate) { foreach (var a in Activities.ToList()) a.Destroy(); Activities.Clear(); Windows.Clear(); }
                OutgoingIntents.Clear(); Toasts.Clear(); shownToasts = 0; shownIntents = 0; Notifications.Clear();
                lock (Ui.Errors) Ui.Errors.Clear();
            });
        }

        public static Activity TopActivity { get { lock (gate) return Activities.LastOrDefault(a => !a.IsFinishing); } }
        /// <summary>The top window: the last shown dialog/sheet of the top activity, else the activity.</summary>
        public static object TopWindow
        {
            get
            {
                lock (gate)
                {
                    var top = TopActivity;
                    var w = Windows.LastOrDefault(x => x.IsShowing && (x is not Dialog d || d.Owner == null || d.Owner == top));
                    return (object)w ?? top;
                }
            }
        }
        public static View TopView => TopWindow switch { IPhoneWindow w => w.ContentView, Activity a => a.Window.DecorView, _ => null };

        static Type launcherType;
        static Activity launched;
        internal static void Push(Activity a) { lock (gate) { Activities.Add(a); if (a.GetType() == launcherType) launched = a; } }
        internal static void Remove(Activity a) { lock (gate) { Activities.Remove(a); Windows.RemoveAll(w => w is Dialog d && d.Owner == a); } }
        internal static void Show(IPhoneWindow w) { lock (gate) { Windows.Remove(w); Windows.Add(w); } Changed(); }
        internal static void Hide(IPhoneWindow w) { lock (gate) Windows.Remove(w); Changed(); }

        // ---- waiting ----
        /// <summary>Waits until the UI queue is empty (and stays so briefly for awaits to land).</summary>
        public static bool WaitIdle(int timeoutMs = 10000) => WaitUntil(() => true, timeoutMs);
        /// <summary>Waits until a condition holds with the UI queue idle; checked after every UI message.</summary>
        public static bool WaitUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (true)
            {
                if (Ui.Idle)
                {
                    bool ok = false;
                    try { ok = Ui.Run(condition); } catch { }
                    if (ok && Ui.Idle) return true;
                }
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) return false;
                lock (changed) Monitor.Wait(changed, (int)Math.Min(left.TotalMilliseconds, 50));
            }
        }
        /// <summary>Waits until a view with this text (or id name) is on the top window.</summary>
        public static bool WaitFor(string textOrId, int timeoutMs = 10000) => WaitUntil(() => Find(textOrId) != null, timeoutMs);

        // ---- finding and acting ----
        /// <summary>All views of the top window, depth first.</summary>
        public static IEnumerable<View> AllViews(View root = null)
        {
            var stack = new Stack<View>();
            if (root == null && TopWindow is Activity top)   // action views of the options menu (search fields)
                foreach (var m in ((Android.Views.Menu)top.OptionsMenu).All.Where(m => m.IsVisible && m.ActionView != null).Reverse()) stack.Push(m.ActionView);
            root ??= TopView;
            if (root == null) yield break;
            stack.Push(root);
            while (stack.Count > 0)
            {
                var v = stack.Pop();
                yield return v;
                if (v is ViewGroup g) for (int i = g.ChildCount - 1; i >= 0; i--) stack.Push(g.GetChildAt(i));
            }
        }
        /// <summary>The first visible view whose id name, text or content description matches.</summary>
        public static View Find(string idOrText)
        {
            var views = AllViews().Where(v => v.IsShown).ToList();
            return views.FirstOrDefault(v => v.IdName == idOrText)
                ?? views.FirstOrDefault(v => v is TextView t && string.Equals(t.Text?.Trim(), idOrText, StringComparison.OrdinalIgnoreCase))
                ?? views.FirstOrDefault(v => v is TextView t && (t.Text ?? "").Contains(idOrText, StringComparison.OrdinalIgnoreCase))
                ?? views.FirstOrDefault(v => v.Tag?.ToString() == idOrText);
        }
        static View Need(string idOrText) => Find(idOrText) ?? throw new InvalidOperationException("no view '" + idOrText + "' on " + Describe(TopWindow));
        /// <summary>Taps a view (or its nearest clickable parent, or a list row holding it).</summary>
        public static void Tap(string idOrText) { Ui.Run(() => Need(idOrText).Tap()); WaitIdle(); }
        public static void LongTap(string idOrText) { Ui.Run(() => Need(idOrText).LongTap()); WaitIdle(); }
        /// <summary>Types text into an edit field (replacing its text).</summary>
        public static void Type(string id, string text)
        {
            Ui.Run(() =>
            {
                var v = Need(id) as ITypeable ?? throw new InvalidOperationException(id + " is no text field");
                ((View)v).RequestFocus(); v.TypeText(text);
            });
            WaitIdle();
        }
        /// <summary>Picks row N of a list, spinner or recycler view (or taps cell N of a grid).</summary>
        public static void Pick(string listId, int row)
        {
            Ui.Run(() =>
            {
                switch (Need(listId))
                {
                    case AbsSpinner s: s.SetSelection(row); break;
                    case AdapterView a: a.PerformItemClick(row); break;
                    case AndroidX.RecyclerView.Widget.RecyclerView r: r.RowViews[row].Tap(); break;
                    case GridLayout g: AllViews(g.GetChildAt(row)).First(v => v.HasClickHandler).Tap(); break; // cell N of a grid
                    default: throw new InvalidOperationException(listId + " is no list");
                }
            });
            WaitIdle();
        }
        /// <summary>Presses Back on the top window.</summary>
        public static void Back()
        {
            Ui.Run(() =>
            {
                if (TopWindow is IPhoneWindow w) w.Cancel();
                else TopActivity?.OnBackPressed();
            });
            WaitIdle();
        }
        /// <summary>Selects an options-menu / bottom-navigation item by id name or title.</summary>
        public static void Menu(string item)
        {
            Ui.Run(() =>
            {
                var a = TopActivity ?? throw new InvalidOperationException("no activity");
                if (!a.SelectMenuItem(item)) throw new InvalidOperationException("no menu item '" + item + "'");
            });
            WaitIdle();
        }

        // ---- host data ----
        /// <summary>The contacts the phone holds: "display name: numbers".</summary>
        public static IList<string> Contacts() => ContactsStore.Load().Contacts()
            .Select(c => c.DisplayName + ": " + string.Join(", ", c.Phones.Select(p => p.Number))).ToList();
        public static IList<Android.Content.PM.ShortcutInfo> Shortcuts => Android.Content.PM.ShortcutManager.Instance.DynamicShortcuts;
        /// <summary>Opens a launcher shortcut by its id (as a long-press on the app icon does).</summary>
        public static bool OpenShortcut(string id) => Android.Content.PM.ShortcutManager.Instance.Open(id);
        /// <summary>Pulls a swipe-refresh view down.</summary>
        public static void Pull(string id) { Ui.Run(() => ((AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout)Need(id)).Pull()); WaitIdle(); }
        /// <summary>Taps a week view at a day and time (swiped to first when not shown): the event there, else the empty slot; allDay taps the day's all-day row.</summary>
        public static void Slot(string viewId, DateTime at, bool allDay = false)
        {
            Ui.Run(() => { var v = Need(viewId); (Java.Interop.JavaSide.TargetOf(v.Handle) as IJavaSideView ?? throw new InvalidOperationException(viewId + " has no time slots")).TapAt(v, at, allDay); });
            WaitIdle();
        }
        public static IList<Exception> Crashes { get { lock (Ui.Errors) return Ui.Errors.ToList(); } }

        // ---- describing ----
        public static string Describe(object window) => window switch
        {
            IPhoneWindow w => w.GetType().Name + (string.IsNullOrEmpty(w.Title) ? "" : " \"" + w.Title + "\""),
            Activity a => a.GetType().Name + (a.Title == null ? "" : " \"" + a.Title + "\""),
            _ => "(nothing)",
        };
        /// <summary>The top window as text: a tree of views with id, class, text, state and list rows.</summary>
        public static string Screen() => Ui.Run(() =>
        {
            var sb = new System.Text.StringBuilder();
            var w = TopWindow;
            sb.AppendLine("[" + Describe(w) + "]");
            if (w is IPhoneWindow pw && pw.ContentView == null) sb.AppendLine("  " + pw.Title);
            if (w is Activity act)
            {
                foreach (var m in act.MenuItems) sb.AppendLine("  menu " + m);
                foreach (var m in ((Android.Views.Menu)act.OptionsMenu).All.Where(m => m.IsVisible && m.ActionView != null)) Dump(m.ActionView, 1, sb);
            }
            lock (OutgoingIntents) if (OutgoingIntents.Count > shownIntents) { foreach (var i in OutgoingIntents.Skip(shownIntents)) sb.AppendLine("  intent " + i); shownIntents = OutgoingIntents.Count; }
            lock (Toasts) if (Toasts.Count > shownToasts) { foreach (var t in Toasts.Skip(shownToasts)) sb.AppendLine("  toast \"" + t + "\""); shownToasts = Toasts.Count; }
            Dump(TopView, 1, sb);
            return sb.ToString();
        });
        static int shownToasts, shownIntents;
        static void Dump(View v, int depth, System.Text.StringBuilder sb)
        {
            if (v == null || v.Visibility == ViewStates.Gone) return;
            var line = v.Describe();
            if (line != null) { sb.Append(' ', depth * 2).AppendLine(line); depth++; }
            if (v is ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++)
                {
                    if (g is AdapterView && g is not AbsSpinner || g is AndroidX.RecyclerView.Widget.RecyclerView) sb.Append(' ', depth * 2).AppendLine("[row " + i + "]");
                    Dump(g.GetChildAt(i), depth + (g is AdapterView || g is AndroidX.RecyclerView.Widget.RecyclerView ? 1 : 0), sb);
                }
        }
    }
}
