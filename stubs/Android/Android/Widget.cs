// Stands in for Android.Widget: text views, buttons, check boxes, layouts, scroll views, lists and
// spinners with adapters that make their rows as Android does, search view, pickers and Toast.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.StandIn;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum ToastLength { Short = 0, Long = 1 }

    public class TextView : View, ITypeable
    {
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected TextView(IntPtr h, JniHandleOwnership t) : base(h, t) { }
        string text = "";
        public virtual string Text
        {
            get => text;
            set
            {
                var old = text; var nv = value ?? "";
                // Setting the same text returns here and fires no events, unlike Android, whose
                // setText notifies its text watchers on every call.
                if (old == nv) return;
                BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, nv.Length));
                text = nv;
                TextChanged?.Invoke(this, new TextChangedEventArgs(nv, 0, old.Length, nv.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(nv));
                Phone.Changed();
            }
        }
        public string Hint { get; set; }
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public GravityFlags Gravity { get; set; }
        public IMovementMethod MovementMethod { get; set; }
        public Color TextColor { get; private set; } = Color.Black;
        public void SetTextColor(Color color) { TextColor = color; }
        public Android.Content.Res.ColorStateList TextColors => new Android.Content.Res.ColorStateList(TextColor);
        /// <summary>
        /// Only the list's single colour is kept, so one colour applies in every state, unlike
        /// Android, which keeps the whole state list and picks a colour per view state.
        /// </summary>
        public void SetTextColor(Android.Content.Res.ColorStateList colors) { TextColor = colors.Color; }
        public bool TextIsSelectable { get; private set; }
        public void SetTextIsSelectable(bool v) { TextIsSelectable = v; }
        public Typeface Typeface { get; set; } = Typeface.Default;
        public TypefaceStyle TypefaceStyle { get; private set; }
        public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; TypefaceStyle = style; }
        public float TextSize { get; set; } = 14;
        public InputTypes InputType { get; set; }
        /// <summary>Links made by Linkify (phone numbers, mails, web addresses); tapping one opens it.</summary>
        public List<string> Links { get; } = new List<string>();
        public void TypeText(string value) => Text = value;
        protected override void ApplyAttributes(IAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            if (attrs is AttributeSet a) { if (a.Get("text") is string t) text = Res.Text(t); if (a.Get("hint") is string h) Hint = Res.Text(h); }
        }
        protected override string State() => base.State() + (string.IsNullOrEmpty(Text) ? (Hint != null && this is EditText ? " hint=\"" + Hint + "\"" : "") : " \"" + Text.Replace("\n", "\\n") + "\"");
        public override string Describe() => IdName == null && string.IsNullOrEmpty(Text) && !HasClickHandler ? null : base.Describe();
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected internal override bool WantsTap => true;
        protected override void OnTapped() { RequestFocus(); }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Button(IntPtr h, JniHandleOwnership t) : base(h, t) { }
        public override string Describe() => base.Describe() ?? GetType().Name + State();
    }

    public abstract class CompoundButton : Button
    {
        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        bool isChecked;
        IOnCheckedChangeListener listener;
        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                listener?.OnCheckedChanged(this, value);
                (ParentGroup as RadioGroup)?.OnChildChecked(this);
                Phone.Changed();
            }
        }
        public void Toggle() => Checked = !Checked;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) { listener = l; }
        protected internal override bool WantsTap => true;
        protected override void OnTapped() { if (this is RadioButton) Checked = true; else Toggle(); }
        protected override void ApplyAttributes(IAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            if (attrs is AttributeSet a && a.Get("checked") == "true") isChecked = true;
        }
        protected override string State() => base.State() + (Checked ? " [x]" : " [ ]");
        public interface IOnCheckedChangeListener : IJavaObject { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; } public bool IsChecked { get; } }
    }
    public class CheckBox : CompoundButton { public CheckBox(Context c) : base(c) { } public CheckBox(Context c, IAttributeSet a) : base(c, a) { } }
    public class RadioButton : CompoundButton { public RadioButton(Context c, IAttributeSet a) : base(c, a) { } }
    public class Switch : CompoundButton { public Switch(Context c, IAttributeSet a) : base(c, a) { } }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Bitmap Bitmap { get; private set; }
        public int ImageResource { get; private set; }
        public void SetImageBitmap(Bitmap bm) { Bitmap = bm; ImageResource = 0; } // one image at a time, as on Android
        public void SetImageResource(int resId) { ImageResource = resId; Bitmap = null; }
        protected override string State() => base.State() + (ImageResource != 0 ? " img=" + (Res.Name("Drawable", ImageResource) ?? ImageResource.ToString()) : Bitmap != null ? " img=bitmap" : "");
    }
    public class ImageButton : ImageView { public ImageButton(Context c) : base(c) { } public ImageButton(Context c, IAttributeSet a) : base(c, a) { } }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected FrameLayout(IntPtr h, JniHandleOwnership t) : base(h, t) { }
        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            public LayoutParams(ViewGroup.LayoutParams s) : base(s) { }
            public GravityFlags Gravity { get; set; }
        }
    }
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected LinearLayout(IntPtr h, JniHandleOwnership t) : base(h, t) { }
        public Orientation Orientation { get; set; }
        public GravityFlags Gravity { get; private set; }
        public void SetVerticalGravity(GravityFlags g) { Gravity = g; }
        protected override void ApplyAttributes(IAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            // Any inflated LinearLayout without orientation="horizontal" becomes vertical here,
            // unlike Android, where a LinearLayout with no orientation attribute is horizontal.
            if (attrs is AttributeSet a && a.Get("orientation") == "horizontal") Orientation = Orientation.Horizontal; else if (attrs is AttributeSet) Orientation = Orientation.Vertical;
        }
        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            public float Weight { get; set; }
        }
    }
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public GravityFlags Gravity { get; private set; }
        public void SetVerticalGravity(GravityFlags g) { Gravity = g; }
        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            public LayoutParams(ViewGroup.LayoutParams s) : base(s) { }
        }
    }
    public class ScrollView : FrameLayout
    {
        public ScrollView(Context c) : base(c) { } public ScrollView(Context c, IAttributeSet a) : base(c, a) { }
    }
    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context c, IAttributeSet a) : base(c, a) { }
    }
    public class GridLayout : ViewGroup
    {
        public GridLayout(Context c, IAttributeSet a) : base(c, a) { }
        public int ColumnCount { get; set; } public int RowCount { get; set; }
    }
    public class TableLayout : LinearLayout { public TableLayout(Context c, IAttributeSet a) : base(c, a) { } }
    public class TableRow : LinearLayout { public TableRow(Context c, IAttributeSet a) : base(c, a) { } }
    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context c, IAttributeSet a) : base(c, a) { }
        internal void OnChildChecked(CompoundButton b)
        {
            if (!b.Checked) return;
            foreach (var r in Children.OfType<RadioButton>()) if (r != b) r.Checked = false;
        }
    }
    public class DatePicker : FrameLayout, ITypeable
    {
        public DatePicker(Context c) : base(c) { } public DatePicker(Context c, IAttributeSet a) : base(c, a) { }
        public DateTime Date { get; set; } = DateTime.Today;
        public int Year => Date.Year; public int Month => Date.Month - 1; public int DayOfMonth => Date.Day;
        public void UpdateDate(int year, int month, int day) { Date = new DateTime(year, month + 1, day); }
        /// <summary>Types a date as dd.MM.yyyy (or yyyy-MM-dd).</summary>
        public void TypeText(string text) { Date = DateTime.Parse(text, new System.Globalization.CultureInfo("de-DE")); }
        protected override string State() => base.State() + " " + Date.ToString("dd.MM.yyyy");
        public override string Describe() => "datePicker DatePicker" + State();
    }
    public class TimePicker : FrameLayout, ITypeable
    {
        public TimePicker(Context c) : base(c) { } public TimePicker(Context c, IAttributeSet a) : base(c, a) { }
        /// <summary>
        /// Both start at 0, so a new picker shows 00:00, unlike Android, which starts a TimePicker
        /// at the current time.
        /// </summary>
        public int Hour { get; set; } public int Minute { get; set; }
        public bool Is24Hour { get; set; } = true;
        /// <summary>Types a time as HH:mm.</summary>
        public void TypeText(string text) { var p = text.Split(':'); Hour = int.Parse(p[0]); Minute = int.Parse(p[1]); }
        protected override string State() => base.State() + " " + Hour.ToString("00") + ":" + Minute.ToString("00");
        public override string Describe() => "timePicker TimePicker" + State();
    }

    public class SearchView : LinearLayout, ITypeable
    {
        public SearchView(Context c, IAttributeSet a) : base(c, a) { }
        public string Query { get; private set; } = "";
        public bool Iconified { get; set; } = true;
        public void SetQuery(string query, bool submit)
        {
            Query = query ?? "";
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, Query));
            if (submit) QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(true, Query));
        }
        public void OnActionViewExpanded() { Iconified = false; }
        public void TypeText(string text) => SetQuery(text, false);
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
        protected internal override bool WantsTap => true;
        protected override void OnTapped() { OnActionViewExpanded(); RequestFocus(); }
        protected override string State() => base.State() + " query=\"" + Query + "\"";
        public class QueryTextChangeEventArgs : EventArgs { public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; } public bool Handled { get; set; } public string NewText { get; } }
        public class QueryTextSubmitEventArgs : EventArgs { public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; } public bool Handled { get; set; } public string Query { get; } }
    }

    // ---------- adapters ----------
    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(Android.Database.DataSetObserver observer);
        void UnregisterDataSetObserver(Android.Database.DataSetObserver observer);
    }
    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<Android.Database.DataSetObserver> observers = new List<Android.Database.DataSetObserver>();
        protected BaseAdapter() { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public void RegisterDataSetObserver(Android.Database.DataSetObserver o) { lock (observers) observers.Add(o); }
        public void UnregisterDataSetObserver(Android.Database.DataSetObserver o) { lock (observers) observers.Remove(o); }
        /// <summary>Tells the lists showing this adapter to rebuild their rows (on the UI thread).</summary>
        public virtual void NotifyDataSetChanged()
        {
            List<Android.Database.DataSetObserver> os; lock (observers) os = observers.ToList();
            foreach (var o in os) o.OnChanged();
        }
    }
    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => JavaObject.Wrap(this[position]);
    }

    public class ArrayAdapter : BaseAdapter
    {
        protected readonly List<object> items = new List<object>();
        readonly Context context; readonly int resource; int dropDownResource;
        public ArrayAdapter(Context context, int resource) { this.context = context; this.resource = resource; dropDownResource = resource; }
        public ArrayAdapter(Context context, int resource, System.Collections.IList objects) : this(context, resource) { foreach (var o in objects) items.Add(o); }
        public override int Count { get { lock (items) return items.Count; } }
        /// <summary>
        /// A position outside the list gives null here, unlike Android, whose ArrayAdapter.getItem
        /// throws for an index out of range.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) { lock (items) return position >= 0 && position < items.Count ? JavaObject.Wrap(items[position]) : null; }
        public override long GetItemId(int position) => position;
        /// <summary>
        /// A new row is inflated on every call and convertView is ignored, unlike Android, which
        /// reuses a passed convertView instead of inflating again.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) => Row(resource, position, parent);
        View Row(int layout, int position, ViewGroup parent)
        {
            var v = LayoutInflater.From(context ?? parent?.Context).Inflate(layout, null);
            // If the row is not itself a TextView, the first TextView found inside it gets the
            // text. Android's ArrayAdapter with only a layout resource throws instead when the row
            // is not a TextView.
            var tv = v as TextView ?? Phone.AllViews(v).OfType<TextView>().FirstOrDefault();
            if (tv != null) lock (items) tv.Text = items[position]?.ToString();
            return v;
        }
    }
    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, objects.ToList()) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, objects) { }
    }

    /// <summary>A view showing an adapter's rows (ListView, GridView) or one selected row (Spinner).</summary>
    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context c) : base(c) { }
        protected AdapterView(Context c, IAttributeSet a) : base(c, a) { }
        internal IAdapter RawAdapter;
        public int Count => RawAdapter?.Count ?? 0;
        public int FirstVisiblePosition { get; protected set; }
        public Java.Lang.Object GetItemAtPosition(int position) => position >= 0 && position < Count ? RawAdapter.GetItem(position) : null;
        public long GetItemIdAtPosition(int position) => RawAdapter?.GetItemId(position) ?? -1;
        public View EmptyView { get; set; }
        int selected = -1;
        public int SelectedItemPosition => selected;
        public Java.Lang.Object SelectedItem => GetItemAtPosition(selected);
        public long SelectedItemId => selected >= 0 ? GetItemIdAtPosition(selected) : long.MinValue;
        public View SelectedView { get; protected set; }
        public virtual void SetSelection(int position)
        {
            if (position < 0 || position >= Count) return;
            var changed = selected != position;
            selected = position;
            OnSelectionChanged();
            var handler = ItemSelected;
            if (handler != null) Delivered = position;
            if (changed || this is AbsSpinner) handler?.Invoke(this, new ItemSelectedEventArgs(this, SelectedView, position, GetItemIdAtPosition(position)));
        }
        /// <summary>The last position reported to a listener: Android reports a selection made before layout once a listener is set.</summary>
        internal int Delivered = -1;
        internal void SetSelectionQuiet(int position) => selected = position;
        protected virtual void OnSelectionChanged() { }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        /// <summary>The row view shown for a position (lists) or null.</summary>
        public virtual View RowView(int position) => GetChildAt(position);
        public virtual int PositionOfRow(View row) => IndexOfChild(row);
        public bool PerformItemClick(int position)
        {
            if (position < 0 || position >= Count) return false;
            if (this is AbsSpinner) { SetSelection(position); return true; }
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, RowView(position), position, GetItemIdAtPosition(position)));
            return ItemClick != null;
        }
        public bool PerformItemLongClick(int position)
        {
            if (position < 0 || position >= Count || ItemLongClick == null) return false;
            ItemLongClick(this, new ItemLongClickEventArgs(true, this, RowView(position), position, GetItemIdAtPosition(position)));
            return true;
        }
        /// <summary>Asks the adapter for every row again (what a layout pass does on a phone).</summary>
        public virtual void Rebuild()
        {
            RemoveAllViews();
            var a = RawAdapter;
            if (a == null) return;
            // A row is made for every position at once, unlike a phone, which asks the adapter
            // only for the rows that fit on screen.
            for (int i = 0; i < a.Count; i++) { var v = a.GetView(i, null, this); if (v != null) AddView(v); }
            if (EmptyView != null) EmptyView.Visibility = a.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }
        protected override string State() => base.State() + " rows=" + Count;

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
        }
        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
            public bool Handled { get; set; } public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
        }
        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
        }
    }
    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context c) : base(c) { }
        protected AdapterView(Context c, IAttributeSet a) : base(c, a) { }
        public virtual T Adapter
        {
            get => RawAdapter as T;
            set
            {
                RawAdapter?.UnregisterDataSetObserver(obs);
                RawAdapter = value;
                if (this is AbsSpinner) SetSelectionQuiet(-1);  // a new adapter starts at its first row, reported as on a phone
                obs ??= new Android.Database.DataSetObserver.Callback(() => Phone.Ui.Post(Rebuild));
                value?.RegisterDataSetObserver(obs);
                Rebuild();
            }
        }
        Android.Database.DataSetObserver obs;
    }
    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context c) : base(c) { }
        protected AbsListView(Context c, IAttributeSet a) : base(c, a) { }
        public bool FastScrollEnabled { get; set; }
        public event EventHandler<ScrollEventArgs> Scroll;
        public override void SetSelection(int position)
        {
            if (position < 0 || position >= Count) return;
            FirstVisiblePosition = position;
            // The visible count reported is every row from the position to the end. For example,
            // 10 rows and position 3 report 7 visible of 10 total.
            Scroll?.Invoke(this, new ScrollEventArgs(this, position, Math.Max(0, Count - position), Count));
        }
        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(AbsListView view, int first, int visible, int total) { View = view; FirstVisibleItem = first; VisibleItemCount = visible; TotalItemCount = total; }
            public AbsListView View { get; } public int FirstVisibleItem { get; } public int VisibleItemCount { get; } public int TotalItemCount { get; }
        }
    }
    public class ListView : AbsListView
    {
        public ListView(Context c) : base(c) { } public ListView(Context c, IAttributeSet a) : base(c, a) { }
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        protected AbsSpinner(Context c) : base(c) { }
        protected AbsSpinner(Context c, IAttributeSet a) : base(c, a) { }
        public string Prompt { get; set; }
        /// <summary>A spinner shows its selected row; the others appear in the dropdown window when tapped.</summary>
        public override void Rebuild()
        {
            var count = Count;
            if (count == 0) { SetSelectionQuiet(-1); RemoveAllViews(); SelectedView = null; return; }
            var first = SelectedItemPosition < 0 || SelectedItemPosition >= count;
            if (first) SetSelectionQuiet(0);
            OnSelectionChanged();
            if (first) { Delivered = -1; Phone.Ui.Post(() => { var p = SelectedItemPosition; if (p >= 0 && Count > p && Delivered != p) SetSelection(p); }); }
        }
        protected override void OnSelectionChanged()
        {
            RemoveAllViews();
            if (RawAdapter == null || SelectedItemPosition < 0) return;
            SelectedView = RawAdapter.GetView(SelectedItemPosition, null, this);
            if (SelectedView != null) AddView(SelectedView);
        }
        public override View RowView(int position) => position == SelectedItemPosition ? SelectedView : null;
        public override int PositionOfRow(View row) => SelectedItemPosition;
        public override bool PerformClick()
        {
            if (!Enabled) return false;
            base.PerformClick();
            if (Count > 0) new SpinnerPopup(this).Show();
            return true;
        }
        protected internal override bool WantsTap => true;
        protected override string State() => (Enabled ? "" : " [disabled]") + " \"" + SelectedItem?.ToString() + "\" of " + Count;
        public override string Describe() => (IdName ?? "-") + " " + GetType().Name + State();
    }
    public class Spinner : AbsSpinner
    {
        public Spinner(Context c) : base(c) { } public Spinner(Context c, IAttributeSet a) : base(c, a) { }
    }
    /// <summary>The dropdown of a spinner: a window listing the entries; tapping one selects it.</summary>
    sealed class SpinnerPopup : IPhoneWindow
    {
        readonly AbsSpinner spinner; readonly ListView list;
        public SpinnerPopup(AbsSpinner s)
        {
            spinner = s;
            list = new ListView(s.Context) { IdName = "select_dialog_listview" };
            for (int i = 0; i < s.Count; i++)
            {
                int pos = i;
                var row = new TextView(s.Context) { Text = s.GetItemAtPosition(i)?.ToString() };
                row.Click += (o, e) => { Dismiss(); spinner.SetSelection(pos); };
                list.AddView(row);
            }
        }
        public string Title => spinner.Prompt ?? spinner.IdName;
        public View ContentView => list;
        public bool IsShowing { get; private set; }
        public void Show() { IsShowing = true; Phone.Show(this); }
        public void Dismiss() { IsShowing = false; Phone.Hide(this); }
        public void Cancel() => Dismiss();
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        /// <summary>
        /// The context and the duration are ignored; Short and Long give the same toast here.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        /// <summary>
        /// Nothing appears on screen here, unlike Android, which shows the toast for its duration.
        /// The text is only added to Phone.Toasts and written to Phone's output.
        /// </summary>
        public void Show() { lock (Phone.Toasts) Phone.Toasts.Add(text); Phone.Write("toast: " + text); Phone.Changed(); }
    }
}

namespace Android.Runtime
{
    /// <summary>Wraps any .NET value as a Java object (what adapters hand out as items).</summary>
    public sealed class JavaObject : Java.Lang.Object
    {
        public JavaObject(object value) { Value = value; }
        public object Value { get; }
        public static Java.Lang.Object Wrap(object v) => v == null ? null : v as Java.Lang.Object ?? (v is string s ? new Java.Lang.String(s) : new JavaObject(v));
        public override string ToString() => Value?.ToString();
        public override bool Equals(object o) => o is JavaObject j && Equals(j.Value, Value);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }
}
