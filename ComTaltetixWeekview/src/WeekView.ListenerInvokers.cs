/*
 * Connects the Java listener interfaces of WeekView to .NET in both directions, for event click,
 * event drag, event long press and first-visible-day scroll callbacks. Each Invoker wraps a Java
 * object that implements one listener, checks its type when constructed, and forwards managed
 * calls to the Java method through a lazily cached method ID. Its static n_ method lets a Java
 * call on a managed listener reach the managed implementation. Each Implementor is a Java-visible
 * object that turns one callback into an EventHandler call carrying an EventArgs with the two
 * arguments. The ItemClick and Drag events create an Implementor on first subscription, register
 * it through the matching setter, and clear the setter once no handlers remain.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using System;
using System.ComponentModel;
using System.Diagnostics;
using Com.Taltetix.Weekview;
using Java.Interop;

namespace Com.Taltetix.Weekview
{
	public partial class WeekView
	{
		/// <summary>
		/// Wraps a Java object, known only by its JNI handle, that implements the click listener,
		/// so managed code can call it. DoNotGenerateAcw means no Java wrapper class is generated
		/// for this type; it binds to the existing Java interface name.
		/// </summary>
		[Register("com/taltetix/weekview/WeekView$EventClickListener", DoNotGenerateAcw = true)]
		internal class IEventClickListenerInvoker : Java.Lang.Object, IEventClickListener
		{
			/// <summary>
			/// JNI type information for the Java interface, shared by every instance;
			/// java_class_ref and JniPeerMembers both read from it.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers("com/taltetix/weekview/WeekView$EventClickListener", typeof(IEventClickListenerInvoker));

			/// <summary>
			/// Handle of the interface class itself, used only by Validate; unlike class_ref it is
			/// static and does not depend on the wrapped object's concrete class.
			/// </summary>
			static IntPtr java_class_ref
			{
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override JniPeerMembers JniPeerMembers
			{
				get { return _members; }
			}

			/// <summary>
			/// ThresholdClass and ThresholdType tell the runtime which Java class and managed type
			/// this peer stands for; the class here is the wrapped object's concrete class captured
			/// in the constructor, so it reads IntPtr.Zero after Dispose.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass
			{
				get { return class_ref; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override Type ThresholdType
			{
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global reference to the wrapped object's concrete class; set in the constructor,
			/// needed by every method-ID lookup, and released in Dispose.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the managed peer for a Java handle through the base GetObject; transfer
			/// states who owns the handle after the call.
			/// </summary>
			public static IEventClickListener GetObject(IntPtr handle, JniHandleOwnership transfer)
			{
				return GetObject<IEventClickListener>(handle, transfer);
			}

			/// <summary>
			/// Runs before the base constructor takes the handle, so a handle of the wrong type
			/// throws InvalidCastException naming both classes instead of producing a wrapper whose
			/// calls would fail later.
			/// </summary>
			static IntPtr Validate(IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
					throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance(handle), "com.taltetix.weekview.WeekView.EventClickListener"));
				return handle;
			}

			/// <summary>
			/// Deletes the global class reference before base disposal; resetting the field to zero
			/// makes a second Dispose skip the delete.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef(class_ref);
				class_ref = IntPtr.Zero;
				base.Dispose(disposing);
			}

			/// <summary>
			/// Validate sits in the base initializer, so the type check comes first. GetObjectClass
			/// returns a local reference valid only in the current native frame; it is promoted to
			/// a global reference for the object's lifetime and the local one is freed at once.
			/// </summary>
			public IEventClickListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass(Handle);
				class_ref = JNIEnv.NewGlobalRef(local_ref);
				JNIEnv.DeleteLocalRef(local_ref);
			}

			/// <summary>
			/// Cached delegate for n_OnEventClick; the static field keeps it reachable for as long
			/// as native code may call through it.
			/// </summary>
			static Delegate cb_onEventClick_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_;

			/// <summary>
			/// Builds the native-callable delegate on the first call and returns the same instance
			/// on later calls.
			/// </summary>
			static Delegate GetOnEventClick_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_Handler()
			{
				if (cb_onEventClick_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_ == null)
					cb_onEventClick_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_OnEventClick_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_));
				return cb_onEventClick_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_;
			}

			/// <summary>
			/// Entry point for a Java call on a managed listener. The receiver and both arguments
			/// are resolved from their handles with DoNotTransfer because the caller still owns
			/// those references, then the managed OnEventClick runs; a null Java argument arrives
			/// as IntPtr.Zero and reaches the handler as null.
			/// </summary>
			static void n_OnEventClick_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				var __this = GetObject<IEventClickListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				var p0 = GetObject<WeekViewEvent>(native_p0, JniHandleOwnership.DoNotTransfer);
				var p1 = GetObject<RectF>(native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnEventClick(p0, p1);
			}

			/// <summary>
			/// Per-instance cache of the Java method ID; zero means it has not been looked up yet.
			/// </summary>
			IntPtr id_onEventClick_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_;

			/// <summary>
			/// Calls onEventClick on the wrapped Java object. The method ID is resolved against
			/// class_ref on the first call and reused after that; the two arguments go in a
			/// stack-allocated JValue array that lives only for this call, and a null argument is
			/// passed as a null Java reference.
			/// </summary>
			public unsafe void OnEventClick(WeekViewEvent p0, RectF p1)
			{
				if (id_onEventClick_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_ == IntPtr.Zero)
					id_onEventClick_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_ = JNIEnv.GetMethodID(class_ref, "onEventClick", "(Lcom/taltetix/weekview/WeekViewEvent;Landroid/graphics/RectF;)V");
				JValue* __args = stackalloc JValue[2];
				__args[0] = new JValue(p0 == null ? IntPtr.Zero : p0.Handle);
				__args[1] = new JValue(p1 == null ? IntPtr.Zero : p1.Handle);
				JNIEnv.CallVoidMethod(Handle, id_onEventClick_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_, __args);
			}
		}

		/// <summary>
		/// Carries the event and rectangle from one onEventClick callback to ItemClick handlers as
		/// P0 and P1, in the order received and stored as given, null included.
		/// </summary>
		public class EventClickEventArgs : EventArgs
		{
			WeekViewEvent p0;
			RectF p1;

			public EventClickEventArgs(WeekViewEvent p0, RectF p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}

			public WeekViewEvent P0
			{
				get { return p0; }
			}

			public RectF P1
			{
				get { return p1; }
			}
		}

		/// <summary>
		/// Java-visible click listener created from managed code; the Register name gives its Java
		/// class, which forwards onEventClick to this object.
		/// </summary>
		[Register("mono/com/taltetix/weekview/WeekView_EventClickListenerImplementor")]
		internal sealed class IEventClickListenerImplementor : Java.Lang.Object, IEventClickListener
		{
			/// <summary>
			/// Object reported as sender to every handler; the events at the end of the file pass
			/// the WeekView itself.
			/// </summary>
			object sender;

			/// <summary>
			/// Multicast delegate changed by the event add and remove accessors; it becomes null
			/// once the last handler is removed.
			/// </summary>
			public EventHandler<EventClickEventArgs> Handler;

			/// <summary>
			/// Construction is split: StartCreateInstance makes the Java object and
			/// TransferLocalRef hands its local reference to the base class, then
			/// FinishCreateInstance completes it with the no-argument constructor signature after
			/// Handle is set.
			/// </summary>
			public IEventClickListenerImplementor(object sender)
				: base(JNIEnv.StartCreateInstance("mono/com/taltetix/weekview/WeekView_EventClickListenerImplementor", "()V", Array.Empty<JValue>()), JniHandleOwnership.TransferLocalRef)
			{
				JNIEnv.FinishCreateInstance(Handle, "()V", Array.Empty<JValue>());
				this.sender = sender;
			}

			/// <summary>
			/// Handler is copied to a local before the null check, so a removal between check and
			/// call cannot leave a null delegate to invoke; with no handlers the callback does
			/// nothing.
			/// </summary>
			public void OnEventClick(WeekViewEvent p0, RectF p1)
			{
				var __h = Handler;
				if (__h != null)
					__h(sender, new EventClickEventArgs(p0, p1));
			}

			/// <summary>
			/// Passed to RemoveEventHandler, which uses it to decide whether to detach the listener
			/// from the view; true once no handlers remain.
			/// </summary>
			internal static bool __IsEmpty(IEventClickListenerImplementor value)
			{
				return value.Handler == null;
			}
		}

		/// <summary>
		/// Same pattern as the click invoker, bound to the Java drag listener interface and its
		/// onDrag method.
		/// </summary>
		[Register("com/taltetix/weekview/WeekView$EventDragListener", DoNotGenerateAcw = true)]
		internal class IEventDragListenerInvoker : Java.Lang.Object, IEventDragListener
		{
			static readonly JniPeerMembers _members = new XAPeerMembers("com/taltetix/weekview/WeekView$EventDragListener", typeof(IEventDragListenerInvoker));

			static IntPtr java_class_ref
			{
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override JniPeerMembers JniPeerMembers
			{
				get { return _members; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass
			{
				get { return class_ref; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override Type ThresholdType
			{
				get { return _members.ManagedPeerType; }
			}

			IntPtr class_ref;

			public static IEventDragListener GetObject(IntPtr handle, JniHandleOwnership transfer)
			{
				return GetObject<IEventDragListener>(handle, transfer);
			}

			/// <summary>
			/// Rejects a handle that is not a drag listener before the wrapper takes ownership of
			/// it.
			/// </summary>
			static IntPtr Validate(IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
					throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance(handle), "com.taltetix.weekview.WeekView.EventDragListener"));
				return handle;
			}

			protected override void Dispose(bool disposing)
			{
				if (class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef(class_ref);
				class_ref = IntPtr.Zero;
				base.Dispose(disposing);
			}

			/// <summary>
			/// Captures the concrete class as a global reference and frees the local one, as in the
			/// click invoker.
			/// </summary>
			public IEventDragListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass(Handle);
				class_ref = JNIEnv.NewGlobalRef(local_ref);
				JNIEnv.DeleteLocalRef(local_ref);
			}

			static Delegate cb_onDrag_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_;

			static Delegate GetOnDrag_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_Handler()
			{
				if (cb_onDrag_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_ == null)
					cb_onDrag_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_OnDrag_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_));
				return cb_onDrag_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_;
			}

			/// <summary>
			/// Java-to-managed entry for onDrag; resolves the receiver and both arguments without
			/// taking ownership, then calls the managed OnDrag.
			/// </summary>
			static void n_OnDrag_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				var __this = GetObject<IEventDragListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				var p0 = GetObject<WeekViewEvent>(native_p0, JniHandleOwnership.DoNotTransfer);
				var p1 = GetObject<RectF>(native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnDrag(p0, p1);
			}

			IntPtr id_onDrag_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_;

			/// <summary>
			/// Looks up onDrag once per instance, then passes both handles, or null references for
			/// null arguments, in a stack array.
			/// </summary>
			public unsafe void OnDrag(WeekViewEvent p0, RectF p1)
			{
				if (id_onDrag_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_ == IntPtr.Zero)
					id_onDrag_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_ = JNIEnv.GetMethodID(class_ref, "onDrag", "(Lcom/taltetix/weekview/WeekViewEvent;Landroid/graphics/RectF;)V");
				JValue* __args = stackalloc JValue[2];
				__args[0] = new JValue(p0 == null ? IntPtr.Zero : p0.Handle);
				__args[1] = new JValue(p1 == null ? IntPtr.Zero : p1.Handle);
				JNIEnv.CallVoidMethod(Handle, id_onDrag_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_, __args);
			}
		}

		/// <summary>
		/// Holds the event and rectangle from one onDrag callback for Drag handlers, stored as
		/// received.
		/// </summary>
		public class EventDragEventArgs : EventArgs
		{
			WeekViewEvent p0;
			RectF p1;

			public EventDragEventArgs(WeekViewEvent p0, RectF p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}

			public WeekViewEvent P0
			{
				get { return p0; }
			}

			public RectF P1
			{
				get { return p1; }
			}
		}

		/// <summary>
		/// Java-visible drag listener whose Java class forwards onDrag to this object, which raises
		/// Handler with the stored sender.
		/// </summary>
		[Register("mono/com/taltetix/weekview/WeekView_EventDragListenerImplementor")]
		internal sealed class IEventDragListenerImplementor : Java.Lang.Object, IEventDragListener
		{
			object sender;

			public EventHandler<EventDragEventArgs> Handler;

			public IEventDragListenerImplementor(object sender)
				: base(JNIEnv.StartCreateInstance("mono/com/taltetix/weekview/WeekView_EventDragListenerImplementor", "()V", Array.Empty<JValue>()), JniHandleOwnership.TransferLocalRef)
			{
				JNIEnv.FinishCreateInstance(Handle, "()V", Array.Empty<JValue>());
				this.sender = sender;
			}

			/// <summary>
			/// Reads Handler once so a concurrent removal cannot null it between check and call;
			/// with no handlers the drag is ignored.
			/// </summary>
			public void OnDrag(WeekViewEvent p0, RectF p1)
			{
				var __h = Handler;
				if (__h != null)
					__h(sender, new EventDragEventArgs(p0, p1));
			}

			internal static bool __IsEmpty(IEventDragListenerImplementor value)
			{
				return value.Handler == null;
			}
		}

		/// <summary>
		/// Same pattern again, bound to the Java long-press listener interface and its
		/// onEventLongPress method.
		/// </summary>
		[Register("com/taltetix/weekview/WeekView$EventLongPressListener", DoNotGenerateAcw = true)]
		internal class IEventLongPressListenerInvoker : Java.Lang.Object, IEventLongPressListener
		{
			static readonly JniPeerMembers _members = new XAPeerMembers("com/taltetix/weekview/WeekView$EventLongPressListener", typeof(IEventLongPressListenerInvoker));

			static IntPtr java_class_ref
			{
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override JniPeerMembers JniPeerMembers
			{
				get { return _members; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass
			{
				get { return class_ref; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override Type ThresholdType
			{
				get { return _members.ManagedPeerType; }
			}

			IntPtr class_ref;

			public static IEventLongPressListener GetObject(IntPtr handle, JniHandleOwnership transfer)
			{
				return GetObject<IEventLongPressListener>(handle, transfer);
			}

			static IntPtr Validate(IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
					throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance(handle), "com.taltetix.weekview.WeekView.EventLongPressListener"));
				return handle;
			}

			protected override void Dispose(bool disposing)
			{
				if (class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef(class_ref);
				class_ref = IntPtr.Zero;
				base.Dispose(disposing);
			}

			/// <summary>
			/// Type check first, then a global reference to the concrete class for method lookup,
			/// released in Dispose.
			/// </summary>
			public IEventLongPressListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass(Handle);
				class_ref = JNIEnv.NewGlobalRef(local_ref);
				JNIEnv.DeleteLocalRef(local_ref);
			}

			static Delegate cb_onEventLongPress_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_;

			static Delegate GetOnEventLongPress_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_Handler()
			{
				if (cb_onEventLongPress_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_ == null)
					cb_onEventLongPress_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_OnEventLongPress_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_));
				return cb_onEventLongPress_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_;
			}

			/// <summary>
			/// Java-to-managed entry for onEventLongPress; arguments are looked up without taking
			/// ownership and passed on unchanged.
			/// </summary>
			static void n_OnEventLongPress_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				var __this = GetObject<IEventLongPressListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				var p0 = GetObject<WeekViewEvent>(native_p0, JniHandleOwnership.DoNotTransfer);
				var p1 = GetObject<RectF>(native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnEventLongPress(p0, p1);
			}

			IntPtr id_onEventLongPress_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_;

			/// <summary>
			/// First call resolves and caches the method ID; each call sends both handles in a
			/// stack-allocated array.
			/// </summary>
			public unsafe void OnEventLongPress(WeekViewEvent p0, RectF p1)
			{
				if (id_onEventLongPress_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_ == IntPtr.Zero)
					id_onEventLongPress_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_ = JNIEnv.GetMethodID(class_ref, "onEventLongPress", "(Lcom/taltetix/weekview/WeekViewEvent;Landroid/graphics/RectF;)V");
				JValue* __args = stackalloc JValue[2];
				__args[0] = new JValue(p0 == null ? IntPtr.Zero : p0.Handle);
				__args[1] = new JValue(p1 == null ? IntPtr.Zero : p1.Handle);
				JNIEnv.CallVoidMethod(Handle, id_onEventLongPress_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_, __args);
			}
		}

		/// <summary>
		/// Event and rectangle from one onEventLongPress callback, kept in arrival order as P0 and
		/// P1.
		/// </summary>
		public class EventLongPressEventArgs : EventArgs
		{
			WeekViewEvent p0;
			RectF p1;

			public EventLongPressEventArgs(WeekViewEvent p0, RectF p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}

			public WeekViewEvent P0
			{
				get { return p0; }
			}

			public RectF P1
			{
				get { return p1; }
			}
		}

		/// <summary>
		/// Java-visible long-press listener that raises Handler with the stored sender;
		/// construction and the empty check match the click implementor.
		/// </summary>
		[Register("mono/com/taltetix/weekview/WeekView_EventLongPressListenerImplementor")]
		internal sealed class IEventLongPressListenerImplementor : Java.Lang.Object, IEventLongPressListener
		{
			object sender;

			public EventHandler<EventLongPressEventArgs> Handler;

			public IEventLongPressListenerImplementor(object sender)
				: base(JNIEnv.StartCreateInstance("mono/com/taltetix/weekview/WeekView_EventLongPressListenerImplementor", "()V", Array.Empty<JValue>()), JniHandleOwnership.TransferLocalRef)
			{
				JNIEnv.FinishCreateInstance(Handle, "()V", Array.Empty<JValue>());
				this.sender = sender;
			}

			public void OnEventLongPress(WeekViewEvent p0, RectF p1)
			{
				var __h = Handler;
				if (__h != null)
					__h(sender, new EventLongPressEventArgs(p0, p1));
			}

			internal static bool __IsEmpty(IEventLongPressListenerImplementor value)
			{
				return value.Handler == null;
			}
		}

		/// <summary>
		/// Same pattern, bound to the Java scroll listener interface, whose single method
		/// onFirstVisibleDayChanged takes two Calendar values.
		/// </summary>
		[Register("com/taltetix/weekview/WeekView$ScrollListener", DoNotGenerateAcw = true)]
		internal class IScrollListenerInvoker : Java.Lang.Object, IScrollListener
		{
			static readonly JniPeerMembers _members = new XAPeerMembers("com/taltetix/weekview/WeekView$ScrollListener", typeof(IScrollListenerInvoker));

			static IntPtr java_class_ref
			{
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override JniPeerMembers JniPeerMembers
			{
				get { return _members; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass
			{
				get { return class_ref; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override Type ThresholdType
			{
				get { return _members.ManagedPeerType; }
			}

			IntPtr class_ref;

			public static IScrollListener GetObject(IntPtr handle, JniHandleOwnership transfer)
			{
				return GetObject<IScrollListener>(handle, transfer);
			}

			static IntPtr Validate(IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
					throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance(handle), "com.taltetix.weekview.WeekView.ScrollListener"));
				return handle;
			}

			protected override void Dispose(bool disposing)
			{
				if (class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef(class_ref);
				class_ref = IntPtr.Zero;
				base.Dispose(disposing);
			}

			/// <summary>
			/// Validates the handle, then keeps a global reference to its concrete class until
			/// Dispose.
			/// </summary>
			public IScrollListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass(Handle);
				class_ref = JNIEnv.NewGlobalRef(local_ref);
				JNIEnv.DeleteLocalRef(local_ref);
			}

			static Delegate cb_onFirstVisibleDayChanged_Ljava_util_Calendar_Ljava_util_Calendar_;

			static Delegate GetOnFirstVisibleDayChanged_Ljava_util_Calendar_Ljava_util_Calendar_Handler()
			{
				if (cb_onFirstVisibleDayChanged_Ljava_util_Calendar_Ljava_util_Calendar_ == null)
					cb_onFirstVisibleDayChanged_Ljava_util_Calendar_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_OnFirstVisibleDayChanged_Ljava_util_Calendar_Ljava_util_Calendar_));
				return cb_onFirstVisibleDayChanged_Ljava_util_Calendar_Ljava_util_Calendar_;
			}

			/// <summary>
			/// Java-to-managed entry for onFirstVisibleDayChanged; both Calendar handles are
			/// resolved without taking ownership, so either may reach the managed code as null.
			/// </summary>
			static void n_OnFirstVisibleDayChanged_Ljava_util_Calendar_Ljava_util_Calendar_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				var __this = GetObject<IScrollListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				var p0 = GetObject<Java.Util.Calendar>(native_p0, JniHandleOwnership.DoNotTransfer);
				var p1 = GetObject<Java.Util.Calendar>(native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnFirstVisibleDayChanged(p0, p1);
			}

			IntPtr id_onFirstVisibleDayChanged_Ljava_util_Calendar_Ljava_util_Calendar_;

			/// <summary>
			/// Method ID comes from the JNI signature with two Calendar parameters and a void
			/// return, looked up once per instance.
			/// </summary>
			public unsafe void OnFirstVisibleDayChanged(Java.Util.Calendar p0, Java.Util.Calendar p1)
			{
				if (id_onFirstVisibleDayChanged_Ljava_util_Calendar_Ljava_util_Calendar_ == IntPtr.Zero)
					id_onFirstVisibleDayChanged_Ljava_util_Calendar_Ljava_util_Calendar_ = JNIEnv.GetMethodID(class_ref, "onFirstVisibleDayChanged", "(Ljava/util/Calendar;Ljava/util/Calendar;)V");
				JValue* __args = stackalloc JValue[2];
				__args[0] = new JValue(p0 == null ? IntPtr.Zero : p0.Handle);
				__args[1] = new JValue(p1 == null ? IntPtr.Zero : p1.Handle);
				JNIEnv.CallVoidMethod(Handle, id_onFirstVisibleDayChanged_Ljava_util_Calendar_Ljava_util_Calendar_, __args);
			}
		}

		/// <summary>
		/// Both Calendar arguments of one scroll callback, stored as received and exposed as P0 and
		/// P1 in call order.
		/// </summary>
		public class ScrollEventArgs : EventArgs
		{
			Java.Util.Calendar p0;
			Java.Util.Calendar p1;

			public ScrollEventArgs(Java.Util.Calendar p0, Java.Util.Calendar p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}

			public Java.Util.Calendar P0
			{
				get { return p0; }
			}

			public Java.Util.Calendar P1
			{
				get { return p1; }
			}
		}

		/// <summary>
		/// Java-visible scroll listener forwarding onFirstVisibleDayChanged to Handler with the
		/// stored sender.
		/// </summary>
		[Register("mono/com/taltetix/weekview/WeekView_ScrollListenerImplementor")]
		internal sealed class IScrollListenerImplementor : Java.Lang.Object, IScrollListener
		{
			object sender;

			public EventHandler<ScrollEventArgs> Handler;

			public IScrollListenerImplementor(object sender)
				: base(JNIEnv.StartCreateInstance("mono/com/taltetix/weekview/WeekView_ScrollListenerImplementor", "()V", Array.Empty<JValue>()), JniHandleOwnership.TransferLocalRef)
			{
				JNIEnv.FinishCreateInstance(Handle, "()V", Array.Empty<JValue>());
				this.sender = sender;
			}

			/// <summary>
			/// Local copy of Handler guards against a removal racing with the callback; nothing
			/// happens when it is null.
			/// </summary>
			public void OnFirstVisibleDayChanged(Java.Util.Calendar p0, Java.Util.Calendar p1)
			{
				var __h = Handler;
				if (__h != null)
					__h(sender, new ScrollEventArgs(p0, p1));
			}

			internal static bool __IsEmpty(IScrollListenerImplementor value)
			{
				return value.Handler == null;
			}
		}

		/// <summary>
		/// Maps any number of .NET subscriptions onto the view's single click-listener slot.
		/// EventHelper keeps the implementor through weak_implementor_SetOnEventClickListener; when
		/// none exists it creates one with this view as sender and passes it to
		/// SetOnEventClickListener, then every subscription adds to that implementor's Handler.
		/// </summary>
		public event EventHandler<EventClickEventArgs> ItemClick
		{
			add
			{
				EventHelper.AddEventHandler<IEventClickListener, IEventClickListenerImplementor>(
					ref weak_implementor_SetOnEventClickListener,
					() => new IEventClickListenerImplementor(this),
					SetOnEventClickListener,
					__h => __h.Handler += value);
			}
			remove
			{
				// Takes the handler off the implementor; when __IsEmpty then reports no handlers
				// left, SetOnEventClickListener(null) detaches it so the view stops calling into
				// an empty listener.
				EventHelper.RemoveEventHandler<IEventClickListener, IEventClickListenerImplementor>(
					ref weak_implementor_SetOnEventClickListener,
					IEventClickListenerImplementor.__IsEmpty,
					__v => SetOnEventClickListener(null),
					__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Same scheme as ItemClick for the drag slot, using weak_implementor_SetEventDragListener
		/// and SetEventDragListener.
		/// </summary>
		public event EventHandler<EventDragEventArgs> Drag
		{
			add
			{
				EventHelper.AddEventHandler<IEventDragListener, IEventDragListenerImplementor>(
					ref weak_implementor_SetEventDragListener,
					() => new IEventDragListenerImplementor(this),
					SetEventDragListener,
					__h => __h.Handler += value);
			}
			remove
			{
				// Removing the last drag handler calls SetEventDragListener(null); earlier
				// removals leave the implementor registered.
				EventHelper.RemoveEventHandler<IEventDragListener, IEventDragListenerImplementor>(
					ref weak_implementor_SetEventDragListener,
					IEventDragListenerImplementor.__IsEmpty,
					__v => SetEventDragListener(null),
					__h => __h.Handler -= value);
			}
		}
	}
}
