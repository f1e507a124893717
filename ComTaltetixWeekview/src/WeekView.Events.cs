/*
 * Connects the Java WeekView's listener setters to managed code and builds C# events on top of
 * them. Each setter packs a listener or list handle into a stack-allocated argument block and
 * invokes the Java method virtually through the shared peer-member table. The static n_ methods
 * run the other way: they turn raw JNI handles from Java back into managed objects and call the
 * same virtual setters. Each C# event keeps a weakly referenced implementor object, which is
 * installed as the Java listener when needed and turns Java callbacks into EventHandler calls with
 * the view as sender. Invoker classes wrap listeners that exist only in Java, so C# can call them.
 */
using Android.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Appwidget;
using Android.OS;
using Android.Text;
using Android.Graphics;
using Android.Views.Accessibility;
using Android.Views.InputMethods;
using Android.Views.Animations;
using Java.Interop;
using Java.Lang;
using Android.Provider;
using Com.Taltetix.Weekview;
using Java.Util;

namespace Com.Taltetix.Weekview {
	public partial class WeekView : global::Android.Views.View {
		/// <summary>
		/// Peer-member table for the Java class. Every setter below finds and invokes its Java
		/// method through this table, using the name-plus-signature key held in its __id constant.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taltetix/weekview/WeekView", typeof (WeekView));

		/// <summary>
		/// Passes the drag listener to the Java view, or a zero handle when eventDragListener is
		/// null. The cast to Java.Lang.Object requires the listener to be a Java-backed object; a
		/// plain C# class that only implements the interface throws InvalidCastException here. The
		/// EventDrag accessors call this method with an implementor or with null.
		/// </summary>
		[global::Android.Runtime.Register ("setEventDragListener", "(Lcom/taltetix/weekview/WeekView$EventDragListener;)V", "GetSetEventDragListener_Lcom_taltetix_weekview_WeekView_EventDragListener_Handler")]
		public virtual unsafe void SetEventDragListener (global::Com.Taltetix.Weekview.WeekView.IEventDragListener? eventDragListener)
		{
			// The key joins the Java method name and its JNI signature, and that signature must
			// match the Java declaration exactly for the method lookup to succeed.
			const string __id = "setEventDragListener.(Lcom/taltetix/weekview/WeekView$EventDragListener;)V";
			try {
				// One argument slot is allocated on the stack, so nothing has to be freed after
				// the call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((eventDragListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) eventDragListener).Handle);
				// Virtual dispatch, so an override of setEventDragListener in a Java subclass is
				// the one that runs.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the listener's managed peer reachable until the Java call has returned, so
				// its handle is not released mid-call. This runs even when the call throws.
				GC.KeepAlive (eventDragListener);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate on first use and caches it; later calls return the cached delegate.
		/// The Register attribute on SetOnEventClickListener names this method, so the runtime uses
		/// it as the native side of setOnEventClickListener.
		/// </summary>
		static Delegate GetSetOnEventClickListener_Lcom_taltetix_weekview_WeekView_EventClickListener_Handler ()
		{
			if (cb_setOnEventClickListener_Lcom_taltetix_weekview_WeekView_EventClickListener_ is null)
				cb_setOnEventClickListener_Lcom_taltetix_weekview_WeekView_EventClickListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetOnEventClickListener_Lcom_taltetix_weekview_WeekView_EventClickListener_);
			return cb_setOnEventClickListener_Lcom_taltetix_weekview_WeekView_EventClickListener_;
		}

		/// <summary>
		/// Runs when Java calls setOnEventClickListener. Both raw handles are wrapped with
		/// DoNotTransfer because the local references still belong to the JNI caller. The call then
		/// goes to the virtual managed setter, so a C# override is honoured.
		/// </summary>
		static void n_SetOnEventClickListener_Lcom_taltetix_weekview_WeekView_EventClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var listener = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekView.IEventClickListener> (native_listener, JniHandleOwnership.DoNotTransfer)!;
			__this.SetOnEventClickListener (listener);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same marshalling as SetEventDragListener. The third Register argument names the
		/// connector that routes Java calls back through n_SetOnEventClickListener.
		/// </summary>
		[global::Android.Runtime.Register ("setOnEventClickListener", "(Lcom/taltetix/weekview/WeekView$EventClickListener;)V", "GetSetOnEventClickListener_Lcom_taltetix_weekview_WeekView_EventClickListener_Handler")]
		public virtual unsafe void SetOnEventClickListener (global::Com.Taltetix.Weekview.WeekView.IEventClickListener? listener)
		{
			const string __id = "setOnEventClickListener.(Lcom/taltetix/weekview/WeekView$EventClickListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (listener);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Connector for setWeekChangeListener. Its delegate type takes an extra int, matching the
		/// (listener, int) Java signature.
		/// </summary>
		static Delegate GetSetWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_IHandler ()
		{
			if (cb_setWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_I is null)
				cb_setWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_SetWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_I);
			return cb_setWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_I;
		}

		/// <summary>
		/// RangeNumbers arrives as a plain JNI int and is forwarded unchanged; only the listener
		/// handle needs wrapping.
		/// </summary>
		static void n_SetWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_I (IntPtr jnienv, IntPtr native__this, IntPtr native_weekChangeListener, int RangeNumbers)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var weekChangeListener = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekLoader.IWeekChangeListener> (native_weekChangeListener, JniHandleOwnership.DoNotTransfer)!;
			__this.SetWeekChangeListener (weekChangeListener, RangeNumbers);
		}
#pragma warning restore 0169

		/// <summary>
		/// Argument order follows the Java signature (Listener;I): the listener handle goes in slot
		/// 0 and RangeNumbers in slot 1. Swapping them would hand Java values of the wrong types.
		/// </summary>
		[global::Android.Runtime.Register ("setWeekChangeListener", "(Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;I)V", "GetSetWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_IHandler")]
		public virtual unsafe void SetWeekChangeListener (global::Com.Taltetix.Weekview.WeekLoader.IWeekChangeListener? weekChangeListener, int RangeNumbers)
		{
			const string __id = "setWeekChangeListener.(Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;I)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((weekChangeListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) weekChangeListener).Handle);
				__args [1] = new JniArgumentValue (RangeNumbers);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (weekChangeListener);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Connector for setWeekWorkingHours, cached in the same way as the other setter
		/// connectors.
		/// </summary>
		static Delegate GetSetWeekWorkingHours_Ljava_util_List_Handler ()
		{
			if (cb_setWeekWorkingHours_Ljava_util_List_ is null)
				cb_setWeekWorkingHours_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetWeekWorkingHours_Ljava_util_List_);
			return cb_setWeekWorkingHours_Ljava_util_List_;
		}

		/// <summary>
		/// Wraps the incoming java.util.List handle as a JavaList of WeekWorkingHours without
		/// taking ownership, so the managed setter receives an IList.
		/// </summary>
		static void n_SetWeekWorkingHours_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_workingHours)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var workingHours = global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekWorkingHours>.FromJniHandle (native_workingHours, JniHandleOwnership.DoNotTransfer)!;
			__this.SetWeekWorkingHours (workingHours);
		}
#pragma warning restore 0169

		/// <summary>
		/// Unlike the listener setters, this one first turns the managed list into a local JNI
		/// reference. That reference belongs to this method and must be deleted here.
		/// </summary>
		[global::Android.Runtime.Register ("setWeekWorkingHours", "(Ljava/util/List;)V", "GetSetWeekWorkingHours_Ljava_util_List_Handler")]
		public virtual unsafe void SetWeekWorkingHours (global::System.Collections.Generic.IList<global::Com.Taltetix.Weekview.WeekWorkingHours>? workingHours)
		{
			const string __id = "setWeekWorkingHours.(Ljava/util/List;)V";
			// The reference is obtained before the try, so the finally block always has a value to
			// delete.
			IntPtr native_workingHours = global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekWorkingHours>.ToLocalJniHandle (workingHours);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_workingHours);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// JNI local references are a limited per-thread resource. Deleting this one, even
				// when the Java call throws, stops repeated calls from filling the local reference
				// table.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_workingHours);
				GC.KeepAlive (workingHours);
			}
		}

		/// <summary>
		/// EventHelper receives the weak implementor slot, a factory, the Java setter and the
		/// subscription step. When no live implementor exists, a new one is created and passed to
		/// SetEventDragListener; every handler added is joined to that implementor's multicast
		/// Handler.
		/// </summary>
		public event global::System.EventHandler<EventDragEventArgs> EventDrag {
			add {
				EventHelper.AddEventHandler<IEventDragListener, IEventDragListenerImplementor> (
						ref weak_implementor_SetEventDragListener,
						__CreateIEventDragListenerImplementor,
						SetEventDragListener,
						__h => __h.Handler += value);
			}
			// Detaches the handler from the implementor. Once __IsEmpty reports that no handlers
			// remain, the Java listener is cleared by calling the setter with null.
			remove {
				EventHelper.RemoveEventHandler<IEventDragListener, IEventDragListenerImplementor> (
						ref weak_implementor_SetEventDragListener,
						IEventDragListenerImplementor.__IsEmpty,
						__v => SetEventDragListener ((IEventDragListener?) null),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Factory for EventHelper. Passing this makes the view the sender of every EventDrag
		/// raised.
		/// </summary>
		WeekView.IEventDragListenerImplementor __CreateIEventDragListenerImplementor ()
		{
			return new IEventDragListenerImplementor (this);
		}

		/// <summary>
		/// Same add and remove pattern as EventDrag, bound to SetOnEventClickListener and its own
		/// weak slot.
		/// </summary>
		public event global::System.EventHandler<EventClickEventArgs> EventClick {
			add {
				EventHelper.AddEventHandler<IEventClickListener, IEventClickListenerImplementor> (
						ref weak_implementor_SetOnEventClickListener,
						__CreateIEventClickListenerImplementor,
						SetOnEventClickListener,
						__h => __h.Handler += value);
			}
			remove {
				EventHelper.RemoveEventHandler<IEventClickListener, IEventClickListenerImplementor> (
						ref weak_implementor_SetOnEventClickListener,
						IEventClickListenerImplementor.__IsEmpty,
						__v => SetOnEventClickListener ((IEventClickListener?) null),
						__h => __h.Handler -= value);
			}
		}

		WeekView.IEventClickListenerImplementor __CreateIEventClickListenerImplementor ()
		{
			return new IEventClickListenerImplementor (this);
		}

		/// <summary>
		/// The setter is wrapped in a lambda here instead of a method group, but the implementor
		/// still ends up in SetEmptyViewClickListener in the same way.
		/// </summary>
		public event global::System.EventHandler<EmptyViewClickEventArgs> EmptyViewClick {
			add {
				EventHelper.AddEventHandler<IEmptyViewClickListener, IEmptyViewClickListenerImplementor> (
						ref weak_implementor___SetEmptyViewClickListener,
						__CreateIEmptyViewClickListenerImplementor,
						__v => SetEmptyViewClickListener (__v),
						__h => __h.Handler += value);
			}
			remove {
				EventHelper.RemoveEventHandler<IEmptyViewClickListener, IEmptyViewClickListenerImplementor> (
						ref weak_implementor___SetEmptyViewClickListener,
						IEmptyViewClickListenerImplementor.__IsEmpty,
						__v => SetEmptyViewClickListener ((IEmptyViewClickListener?) null),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// The implementor keeps this view as sender, so EmptyViewClick handlers receive the
		/// WeekView rather than the Java listener object.
		/// </summary>
		WeekView.IEmptyViewClickListenerImplementor __CreateIEmptyViewClickListenerImplementor ()
		{
			return new IEmptyViewClickListenerImplementor (this);
		}

		/// <summary>
		/// Same pattern for long presses on empty areas, using its own weak slot so it is
		/// independent of EmptyViewClick.
		/// </summary>
		public event global::System.EventHandler<EmptyViewLongPressEventArgs> EmptyViewLongPress {
			add {
				EventHelper.AddEventHandler<IEmptyViewLongPressListener, IEmptyViewLongPressListenerImplementor> (
						ref weak_implementor___SetEmptyViewLongPressListener,
						__CreateIEmptyViewLongPressListenerImplementor,
						__v => SetEmptyViewLongPressListener (__v),
						__h => __h.Handler += value);
			}
			remove {
				EventHelper.RemoveEventHandler<IEmptyViewLongPressListener, IEmptyViewLongPressListenerImplementor> (
						ref weak_implementor___SetEmptyViewLongPressListener,
						IEmptyViewLongPressListenerImplementor.__IsEmpty,
						__v => SetEmptyViewLongPressListener ((IEmptyViewLongPressListener?) null),
						__h => __h.Handler -= value);
			}
		}

		WeekView.IEmptyViewLongPressListenerImplementor __CreateIEmptyViewLongPressListenerImplementor ()
		{
			return new IEmptyViewLongPressListenerImplementor (this);
		}

		/// <summary>
		/// Same pattern for long presses on events, routed through SetEventLongPressListener.
		/// </summary>
		public event global::System.EventHandler<EventLongPressEventArgs> EventLongPress {
			add {
				EventHelper.AddEventHandler<IEventLongPressListener, IEventLongPressListenerImplementor> (
						ref weak_implementor___SetEventLongPressListener,
						__CreateIEventLongPressListenerImplementor,
						__v => SetEventLongPressListener (__v),
						__h => __h.Handler += value);
			}
			remove {
				EventHelper.RemoveEventHandler<IEventLongPressListener, IEventLongPressListenerImplementor> (
						ref weak_implementor___SetEventLongPressListener,
						IEventLongPressListenerImplementor.__IsEmpty,
						__v => SetEventLongPressListener ((IEventLongPressListener?) null),
						__h => __h.Handler -= value);
			}
		}

		WeekView.IEventLongPressListenerImplementor __CreateIEventLongPressListenerImplementor ()
		{
			return new IEventLongPressListenerImplementor (this);
		}

		/// <summary>
		/// Reads the month-change implementor from a weak reference. It yields null when the slot
		/// is unset or the target has been collected. The setter stores a fresh WeakReference with
		/// resurrection tracking, and the view keeps no strong reference to the implementor here.
		/// </summary>
		MonthLoader.IMonthChangeListenerImplementor? ImplMonthChange {
			get {
				if (weak_implementor_MonthChange == null || !weak_implementor_MonthChange.IsAlive)
					return null;
				return weak_implementor_MonthChange.Target as MonthLoader.IMonthChangeListenerImplementor;
			}
			set { weak_implementor_MonthChange = new WeakReference (value, true); }
		}

		/// <summary>
		/// The getter returns the current delegate, or null when no implementor is alive. The
		/// setter creates an implementor on demand and replaces its Handler outright, so assigning
		/// a delegate discards the previous one rather than combining with it.
		/// </summary>
		public MonthLoader.MonthChangeHandler? MonthChange {
			get {
				MonthLoader.IMonthChangeListenerImplementor? impl = ImplMonthChange;
				return impl == null ? null : impl.Handler;
			}
			set {
				MonthLoader.IMonthChangeListenerImplementor? impl = ImplMonthChange;
				if (impl == null) {
					impl = new MonthLoader.IMonthChangeListenerImplementor ();
					ImplMonthChange = impl;
				}
				impl.Handler = value;
			}
		}

		/// <summary>
		/// Unlike the view-level factories, this implementor is built without a sender argument.
		/// </summary>
		MonthLoader.IMonthChangeListenerImplementor __CreateIMonthChangeListenerImplementor ()
		{
			return new MonthLoader.IMonthChangeListenerImplementor ();
		}

		/// <summary>
		/// Same pattern for scroll notifications, routed through SetScrollListener.
		/// </summary>
		public event global::System.EventHandler<ScrollEventArgs> Scroll {
			add {
				EventHelper.AddEventHandler<IScrollListener, IScrollListenerImplementor> (
						ref weak_implementor___SetScrollListener,
						__CreateIScrollListenerImplementor,
						__v => SetScrollListener (__v),
						__h => __h.Handler += value);
			}
			remove {
				EventHelper.RemoveEventHandler<IScrollListener, IScrollListenerImplementor> (
						ref weak_implementor___SetScrollListener,
						IScrollListenerImplementor.__IsEmpty,
						__v => SetScrollListener ((IScrollListener?) null),
						__h => __h.Handler -= value);
			}
		}

		WeekView.IScrollListenerImplementor __CreateIScrollListenerImplementor ()
		{
			return new IScrollListenerImplementor (this);
		}

		/// <summary>
		/// Weak holder for the week-change implementor, with the same null-when-collected behaviour
		/// as ImplMonthChange.
		/// </summary>
		WeekLoader.IWeekChangeListenerImplementor? ImplWeekChange {
			get {
				if (weak_implementor_WeekChange == null || !weak_implementor_WeekChange.IsAlive)
					return null;
				return weak_implementor_WeekChange.Target as WeekLoader.IWeekChangeListenerImplementor;
			}
			set { weak_implementor_WeekChange = new WeakReference (value, true); }
		}

		/// <summary>
		/// Works like MonthChange. Assignment overwrites the single stored delegate, and reading
		/// returns null once the implementor is gone.
		/// </summary>
		public WeekLoader.WeekChangeHandler? WeekChange {
			get {
				WeekLoader.IWeekChangeListenerImplementor? impl = ImplWeekChange;
				return impl == null ? null : impl.Handler;
			}
			set {
				WeekLoader.IWeekChangeListenerImplementor? impl = ImplWeekChange;
				if (impl == null) {
					impl = new WeekLoader.IWeekChangeListenerImplementor ();
					ImplWeekChange = impl;
				}
				impl.Handler = value;
			}
		}

		/// <summary>
		/// Creates a week-change implementor with no sender, as in the month-change factory.
		/// </summary>
		WeekLoader.IWeekChangeListenerImplementor __CreateIWeekChangeListenerImplementor ()
		{
			return new WeekLoader.IWeekChangeListenerImplementor ();
		}
		/// <summary>
		/// Carries the Calendar supplied with an empty-area click; P0 returns that same reference.
		/// </summary>
		public class EmptyViewClickEventArgs : global::System.EventArgs {

			global::Java.Util.Calendar p0;

			public EmptyViewClickEventArgs (global::Java.Util.Calendar p0)
			{
				this.p0 = p0;
			}

			public global::Java.Util.Calendar P0 {
				get {
					return p0;
				}
			}
		}

		/// <summary>
		/// Managed wrapper for a listener object that exists only in Java, letting C# call
		/// onEmptyViewClicked on it. DoNotGenerateAcw marks it as binding an existing Java
		/// interface rather than defining a new Java class.
		/// </summary>
		[global::Android.Runtime.Register ("com/taltetix/weekview/WeekView$EmptyViewClickListener", DoNotGenerateAcw=true)]
		internal class IEmptyViewClickListenerInvoker : global::Java.Lang.Object, IEmptyViewClickListener {

			static readonly JniPeerMembers _members = new XAPeerMembers ("com/taltetix/weekview/WeekView$EmptyViewClickListener", typeof (IEmptyViewClickListenerInvoker));

			/// <summary>
			/// Handle of the listener interface class, which Validate uses for its instance check.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Returns the concrete runtime class stored in class_ref, not the interface class from
			/// java_class_ref.
			/// </summary>
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global reference to the wrapped object's concrete class. It is set in the
			/// constructor, method IDs are resolved against it, and Dispose releases it.
			/// </summary>
			IntPtr class_ref;

			public static IEmptyViewClickListener? GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IEmptyViewClickListener> (handle, transfer);
			}

			/// <summary>
			/// Runs before the base constructor, so a handle whose object does not implement the
			/// Java interface throws InvalidCastException, naming the actual class, before any peer
			/// is built.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
								JNIEnv.GetClassNameFromInstance (handle), "com.taltetix.weekview.WeekView.EmptyViewClickListener"));
				return handle;
			}

			/// <summary>
			/// Deletes the class global reference and zeroes the field, so a second Dispose skips
			/// the delete. The base then releases the object handle.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Promotes the class reference to a global one, because local references expire when
			/// the current native frame returns, and then deletes the local one at once.
			/// </summary>
			public IEmptyViewClickListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			static Delegate? cb_onEmptyViewClicked_Ljava_util_Calendar_;
#pragma warning disable 0169
			/// <summary>
			/// Connector for onEmptyViewClicked, used when Java invokes a managed implementation of
			/// the interface.
			/// </summary>
			static Delegate GetOnEmptyViewClicked_Ljava_util_Calendar_Handler ()
			{
				if (cb_onEmptyViewClicked_Ljava_util_Calendar_ is null)
					cb_onEmptyViewClicked_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnEmptyViewClicked_Ljava_util_Calendar_);
				return cb_onEmptyViewClicked_Ljava_util_Calendar_;
			}

			/// <summary>
			/// Resolves the receiving handle to its C# implementation and wraps p0 as a Calendar,
			/// both without taking ownership of the caller's references.
			/// </summary>
			static void n_OnEmptyViewClicked_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				var __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekView.IEmptyViewClickListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				var p0 = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_p0, JniHandleOwnership.DoNotTransfer)!;
				__this.OnEmptyViewClicked (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance cache of the method ID; zero means it has not been looked up yet.
			/// </summary>
			IntPtr id_onEmptyViewClicked_Ljava_util_Calendar_;
			/// <summary>
			/// Looks up the method ID once against the object's own class, then calls the Java
			/// method with p0 in a single JValue slot.
			/// </summary>
			public unsafe void OnEmptyViewClicked (global::Java.Util.Calendar? p0)
			{
				if (id_onEmptyViewClicked_Ljava_util_Calendar_ == IntPtr.Zero)
					id_onEmptyViewClicked_Ljava_util_Calendar_ = JNIEnv.GetMethodID (class_ref, "onEmptyViewClicked", "(Ljava/util/Calendar;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				JNIEnv.CallVoidMethod  (Handle, id_onEmptyViewClicked_Ljava_util_Calendar_, __args);
			}

		}

		/// <summary>
		/// Java-callable object that forwards the listener callback to a C# event handler. This is
		/// the object the view's EmptyViewClick accessor installs as the Java listener.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/taltetix/weekview/WeekView_EmptyViewClickListenerImplementor")]
		internal sealed class IEmptyViewClickListenerImplementor : global::Java.Lang.Object, IEmptyViewClickListener {
			/// <summary>
			/// Object reported as sender; the view's factory passes the WeekView.
			/// </summary>
			object sender;

			/// <summary>
			/// The Java instance is created in two steps with the no-argument constructor
			/// signature. StartCreateInstance runs before the base constructor, which takes over
			/// the local reference, and FinishCreateInstance runs after it.
			/// </summary>
			public IEmptyViewClickListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/taltetix/weekview/WeekView_EmptyViewClickListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

#pragma warning disable 0649
			/// <summary>
			/// Multicast delegate grown and shrunk by EventHelper's add and remove steps; null
			/// means there are no subscribers.
			/// </summary>
			public EventHandler<EmptyViewClickEventArgs>? Handler;
#pragma warning restore 0649

			/// <summary>
			/// Copies Handler into a local first, so a removal on another thread between the check
			/// and the call cannot cause a null call. A new EventArgs is built for each callback,
			/// and nothing is raised when no handler is attached.
			/// </summary>
			public void OnEmptyViewClicked (global::Java.Util.Calendar? p0)
			{
				var __h = Handler;
				if (__h != null)
					__h (sender, new EmptyViewClickEventArgs (p0));
			}

			/// <summary>
			/// EventHelper calls this on removal to decide whether to clear the Java listener.
			/// </summary>
			internal static bool __IsEmpty (IEmptyViewClickListenerImplementor value)
			{
				return value.Handler == null;
			}

		}
		/// <summary>
		/// Carries the Calendar supplied with an empty-area long press; P0 returns that same
		/// reference.
		/// </summary>
		public class EmptyViewLongPressEventArgs : global::System.EventArgs {

			global::Java.Util.Calendar p0;

			public EmptyViewLongPressEventArgs (global::Java.Util.Calendar p0)
			{
				this.p0 = p0;
			}

			public global::Java.Util.Calendar P0 {
				get {
					return p0;
				}
			}
		}

		/// <summary>
		/// Wraps a Java-only EmptyViewLongPressListener. Its structure matches the click invoker:
		/// class validation, a class global reference and a cached method ID.
		/// </summary>
		[global::Android.Runtime.Register ("com/taltetix/weekview/WeekView$EmptyViewLongPressListener", DoNotGenerateAcw=true)]
		internal class IEmptyViewLongPressListenerInvoker : global::Java.Lang.Object, IEmptyViewLongPressListener {

			static readonly JniPeerMembers _members = new XAPeerMembers ("com/taltetix/weekview/WeekView$EmptyViewLongPressListener", typeof (IEmptyViewLongPressListenerInvoker));

			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			IntPtr class_ref;

			public static IEmptyViewLongPressListener? GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IEmptyViewLongPressListener> (handle, transfer);
			}

			/// <summary>
			/// Rejects handles whose object is not an EmptyViewLongPressListener before the base
			/// constructor runs.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
								JNIEnv.GetClassNameFromInstance (handle), "com.taltetix.weekview.WeekView.EmptyViewLongPressListener"));
				return handle;
			}

			/// <summary>
			/// Releases the class global reference once, then defers to the base disposal.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Keeps a global reference to the object's class for later method ID lookups and drops
			/// the temporary local reference.
			/// </summary>
			public IEmptyViewLongPressListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			static Delegate? cb_onEmptyViewLongPress_Ljava_util_Calendar_;
#pragma warning disable 0169
			static Delegate GetOnEmptyViewLongPress_Ljava_util_Calendar_Handler ()
			{
				if (cb_onEmptyViewLongPress_Ljava_util_Calendar_ is null)
					cb_onEmptyViewLongPress_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnEmptyViewLongPress_Ljava_util_Calendar_);
				return cb_onEmptyViewLongPress_Ljava_util_Calendar_;
			}

			/// <summary>
			/// Called from Java into a managed long-press listener; the handles are wrapped without
			/// taking ownership.
			/// </summary>
			static void n_OnEmptyViewLongPress_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				var __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekView.IEmptyViewLongPressListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				var p0 = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_p0, JniHandleOwnership.DoNotTransfer)!;
				__this.OnEmptyViewLongPress (p0);
			}
#pragma warning restore 0169

			IntPtr id_onEmptyViewLongPress_Ljava_util_Calendar_;
			/// <summary>
			/// The method ID is looked up on the first call and reused afterwards for this
			/// instance.
			/// </summary>
			public unsafe void OnEmptyViewLongPress (global::Java.Util.Calendar? p0)
			{
				if (id_onEmptyViewLongPress_Ljava_util_Calendar_ == IntPtr.Zero)
					id_onEmptyViewLongPress_Ljava_util_Calendar_ = JNIEnv.GetMethodID (class_ref, "onEmptyViewLongPress", "(Ljava/util/Calendar;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				JNIEnv.CallVoidMethod  (Handle, id_onEmptyViewLongPress_Ljava_util_Calendar_, __args);
			}

		}

		/// <summary>
		/// Java-callable bridge that raises EmptyViewLongPress when the Java view reports a long
		/// press on an empty area.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/taltetix/weekview/WeekView_EmptyViewLongPressListenerImplementor")]
		internal sealed class IEmptyViewLongPressListenerImplementor : global::Java.Lang.Object, IEmptyViewLongPressListener {
			object sender;

			/// <summary>
			/// Same two-step Java construction as the click implementor; sender is stored after the
			/// Java object exists.
			/// </summary>
			public IEmptyViewLongPressListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/taltetix/weekview/WeekView_EmptyViewLongPressListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

#pragma warning disable 0649
			public EventHandler<EmptyViewLongPressEventArgs>? Handler;
#pragma warning restore 0649

			/// <summary>
			/// Uses the same local snapshot of Handler as the click implementor, so concurrent
			/// removal cannot cause a null call.
			/// </summary>
			public void OnEmptyViewLongPress (global::Java.Util.Calendar? p0)
			{
				var __h = Handler;
				if (__h != null)
					__h (sender, new EmptyViewLongPressEventArgs (p0));
			}

			/// <summary>
			/// Returns true when no handlers remain, which tells EventHelper to clear the Java
			/// listener.
			/// </summary>
			internal static bool __IsEmpty (IEmptyViewLongPressListenerImplementor value)
			{
				return value.Handler == null;
			}

		}
	}
}
