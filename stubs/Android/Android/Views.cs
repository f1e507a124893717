// Stands in for Android.Views: View (state, events, tree), ViewGroup, LayoutInflater (builds views from
// Resources/layout XML), menus (from Resources/menu XML), Window, KeyEvent and their enums.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.StandIn;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    [Flags] public enum GravityFlags { Bottom = 80, Right = 5, CenterVertical = 16, Center = 17, FillVertical = 112, Start = 8388611, AxisPullBefore = 2 }
    [Flags] public enum ShowAsAction { Always = 2 }
    public enum WindowFeatures { NoTitle = 1 }
    [Flags] public enum WindowManagerFlags { KeepScreenOn = 128 }
    public enum Keycode { Back = 4, Menu = 82 }
    public enum KeyEventActions { Down = 0, Up = 1 }

    public interface IViewParent : IJavaObject { }
    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        bool IsChecked { get; }
        IMenuItem SetChecked(bool value);
        IMenuItem SetVisible(bool value);
        void SetShowAsAction(ShowAsAction action);
        View ActionView { get; set; }
    }
    public interface IMenu : IJavaObject
    {
        IMenuItem FindItem(int id);
    }

    /// <summary>A view: keeps its state, raises its events, and lives in a tree.</summary>
    [Register("android/view/View", DoNotGenerateAcw = true)]
    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { ApplyAttributes(attrs); }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { bound = true; }
        /// <summary>A library's view bound from Java: its Java side may draw it (IJavaSideView).</summary>
        readonly bool bound;

        public Context Context { get; internal set; }
        /// <summary>
        /// Ids start at 0 here, not at Android's NO_ID (-1), and FindViewTraversal treats 0 as no
        /// id, so a search for id 0 finds nothing.
        /// </summary>
        public int Id { get; set; }
        /// <summary>The name of the id (from Resource.Id), for finding views by name.</summary>
        public string IdName { get; set; }
        public ViewGroup ParentGroup { get; internal set; }
        public IViewParent Parent => ParentGroup;
        public View RootView { get { var v = this; while (v.ParentGroup != null) v = v.ParentGroup; return v; } }
        ViewStates visibility;
        public virtual ViewStates Visibility { get => visibility; set { visibility = value; Phone.Changed(); } }
        public virtual bool Enabled { get; set; } = true;
        public bool Focusable { get; set; } = true;
        public bool IsFocused { get; private set; }
        public Java.Lang.Object Tag { get; set; }
        public string ContentDescription { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public bool NestedScrollingEnabled { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public Drawable Background { get; set; }
        public Color? BackgroundColor { get; private set; }
        public int BackgroundResource { get; private set; }
        public void SetBackgroundColor(Color color) { BackgroundColor = color; }
        public void SetBackgroundDrawable(Drawable d) { Background = d; }
        public void SetBackgroundResource(int id) { BackgroundResource = id; }
        int scrollX, scrollY;
        public int ScrollX { get => scrollX; set { var o = scrollX; scrollX = value; ScrollChange?.Invoke(this, new ScrollChangeEventArgs(scrollX, scrollY, o, scrollY)); } }
        public int ScrollY { get => scrollY; set { var o = scrollY; scrollY = value; ScrollChange?.Invoke(this, new ScrollChangeEventArgs(scrollX, scrollY, scrollX, o)); } }
        public int Top { get; private set; }
        public void OffsetTopAndBottom(int offset) { Top += offset; }
        /// <summary>No real layout: a view is as wide as the screen and 48 dp high unless its LayoutParams say otherwise.</summary>
        public int Width => LayoutParameters != null && LayoutParameters.Width > 0 ? LayoutParameters.Width : DisplayMetrics.Screen.WidthPixels;
        public int Height => LayoutParameters != null && LayoutParameters.Height > 0 ? LayoutParameters.Height : (int)(48 * DisplayMetrics.Screen.Density);
        /// <summary>
        /// The body is empty, so nothing is drawn, unlike Android's draw, which paints the
        /// background and then the content.
        /// </summary>
        public virtual void Draw(Canvas canvas) { }

        public bool IsShown
        {
            // Android's isShown also gives false for a view that is not attached to a window. This
            // loop only checks visibility, so a detached visible view gives true.
            get { for (var v = this; v != null; v = v.ParentGroup) if (v.Visibility != ViewStates.Visible) return false; return true; }
        }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;
        public bool HasClickHandler => Click != null;
        public bool HasLongClickHandler => LongClick != null;

        /// <summary>Runs the click as a tap does (false when nobody listens).</summary>
        public virtual bool PerformClick()
        {
            // Android's performClick calls the listener whatever the enabled state. Here a
            // disabled view returns false without calling it, and no click sound is played.
            if (!Enabled) return false;
            OnTapped();
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }
        protected virtual void OnTapped() { }
        public bool PerformLongClick()
        {
            // A disabled view or one with no listener gives false here. Android's performLongClick
            // does not check enabled, and without a listener it may show a context menu.
            if (!Enabled || LongClick == null) return false;
            LongClick(this, new LongClickEventArgs(true));
            return true;
        }
        /// <summary>A finger tap: the view itself, else the nearest parent that listens, else the list row it is in.</summary>
        public virtual void Tap()
        {
            for (View v = this, child = null; v != null; child = v, v = v.ParentGroup)
            {
                if (!v.Enabled) return;
                if (v.HasClickHandler || v.WantsTap) { v.PerformClick(); return; }
                if (v is Android.Widget.AdapterView list && child != null) { list.PerformItemClick(list.PositionOfRow(child)); return; }
            }
        }
        /// <summary>Views that act on a tap without click listeners (checkboxes, spinners, edit fields).</summary>
        protected internal virtual bool WantsTap => false;
        public virtual void LongTap()
        {
            for (View v = this, child = null; v != null; child = v, v = v.ParentGroup)
            {
                if (v.HasLongClickHandler) { v.PerformLongClick(); return; }
                if (v is Android.Widget.AdapterView list && child != null) { list.PerformItemLongClick(list.PositionOfRow(child)); return; }
            }
        }
        /// <summary>
        /// Focusable and visibility are ignored, so this always succeeds. Android's requestFocus
        /// returns false for a view that cannot take focus.
        /// </summary>
        public bool RequestFocus()
        {
            if (IsFocused) return true;
            foreach (var v in Android.StandIn.Phone.AllViews(RootView).Where(v => v.IsFocused && v != this)) v.SetFocus(false);
            SetFocus(true);
            return true;
        }
        public void ClearFocus() { if (IsFocused) SetFocus(false); }
        void SetFocus(bool f) { IsFocused = f; FocusChange?.Invoke(this, new FocusChangeEventArgs(f)); }

        public View FindViewById(int id) => FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);
        internal virtual View FindViewTraversal(int id) => id != 0 && Id == id ? this : null;

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        internal void ReadAttributes(IAttributeSet a) => ApplyAttributes(a);
        /// <summary>Reads the common android:* attributes of a layout element.</summary>
        protected virtual void ApplyAttributes(IAttributeSet attrs)
        {
            if (attrs is not AttributeSet a) return;
            var id = a.Get("id");
            if (id != null) { Id = Res.IdRef(id); IdName = id.Substring(id.IndexOf('/') + 1); }
            switch (a.Get("visibility")) { case "gone": Visibility = ViewStates.Gone; break; case "invisible": Visibility = ViewStates.Invisible; break; }
            if (a.Get("enabled") == "false") Enabled = false;
            if (a.Get("contentDescription") is string cd) ContentDescription = Res.Text(cd);
            if (a.Get("tag") is string tag) Tag = tag;
        }

        /// <summary>One line for the screen dump, or null for plain layout containers.</summary>
        public virtual string Describe()
        {
            if (bound && Java.Interop.JavaSide.TargetOf(Handle) is IJavaSideView js) return js.Describe(this);
            var state = State();
            if (IdName == null && state == "" && !HasClickHandler) return null;
            return (IdName ?? "-") + " " + GetType().Name + state + (HasClickHandler ? " (tap)" : "");
        }
        protected virtual string State() => (Enabled ? "" : " [disabled]") + (Visibility == ViewStates.Invisible ? " [invisible]" : "");
        public override string ToString() => GetType().Name + (IdName != null ? "#" + IdName : "");

        public class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
        public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }
        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(int x, int y, int oldX, int oldY) { ScrollX = x; ScrollY = y; OldScrollX = oldX; OldScrollY = oldY; }
            public int ScrollX { get; } public int ScrollY { get; } public int OldScrollX { get; } public int OldScrollY { get; }
        }
    }

    public abstract class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();
        protected ViewGroup(Context context) : base(context) { }
        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public int ChildCount { get { lock (children) return children.Count; } }
        public View GetChildAt(int index) { lock (children) return index >= 0 && index < children.Count ? children[index] : null; }
        public IReadOnlyList<View> Children { get { lock (children) return children.ToList(); } }
        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            // A null child is ignored here, where Android throws IllegalArgumentException.
            if (child == null) return;
            // A child that already has a parent is moved to this group. Android throws
            // IllegalStateException and asks the caller to remove it first.
            child.ParentGroup?.RemoveView(child);
            lock (children) { if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child); }
            child.ParentGroup = this;
            child.LayoutParameters ??= GenerateLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            Phone.Changed();
        }
        /// <summary>Android's generateLayoutParams: the nearest LayoutParams class of this container.</summary>
        internal LayoutParams GenerateLayoutParams(int width, int height)
        {
            for (var t = GetType(); t != null; t = t.BaseType)
                if (t.GetNestedType("LayoutParams")?.GetConstructor(new[] { typeof(int), typeof(int) }) is System.Reflection.ConstructorInfo c)
                    return (LayoutParams)c.Invoke(new object[] { width, height });
            return new LayoutParams(width, height);
        }
        public void AddView(View child, LayoutParams lp) { child.LayoutParameters = lp; AddView(child); }
        public virtual void RemoveView(View child) { lock (children) if (children.Remove(child)) child.ParentGroup = null; Phone.Changed(); }
        public virtual void RemoveAllViews() { lock (children) { foreach (var c in children) c.ParentGroup = null; children.Clear(); } Phone.Changed(); }
        public int IndexOfChild(View child) { lock (children) return children.IndexOf(child); }
        internal override View FindViewTraversal(int id)
        {
            if (id != 0 && Id == id) return this;
            foreach (var c in Children) { var r = c.FindViewTraversal(id); if (r != null) return r; }
            return null;
        }

        [Register("android/view/ViewGroup$LayoutParams", DoNotGenerateAcw = true)]
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            /// <summary>
            /// A null source gives MatchParent by WrapContent here, where Android fails on null.
            /// </summary>
            public LayoutParams(LayoutParams source) : this(source?.Width ?? MatchParent, source?.Height ?? WrapContent) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }
        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() : base(null) { }
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    /// <summary>The attributes of one layout element.</summary>
    public sealed class AttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly XElement e;
        public AttributeSet(XElement element) { e = element; }
        public string Get(string name) => (string)e.Attribute(Res.AndroidNs + name) ?? (string)e.Attribute(Res.AppNs + name);
    }

    /// <summary>Builds view objects from Resources/layout XML: element name = view class, android:id = Resource.Id.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        protected LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = PlatformLayout(resource);
            if (view == null)
            {
                var xml = Res.Xml("layout", resource) ?? throw new InvalidOperationException("layout not found: " + resource + " (" + Res.Name("Layout", resource) + ")");
                view = Build(xml, root, attachToRoot);
                if (attachToRoot && root != null) return root;
                return view;
            }
            if (attachToRoot && root != null) { root.AddView(view); return root; }
            return view;
        }

        View PlatformLayout(int resource)
        {
            if (resource == Android.Resource.Layout.SimpleSpinnerItem || resource == Android.Resource.Layout.SimpleSpinnerDropDownItem
                || resource == Android.Resource.Layout.SimpleListItem1 || resource == Android.Resource.Layout.SimpleListItemChecked)
                return new Android.Widget.TextView(context) { Id = Android.Resource.Id.Text1, IdName = "text1" };
            return null;
        }

        View Build(XElement xml, ViewGroup root, bool attach)
        {
            if (xml.Name.LocalName == "merge")
            {
                foreach (var c in xml.Elements()) AddChild(root, c);
                return root;
            }
            var view = Create(xml);
            if (root != null) view.LayoutParameters = Params(root, xml);
            if (attach && root != null) root.AddView(view);
            if (view is ViewGroup g) foreach (var c in xml.Elements()) AddChild(g, c);
            return view;
        }

        void AddChild(ViewGroup parent, XElement c)
        {
            switch (c.Name.LocalName)
            {
                case "include":
                    var name = ((string)c.Attribute("layout") ?? "").Replace("@layout/", "");
                    var inc = Res.Xml("layout", name);
                    if (inc == null) return;
                    var before = parent.ChildCount;
                    var v = Build(inc, parent, true);
                    // Only android:id on the include tag overrides the included root. Android also
                    // applies layout_width and layout_height given on the include.
                    if (v != parent && c.Attribute(Res.AndroidNs + "id") is XAttribute id) { v.Id = Res.IdRef(id.Value); v.IdName = id.Value.Substring(id.Value.IndexOf('/') + 1); }
                    return;
                // These elements are dropped. In Android, requestFocus gives the enclosing view
                // focus and tag sets a keyed tag on it.
                case "requestFocus": case "tag": return;
            }
            var child = Create(c);
            child.LayoutParameters = Params(parent, c);
            parent.AddView(child);
            if (child is ViewGroup g) foreach (var cc in c.Elements()) AddChild(g, cc);
        }

        /// <summary>A view inflated into a parent gets the parent's LayoutParams from layout_width/layout_height.</summary>
        static ViewGroup.LayoutParams Params(ViewGroup parent, XElement xml)
        {
            var a = new AttributeSet(xml);
            return parent.GenerateLayoutParams(Dimension(a.Get("layout_width")), Dimension(a.Get("layout_height")));
        }
        static int Dimension(string value)
        {
            switch (value)
            {
                case "match_parent": case "fill_parent": return ViewGroup.LayoutParams.MatchParent;
                case null: case "wrap_content": return ViewGroup.LayoutParams.WrapContent;
            }
            var m = System.Text.RegularExpressions.Regex.Match(value, @"^([\d.]+)(dp|dip|sp|px)$");
            if (!m.Success) return ViewGroup.LayoutParams.WrapContent;
            var n = float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            // sp is scaled by Density here rather than by ScaledDensity as in Android. Other units
            // and @dimen references end up as WrapContent instead of being resolved.
            return (int)(m.Groups[2].Value == "px" ? n : n * Android.Util.DisplayMetrics.Screen.Density);
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The C# view class of a layout element name.</summary>
        public static Type ViewType(string element)
        {
            lock (types)
            {
                if (types.TryGetValue(element, out var t)) return t;
                var candidates = element.Contains('.') ? new[] { element } : new[] { "Android.Widget." + element, "Android.Views." + element, "Android.Webkit." + element };
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (asm.IsDynamic) continue;
                    foreach (var c in candidates)
                    {
                        t = asm.GetType(c, false, true);
                        if (t != null && typeof(View).IsAssignableFrom(t)) break;
                        t = null;
                    }
                    if (t != null) break;
                }
                if (t == null)
                {
                    var simple = element.Substring(element.LastIndexOf('.') + 1);
                    t = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                        .FirstOrDefault(x => x.Name == simple && typeof(View).IsAssignableFrom(x) && !x.IsAbstract);
                }
                // An element with no matching class becomes a FrameLayout or a plain View.
                // Android's inflater throws InflateException.
                t ??= element.EndsWith("Layout") || element.EndsWith("View") && !element.EndsWith("TextView") ? typeof(Android.Widget.FrameLayout) : typeof(View);
                return types[element] = t;
            }
        }

        View Create(XElement xml)
        {
            var name = xml.Name.LocalName == "view" ? (string)xml.Attribute("class") : xml.Name.LocalName;
            var type = ViewType(name);
            var attrs = new AttributeSet(xml);
            View v;
            var c2 = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (c2 != null) v = (View)c2.Invoke(new object[] { context, attrs });
            else
            {
                var c1 = type.GetConstructor(new[] { typeof(Context) });
                // A class with neither expected constructor is replaced by a FrameLayout, where
                // Android's inflater throws.
                v = c1 != null ? (View)c1.Invoke(new object[] { context }) : new Android.Widget.FrameLayout(context);
            }
            if (v.Context == null) v.Context = context;
            if (c2 == null || v.IdName == null) v.ReadAttributes(attrs);
            return v;
        }
    }


    /// <summary>An options menu (or a bottom navigation menu) built from Resources/menu XML.</summary>
    public class Menu : Java.Lang.Object, IMenu
    {
        public readonly List<MenuItem> Items = new List<MenuItem>();
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id) ?? Items.Select(i => i.SubMenu?.FindItem(id)).FirstOrDefault(i => i != null);
        public void Clear() => Items.Clear();
        public IEnumerable<MenuItem> All => Items.SelectMany(i => new[] { i }.Concat(i.SubMenu?.All ?? Enumerable.Empty<MenuItem>()));
    }
    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int id, string idName, string title) { ItemId = id; IdName = idName; TitleFormatted = title; }
        public int ItemId { get; }
        public string IdName { get; }
        public string TitleFormatted { get; private set; }
        public string Title => TitleFormatted;
        public bool IsChecked { get; private set; }
        public bool IsCheckable { get; set; }
        public bool IsVisible { get; private set; } = true;
        public Menu SubMenu { get; set; }
        public View ActionView { get; set; }
        public IMenuItem SetChecked(bool value) { IsChecked = value; return this; }
        public IMenuItem SetVisible(bool value) { IsVisible = value; return this; }
        /// <summary>
        /// The action is ignored and not recorded on the item.
        /// </summary>
        public void SetShowAsAction(ShowAsAction action) { }
        public override string ToString() => (IdName ?? ItemId.ToString()) + " \"" + Title + "\"" + (IsChecked ? " [checked]" : "") + (IsVisible ? "" : " [hidden]");
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;
        public MenuInflater(Context context) { this.context = context; }
        /// <summary>Adds the items of Resources/menu/&lt;name&gt;.xml to the menu.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var xml = Res.Xml("menu", menuRes);
            if (xml == null || menu is not Menu m) return;
            Fill(xml, m, context);
        }
        internal static void Fill(XElement xml, Menu m, Context context)
        {
            // Only id, title, visible, checked, submenus and actionViewClass are read. Android
            // also reads checkable, icon, orderInCategory and group settings, so IsCheckable stays
            // false here and items keep their XML order.
            foreach (var e in xml.Descendants().Where(x => x.Name.LocalName == "item" && x.Parent == xml || x.Name.LocalName == "item" && x.Parent?.Name.LocalName == "group" && x.Parent.Parent == xml))
            {
                var idText = (string)e.Attribute(Res.AndroidNs + "id");
                var item = new MenuItem(Res.IdRef(idText), idText?.Substring(idText.IndexOf('/') + 1), Res.Text((string)e.Attribute(Res.AndroidNs + "title")));
                if ((string)e.Attribute(Res.AndroidNs + "visible") == "false") item.SetVisible(false);
                if ((string)e.Attribute(Res.AndroidNs + "checked") == "true") item.SetChecked(true);
                var sub = e.Elements().FirstOrDefault(x => x.Name.LocalName == "menu");
                if (sub != null) { item.SubMenu = new Menu(); Fill(sub, item.SubMenu, context); }
                // app:actionViewClass: the item carries a view (e.g. a search view) the app fetches with GetActionView
                if ((string)e.Attribute(Res.AppNs + "actionViewClass") is string cls && context != null)
                {
                    var t = LayoutInflater.ViewType(cls);
                    item.ActionView = (View)(t.GetConstructor(new[] { typeof(Context) })?.Invoke(new object[] { context }));
                    if (item.ActionView != null) item.ActionView.IdName ??= item.IdName;
                }
                m.Items.Add(item);
            }
        }
    }

    public abstract class Window : Java.Lang.Object
    {
        public View DecorView { get; protected set; }
        public WindowManagerFlags Flags { get; private set; }
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { Flags = (Flags & ~mask) | (flags & mask); }
    }
    /// <summary>The window of an activity or dialog: its decor view holds the content.</summary>
    public sealed class PhoneWindow : Window
    {
        /// <summary>
        /// The decor view here is itself the content frame. In Android the frame with id content is
        /// a descendant of the decor view.
        /// </summary>
        public PhoneWindow(Context context) { DecorView = new Android.Widget.FrameLayout(context) { IdName = "content" }; }
    }

    public interface IWindowManager : IJavaObject { Display DefaultDisplay { get; } }
    public sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager { public Display DefaultDisplay { get; } = new Display(); }
    public class Display : Java.Lang.Object
    {
        public void GetRealMetrics(DisplayMetrics outMetrics) => outMetrics.CopyFrom(DisplayMetrics.Screen);
    }
}
