/*
 * Gives managed code access to a Java week-view library through JNI. The two interfaces declare
 * the Java callback contracts: one turns a Calendar or two ints into display text, the other
 * returns a list of WeekViewEvent for an int and a double for a Calendar. WeekViewUtil wraps two
 * static Java methods, and WeekWorkingHours wraps a Java object with four read/write properties.
 * Each class holds a static JniPeerMembers keyed by its Java class name, and every call looks up
 * its Java method by a "name.signature" string and passes arguments in a stack-allocated array.
 * The static n_ methods and their cached delegates let Java call back into managed overrides of
 * WeekWorkingHours' properties.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Com.Taltetix.Weekview;
namespace Com.Taltetix.Weekview
{
    /// <summary>
    /// Register ties this interface to the Java type name; the third string names the managed
    /// invoker type that wraps Java objects implementing it.
    /// </summary>
    [global::Android.Runtime.Register("com/taltetix/weekview/DateTimeInterpreter", "", "Com.Taltetix.Weekview.IDateTimeInterpreterInvoker")]
    public interface IDateTimeInterpreter : IJavaObject, IDisposable, IJavaPeerable
    {
        /// <summary>
        /// The JNI signature shows a java.util.Calendar in and a java.lang.String out; the handler
        /// string names the invoker method used for calls coming from Java.
        /// </summary>
        [global::Android.Runtime.Register("interpretDate", "(Ljava/util/Calendar;)Ljava/lang/String;", "GetInterpretDate_Ljava_util_Calendar_Handler:Com.Taltetix.Weekview.IDateTimeInterpreterInvoker, WeekViewLibrary")]
        string InterpretDate(global::Java.Util.Calendar p0);

        /// <summary>
        /// Signature "(II)" means two Java ints are passed in order p0, p1, and a String comes
        /// back.
        /// </summary>
        [global::Android.Runtime.Register("interpretTime", "(II)Ljava/lang/String;", "GetInterpretTime_IIHandler:Com.Taltetix.Weekview.IDateTimeInterpreterInvoker, WeekViewLibrary")]
        string InterpretTime(int p0, int p1);
    }
}
namespace Com.Taltetix.Weekview
{
    /// <summary>
    /// Java loader contract; the invoker named here adapts Java implementations to this interface.
    /// </summary>
    [global::Android.Runtime.Register("com/taltetix/weekview/WeekViewLoader", "", "Com.Taltetix.Weekview.IWeekViewLoaderInvoker")]
    public interface IWeekViewLoader : IJavaObject, IDisposable, IJavaPeerable
    {
        
        /// <summary>
        /// Java returns a java.util.List, which is surfaced as an IList of WeekViewEvent; the int
        /// argument is passed through unchanged.
        /// </summary>
        [global::Android.Runtime.Register("onLoad", "(I)Ljava/util/List;", "GetOnLoad_IHandler:Com.Taltetix.Weekview.IWeekViewLoaderInvoker, WeekViewLibrary")]
        global::System.Collections.Generic.IList<global::Com.Taltetix.Weekview.WeekViewEvent> OnLoad (int p0);

        /// <summary>
        /// The trailing "D" in the signature means the Java method returns a double for the given
        /// Calendar.
        /// </summary>
        [global::Android.Runtime.Register("toWeekViewPeriodIndex", "(Ljava/util/Calendar;)D", "GetToWeekViewPeriodIndex_Ljava_util_Calendar_Handler:Com.Taltetix.Weekview.IWeekViewLoaderInvoker, WeekViewLibrary")]
        double ToWeekViewPeriodIndex (global::Java.Util.Calendar p0);
    }
}
namespace Com.Taltetix.Weekview {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewUtil']"
	[global::Android.Runtime.Register ("com/taltetix/weekview/WeekViewUtil", DoNotGenerateAcw=true)]
	public class WeekViewUtil : global::Java.Lang.Object {
		/// <summary>
		/// Returns the same JNI class handle as ThresholdClass, taken from the shared _members
		/// cache.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Hands the base Java.Lang.Object the static _members so its invocation helpers use
			// this class's method cache.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Together with ThresholdType, this tells the base class which Java class and managed
			// type this binding declares.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// One instance shared by all members of the class; the Java class name must match the
		/// registered name exactly, or method lookups fail.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/taltetix/weekview/WeekViewUtil", typeof (global::Com.Taltetix.Weekview.WeekViewUtil));

		/// <summary>
		/// Wraps an existing Java reference; transfer states whether this peer takes ownership of
		/// that reference.
		/// </summary>
		protected WeekViewUtil (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe WeekViewUtil ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already set, the Java object already exists and a second one must not
			// be created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// StartCreateInstance receives GetType() so a managed subclass gets the matching
				// Java type; it returns a local reference.
				global::Java.Interop.JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				// TransferLocalRef lets the peer take over the local reference, so it is not freed
				// separately here.
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				// Runs the Java constructor; it needs `this` with its handle set, which is why
				// SetHandle comes first.
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		[global::Android.Runtime.Register ("isSameDay", "(Ljava/util/Calendar;Ljava/util/Calendar;)Z", "")]
		public static unsafe bool IsSameDay (global::Java.Util.Calendar? dayOne, global::Java.Util.Calendar? dayTwo)
		{
			try {
				// Two slots, filled in the same order as the two Calendar parameters in the
				// signature.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null Calendar is sent as a zero handle, which Java receives as null; how the
				// Java method treats that is up to the Java side.
				__args [0] = new JniArgumentValue (((global::System.Object) dayOne) == null ? IntPtr.Zero : ((global::Java.Lang.Object) dayOne).Handle);
				__args [1] = new JniArgumentValue (((global::System.Object) dayTwo) == null ? IntPtr.Zero : ((global::Java.Lang.Object) dayTwo).Handle);
				// The key string must match the Java method name and signature; the Z return is
				// mapped to bool.
				bool __ret = _members.StaticMethods.InvokeBooleanMethod ("isSameDay.(Ljava/util/Calendar;Ljava/util/Calendar;)Z", __args);
				return __ret;
			} finally {
				// Keeps both wrappers reachable until the call ends, so their Java handles are not
				// released while Java is still using them.
				global::System.GC.KeepAlive (dayOne);
				global::System.GC.KeepAlive (dayTwo);
			}
		}

		[global::Android.Runtime.Register ("today", "()Ljava/util/Calendar;", "")]
		public static unsafe global::Java.Util.Calendar? Today ()
		{
			try {
				// No arguments are passed, so null is given instead of an argument array.
				global::Java.Interop.JniObjectReference __result = _members.StaticMethods.InvokeObjectMethod ("today.()Ljava/util/Calendar;", null);
				// Wraps the returned local reference as a Calendar and frees the local reference;
				// a zero handle gives null.
				return global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (__result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekWorkingHours']"
	[global::Android.Runtime.Register ("com/taltetix/weekview/WeekWorkingHours", DoNotGenerateAcw=true)]
	public class WeekWorkingHours : global::Java.Lang.Object {
		/// <summary>
		/// Returns the JNI class handle for WeekWorkingHours from the shared _members cache.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Exposes this class's method cache to the base class's invocation helpers.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Static cache for the WeekWorkingHours Java class; every property and constructor call
		/// below looks up methods through it.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/taltetix/weekview/WeekWorkingHours", typeof (global::Com.Taltetix.Weekview.WeekWorkingHours));

		/// <summary>
		/// Wraps an existing Java reference; used when Java hands back an object that already has
		/// no managed peer.
		/// </summary>
		protected WeekWorkingHours (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekWorkingHours']/constructor[@name='WeekWorkingHours' and count(parameter)=4 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='boolean']]"
		[global::Android.Runtime.Register (".ctor", "(ILjava/lang/String;Ljava/lang/String;Z)V", "")]
		public unsafe WeekWorkingHours (int weekDay, string? startTime, string? endTime, bool isWorking)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already set, the Java object already exists, so construction stops
			// here.
			if (Handle != IntPtr.Zero)
				return;

			// NewString makes a Java string local reference; a null startTime yields a zero
			// handle, which Java sees as null.
			IntPtr native_startTime = Android.Runtime.JNIEnv.NewString (startTime);
			IntPtr native_endTime = Android.Runtime.JNIEnv.NewString (endTime);
			try {
				// Four slots in signature order: int, String, String, boolean.
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (weekDay);
				__args [1] = new JniArgumentValue (native_startTime);
				__args [2] = new JniArgumentValue (native_endTime);
				__args [3] = new JniArgumentValue (isWorking);
				// GetType() lets a managed subclass be created as its matching Java type.
				global::Java.Interop.JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("(ILjava/lang/String;Ljava/lang/String;Z)V", GetType (), __args);
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				// Runs the Java four-argument constructor after the handle is set, using the same
				// argument array.
				_members.InstanceMethods.FinishCreateInstance ("(ILjava/lang/String;Ljava/lang/String;Z)V", this, __args);
			} finally {
				// Both string references are deleted in finally, so they are released even if
				// construction throws.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_startTime);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_endTime);
			}
		}

		/// <summary>
		/// Cached delegate for Java's calls to getEndTime on a managed subclass; created once, on
		/// first request.
		/// </summary>
		static Delegate? cb_getEndTime;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on the EndTime getter; creates the wrapped delegate the
		/// first time it is asked for.
		/// </summary>
		static Delegate GetGetEndTimeHandler ()
		{
			if (cb_getEndTime == null)
				cb_getEndTime = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetEndTime);
			return cb_getEndTime;
		}

		/// <summary>
		/// Entry point Java uses when getEndTime dispatches to managed code; it finds the peer
		/// without taking ownership and reads the possibly overridden EndTime.
		/// </summary>
		static IntPtr n_GetEndTime (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekWorkingHours __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekWorkingHours> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Returns a new Java string local reference to the Java caller; a null EndTime becomes
			// a zero handle.
			return Android.Runtime.JNIEnv.NewString (__this.EndTime);
		}
#pragma warning restore 0169

		static Delegate? cb_setEndTime_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on the EndTime setter; lazily caches the callback
		/// delegate.
		/// </summary>
		static Delegate GetSetEndTime_Ljava_lang_String_Handler ()
		{
			if (cb_setEndTime_Ljava_lang_String_ == null)
				cb_setEndTime_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetEndTime_Ljava_lang_String_);
			return cb_setEndTime_Ljava_lang_String_;
		}

		/// <summary>
		/// Java calls this for setEndTime on a managed subclass; the caller keeps ownership of the
		/// incoming string reference.
		/// </summary>
		static void n_SetEndTime_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_endTime)
		{
			global::Com.Taltetix.Weekview.WeekWorkingHours __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekWorkingHours> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// DoNotTransfer, because the Java caller still owns native_endTime and will release
			// it.
			string? endTime = Android.Runtime.JNIEnv.GetString (native_endTime, JniHandleOwnership.DoNotTransfer);
			__this.EndTime = endTime;
		}
#pragma warning restore 0169

		/// <summary>
		/// Both accessors dispatch virtually in Java, so a Java override of getEndTime or
		/// setEndTime is honoured.
		/// </summary>
		public virtual unsafe string? EndTime {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekWorkingHours']/method[@name='getEndTime' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getEndTime", "()Ljava/lang/String;", "GetGetEndTimeHandler")]
			get {
				try {
					// The returned local reference is converted and freed by GetString with
					// TransferLocalRef, and a zero handle yields null.
					global::Java.Interop.JniObjectReference __result = _members.InstanceMethods.InvokeVirtualObjectMethod ("getEndTime.()Ljava/lang/String;", this, null);
					return Android.Runtime.JNIEnv.GetString (__result.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekWorkingHours']/method[@name='setEndTime' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("setEndTime", "(Ljava/lang/String;)V", "GetSetEndTime_Ljava_lang_String_Handler")]
			set {
				// Creates a Java string for the new value; null becomes a zero handle.
				IntPtr native_value = Android.Runtime.JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setEndTime.(Ljava/lang/String;)V", this, __args);
				} finally {
					// Releases the temporary string reference whether or not the Java call
					// succeeds.
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Same lazy callback pattern as EndTime, for getStartTime.
		/// </summary>
		static Delegate? cb_getStartTime;
#pragma warning disable 0169
		static Delegate GetGetStartTimeHandler ()
		{
			if (cb_getStartTime == null)
				cb_getStartTime = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetStartTime);
			return cb_getStartTime;
		}

		/// <summary>
		/// Java-to-managed entry for getStartTime; reads the possibly overridden StartTime and
		/// returns it as a new Java string.
		/// </summary>
		static IntPtr n_GetStartTime (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekWorkingHours __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekWorkingHours> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return Android.Runtime.JNIEnv.NewString (__this.StartTime);
		}
#pragma warning restore 0169

		static Delegate? cb_setStartTime_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetStartTime_Ljava_lang_String_Handler ()
		{
			if (cb_setStartTime_Ljava_lang_String_ == null)
				cb_setStartTime_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetStartTime_Ljava_lang_String_);
			return cb_setStartTime_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed entry for setStartTime; the incoming reference stays owned by the Java
		/// caller.
		/// </summary>
		static void n_SetStartTime_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_startTime)
		{
			global::Com.Taltetix.Weekview.WeekWorkingHours __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekWorkingHours> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? startTime = Android.Runtime.JNIEnv.GetString (native_startTime, JniHandleOwnership.DoNotTransfer);
			__this.StartTime = startTime;
		}
#pragma warning restore 0169

		/// <summary>
		/// Mirrors EndTime: a Java String read and written through virtual getStartTime and
		/// setStartTime calls.
		/// </summary>
		public virtual unsafe string? StartTime {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekWorkingHours']/method[@name='getStartTime' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getStartTime", "()Ljava/lang/String;", "GetGetStartTimeHandler")]
			get {
				try {
					global::Java.Interop.JniObjectReference __result = _members.InstanceMethods.InvokeVirtualObjectMethod ("getStartTime.()Ljava/lang/String;", this, null);
					return Android.Runtime.JNIEnv.GetString (__result.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekWorkingHours']/method[@name='setStartTime' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("setStartTime", "(Ljava/lang/String;)V", "GetSetStartTime_Ljava_lang_String_Handler")]
			set {
				// Temporary Java string for the new value, deleted in the finally block below.
				IntPtr native_value = Android.Runtime.JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setStartTime.(Ljava/lang/String;)V", this, __args);
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for getWeekDay callbacks; an int crosses JNI directly, so no reference
		/// handling is needed.
		/// </summary>
		static Delegate? cb_getWeekDay;
#pragma warning disable 0169
		static Delegate GetGetWeekDayHandler ()
		{
			if (cb_getWeekDay == null)
				cb_getWeekDay = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetWeekDay);
			return cb_getWeekDay;
		}

		/// <summary>
		/// Returns the managed WeekDay value straight to the Java caller.
		/// </summary>
		static int n_GetWeekDay (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekWorkingHours __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekWorkingHours> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.WeekDay;
		}
#pragma warning restore 0169

		static Delegate? cb_setWeekDay_I;
#pragma warning disable 0169
		static Delegate GetSetWeekDay_IHandler ()
		{
			if (cb_setWeekDay_I == null)
				cb_setWeekDay_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetWeekDay_I);
			return cb_setWeekDay_I;
		}

		/// <summary>
		/// Stores the int from Java into the managed WeekDay property.
		/// </summary>
		static void n_SetWeekDay_I (IntPtr jnienv, IntPtr native__this, int weekDay)
		{
			global::Com.Taltetix.Weekview.WeekWorkingHours __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekWorkingHours> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.WeekDay = weekDay;
		}
#pragma warning restore 0169

		/// <summary>
		/// Int-valued property backed by the Java getWeekDay and setWeekDay; the range of valid
		/// values is decided on the Java side.
		/// </summary>
		public virtual unsafe int WeekDay {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekWorkingHours']/method[@name='getWeekDay' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getWeekDay", "()I", "GetGetWeekDayHandler")]
			get {
				try {
					int __result  =  _members.InstanceMethods.InvokeVirtualInt32Method ("getWeekDay.()I", this, null);
					return __result;
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekWorkingHours']/method[@name='setWeekDay' and count(parameter)=1 and parameter[1][@type='int']]"
			[global::Android.Runtime.Register ("setWeekDay", "(I)V", "GetSetWeekDay_IHandler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The int is passed by value, so nothing needs releasing afterwards.
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setWeekDay.(I)V", this, __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached delegate for callbacks to the Java isWorking method, which maps to the managed
		/// Working property.
		/// </summary>
		static Delegate? cb_isWorking;
#pragma warning disable 0169
		static Delegate GetIsWorkingHandler ()
		{
			if (cb_isWorking == null)
				cb_isWorking = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsWorking);
			return cb_isWorking;
		}

		/// <summary>
		/// Reads the possibly overridden Working value for the Java caller.
		/// </summary>
		static bool n_IsWorking (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekWorkingHours __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekWorkingHours> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.Working;
		}
#pragma warning restore 0169

		static Delegate? cb_setWorking_Z;
#pragma warning disable 0169
		static Delegate GetSetWorking_ZHandler ()
		{
			if (cb_setWorking_Z == null)
				cb_setWorking_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetWorking_Z);
			return cb_setWorking_Z;
		}

		/// <summary>
		/// Writes the Java boolean into the managed Working property.
		/// </summary>
		static void n_SetWorking_Z (IntPtr jnienv, IntPtr native__this, bool working)
		{
			global::Com.Taltetix.Weekview.WeekWorkingHours __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekWorkingHours> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Working = working;
		}
#pragma warning restore 0169

		/// <summary>
		/// The Java getter is named isWorking rather than getWorking, so the registered name
		/// differs from the property name.
		/// </summary>
		public virtual unsafe bool Working {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekWorkingHours']/method[@name='isWorking' and count(parameter)=0]"
			[global::Android.Runtime.Register ("isWorking", "()Z", "GetIsWorkingHandler")]
			get {
				try {
					bool __result  =  _members.InstanceMethods.InvokeVirtualBooleanMethod ("isWorking.()Z", this, null);
					return __result;
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekWorkingHours']/method[@name='setWorking' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[global::Android.Runtime.Register ("setWorking", "(Z)V", "GetSetWorking_ZHandler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The bool is sent as a JNI boolean matching the "(Z)V" signature.
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setWorking.(Z)V", this, __args);
				} finally {
				}
			}
		}

	}
}
