// Stands in for AndroidX (AppCompat activity/dialogs/toolbar/search view, Fragment with transactions,
// DialogFragment, RecyclerView with adapters that make their rows, SwipeRefreshLayout, CoordinatorLayout,
// NestedScrollView, ContextCompat, MenuItemCompat).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.Core.App
{
    public class ComponentActivity : Activity { }
}

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        /// <summary>A colour resource: the app's values/colors.xml or a platform colour.</summary>
        public static int GetColor(Context context, int id) => Res.Color(id);
    }
}

namespace AndroidX.Core.View
{
    public sealed class MenuItemCompat : Java.Lang.Object { public static Android.Views.View GetActionView(IMenuItem item) => item?.ActionView; }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : FrameLayout { public NestedScrollView(Context c, IAttributeSet a) : base(c, a) { } }
}

namespace AndroidX.CoordinatorLayout.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context c) : base(c) { } public CoordinatorLayout(Context c, IAttributeSet a) : base(c, a) { }
        public abstract class Behavior : Java.Lang.Object { }
        public class LayoutParams : ViewGroup.MarginLayoutParams { public LayoutParams(int w, int h) : base(w, h) { } public Behavior Behavior { get; set; } }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context c, IAttributeSet a) : base(c, a) { }
        public bool Refreshing { get; set; }
        public event EventHandler Refresh;
        /// <summary>
        /// Takes the colours and does nothing in this stub, while AndroidX applies them to the
        /// refresh spinner.
        /// </summary>
        public void SetColorSchemeResources(params int[] colors) { }
        /// <summary>The user pulls down: the spinner shows and Refresh is raised.</summary>
        public void Pull() { if (!Enabled) return; Refreshing = true; Refresh?.Invoke(this, EventArgs.Empty); }
        protected override string State() => base.State() + (Refreshing ? " [refreshing]" : "") + (Refresh != null ? " (pull)" : "");
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class LinearLayoutCompat : LinearLayout { public LinearLayoutCompat(Context c) : base(c) { } public LinearLayoutCompat(Context c, IAttributeSet a) : base(c, a) { } }
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context c, IAttributeSet a) : base(c, a) { }
        public string Title { get; set; }
        protected override string State() => base.State() + (Title != null ? " \"" + Title + "\"" : "");
    }
    public class SearchView : LinearLayoutCompat, ITypeable
    {
        public SearchView(Context c) : base(c) { } public SearchView(Context c, IAttributeSet a) : base(c, a) { }
        public string Query { get; private set; } = "";
        public bool Iconified { get; set; } = true;
        public void SetQuery(string query, bool submit)
        {
            Query = query ?? "";
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, Query));
            if (submit) QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(true, Query));
        }
        public void TypeText(string text) => SetQuery(text, false);
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
        protected internal override bool WantsTap => true;
        protected override void OnTapped() { Iconified = false; RequestFocus(); }
        protected override string State() => base.State() + " query=\"" + Query + "\"";
        public class QueryTextChangeEventArgs : EventArgs { public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; } public bool Handled { get; set; } public string NewText { get; } }
        public class QueryTextSubmitEventArgs : EventArgs { public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; } public bool Handled { get; set; } public string Query { get; } }
    }
}

namespace AndroidX.AppCompat.App
{
    public abstract class ActionBar : Java.Lang.Object
    {
        public bool IsShowing { get; private set; } = true;
        // A toolbar set as the action bar hides and shows with it.
        public void Hide() { IsShowing = false; if (this is ToolbarActionBar t) t.Toolbar.Visibility = Android.Views.ViewStates.Gone; }
        public void Show() { IsShowing = true; if (this is ToolbarActionBar t) t.Toolbar.Visibility = Android.Views.ViewStates.Visible; }
        internal sealed class ToolbarActionBar : ActionBar { public ToolbarActionBar(AndroidX.AppCompat.Widget.Toolbar t) { Toolbar = t; } public AndroidX.AppCompat.Widget.Toolbar Toolbar { get; } }
    }

    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { SupportActionBar = toolbar == null ? null : new ActionBar.ToolbarActionBar(toolbar); }
        public override MenuInflater MenuInflater => new MenuInflater(this);
    }

    public class AppCompatDialog : Android.App.AlertDialog
    {
        public AppCompatDialog(Context context) : base(context) { }
        /// <summary>
        /// The theme argument is dropped here, while AppCompatDialog in AndroidX applies it to the
        /// dialog.
        /// </summary>
        public AppCompatDialog(Context context, int theme) : base(context) { }
    }
    public class AppCompatDialogFragment : AndroidX.Fragment.App.DialogFragment
    {
        public override Dialog OnCreateDialog(Bundle savedInstanceState) => new AppCompatDialog(Context, Theme);
    }

    public class AlertDialog : AppCompatDialog
    {
        protected internal AlertDialog(Context context) : base(context) { }
        public new class Builder : Java.Lang.Object
        {
            readonly Android.App.AlertDialog.Builder b;
            readonly AlertDialog d;
            public Builder(Context context) { d = new AlertDialog(context); b = new Android.App.AlertDialog.Builder(d); }
            public Builder SetTitle(string title) { b.SetTitle(title); return this; }
            public Builder SetMessage(string message) { b.SetMessage(message); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { b.SetItems(items, handler); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { b.SetPositiveButton(text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { b.SetNegativeButton(text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { b.SetNeutralButton(text, handler); return this; }
            public AlertDialog Create() { b.Create(); return d; }
            public AlertDialog Show() { var x = Create(); x.Show(); return x; }
        }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : AndroidX.Core.App.ComponentActivity
    {
        AndroidX.Fragment.App.FragmentManager support;
        public AndroidX.Fragment.App.FragmentManager SupportFragmentManager => support ??= AndroidX.Fragment.App.FragmentManager.Create(this);
        internal override void ResumeFragments() => support?.ResumeAll();
        internal override void PauseFragments() => support?.PauseAll();
        /// <summary>Back first undoes the last fragment transaction put on the back stack.</summary>
        public override void OnBackPressed()
        {
            if (support != null && support.BackStackEntryCount > 0) support.PopBackStack();
            else base.OnBackPressed();
        }
        internal override void DispatchOptionsItemToFragments(IMenuItem item)
        {
            if (support == null) return;
            foreach (var f in support.Fragments.Where(f => f.HasOptionsMenu)) if (f.OnOptionsItemSelected(item)) return;
        }
        internal readonly Dictionary<int, Fragment> ResultFragments = new Dictionary<int, Fragment>();
        /// <summary>Results of requests a fragment made reach the fragment (as FragmentActivity.onActivityResult does).</summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (ResultFragments.Remove(requestCode, out var f)) f.OnActivityResult(requestCode & 0xFFFF, (int)resultCode, data);
        }
    }

    public class Fragment : Java.Lang.Object
    {
        internal enum State { Detached, Created, Started, Resumed }
        internal State state;
        public Fragment() { }
        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public Android.Content.Res.Resources Resources => Activity?.Resources ?? Android.Content.Res.Resources.System;
        public Android.Views.View View { get; internal set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public bool IsAdded => state != State.Detached;
        /// <summary>
        /// This stub has no SetHasOptionsMenu, unlike AndroidX Fragment, so the flag stays false
        /// and DispatchOptionsItemToFragments never passes an item to a fragment.
        /// </summary>
        public bool HasOptionsMenu { get; private set; }
        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment not attached to an activity.");

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(Android.Views.View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        /// <summary>
        /// With no activity this stub falls back to the application context, while AndroidX
        /// Fragment.startActivity throws IllegalStateException when the fragment is not attached.
        /// </summary>
        public void StartActivity(Intent intent) => (Activity ?? (Context)Phone.Application).StartActivity(intent);
        /// <summary>The result comes back to this fragment's OnActivityResult.</summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            var a = RequireActivity();
            // Codes above 16 bits are masked here, while AndroidX rejects such a request code with
            // an exception. Example: the first request with code 5 is sent as 1 << 16 | 5 = 65541
            // and comes back to the fragment as 5.
            var code = (a.ResultFragments.Count + 1) << 16 | (requestCode & 0xFFFF);
            a.ResultFragments[code] = this;
            a.StartActivityForResult(intent, code);
        }

        // ---- lifecycle driven by the fragment manager ----
        internal virtual void PerformAdd(FragmentActivity activity, ViewGroup container)
        {
            Activity = activity;
            state = State.Created;
            OnAttach(activity);
            OnCreate(null);
            View = OnCreateView(LayoutInflater.From(activity), container, null);
            if (View != null && container != null) container.AddView(View);
            if (View != null) OnViewCreated(View, null);
            OnActivityCreated(null);
            state = State.Started;
            OnStart();
            if (activity.IsResumed) PerformResume();
            if (HasOptionsMenu) activity.InvalidateOptionsMenu();
        }
        internal void PerformResume() { if (state == State.Started) { state = State.Resumed; OnResume(); } }
        internal void PerformPause() { if (state == State.Resumed) { state = State.Started; OnPause(); } }
        internal virtual void PerformRemove()
        {
            PerformPause();
            if (state == State.Detached) return;
            OnStop();
            OnDestroyView();
            View?.ParentGroup?.RemoveView(View);
            OnDestroy();
            OnDetach();
            state = State.Detached;
        }
        public override string ToString() => GetType().Name;
    }

    public abstract class FragmentManager : Java.Lang.Object
    {
        internal static FragmentManager Create(FragmentActivity a) => new Impl(a);
        sealed class Impl : FragmentManager { public Impl(FragmentActivity a) : base(a) { } }
        internal readonly FragmentActivity activity;
        readonly List<(Fragment Fragment, int Container)> added = new List<(Fragment, int)>();
        readonly Stack<List<Action>> backStack = new Stack<List<Action>>();
        internal FragmentManager(FragmentActivity activity) { this.activity = activity; }
        public IList<Fragment> Fragments { get { lock (added) return added.Select(x => x.Fragment).ToList(); } }
        public int BackStackEntryCount => backStack.Count;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction.Impl(this);
        public void PopBackStack() { if (backStack.Count > 0) { var undo = backStack.Pop(); Phone.Ui.Post(() => { foreach (var u in undo) u(); }); } }
        internal void PushBack(List<Action> undo) => backStack.Push(undo);
        internal void ResumeAll() { foreach (var f in Fragments) f.PerformResume(); }
        internal void PauseAll() { foreach (var f in Fragments) f.PerformPause(); }

        internal void Add(Fragment f, int container, string tag)
        {
            f.Tag = tag; f.Id = container;
            lock (added) added.Add((f, container));
            var parent = container == 0 ? null : activity.FindViewById<ViewGroup>(container);
            f.PerformAdd(activity, parent);
        }
        internal void Remove(Fragment f)
        {
            lock (added) added.RemoveAll(x => x.Fragment == f);
            f.PerformRemove();
        }
        internal void Replace(int container, Fragment f, string tag)
        {
            foreach (var old in Fragments.Where(x => x.Id == container).ToList()) Remove(old);
            Add(f, container, tag);
        }
    }

    public abstract class FragmentTransaction : Java.Lang.Object
    {
        internal sealed class Impl : FragmentTransaction { public Impl(FragmentManager m) : base(m) { } }
        readonly FragmentManager manager;
        readonly List<Action> ops = new List<Action>();
        /// <summary>
        /// This stub has no AddToBackStack, unlike AndroidX, so the flag stays false and Run never
        /// pushes an undo list onto the back stack.
        /// </summary>
        bool toBackStack;
        readonly List<Action> undo = new List<Action>();
        internal FragmentTransaction(FragmentManager m) { manager = m; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(() =>
            {
                var old = manager.Fragments.Where(x => x.Id == containerViewId).ToList();
                manager.Replace(containerViewId, fragment, tag);
                undo.Add(() => { manager.Remove(fragment); foreach (var o in old) manager.Add(o, containerViewId, o.Tag); });
            });
            return this;
        }
        void Run() { foreach (var op in ops) op(); if (toBackStack) manager.PushBack(undo); }
        /// <summary>Schedules the transaction on the UI thread (as Android does).</summary>
        public int Commit() { Phone.Ui.Post(Run); return 0; }
    }

    public class DialogFragment : Fragment
    {
        public const int StyleNormal = 0, StyleNoTitle = 1, StyleNoFrame = 2, StyleNoInput = 3;
        public Dialog Dialog { get; private set; }
        public int Theme { get; private set; }
        public int Style { get; private set; }
        public bool Cancelable { get; set; } = true;
        public void SetStyle(int style, int theme) { Style = style; Theme = theme; }
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Context, Theme);
        public virtual void SetupDialog(Dialog dialog, int style) { }
        public virtual void OnDismiss(Android.Content.IDialogInterface dialog) { if (IsAdded) Activity?.SupportFragmentManager.Remove(this); }
        public virtual void OnCancel(Android.Content.IDialogInterface dialog) { }
        /// <summary>Shows the fragment as a window over the activity.</summary>
        public virtual void Show(FragmentManager manager, string tag)
        {
            // A null manager falls back to the top activity's manager here, where AndroidX would
            // fail on the null manager.
            var f = manager ?? (Phone.TopActivity as FragmentActivity)?.SupportFragmentManager;
            Phone.Ui.Post(() => f.Add(this, 0, tag));
        }
        internal override void PerformAdd(FragmentActivity activity, ViewGroup container)
        {
            Activity = activity;
            state = State.Created;
            OnAttach(activity);
            OnCreate(null);
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(Cancelable);
            SetupDialog(Dialog, Style);
            View = OnCreateView(LayoutInflater.From(activity), null, null);
            if (View != null) { Dialog.SetContentView(View); OnViewCreated(View, null); }
            OnActivityCreated(null);
            Dialog.Dismissed = () => OnDismiss(Dialog);
            Dialog.CancelEvent += (s, e) => OnCancel(Dialog);
            state = State.Started;
            OnStart();
            Dialog.Show();
            if (activity.IsResumed) PerformResume();
        }
        internal override void PerformRemove()
        {
            if (Dialog != null && Dialog.IsShowing) { Dialog.Dismissed = null; Dialog.Dismiss(); }
            base.PerformRemove();
        }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public RecyclerView(Context c, IAttributeSet a) : base(c, a) { }
        Adapter adapter;
        public bool HasFixedSize { get; set; }
        LayoutManager layout;
        /// <summary>
        /// The layout manager is stored but never used here; Rebuild does not consult it for
        /// orientation or placement, unlike AndroidX, where the layout manager positions the rows.
        /// </summary>
        public void SetLayoutManager(LayoutManager layoutManager) { layout = layoutManager; }
        public void SetAdapter(Adapter a)
        {
            adapter?.Views.Remove(this);
            adapter = a;
            a?.Views.Add(this);
            Rebuild();
        }
        /// <summary>The row views (item views of the bound view holders), in adapter order.</summary>
        public IReadOnlyList<Android.Views.View> RowViews => Children;
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        /// <summary>Creates and binds a view holder for every item (a layout pass).</summary>
        public void Rebuild()
        {
            // Unlike AndroidX RecyclerView, which creates holders only for visible rows and
            // recycles them, every item gets a fresh holder on each rebuild.
            RemoveAllViews(); holders.Clear();
            if (adapter == null) return;
            for (int i = 0; i < adapter.ItemCount; i++)
            {
                var vh = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                vh.position = i;
                vh.Owner = this;
                adapter.OnBindViewHolder(vh, i);
                holders.Add(vh);
                AddView(vh.ItemView);
            }
        }
        protected override string State() => base.State() + " rows=" + (adapter?.ItemCount ?? 0);

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Views = new List<RecyclerView>();
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;
            /// <summary>
            /// Each notify call, whatever its position, schedules a full rebuild of every attached
            /// RecyclerView, unlike AndroidX, which updates only the affected rows.
            /// </summary>
            void Changed() { foreach (var v in Views.ToList()) Phone.Ui.Post(v.Rebuild); }
            public void NotifyDataSetChanged() => Changed();
            public void NotifyItemChanged(int position) => Changed();
            public void NotifyItemInserted(int position) => Changed();
            public void NotifyItemRemoved(int position) => Changed();
        }
        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(Android.Views.View itemView) { ItemView = itemView; }
            internal int position = -1;
            internal RecyclerView Owner;
            public Android.Views.View ItemView { get; }
            public int Position => position;
        }
        public abstract class LayoutManager : Java.Lang.Object { }
    }
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1, Horizontal = 0;
        public LinearLayoutManager(Context context) { }
    }
}
