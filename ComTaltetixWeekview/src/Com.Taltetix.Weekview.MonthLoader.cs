/*
 * Exposes a Java week-view month loader and its month-change listener interface to C#, passing
 * every call across JNI in one of two directions. C# calls on MonthLoader are sent to Java through
 * `_members` using "name.signature" keys. Java calls into managed overrides arrive through static
 * `n_*` callbacks, which the `Get*Handler` methods named in the Register attributes create once
 * and cache. A Java listener is wrapped by IMonthChangeListenerInvoker. A C# delegate assigned to
 * MonthChange is wrapped in an IMonthChangeListenerImplementor Java object, held weakly and handed
 * to Java through the OnMonthChangeListener setter.
 */
using Android.Runtime;
using System;
using System.Collections.Generic;
using Java.Interop;
using Java.Lang;
using Java.Util;
using System.Runtime.CompilerServices;

namespace Com.Taltetix.Weekview {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='MonthLoader']"
	[global::Android.Runtime.Register ("com/taltetix/weekview/MonthLoader", DoNotGenerateAcw=true)]
	public partial class MonthLoader : global::Java.Lang.Object, global::Com.Taltetix.Weekview.IWeekViewLoader {
		/// <summary>
		/// Has the same parameters and return type as IMonthChangeListener.OnMonthChange, so an
		/// implementor can forward each call straight to a handler of this type.
		/// </summary>
		public delegate global::System.Collections.Generic.IList<WeekViewEvent> MonthChangeHandler (int p0, int p1);

		[global::Android.Runtime.Register ("com/taltetix/weekview/MonthLoader$MonthChangeListener", "", "Com.Taltetix.Weekview.MonthLoader/IMonthChangeListenerInvoker")]
		public partial interface IMonthChangeListener : IJavaObject, IJavaPeerable {
			/// <summary>
			/// Maps the Java method with JNI signature (II)Ljava/util/List; to this member, and
			/// names the invoker method that supplies the callback Java uses to reach a managed
			/// implementation.
			/// </summary>
			[global::Android.Runtime.Register ("onMonthChange", "(II)Ljava/util/List;", "GetOnMonthChange_IIHandler:Com.Taltetix.Weekview.MonthLoader/IMonthChangeListenerInvoker, WeekViewLibrary")]
			global::System.Collections.Generic.IList<global::Com.Taltetix.Weekview.WeekViewEvent> OnMonthChange (int p0, int p1);
		}

		[global::Android.Runtime.Register ("com/taltetix/weekview/MonthLoader$MonthChangeListener", DoNotGenerateAcw=true)]
		internal partial class IMonthChangeListenerInvoker : global::Java.Lang.Object, global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener {
			/// <summary>
			/// Peer members for the Java listener interface itself; they supply only the interface
			/// class handle that Validate tests against.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/taltetix/weekview/MonthLoader$MonthChangeListener", typeof (global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListenerInvoker));

			[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Trimming", "IL2026:Using member '(get_)JniPeerType' which has 'RequiresUnreferencedCodeAttribute' can break functionality when trimming application code.",
				Justification = "XAPeerMembers is not annotated with the appropriate RequiresUnreferencedCodeAttributes, and everything seems to work without jni type discovery.")]
			static IntPtr java_class_ref {
				get {
					// Returns the interface's class handle, whereas the instance field class_ref
					// holds the concrete class of the wrapped object.
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override IntPtr ThresholdClass {
				// Returns the concrete class of the wrapped object rather than the interface,
				// taken from the global reference made in the constructor.
				get { return class_ref; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global reference to the wrapped object's runtime class; method IDs are resolved
			/// against it, and Dispose releases it.
			/// </summary>
			IntPtr class_ref;

			public static new global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener> (handle, transfer);
			}

			/// <summary>
			/// Runs inside the base-constructor argument, so a handle whose object does not
			/// implement the Java interface throws InvalidCastException before any wrapper takes
			/// ownership of it.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.taltetix.weekview.MonthLoader.MonthChangeListener"));
				return handle;
			}

			protected override void Dispose (bool disposing)
			{
				// Zeroing the field after the delete means a second Dispose does not delete the
				// same global reference twice.
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			public IMonthChangeListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass yields a local reference that is only valid in the current JNI
				// frame, so it is promoted to a global one and the local reference is freed at
				// once.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}


			static Delegate? cb_onMonthChange_II;
#pragma warning disable 0169
			/// <summary>
			/// Builds the native-callable delegate on first request and reuses it afterward, so
			/// Java always reaches n_OnMonthChange_II through the same delegate.
			/// </summary>
			static Delegate GetOnMonthChange_IIHandler ()
			{
				if (cb_onMonthChange_II is null)
					cb_onMonthChange_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_L) n_OnMonthChange_II);
				return cb_onMonthChange_II;
			}

			static IntPtr n_OnMonthChange_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
			{
				// Looks up the managed object behind the Java handle without taking ownership,
				// because Java still owns the reference it passed in.
				global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// The managed list is converted to a new local JNI handle, which Java receives as
				// the java.util.List return value.
				return global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekViewEvent>.ToLocalJniHandle (__this.OnMonthChange (p0, p1));
			}
#pragma warning restore 0169

			IntPtr id_onMonthChange_II;
			public unsafe global::System.Collections.Generic.IList<global::Com.Taltetix.Weekview.WeekViewEvent> OnMonthChange (int p0, int p1)
			{
				// The method ID is looked up once per invoker instance, on the first call, and
				// reused for later calls.
				if (id_onMonthChange_II == IntPtr.Zero)
					id_onMonthChange_II = JNIEnv.GetMethodID (class_ref, "onMonthChange", "(II)Ljava/util/List;");
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				// CallObjectMethod returns a local reference; TransferLocalRef hands it to the
				// JavaList wrapper, which becomes responsible for freeing it.
				global::System.Collections.Generic.IList<global::Com.Taltetix.Weekview.WeekViewEvent> __ret = global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekViewEvent>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_onMonthChange_II, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}

		}

		[global::Android.Runtime.Register ("mono/com/taltetix/weekview/MonthLoader_MonthChangeListenerImplementor")]
		internal sealed partial class IMonthChangeListenerImplementor : global::Java.Lang.Object, global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener {
			/// <summary>
			/// Creates the Java side of the implementor in two steps, allocating through the
			/// no-argument constructor signature and then finishing it against this object's
			/// handle, so Java and managed peers are linked before any callback can arrive.
			/// </summary>
			public IMonthChangeListenerImplementor () : base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/taltetix/weekview/MonthLoader_MonthChangeListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			}

#pragma warning disable 0649
			/// <summary>
			/// The delegate that OnMonthChange forwards to; null until MonthChange assigns it.
			/// </summary>
			public global::Com.Taltetix.Weekview.MonthLoader.MonthChangeHandler? Handler;

			public global::System.Collections.Generic.IList<global::Com.Taltetix.Weekview.WeekViewEvent>? OnMonthChange (int p0, int p1)
			{
				// With no handler attached, Java receives a null list instead of an exception.
				return Handler != null ? Handler (p0, p1) : null;
			}

			/// <summary>
			/// Reports true when no handler is attached, meaning the implementor forwards nothing.
			/// </summary>
			internal static bool __IsEmpty (IMonthChangeListenerImplementor value)
			{
				return value.Handler == null;
			}
#pragma warning restore 0649
		}

		[Register ("toWeekViewPeriodIndex", "(Ljava/util/Calendar;)D", "GetToWeekViewPeriodIndex_Ljava_util_Calendar_Handler")]
		public virtual unsafe double ToWeekViewPeriodIndex (global::Java.Util.Calendar instance)
		{
			const string __id = "toWeekViewPeriodIndex.(Ljava/util/Calendar;)D";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null calendar is sent to Java as a zero handle.
				__args [0] = new JniArgumentValue ((instance == null) ? IntPtr.Zero : ((global::Java.Lang.Object) instance).Handle);
				double __rm = _members.InstanceMethods.InvokeVirtualDoubleMethod (__id, this, __args);
				return __rm;
			} finally {
				// Keeps the Calendar wrapper reachable until the Java call returns, so its handle
				// cannot be released mid-call.
				GC.KeepAlive (instance);
			}
		}

#pragma warning restore 0169

		IMonthChangeListenerImplementor? ImplMonthChange {
			get {
				// Returns null both when no implementor was ever created and when the weakly held
				// one has been collected.
				if (weak_implementor_MonthChange == null || !weak_implementor_MonthChange.IsAlive)
					return null;
				return weak_implementor_MonthChange.Target as IMonthChangeListenerImplementor;
			}
			// Only a weak reference is kept, so this object does not hold the implementor alive;
			// trackResurrection is passed as true.
			set { weak_implementor_MonthChange = new WeakReference (value, true); }
		}

		WeakReference? weak_implementor_MonthChange;
		WeakReference? weak_implementor___SetOnMonthChangeListener;

		public global::Com.Taltetix.Weekview.MonthLoader.MonthChangeHandler? MonthChange {
			get {
				// Reads through the weak reference, so the getter yields null once the implementor
				// is gone, even if a handler had been set.
				var __v = ImplMonthChange;
				return __v == null ? null : __v.Handler;
			}
			set {
				var h = ImplMonthChange;
				// Example: the first assignment finds no live implementor, creates one, records it
				// and registers it with Java through OnMonthChangeListener. A second assignment
				// finds that same implementor and only replaces its Handler, making no Java call.
				// Assigning null keeps the implementor registered but makes its OnMonthChange
				// return null.
				if (h == null) {
					h = new IMonthChangeListenerImplementor ();
					ImplMonthChange = h;
					OnMonthChangeListener = h;
				}
				h.Handler = value;
			}
		}

#pragma warning disable 0649, 0169
		/// <summary>
		/// Returns a fresh implementor with no handler and does not register it with Java or record
		/// it in ImplMonthChange.
		/// </summary>
		IMonthChangeListenerImplementor __CreateIMonthChangeListenerImplementor ()
		{
			return new IMonthChangeListenerImplementor ();
		}
#pragma warning restore 0649, 0169
		/// <summary>
		/// Peer members for the Java MonthLoader class; every instance call below looks up its Java
		/// method through them by a "name.signature" string.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taltetix/weekview/MonthLoader", typeof (MonthLoader));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Trimming", "IL2026:Using member '(get_)JniPeerType' which has 'RequiresUnreferencedCodeAttribute' can break functionality when trimming application code.",
			Justification = "XAPeerMembers is not annotated with the appropriate RequiresUnreferencedCodeAttributes, and everything seems to work without jni type discovery.")]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Resolves the class handle each time through the peer members instead of caching it
			// in a field.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Wraps an existing Java object whose handle is passed in, with ownership decided by the
		/// transfer argument.
		/// </summary>
		protected MonthLoader (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_getOnMonthChangeListener;

#pragma warning disable 0169
		static Delegate GetGetOnMonthChangeListenerHandler ()
		{
			// Caches the callback delegate on first request so the Java getter always reaches
			// n_GetOnMonthChangeListener through the same delegate.
			if (cb_getOnMonthChangeListener is null)
				cb_getOnMonthChangeListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetOnMonthChangeListener);
			return cb_getOnMonthChangeListener;
		}

		static IntPtr n_GetOnMonthChangeListener (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.MonthLoader __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.MonthLoader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Used when Java calls the getter on a managed subclass; the property value, which may
			// be null, is returned as a new local handle.
			return JNIEnv.ToLocalJniHandle (__this.OnMonthChangeListener);
		}
#pragma warning restore 0169

		static Delegate cb_setOnMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_;

#pragma warning disable 0169
		static Delegate GetSetOnMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_Handler ()
		{
			// Caches the setter callback delegate on first request, in the same way as the getter
			// handler.
			if (cb_setOnMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_ is null)
				cb_setOnMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetOnMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_);
			return cb_setOnMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_;
		}

		static void n_SetOnMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_onMonthChangeListener)
		{
			global::Com.Taltetix.Weekview.MonthLoader __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.MonthLoader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// DoNotTransfer because the listener reference belongs to the Java caller; a zero
			// handle yields a null listener.
			global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener? onMonthChangeListener = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener> (native_onMonthChangeListener, JniHandleOwnership.DoNotTransfer);
			__this.OnMonthChangeListener = onMonthChangeListener;
		}
#pragma warning restore 0169

		// Metadata.xml XPath property reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='MonthLoader']/method[@name='getOnMonthChangeListener' and count(parameter)=0]"
		public virtual unsafe global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener OnMonthChangeListener {
			[Register ("getOnMonthChangeListener", "()Lcom/taltetix/weekview/MonthLoader$MonthChangeListener;", "GetGetOnMonthChangeListenerHandler")]
			get {
				const string __id = "getOnMonthChangeListener.()Lcom/taltetix/weekview/MonthLoader$MonthChangeListener;";
				try {
					// Passes no arguments; the returned local reference is handed to the managed
					// wrapper by TransferLocalRef on the next line.
					JniObjectReference __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
				} finally {
				}
			}
			[Register ("setOnMonthChangeListener", "(Lcom/taltetix/weekview/MonthLoader$MonthChangeListener;)V", "GetSetOnMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_Handler")]
			set {
				const string __id = "setOnMonthChangeListener.(Lcom/taltetix/weekview/MonthLoader$MonthChangeListener;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null listener is sent to Java as a zero handle.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Keeps the listener wrapper reachable until the Java call has returned.
					GC.KeepAlive (value);
				}
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='MonthLoader']/constructor[@name='MonthLoader' and count(parameter)=1 and parameter[1][@type='com.taltetix.weekview.MonthLoader.MonthChangeListener']]"
		[Register (".ctor", "(Lcom/taltetix/weekview/MonthLoader$MonthChangeListener;)V", "")]
		public unsafe MonthLoader (global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener? listener) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Lcom/taltetix/weekview/MonthLoader$MonthChangeListener;)V";
			try {
				// If a handle is already attached, the constructor returns without creating a
				// second Java object.
				if (Handle != IntPtr.Zero)
					return;

				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The listener handle, or zero for null, is the single argument for the Java
				// constructor.
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				// Passing the runtime type rather than MonthLoader lets a managed subclass be
				// created as its own Java class. SetHandle then takes ownership of the new local
				// reference before FinishCreateInstance runs the Java constructor with the same
				// argument.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps the listener reachable until the Java constructor has run, since only its
				// raw handle was passed.
				GC.KeepAlive (listener);
			}
		}

		static Delegate cb_onLoad_I;

#pragma warning disable 0169
		static Delegate GetOnLoad_IHandler ()
		{
			// Caches the callback delegate so Java reaches n_OnLoad_I through the same delegate on
			// every call.
			if (cb_onLoad_I is null)
				cb_onLoad_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_OnLoad_I);
			return cb_onLoad_I;
		}

		static IntPtr n_OnLoad_I (IntPtr jnienv, IntPtr native__this, int periodIndex)
		{
			global::Com.Taltetix.Weekview.MonthLoader __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.MonthLoader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Used when Java calls onLoad on a managed subclass; the period index is passed
			// through unchanged and the managed list goes back as a local handle.
			return global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekViewEvent>.ToLocalJniHandle (__this.OnLoad (periodIndex));
		}
#pragma warning restore 0169

		[Register ("onLoad", "(I)Ljava/util/List;", "GetOnLoad_IHandler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Taltetix.Weekview.WeekViewEvent> OnLoad (int periodIndex)
		{
			const string __id = "onLoad.(I)Ljava/util/List;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Sends periodIndex to Java as the single int argument of onLoad.
				__args [0] = new JniArgumentValue (periodIndex);
				JniObjectReference __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// The local reference from Java is owned by the returned list wrapper through
				// TransferLocalRef.
				return global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekViewEvent>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate cb_toWeekViewPeriodIndex_Ljava_util_Calendar_;

#pragma warning disable 0169
		static Delegate GetToWeekViewPeriodIndex_Ljava_util_Calendar_Handler ()
		{
			// Caches the callback delegate on first request for the toWeekViewPeriodIndex entry
			// point.
			if (cb_toWeekViewPeriodIndex_Ljava_util_Calendar_ is null)
				cb_toWeekViewPeriodIndex_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_D) n_ToWeekViewPeriodIndex_Ljava_util_Calendar_);
			return cb_toWeekViewPeriodIndex_Ljava_util_Calendar_;
		}

		static double n_ToWeekViewPeriodIndex_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_instance)
		{
			global::Com.Taltetix.Weekview.MonthLoader __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.MonthLoader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// A zero calendar handle from Java yields a null Calendar, which is passed to the
			// override as is.
			global::Java.Util.Calendar? instance = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_instance, JniHandleOwnership.DoNotTransfer);
			// The double returned by the override is handed back to Java as the method result.
			double __ret = __this.ToWeekViewPeriodIndex (instance);
			return __ret;
		}
#pragma warning restore 0169
	}
}
