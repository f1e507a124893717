// Stands in for Google.Android.Material: bottom navigation (menu from Resources/menu via app:menu),
// bottom sheets (BottomSheetDialog, BottomSheetDialogFragment, BottomSheetBehavior with its states).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView : FrameLayout
    {
        readonly BottomNavigationMenuView menuView;
        IOnNavigationItemSelectedListener listener;
        public BottomNavigationView(Context c, IAttributeSet a) : base(c, a)
        {
            menuView = new BottomNavigationMenuView(c);
            AddView(menuView);
            if (a is AttributeSet s && s.Get("menu") is string m && m.StartsWith("@menu/"))
                if (Res.Xml("menu", m.Substring(6)) is System.Xml.Linq.XElement x) { MenuInflater.Fill(x, Menu, c); Rebuild(); }
        }
        public global::Android.Views.Menu Menu { get; } = new global::Android.Views.Menu();
        public void InflateMenu(int res) { new MenuInflater(Context).Inflate(res, Menu); Rebuild(); }
        void Rebuild()
        {
            menuView.RemoveAllViews();
            foreach (var item in Menu.Items)
            {
                var v = new BottomNavigationItemView(Context) { ItemData = item, IdName = item.IdName, Id = item.ItemId };
                v.AddView(new TextView(Context) { Text = item.Title, IdName = "largeLabel", Id = Res.Value("Id", "largeLabel") });
                v.AddView(new TextView(Context) { Text = item.Title, IdName = "smallLabel", Id = Res.Value("Id", "smallLabel"), Visibility = ViewStates.Gone });
                v.Click += (s, e) => Select(item);
                menuView.AddView(v);
            }
            if (Menu.Items.Count > 0 && !Menu.Items.Any(i => i.IsChecked)) Menu.Items[0].SetChecked(true);
        }
        public int SelectedItemId
        {
            get => Menu.Items.FirstOrDefault(i => i.IsChecked)?.ItemId ?? 0;
            set { var i = Menu.Items.FirstOrDefault(x => x.ItemId == value); if (i != null) Select(i); }
        }
        /// <summary>What tapping an item does: the listener decides whether it becomes the checked one.</summary>
        public void Select(global::Android.Views.MenuItem item)
        {
            var ok = listener?.OnNavigationItemSelected(item) ?? true;
            var args = new NavigationItemSelectedEventArgs(true, item);
            NavigationItemSelected?.Invoke(this, args);
            if (ok && args.Handled) { foreach (var i in Menu.Items) i.SetChecked(i == item); Phone.Changed(); }
        }
        public void SetOnNavigationItemSelectedListener(IOnNavigationItemSelectedListener l) { listener = l; }
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;
        public interface IOnNavigationItemSelectedListener : global::Android.Runtime.IJavaObject { bool OnNavigationItemSelected(IMenuItem item); }
        public class NavigationItemSelectedEventArgs : EventArgs { public NavigationItemSelectedEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; } public bool Handled { get; set; } public IMenuItem Item { get; } }
        public override string Describe() => (IdName ?? "-") + " BottomNavigationView [" + string.Join(", ", Menu.Items.Select(i => (i.IsChecked ? "*" : "") + i.IdName)) + "]";
    }
    public class BottomNavigationMenuView : ViewGroup
    {
        public BottomNavigationMenuView(Context c) : base(c) { } public BottomNavigationMenuView(Context c, IAttributeSet a) : base(c, a) { }
        public override string Describe() => null;
    }
    public class BottomNavigationItemView : FrameLayout
    {
        public BottomNavigationItemView(Context c) : base(c) { } public BottomNavigationItemView(Context c, IAttributeSet a) : base(c, a) { }
        public IMenuItem ItemData { get; internal set; }
        public void SetChecked(bool v) => ItemData?.SetChecked(v);
    }
}

namespace Google.Android.Material.BottomSheet
{
    public class BottomSheetBehavior : AndroidX.CoordinatorLayout.Widget.CoordinatorLayout.Behavior
    {
        public const int StateDragging = 1, StateSettling = 2, StateExpanded = 3, StateCollapsed = 4, StateHidden = 5, StateHalfExpanded = 6, PeekHeightAuto = -1;
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, BottomSheetBehavior> all = new System.Runtime.CompilerServices.ConditionalWeakTable<object, BottomSheetBehavior>();
        View sheet; int state = StateCollapsed; BottomSheetCallback callback;
        public static BottomSheetBehavior From(Java.Lang.Object view) => all.GetValue(view, v => new BottomSheetBehavior { sheet = v as View });
        public int PeekHeight { get; set; }
        public bool Hideable { get; set; }
        public bool SkipCollapsed { get; set; }
        /// <summary>Changing the state tells the callback; a hidden sheet closes its dialog.</summary>
        public int State
        {
            get => state;
            set
            {
                if (state == value) return;
                state = value;
                callback?.OnStateChanged(sheet, value);
                // A hidden sheet dismisses its dialog here, while Material's BottomSheetDialog
                // cancels it, so cancel listeners and OnCancel do not run in this stub.
                if (value == StateHidden) Phone.Windows.OfType<BottomSheetDialog>().LastOrDefault(d => Phone.AllViews(d.Window.DecorView).Contains(sheet))?.Dismiss();
            }
        }
        /// <summary>
        /// There is no dragging in this stub, so OnSlide is never called on the callback, unlike
        /// Material, which reports slide offsets while the sheet moves.
        /// </summary>
        public void SetBottomSheetCallback(BottomSheetCallback cb) { callback = cb; }
        public abstract class BottomSheetCallback : Java.Lang.Object
        {
            public abstract void OnSlide(View bottomSheet, float slideOffset);
            public abstract void OnStateChanged(View bottomSheet, int newState);
        }
    }

    /// <summary>A dialog whose content sits in a sheet view with the id design_bottom_sheet.</summary>
    public class BottomSheetDialog : AndroidX.AppCompat.App.AppCompatDialog
    {
        /// <summary>
        /// The theme argument is ignored here, while Material applies it to the dialog.
        /// </summary>
        public BottomSheetDialog(Context context, int theme) : base(context) { }
        internal FrameLayout Sheet { get; private set; }
        public BottomSheetBehavior Behavior => Sheet == null ? null : BottomSheetBehavior.From(Sheet);
        public override void SetContentView(View view)
        {
            Sheet = new FrameLayout(Context) { Id = Res.Value("Id", "design_bottom_sheet"), IdName = "design_bottom_sheet" };
            var coordinator = new AndroidX.CoordinatorLayout.Widget.CoordinatorLayout(Context) { IdName = "coordinator" };
            coordinator.AddView(Sheet);
            Sheet.AddView(view);
            base.SetContentView(coordinator);
        }
        public override void Show() { base.Show(); if (Behavior != null && Behavior.State != BottomSheetBehavior.StateExpanded) { } }
    }
    public class BottomSheetDialogFragment : AndroidX.AppCompat.App.AppCompatDialogFragment
    {
        public override Dialog OnCreateDialog(Bundle savedInstanceState) => new BottomSheetDialog(Context, Theme);
    }
}
namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageButton { public FloatingActionButton(Context c) : base(c) { } public FloatingActionButton(Context c, IAttributeSet a) : base(c, a) { } }
}
