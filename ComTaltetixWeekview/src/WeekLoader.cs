/*
 * Exposes the Java week loader class and its nested week-change listener interface to .NET by
 * forwarding each managed call through JNI to the matching Java method, keyed by name and
 * signature strings. Calls from Java back into managed code go through static n_ callbacks, which
 * look up the managed peer and call the virtual member, so subclass overrides are reached. The
 * DayChange property wraps a C# delegate in a Java-visible implementor object, registers it with
 * setDayChangeListener once, and afterwards only swaps the delegate. The invoker class does the
 * reverse: it wraps a Java listener object so that managed code can call onWeekChange on it.
 */
using Android.Runtime;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Java.Interop;
using Com.Taltetix.Weekview;

namespace Com.Taltetix.Weekview
{
    /// <summary>
    /// DoNotGenerateAcw marks this as binding an existing Java class, so no separate Java callable
    /// wrapper is produced for it.
    /// </summary>
    [Register("com/taltetix/weekview/WeekLoader", DoNotGenerateAcw=true)]
    public class WeekLoader : global::Java.Lang.Object, global::Com.Taltetix.Weekview.IWeekViewLoader
    {
        /// <summary>
        /// Shared per-type table that caches the Java class and its method IDs; every InvokeVirtual
        /// call below resolves its method here by the name-and-signature key.
        /// </summary>
        static readonly JniPeerMembers _members =
            new XAPeerMembers ("com/taltetix/weekview/WeekLoader", typeof (WeekLoader));
        /// <summary>
        /// Raw handle of the Java class; the new modifier hides the base class member of the same
        /// name.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        public override unsafe JniPeerMembers JniPeerMembers {
            get {
                return _members;
            }
        }
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            get {
                return _members.ManagedPeerType;
            }
        }
        /// <summary>
        /// Wraps a Java object that already exists; transfer says whether this wrapper takes over
        /// the incoming JNI reference or leaves it with the caller.
        /// </summary>
        protected WeekLoader (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
        [Register (".ctor", "(Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;)V", "")]
        public unsafe WeekLoader (global::Com.Taltetix.Weekview.WeekLoader.IWeekChangeListener? listener) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means a Java peer is already attached, so the constructor returns
            // without creating a second Java instance.
            if (Handle != IntPtr.Zero)
                return;

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // A null listener is passed to Java as a null reference; otherwise its existing
                // Java handle is passed, so the listener must already have a Java peer.
                __args [0] = new JniArgumentValue (listener == null ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
                // Passing GetType() lets a managed subclass cause its own Java peer class to be
                // allocated instead of the plain week loader class.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;)V", GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                // The Java constructor runs only after SetHandle, so any call it makes back into
                // overridden members can find this managed object.
                _members.InstanceMethods.FinishCreateInstance ("(Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;)V", this, __args);
            } finally {
                // Keeps the listener's wrapper reachable until the JNI call has finished using its
                // raw handle.
                global::System.GC.KeepAlive (listener);
            }
        }

        /// <summary>
        /// Same construction sequence as the one-argument constructor, with RangeNumber passed to
        /// Java as a second int argument.
        /// </summary>
        [Register (".ctor", "(Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;I)V", "")]
        public unsafe WeekLoader (global::Com.Taltetix.Weekview.WeekLoader.IWeekChangeListener? listener, int RangeNumber) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (listener == null ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
                __args [1] = new JniArgumentValue (RangeNumber);
                var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;I)V", GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;I)V", this, __args);
            } finally {
                global::System.GC.KeepAlive (listener);
            }
        }

        static Delegate? cb_getWeekChangeListener;
#pragma warning disable 0169
        /// <summary>
        /// Named in the Register attribute of WeekChangeListener; the runtime calls it when binding
        /// Java's getWeekChangeListener to managed code, and the delegate is built on first request
        /// and then reused.
        /// </summary>
        static Delegate GetGetWeekChangeListenerHandler ()
        {
            if (cb_getWeekChangeListener == null)
                cb_getWeekChangeListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetWeekChangeListener);
            return cb_getWeekChangeListener;
        }

        /// <summary>
        /// Entry point from Java: finds the managed peer without taking over Java's reference,
        /// reads the possibly overridden property, and returns the result as a new local reference.
        /// </summary>
        static IntPtr n_GetWeekChangeListener (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Taltetix.Weekview.WeekLoader __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekLoader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return JNIEnv.ToLocalJniHandle (__this.WeekChangeListener);
        }
#pragma warning restore 0169

        /// <summary>
        /// Calls Java's getter virtually and wraps the returned object as a listener, taking over
        /// its local reference; a null Java result comes back as null.
        /// </summary>
        public virtual unsafe global::Com.Taltetix.Weekview.WeekLoader.IWeekChangeListener? WeekChangeListener {
            [Register ("getWeekChangeListener", "()Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;", "GetGetWeekChangeListenerHandler")]
            get {
                const string __id = "getWeekChangeListener.()Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;";
                try {
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    return global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekLoader.IWeekChangeListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        static Delegate? cb_onLoad_I;
#pragma warning disable 0169
        static Delegate GetOnLoad_IHandler ()
        {
            if (cb_onLoad_I == null)
                cb_onLoad_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_OnLoad_I);
            return cb_onLoad_I;
        }

        /// <summary>
        /// Converts the managed list returned by a possibly overridden OnLoad into a Java list
        /// handle for the Java caller.
        /// </summary>
        static IntPtr n_OnLoad_I (IntPtr jnienv, IntPtr native__this, int periodIndex)
        {
            global::Com.Taltetix.Weekview.WeekLoader __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekLoader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekViewEvent>.ToLocalJniHandle (__this.OnLoad (periodIndex));
        }
#pragma warning restore 0169

        /// <summary>
        /// Calls Java onLoad with the period index and wraps the returned java.util.List as an
        /// IList, taking over the local reference from the call.
        /// </summary>
        [Register ("onLoad", "(I)Ljava/util/List;", "GetOnLoad_IHandler")]
        public virtual unsafe IList<global::Com.Taltetix.Weekview.WeekViewEvent>? OnLoad (int periodIndex)
        {
            const string __id = "onLoad.(I)Ljava/util/List;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (periodIndex);
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
                return global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekViewEvent>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        static Delegate? cb_setDayChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_;
#pragma warning disable 0169
        static Delegate GetSetDayChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_Handler ()
        {
            if (cb_setDayChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_ == null)
                cb_setDayChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetDayChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_);
            return cb_setDayChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_;
        }

        /// <summary>
        /// Java-to-managed path for setDayChangeListener: both the loader and the listener are
        /// looked up without taking over Java's references before the managed method runs.
        /// </summary>
        static void n_SetDayChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_mWeekChangeListener)
        {
            global::Com.Taltetix.Weekview.WeekLoader __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekLoader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var mWeekChangeListener = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekLoader.IWeekChangeListener> (native_mWeekChangeListener, JniHandleOwnership.DoNotTransfer)!;
            __this.SetDayChangeListener (mWeekChangeListener);
        }
#pragma warning restore 0169

        /// <summary>
        /// The DayChange setter uses this to register its implementor; calling it directly with
        /// another listener does not update what DayChange reports.
        /// </summary>
        [Register ("setDayChangeListener", "(Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;)V", "GetSetDayChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_Handler")]
        public virtual unsafe void SetDayChangeListener (global::Com.Taltetix.Weekview.WeekLoader.IWeekChangeListener? mWeekChangeListener)
        {
            const string __id = "setDayChangeListener.(Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (mWeekChangeListener == null ? IntPtr.Zero : ((global::Java.Lang.Object) mWeekChangeListener).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (mWeekChangeListener);
            }
        }

        static Delegate? cb_toWeekViewPeriodIndex_Ljava_util_Calendar_;
#pragma warning disable 0169
        static Delegate GetToWeekViewPeriodIndex_Ljava_util_Calendar_Handler ()
        {
            if (cb_toWeekViewPeriodIndex_Ljava_util_Calendar_ == null)
                cb_toWeekViewPeriodIndex_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_D) n_ToWeekViewPeriodIndex_Ljava_util_Calendar_);
            return cb_toWeekViewPeriodIndex_Ljava_util_Calendar_;
        }

        /// <summary>
        /// A double is a JNI primitive, so the managed result is returned to Java unchanged.
        /// </summary>
        static double n_ToWeekViewPeriodIndex_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_instance)
        {
            global::Com.Taltetix.Weekview.WeekLoader __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekLoader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var instance = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_instance, JniHandleOwnership.DoNotTransfer)!;
            double __ret = __this.ToWeekViewPeriodIndex (instance);
            return __ret;
        }
#pragma warning restore 0169

        /// <summary>
        /// The period index comes entirely from the Java method; the managed side only marshals the
        /// Calendar handle and returns the double.
        /// </summary>
        [Register ("toWeekViewPeriodIndex", "(Ljava/util/Calendar;)D", "GetToWeekViewPeriodIndex_Ljava_util_Calendar_Handler")]
        public virtual unsafe double ToWeekViewPeriodIndex (global::Java.Util.Calendar instance)
        {
            const string __id = "toWeekViewPeriodIndex.(Ljava/util/Calendar;)D";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (instance == null ? IntPtr.Zero : ((global::Java.Lang.Object) instance).Handle);
                var __rm = _members.InstanceMethods.InvokeVirtualDoubleMethod (__id, this, __args);
                return __rm;
            } finally {
                global::System.GC.KeepAlive (instance);
            }
        }

		/// <summary>
		/// Weak reference to the implementor that DayChange registered; once the implementor has
		/// been collected, ImplDayChange reports null.
		/// </summary>
		WeakReference? weak_implementor_DayChange;
		
		WeekLoader.IWeekChangeListenerImplementor ImplDayChange {
			get {
				if (weak_implementor_DayChange == null || !weak_implementor_DayChange.IsAlive)
					return null;

				return (WeekLoader.IWeekChangeListenerImplementor?) weak_implementor_DayChange.Target;
			}
			set {
				weak_implementor_DayChange = new WeakReference (value, true);
			}
		}

		/// <summary>
		/// The first set creates an implementor, remembers it and registers it with Java; later
		/// sets only replace its Handler. For example, setting h1 and then h2 makes one JNI
		/// registration call, and Java keeps the same listener object throughout. Setting null
		/// leaves that object registered, and from then on it answers with no events.
		/// </summary>
		public WeekChangeHandler? DayChange {
			get {
				var del = ImplDayChange;
				return del is null ? null : del.Handler;
			}
			set {
				var del = ImplDayChange;
				if (del is null) {
					del = __CreateIWeekChangeListenerImplementor ();
					ImplDayChange = del;
					SetDayChangeListener (del);
				}
				del.Handler = value;
			}
		}
		
		private WeekLoader.IWeekChangeListenerImplementor __CreateIWeekChangeListenerImplementor ()
		{
			return new WeekLoader.IWeekChangeListenerImplementor ();
		}

		
		WeakReference? weak_implementor_SetDayChangeListener;
		
		
		
        /// <summary>
        /// Managed view of a Java object that implements WeekChangeListener but has no managed
        /// implementation; the interface's Register attribute names this type so the runtime uses
        /// it to wrap such objects.
        /// </summary>
        [Register ("com/taltetix/weekview/WeekLoader$WeekChangeListener", DoNotGenerateAcw=true)]
        internal class IWeekChangeListenerInvoker : global::Java.Lang.Object, IWeekChangeListener {
            static readonly JniPeerMembers _members =
                new XAPeerMembers ("com/taltetix/weekview/WeekLoader$WeekChangeListener", typeof (IWeekChangeListenerInvoker));

            /// <summary>
            /// Global reference to the wrapped object's actual runtime class, owned by this
            /// instance and used to look up onWeekChange.
            /// </summary>
            IntPtr class_ref;

            /// <summary>
            /// Handle of the listener interface class itself, used by Validate for the type check.
            /// </summary>
            static IntPtr java_class_ref {
                get {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            [EditorBrowsable (EditorBrowsableState.Advanced)]
            [DebuggerBrowsable (DebuggerBrowsableState.Never)]
            public override unsafe JniPeerMembers JniPeerMembers {
                get {
                    return _members;
                }
            }

            [EditorBrowsable (EditorBrowsableState.Advanced)]
            [DebuggerBrowsable (DebuggerBrowsableState.Never)]
            protected override IntPtr ThresholdClass {
                get {
                    return class_ref;
                }
            }

            [EditorBrowsable (EditorBrowsableState.Advanced)]
            [DebuggerBrowsable (DebuggerBrowsableState.Never)]
            protected override global::System.Type ThresholdType {
                get {
                    return _members.ManagedPeerType;
                }
            }

            public static new IWeekChangeListener GetObject (IntPtr handle, JniHandleOwnership transfer)
            {
                return global::Java.Lang.Object.GetObject<IWeekChangeListener> (handle, transfer);
            }

            /// <summary>
            /// Runs before the base constructor takes the handle and throws InvalidCastException,
            /// naming the object's real class, if the object does not implement the listener
            /// interface.
            /// </summary>
            static IntPtr Validate (IntPtr handle)
            {
                if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                    throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                            JNIEnv.GetClassNameFromInstance (handle), "com.taltetix.weekview.WeekLoader.WeekChangeListener"));
                return handle;
            }

            /// <summary>
            /// Deletes the class global reference at most once; zeroing it makes a repeated Dispose
            /// skip the delete.
            /// </summary>
            protected override void Dispose (bool disposing)
            {
                if (this.class_ref != IntPtr.Zero)
                    JNIEnv.DeleteGlobalRef (this.class_ref);
                this.class_ref = IntPtr.Zero;
                base.Dispose (disposing);
            }

            /// <summary>
            /// GetObjectClass returns a local reference, which is promoted to a global one so it
            /// stays valid beyond the current JNI frame; the local reference is then freed.
            /// </summary>
            public IWeekChangeListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
            {
                IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
                this.class_ref = JNIEnv.NewGlobalRef (local_ref);
                JNIEnv.DeleteLocalRef (local_ref);
            }

            static Delegate? cb_onWeekChange_Ljava_util_Calendar_I;
#pragma warning disable 0169
            static Delegate GetOnWeekChange_Ljava_util_Calendar_IHandler ()
            {
                if (cb_onWeekChange_Ljava_util_Calendar_I == null)
                    cb_onWeekChange_Ljava_util_Calendar_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_L) n_OnWeekChange_Ljava_util_Calendar_I);
                return cb_onWeekChange_Ljava_util_Calendar_I;
            }

            /// <summary>
            /// Lets Java invoke a managed IWeekChangeListener: the Calendar is wrapped without
            /// taking ownership, and the returned list is converted to a Java list handle.
            /// </summary>
            static IntPtr n_OnWeekChange_Ljava_util_Calendar_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
            {
                global::Com.Taltetix.Weekview.WeekLoader.IWeekChangeListener __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekLoader.IWeekChangeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                var p0 = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_p0, JniHandleOwnership.DoNotTransfer)!;
                IntPtr __ret = global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekViewEvent>.ToLocalJniHandle (__this.OnWeekChange (p0, p1));
                return __ret;
            }
#pragma warning restore 0169

            /// <summary>
            /// Method ID looked up on the first call against the wrapped object's runtime class and
            /// reused for later calls.
            /// </summary>
            IntPtr id_onWeekChange_Ljava_util_Calendar_I;
            public unsafe IList<global::Com.Taltetix.Weekview.WeekViewEvent>? OnWeekChange (global::Java.Util.Calendar? p0, int p1)
            {
                if (id_onWeekChange_Ljava_util_Calendar_I == IntPtr.Zero)
                    id_onWeekChange_Ljava_util_Calendar_I = JNIEnv.GetMethodID (class_ref, "onWeekChange", "(Ljava/util/Calendar;I)Ljava/util/List;");
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (p0);
                __args [1] = new JValue (p1);
                // The returned Java list's local reference is handed to the JavaList wrapper,
                // which takes ownership of it.
                var __rm = global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekViewEvent>.FromJniHandle (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_onWeekChange_Ljava_util_Calendar_I, __args), JniHandleOwnership.TransferLocalRef);
                return __rm;
            }

        }

        /// <summary>
        /// Delegate shape for DayChange, matching onWeekChange: a Calendar and an int in, a list of
        /// events out.
        /// </summary>
        public delegate global::System.Collections.Generic.IList<global::Com.Taltetix.Weekview.WeekViewEvent>? WeekChangeHandler (global::Java.Util.Calendar? p0, int p1);
        
        /// <summary>
        /// Managed object backed by a Java peer of the registered class name, so Java code can hold
        /// it as a WeekChangeListener; each call is forwarded to Handler.
        /// </summary>
        [global::Android.Runtime.Register ("mono/com/taltetix/weekview/WeekLoader_WeekChangeListenerImplementor")]
		internal sealed class IWeekChangeListenerImplementor : global::Java.Lang.Object, IWeekChangeListener {
			public WeekChangeHandler? Handler;
			
			/// <summary>
			/// Creates the Java peer with its no-argument constructor and binds it to this object
			/// before the constructor body finishes.
			/// </summary>
			public IWeekChangeListenerImplementor() : base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/taltetix/weekview/WeekLoader_WeekChangeListenerImplementor", "()V"),
				Android.Runtime.JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			}
			
			public IList<WeekViewEvent>? OnWeekChange (Java.Util.Calendar? p0, int p1)
			{
				// Copies Handler to a local first, so a concurrent change between the null check
				// and the call cannot lead to invoking null.
				var __h = Handler;
				// With no handler attached, null is returned to Java in place of a list.
				return __h != null ? __h (p0, p1) : default;
			}
			
			/// <summary>
			/// True when no delegate is attached to the implementor.
			/// </summary>
			internal static bool __IsEmpty (IWeekChangeListenerImplementor value)
			{
				return value.Handler == null;
			}
		}

        /// <summary>
        /// The third Register argument names the invoker type, which the runtime uses to wrap Java
        /// objects that implement this interface.
        /// </summary>
        [Register ("com/taltetix/weekview/WeekLoader$WeekChangeListener", "", "Com.Taltetix.Weekview.WeekLoader/IWeekChangeListenerInvoker")]
        public interface IWeekChangeListener : IJavaObject, IJavaPeerable {
            /// <summary>
            /// The handler reference names the invoker's registration method and the
            /// WeekViewLibrary assembly, so a managed implementation can be called from Java.
            /// </summary>
            [Register ("onWeekChange", "(Ljava/util/Calendar;I)Ljava/util/List;", "GetOnWeekChange_Ljava_util_Calendar_IHandler:Com.Taltetix.Weekview.WeekLoader/IWeekChangeListenerInvoker, WeekViewLibrary")]
            IList<global::Com.Taltetix.Weekview.WeekViewEvent>? OnWeekChange (global::Java.Util.Calendar? p0, int p1);
        }
	}
}
