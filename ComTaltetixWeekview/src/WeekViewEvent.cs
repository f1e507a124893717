/*
 * Wraps a Java calendar-event object from the com.taltetix.weekview package so that C# code can
 * use it. Each public constructor, property and method forwards across JNI. Outgoing calls find
 * Java members in the shared static _members table using "name.signature" keys, pack their
 * arguments into stack-allocated JniArgumentValue arrays, and turn results back into managed
 * strings, Calendar wrappers or a list. Incoming calls run the other way: each Get...Handler named
 * in a Register attribute lazily caches a delegate to an n_ method, which finds the managed peer
 * and runs the matching virtual member, so an override in a managed subclass answers Java callers.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Taltetix.Weekview {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']"
	[global::Android.Runtime.Register ("com/taltetix/weekview/WeekViewEvent", DoNotGenerateAcw=true)]
	public class WeekViewEvent : Java.Lang.Object {

		/// <summary>
		/// Holds the JNI class and cached method IDs for com/taltetix/weekview/WeekViewEvent. Every
		/// outgoing call in this class passes through this one table, so each lookup string must
		/// match a Java member's name and JNI signature exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taltetix/weekview/WeekViewEvent", typeof (WeekViewEvent));

		/// <summary>
		/// Exposes the raw JNI class handle from the same peer type that _members holds, so
		/// internal code gets the Java class without a separate lookup.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the base Java.Lang.Object the peer member table, so base-class machinery resolves
		/// members against this Java class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the same class handle as class_ref. The base class uses it as the Java class
		/// that this binding level stands for.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Reports the managed type registered with _members, which is WeekViewEvent itself and not
		/// any subclass, as the managed counterpart of the threshold class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists. transfer tells the base
		/// whether this wrapper takes over the given reference or leaves it with the caller.
		/// </summary>
		protected WeekViewEvent (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/constructor[@name='WeekViewEvent' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe WeekViewEvent () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means the runtime has bound this managed object to an
			// existing Java instance, so creating a second Java object here would orphan one of
			// them.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// The ()V constructor takes no arguments, so an empty argument block is passed.
				JniArgumentValue* __args = stackalloc JniArgumentValue [0];
				// Creates the Java instance for GetType() rather than for WeekViewEvent, so a
				// managed subclass gets an instance of its own Java-side type.
				var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), __args);
				// Binds the new Java object to this wrapper. TransferLocalRef lets the wrapper
				// take over the local reference that the creation call returned.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Completes the Java constructor call with the same signature and arguments used
				// to start it. The handle is already set by this point.
				_members.InstanceMethods.FinishCreateInstance ("()V", this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/constructor[@name='WeekViewEvent' and count(parameter)=12 and parameter[1][@type='long'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='int'] and parameter[8][@type='int'] and parameter[9][@type='int'] and parameter[10][@type='int'] and parameter[11][@type='int'] and parameter[12][@type='int']]"
		[Register (".ctor", "(JLjava/lang/String;IIIIIIIIII)V", "")]
		public unsafe WeekViewEvent (long id, string name, int startYear, int startMonth, int startDay, int startHour, int startMinute, int endYear, int endMonth, int endDay, int endHour, int endMinute) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips Java creation when the runtime has already attached a handle, just as the
			// parameterless constructor does.
			if (Handle != IntPtr.Zero)
				return;

			// Converts name to a Java string local reference before the try, so the finally block
			// can release it whichever way the call ends.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [12];
				// Slot order is the contract with Java. Index 0 goes to the long id, index 1 to
				// the string, 2–6 to the start year, month, day, hour and minute, and 7–11 to the
				// same fields for the end.
				__args [0] = new JniArgumentValue (id);
				__args [1] = new JniArgumentValue (native_name);
				__args [2] = new JniArgumentValue (startYear);
				__args [3] = new JniArgumentValue (startMonth);
				__args [4] = new JniArgumentValue (startDay);
				__args [5] = new JniArgumentValue (startHour);
				__args [6] = new JniArgumentValue (startMinute);
				__args [7] = new JniArgumentValue (endYear);
				__args [8] = new JniArgumentValue (endMonth);
				__args [9] = new JniArgumentValue (endDay);
				__args [10] = new JniArgumentValue (endHour);
				__args [11] = new JniArgumentValue (endMinute);
				// The signature string here must equal both the Register attribute and the one in
				// FinishCreateInstance, or the constructor lookup finds a different overload.
				var __r = _members.InstanceMethods.StartCreateInstance ("(JLjava/lang/String;IIIIIIIIII)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(JLjava/lang/String;IIIIIIIIII)V", this, __args);
			} finally {
				// Frees the temporary Java string in every case, success or exception, so repeated
				// construction does not pile up local references.
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/constructor[@name='WeekViewEvent' and count(parameter)=10 and parameter[1][@type='long'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.util.Calendar'] and parameter[5][@type='java.util.Calendar'] and parameter[6][@type='int'] and parameter[7][@type='java.lang.String'] and parameter[8][@type='java.lang.Boolean'] and parameter[9][@type='java.lang.Boolean'] and parameter[10][@type='boolean']]"
		[Register (".ctor", "(JLjava/lang/String;Ljava/lang/String;Ljava/util/Calendar;Ljava/util/Calendar;ILjava/lang/String;Ljava/lang/Boolean;Ljava/lang/Boolean;Z)V", "")]
		public unsafe WeekViewEvent (long id, string name, string location, global::Java.Util.Calendar startTime, global::Java.Util.Calendar endTime, int eventType, string logType, global::Java.Lang.Boolean isLog, global::Java.Lang.Boolean isBooked, bool allDay) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a handle already exists, as the other constructors do.
			if (Handle != IntPtr.Zero)
				return;

			// Three Java string local references are created up front. Each one is freed in the
			// finally block below.
			IntPtr native_name = JNIEnv.NewString (name);
			IntPtr native_location = JNIEnv.NewString (location);
			IntPtr native_logType = JNIEnv.NewString (logType);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [10];
				__args [0] = new JniArgumentValue (id);
				__args [1] = new JniArgumentValue (native_name);
				__args [2] = new JniArgumentValue (native_location);
				// A null Calendar becomes IntPtr.Zero, which Java receives as null. Otherwise the
				// wrapper's existing handle is passed, and no new reference is made.
				__args [3] = new JniArgumentValue ((startTime == null) ? IntPtr.Zero : ((global::Java.Lang.Object) startTime).Handle);
				__args [4] = new JniArgumentValue ((endTime == null) ? IntPtr.Zero : ((global::Java.Lang.Object) endTime).Handle);
				__args [5] = new JniArgumentValue (eventType);
				__args [6] = new JniArgumentValue (native_logType);
				// isLog and isBooked are boxed java.lang.Boolean objects (signature
				// Ljava/lang/Boolean;), so each one is passed as an object handle or as null.
				__args [7] = new JniArgumentValue ((isLog == null) ? IntPtr.Zero : ((global::Java.Lang.Object) isLog).Handle);
				__args [8] = new JniArgumentValue ((isBooked == null) ? IntPtr.Zero : ((global::Java.Lang.Object) isBooked).Handle);
				// allDay is a primitive Z, unlike the two boxed flags before it, so it is passed
				// by value and cannot be null.
				__args [9] = new JniArgumentValue (allDay);
				var __r = _members.InstanceMethods.StartCreateInstance ("(JLjava/lang/String;Ljava/lang/String;Ljava/util/Calendar;Ljava/util/Calendar;ILjava/lang/String;Ljava/lang/Boolean;Ljava/lang/Boolean;Z)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(JLjava/lang/String;Ljava/lang/String;Ljava/util/Calendar;Ljava/util/Calendar;ILjava/lang/String;Ljava/lang/Boolean;Ljava/lang/Boolean;Z)V", this, __args);
			} finally {
				// Frees the three string references created before the try, whatever the outcome
				// of the constructor call.
				JNIEnv.DeleteLocalRef (native_name);
				JNIEnv.DeleteLocalRef (native_location);
				JNIEnv.DeleteLocalRef (native_logType);
				// Only raw handles sit in the argument block. Keeping the managed wrappers
				// reachable until now stops them from being collected, and their Java references
				// released, while Java still uses them.
				GC.KeepAlive (startTime);
				GC.KeepAlive (endTime);
				GC.KeepAlive (isLog);
				GC.KeepAlive (isBooked);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/constructor[@name='WeekViewEvent' and count(parameter)=8 and parameter[1][@type='long'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.util.Calendar'] and parameter[4][@type='java.util.Calendar'] and parameter[5][@type='int'] and parameter[6][@type='java.lang.String'] and parameter[7][@type='java.lang.Boolean'] and parameter[8][@type='java.lang.Boolean']]"
		[Register (".ctor", "(JLjava/lang/String;Ljava/util/Calendar;Ljava/util/Calendar;ILjava/lang/String;Ljava/lang/Boolean;Ljava/lang/Boolean;)V", "")]
		public unsafe WeekViewEvent (long id, string name, global::Java.Util.Calendar startTime, global::Java.Util.Calendar endTime, int eventType, string logType, global::Java.Lang.Boolean isLog, global::Java.Lang.Boolean isBooked) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a handle already exists, as the other constructors do.
			if (Handle != IntPtr.Zero)
				return;

			// This overload has no location and no allDay argument, so only two Java strings are
			// needed.
			IntPtr native_name = JNIEnv.NewString (name);
			IntPtr native_logType = JNIEnv.NewString (logType);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [8];
				__args [0] = new JniArgumentValue (id);
				__args [1] = new JniArgumentValue (native_name);
				// A null startTime or endTime goes to Java as null. Otherwise the wrapper's handle
				// is passed.
				__args [2] = new JniArgumentValue ((startTime == null) ? IntPtr.Zero : ((global::Java.Lang.Object) startTime).Handle);
				__args [3] = new JniArgumentValue ((endTime == null) ? IntPtr.Zero : ((global::Java.Lang.Object) endTime).Handle);
				__args [4] = new JniArgumentValue (eventType);
				__args [5] = new JniArgumentValue (native_logType);
				__args [6] = new JniArgumentValue ((isLog == null) ? IntPtr.Zero : ((global::Java.Lang.Object) isLog).Handle);
				__args [7] = new JniArgumentValue ((isBooked == null) ? IntPtr.Zero : ((global::Java.Lang.Object) isBooked).Handle);
				// The eight-parameter signature differs from the ten-parameter one. Keeping the
				// string identical in all three places selects the right Java overload.
				var __r = _members.InstanceMethods.StartCreateInstance ("(JLjava/lang/String;Ljava/util/Calendar;Ljava/util/Calendar;ILjava/lang/String;Ljava/lang/Boolean;Ljava/lang/Boolean;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(JLjava/lang/String;Ljava/util/Calendar;Ljava/util/Calendar;ILjava/lang/String;Ljava/lang/Boolean;Ljava/lang/Boolean;)V", this, __args);
			} finally {
				// Releases both temporary strings whether or not the Java constructor throws.
				JNIEnv.DeleteLocalRef (native_name);
				JNIEnv.DeleteLocalRef (native_logType);
				// Keeps the four object arguments alive until the Java call returns, because only
				// their handles were passed.
				GC.KeepAlive (startTime);
				GC.KeepAlive (endTime);
				GC.KeepAlive (isLog);
				GC.KeepAlive (isBooked);
			}
		}

		/// <summary>
		/// Caches the delegate that Java uses to call isAllDay on a managed subclass. It stays null
		/// until the handler is first requested.
		/// </summary>
		static Delegate cb_isAllDay;
#pragma warning disable 0169
		/// <summary>
		/// This is the connector named in the Register attribute on AllDay's getter. It returns the
		/// cached delegate and builds it on first use.
		/// </summary>
		static Delegate GetIsAllDayHandler ()
		{
			// JNINativeWrapper.CreateDelegate wraps n_IsAllDay so that it matches the native (env,
			// this) → boolean shape given by _JniMarshal_PP_Z.
			if (cb_isAllDay == null)
				cb_isAllDay = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsAllDay);
			return cb_isAllDay;
		}

		/// <summary>
		/// This is the entry point from Java. The Java this reference is borrowed, not owned by
		/// this method.
		/// </summary>
		static bool n_IsAllDay (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves the caller's reference untouched while the method finds or
			// creates the managed peer for it.
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads the virtual AllDay property, so an override in a subclass supplies the value
			// that Java sees.
			return __this.AllDay;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to setAllDay(boolean). It is created on the first
		/// handler request.
		/// </summary>
		static Delegate cb_setAllDay_Z;
#pragma warning disable 0169
		static Delegate GetSetAllDay_ZHandler ()
		{
			if (cb_setAllDay_Z == null)
				cb_setAllDay_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetAllDay_Z);
			return cb_setAllDay_Z;
		}

		/// <summary>
		/// Receives the primitive boolean from Java and assigns it through the virtual AllDay
		/// setter on the managed peer.
		/// </summary>
		static void n_SetAllDay_Z (IntPtr jnienv, IntPtr native__this, bool allDay)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AllDay = allDay;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to getColor. It is built lazily by
		/// GetGetColorHandler.
		/// </summary>
		static Delegate cb_getColor;
#pragma warning disable 0169
		static Delegate GetGetColorHandler ()
		{
			if (cb_getColor == null)
				cb_getColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetColor);
			return cb_getColor;
		}

		/// <summary>
		/// Returns the managed peer's Color as a Java int. The _JniMarshal_PP_I shape means there
		/// are no arguments beyond env and this.
		/// </summary>
		static int n_GetColor (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Color;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to setColor(int).
		/// </summary>
		static Delegate cb_setColor_I;
#pragma warning disable 0169
		static Delegate GetSetColor_IHandler ()
		{
			if (cb_setColor_I == null)
				cb_setColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetColor_I);
			return cb_setColor_I;
		}

		/// <summary>
		/// Forwards the int from Java into the virtual Color setter.
		/// </summary>
		static void n_SetColor_I (IntPtr jnienv, IntPtr native__this, int color)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Color = color;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to getEndTime.
		/// </summary>
		static Delegate cb_getEndTime;
#pragma warning disable 0169
		static Delegate GetGetEndTimeHandler ()
		{
			if (cb_getEndTime == null)
				cb_getEndTime = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetEndTime);
			return cb_getEndTime;
		}

		/// <summary>
		/// Answers Java's getEndTime by reading the managed EndTime property and handing the result
		/// back as a JNI handle.
		/// </summary>
		static IntPtr n_GetEndTime (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives Java a fresh local reference to the Calendar, so the caller
			// can hold it independently of the managed wrapper.
			return JNIEnv.ToLocalJniHandle (__this.EndTime);
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to setEndTime(Calendar).
		/// </summary>
		static Delegate cb_setEndTime_Ljava_util_Calendar_;
#pragma warning disable 0169
		static Delegate GetSetEndTime_Ljava_util_Calendar_Handler ()
		{
			if (cb_setEndTime_Ljava_util_Calendar_ == null)
				cb_setEndTime_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetEndTime_Ljava_util_Calendar_);
			return cb_setEndTime_Ljava_util_Calendar_;
		}

		/// <summary>
		/// native_endTime is borrowed from the Java caller and may be a null reference.
		/// </summary>
		static void n_SetEndTime_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_endTime)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the incoming Calendar handle without taking ownership, so the Java caller's
			// reference stays valid.
			global::Java.Util.Calendar endTime = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_endTime, JniHandleOwnership.DoNotTransfer);
			__this.EndTime = endTime;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to getEventType.
		/// </summary>
		static Delegate cb_getEventType;
#pragma warning disable 0169
		static Delegate GetGetEventTypeHandler ()
		{
			if (cb_getEventType == null)
				cb_getEventType = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetEventType);
			return cb_getEventType;
		}

		/// <summary>
		/// Returns the peer's EventType. The meaning of the int is decided on the Java side.
		/// </summary>
		static int n_GetEventType (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EventType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to setEventType(int).
		/// </summary>
		static Delegate cb_setEventType_I;
#pragma warning disable 0169
		static Delegate GetSetEventType_IHandler ()
		{
			if (cb_setEventType_I == null)
				cb_setEventType_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetEventType_I);
			return cb_setEventType_I;
		}

		/// <summary>
		/// The parameter named EventType carries the int from Java into the EventType property
		/// setter.
		/// </summary>
		static void n_SetEventType_I (IntPtr jnienv, IntPtr native__this, int EventType)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.EventType = EventType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to getId. Its marshal shape returns a 64-bit J value.
		/// </summary>
		static Delegate cb_getId;
#pragma warning disable 0169
		static Delegate GetGetIdHandler ()
		{
			if (cb_getId == null)
				cb_getId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_GetId);
			return cb_getId;
		}

		/// <summary>
		/// Returns the peer's long Id to Java.
		/// </summary>
		static long n_GetId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Id;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to setId(long).
		/// </summary>
		static Delegate cb_setId_J;
#pragma warning disable 0169
		static Delegate GetSetId_JHandler ()
		{
			if (cb_setId_J == null)
				cb_setId_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJ_V) n_SetId_J);
			return cb_setId_J;
		}

		/// <summary>
		/// Passes the long from Java into the virtual Id setter.
		/// </summary>
		static void n_SetId_J (IntPtr jnienv, IntPtr native__this, long id)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Id = id;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to isIsBooked.
		/// </summary>
		static Delegate cb_isIsBooked;
#pragma warning disable 0169
		static Delegate GetIsIsBookedHandler ()
		{
			if (cb_isIsBooked == null)
				cb_isIsBooked = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsIsBooked);
			return cb_isIsBooked;
		}

		/// <summary>
		/// Returns the primitive-boolean IsBooked value. This is separate from the boxed Boolean
		/// that the constructors accept.
		/// </summary>
		static bool n_IsIsBooked (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsBooked;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to setIsBooked(boolean).
		/// </summary>
		static Delegate cb_setIsBooked_Z;
#pragma warning disable 0169
		static Delegate GetSetIsBooked_ZHandler ()
		{
			if (cb_setIsBooked_Z == null)
				cb_setIsBooked_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetIsBooked_Z);
			return cb_setIsBooked_Z;
		}

		/// <summary>
		/// Stores the boolean from Java, named mIsBooked here, through the IsBooked setter.
		/// </summary>
		static void n_SetIsBooked_Z (IntPtr jnienv, IntPtr native__this, bool mIsBooked)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.IsBooked = mIsBooked;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to getLocation.
		/// </summary>
		static Delegate cb_getLocation;
#pragma warning disable 0169
		static Delegate GetGetLocationHandler ()
		{
			if (cb_getLocation == null)
				cb_getLocation = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetLocation);
			return cb_getLocation;
		}

		/// <summary>
		/// Answers Java's getLocation with a Java string built from the managed Location value.
		/// </summary>
		static IntPtr n_GetLocation (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString gives a new local reference that becomes the native method's return value.
			// No managed code frees it afterwards.
			return JNIEnv.NewString (__this.Location);
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to setLocation(String).
		/// </summary>
		static Delegate cb_setLocation_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetLocation_Ljava_lang_String_Handler ()
		{
			if (cb_setLocation_Ljava_lang_String_ == null)
				cb_setLocation_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetLocation_Ljava_lang_String_);
			return cb_setLocation_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the borrowed Java string into a managed string before assigning Location.
		/// </summary>
		static void n_SetLocation_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_location)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer reads the text without deleting the caller's reference.
			string location = JNIEnv.GetString (native_location, JniHandleOwnership.DoNotTransfer);
			__this.Location = location;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to getLogType.
		/// </summary>
		static Delegate cb_getLogType;
#pragma warning disable 0169
		static Delegate GetGetLogTypeHandler ()
		{
			if (cb_getLogType == null)
				cb_getLogType = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetLogType);
			return cb_getLogType;
		}

		/// <summary>
		/// Returns LogType to Java as a newly created Java string.
		/// </summary>
		static IntPtr n_GetLogType (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.LogType);
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to setLogType(String).
		/// </summary>
		static Delegate cb_setLogType_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetLogType_Ljava_lang_String_Handler ()
		{
			if (cb_setLogType_Ljava_lang_String_ == null)
				cb_setLogType_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetLogType_Ljava_lang_String_);
			return cb_setLogType_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the borrowed Java string into managed memory and assigns it through LogType.
		/// </summary>
		static void n_SetLogType_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_logType)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string logType = JNIEnv.GetString (native_logType, JniHandleOwnership.DoNotTransfer);
			__this.LogType = logType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to getName.
		/// </summary>
		static Delegate cb_getName;
#pragma warning disable 0169
		static Delegate GetGetNameHandler ()
		{
			if (cb_getName == null)
				cb_getName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetName);
			return cb_getName;
		}

		/// <summary>
		/// Returns the peer's Name as a new Java string local reference.
		/// </summary>
		static IntPtr n_GetName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Name);
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to setName(String).
		/// </summary>
		static Delegate cb_setName_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetName_Ljava_lang_String_Handler ()
		{
			if (cb_setName_Ljava_lang_String_ == null)
				cb_setName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetName_Ljava_lang_String_);
			return cb_setName_Ljava_lang_String_;
		}

		/// <summary>
		/// Reads the Java string without taking it over, then sets Name on the managed peer.
		/// </summary>
		static void n_SetName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_name)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string name = JNIEnv.GetString (native_name, JniHandleOwnership.DoNotTransfer);
			__this.Name = name;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to getStartTime.
		/// </summary>
		static Delegate cb_getStartTime;
#pragma warning disable 0169
		static Delegate GetGetStartTimeHandler ()
		{
			if (cb_getStartTime == null)
				cb_getStartTime = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetStartTime);
			return cb_getStartTime;
		}

		/// <summary>
		/// Returns the managed StartTime as a fresh local Calendar reference, the same way
		/// n_GetEndTime does.
		/// </summary>
		static IntPtr n_GetStartTime (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.StartTime);
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to setStartTime(Calendar).
		/// </summary>
		static Delegate cb_setStartTime_Ljava_util_Calendar_;
#pragma warning disable 0169
		static Delegate GetSetStartTime_Ljava_util_Calendar_Handler ()
		{
			if (cb_setStartTime_Ljava_util_Calendar_ == null)
				cb_setStartTime_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetStartTime_Ljava_util_Calendar_);
			return cb_setStartTime_Ljava_util_Calendar_;
		}

		/// <summary>
		/// Wraps the borrowed Calendar handle, which may be null, and assigns it to StartTime.
		/// </summary>
		static void n_SetStartTime_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_startTime)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Util.Calendar startTime = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_startTime, JniHandleOwnership.DoNotTransfer);
			__this.StartTime = startTime;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to getTextColor.
		/// </summary>
		static Delegate cb_getTextColor;
#pragma warning disable 0169
		static Delegate GetGetTextColorHandler ()
		{
			if (cb_getTextColor == null)
				cb_getTextColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetTextColor);
			return cb_getTextColor;
		}

		/// <summary>
		/// Returns the peer's TextColor int to Java.
		/// </summary>
		static int n_GetTextColor (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TextColor;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to setTextColor(int).
		/// </summary>
		static Delegate cb_setTextColor_I;
#pragma warning disable 0169
		static Delegate GetSetTextColor_IHandler ()
		{
			if (cb_setTextColor_I == null)
				cb_setTextColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetTextColor_I);
			return cb_setTextColor_I;
		}

		/// <summary>
		/// The parameter is named color but goes to TextColor, not to Color.
		/// </summary>
		static void n_SetTextColor_I (IntPtr jnienv, IntPtr native__this, int color)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TextColor = color;
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to ismIslog. That Java member is bound as the method
		/// IsmIslog, not as a property.
		/// </summary>
		static Delegate cb_ismIslog;
#pragma warning disable 0169
		static Delegate GetIsmIslogHandler ()
		{
			if (cb_ismIslog == null)
				cb_ismIslog = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsmIslog);
			return cb_ismIslog;
		}

		/// <summary>
		/// Calls the virtual IsmIslog method on the managed peer and returns its boolean to Java.
		/// </summary>
		static bool n_IsmIslog (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsmIslog ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to setmIslog(boolean).
		/// </summary>
		static Delegate cb_setmIslog_Z;
#pragma warning disable 0169
		static Delegate GetSetmIslog_ZHandler ()
		{
			if (cb_setmIslog_Z == null)
				cb_setmIslog_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetmIslog_Z);
			return cb_setmIslog_Z;
		}

		/// <summary>
		/// Forwards the boolean from Java to the virtual SetmIslog method.
		/// </summary>
		static void n_SetmIslog_Z (IntPtr jnienv, IntPtr native__this, bool mIslog)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetmIslog (mIslog);
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the delegate for Java calls to splitWeekViewEvents.
		/// </summary>
		static Delegate cb_splitWeekViewEvents;
#pragma warning disable 0169
		static Delegate GetSplitWeekViewEventsHandler ()
		{
			if (cb_splitWeekViewEvents == null)
				cb_splitWeekViewEvents = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_SplitWeekViewEvents);
			return cb_splitWeekViewEvents;
		}

		/// <summary>
		/// Runs the managed SplitWeekViewEvents and turns its IList into a java.util.List reference
		/// for the Java caller.
		/// </summary>
		static IntPtr n_SplitWeekViewEvents (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taltetix.Weekview.WeekViewEvent __this = global::Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekViewEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JavaList.ToLocalJniHandle converts the managed list into a local Java list reference
			// that is handed back as the return value.
			return global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekViewEvent>.ToLocalJniHandle (__this.SplitWeekViewEvents ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Backed by Java isAllDay/setAllDay. Each read and write is a JNI call, and nothing is
		/// cached on the managed side.
		/// </summary>
		public virtual unsafe bool AllDay {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='isAllDay' and count(parameter)=0]"
			[Register ("isAllDay", "()Z", "GetIsAllDayHandler")]
			get {
				try {
					// Passing null as the argument block matches the no-argument ()Z signature.
					return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isAllDay.()Z", this, null);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='setAllDay' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setAllDay", "(Z)V", "GetSetAllDay_ZHandler")]
			set {
				try {
					// The setter packs value into a single slot for the (Z)V signature.
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setAllDay.(Z)V", this, __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Backed by Java getColor/setColor as a plain int. This wrapper does no conversion of its
		/// own.
		/// </summary>
		public virtual unsafe int Color {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='getColor' and count(parameter)=0]"
			[Register ("getColor", "()I", "GetGetColorHandler")]
			get {
				try {
					// Invokes getColor through the cached method ID for "getColor.()I".
					return _members.InstanceMethods.InvokeVirtualInt32Method ("getColor.()I", this, null);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='setColor' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setColor", "(I)V", "GetSetColor_IHandler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setColor.(I)V", this, __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Backed by Java getEndTime/setEndTime. The value is a java.util.Calendar wrapper and may
		/// be null.
		/// </summary>
		public virtual unsafe global::Java.Util.Calendar EndTime {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='getEndTime' and count(parameter)=0]"
			[Register ("getEndTime", "()Ljava/util/Calendar;", "GetGetEndTimeHandler")]
			get {
				try {
					// The call returns a JNI object reference, which the next line takes over.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getEndTime.()Ljava/util/Calendar;", this, null);
					// TransferLocalRef lets the Calendar wrapper take ownership of the local
					// reference, so it is not deleted separately here.
					return global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='setEndTime' and count(parameter)=1 and parameter[1][@type='java.util.Calendar']]"
			[Register ("setEndTime", "(Ljava/util/Calendar;)V", "GetSetEndTime_Ljava_util_Calendar_Handler")]
			set {
				// The setter passes the Calendar's own handle. A null value becomes Java null.
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// No new JNI reference is created, so nothing needs deleting. Only the managed
					// wrapper has to stay reachable.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setEndTime.(Ljava/util/Calendar;)V", this, __args);
				} finally {
					// Keeps value alive until Java has received its handle.
					GC.KeepAlive (value);
				}
			}
		}

		/// <summary>
		/// Backed by Java getEventType/setEventType. The int is passed through unchanged in both
		/// directions.
		/// </summary>
		public virtual unsafe int EventType {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='getEventType' and count(parameter)=0]"
			[Register ("getEventType", "()I", "GetGetEventTypeHandler")]
			get {
				try {
					return _members.InstanceMethods.InvokeVirtualInt32Method ("getEventType.()I", this, null);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='setEventType' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setEventType", "(I)V", "GetSetEventType_IHandler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setEventType.(I)V", this, __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Backed by Java getId/setId as a 64-bit long. It can differ from the id given at
		/// construction if setId is called later.
		/// </summary>
		public virtual unsafe long Id {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='getId' and count(parameter)=0]"
			[Register ("getId", "()J", "GetGetIdHandler")]
			get {
				try {
					// Invokes the J-returning getter, and the value comes back as a C# long.
					return _members.InstanceMethods.InvokeVirtualInt64Method ("getId.()J", this, null);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='setId' and count(parameter)=1 and parameter[1][@type='long']]"
			[Register ("setId", "(J)V", "GetSetId_JHandler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setId.(J)V", this, __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Backed by Java isIsBooked/setIsBooked using a primitive boolean. The constructors
		/// instead take a boxed java.lang.Boolean.
		/// </summary>
		public virtual unsafe bool IsBooked {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='isIsBooked' and count(parameter)=0]"
			[Register ("isIsBooked", "()Z", "GetIsIsBookedHandler")]
			get {
				try {
					// Reads the flag through "isIsBooked.()Z". That key must match the Java
					// getter's name exactly, repeated word included.
					return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isIsBooked.()Z", this, null);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='setIsBooked' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setIsBooked", "(Z)V", "GetSetIsBooked_ZHandler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setIsBooked.(Z)V", this, __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Backed by Java getLocation/setLocation. Each read produces a new managed string copied
		/// from the Java string.
		/// </summary>
		public virtual unsafe string Location {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='getLocation' and count(parameter)=0]"
			[Register ("getLocation", "()Ljava/lang/String;", "GetGetLocationHandler")]
			get {
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getLocation.()Ljava/lang/String;", this, null);
					// GetString copies the text and, under TransferLocalRef, releases the local
					// reference that the call returned.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='setLocation' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setLocation", "(Ljava/lang/String;)V", "GetSetLocation_Ljava_lang_String_Handler")]
			set {
				// Creates the Java string before the try, so the finally block below frees it even
				// if the setter throws.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setLocation.(Ljava/lang/String;)V", this, __args);
				} finally {
					// Frees the temporary Java string after setLocation returns or throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Backed by Java getLogType/setLogType. It follows the same copy-in and copy-out string
		/// handling as Location.
		/// </summary>
		public virtual unsafe string LogType {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='getLogType' and count(parameter)=0]"
			[Register ("getLogType", "()Ljava/lang/String;", "GetGetLogTypeHandler")]
			get {
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getLogType.()Ljava/lang/String;", this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='setLogType' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setLogType", "(Ljava/lang/String;)V", "GetSetLogType_Ljava_lang_String_Handler")]
			set {
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setLogType.(Ljava/lang/String;)V", this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Backed by Java getName/setName. Strings are copied across JNI in both directions, and
		/// temporary references are released.
		/// </summary>
		public virtual unsafe string Name {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='getName' and count(parameter)=0]"
			[Register ("getName", "()Ljava/lang/String;", "GetGetNameHandler")]
			get {
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getName.()Ljava/lang/String;", this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='setName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setName", "(Ljava/lang/String;)V", "GetSetName_Ljava_lang_String_Handler")]
			set {
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setName.(Ljava/lang/String;)V", this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Backed by Java getStartTime/setStartTime. It mirrors EndTime, including null handling
		/// and ownership transfer.
		/// </summary>
		public virtual unsafe global::Java.Util.Calendar StartTime {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='getStartTime' and count(parameter)=0]"
			[Register ("getStartTime", "()Ljava/util/Calendar;", "GetGetStartTimeHandler")]
			get {
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getStartTime.()Ljava/util/Calendar;", this, null);
					// The returned Calendar wrapper takes over the local reference from the call.
					return global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='setStartTime' and count(parameter)=1 and parameter[1][@type='java.util.Calendar']]"
			[Register ("setStartTime", "(Ljava/util/Calendar;)V", "GetSetStartTime_Ljava_util_Calendar_Handler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null value reaches Java as null. Otherwise the wrapper's existing handle
					// is passed without making a new reference.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setStartTime.(Ljava/util/Calendar;)V", this, __args);
				} finally {
					GC.KeepAlive (value);
				}
			}
		}

		/// <summary>
		/// Backed by Java getTextColor/setTextColor. It is an int that is separate from Color.
		/// </summary>
		public virtual unsafe int TextColor {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='getTextColor' and count(parameter)=0]"
			[Register ("getTextColor", "()I", "GetGetTextColorHandler")]
			get {
				try {
					return _members.InstanceMethods.InvokeVirtualInt32Method ("getTextColor.()I", this, null);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='setTextColor' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setTextColor", "(I)V", "GetSetTextColor_IHandler")]
			set {
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod ("setTextColor.(I)V", this, __args);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='ismIslog' and count(parameter)=0]"
		[Register ("ismIslog", "()Z", "GetIsmIslogHandler")]
		public virtual unsafe bool IsmIslog ()
		{
			// Calls Java's ismIslog. A managed override of this virtual method is what n_IsmIslog
			// reaches when Java calls it.
			try {
				return _members.InstanceMethods.InvokeVirtualBooleanMethod ("ismIslog.()Z", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='setmIslog' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setmIslog", "(Z)V", "GetSetmIslog_ZHandler")]
		public virtual unsafe void SetmIslog (bool mIslog)
		{
			// Packs the boolean into one slot and calls setmIslog(boolean) on the Java object.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (mIslog);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("setmIslog.(Z)V", this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taltetix.weekview']/class[@name='WeekViewEvent']/method[@name='splitWeekViewEvents' and count(parameter)=0]"
		[Register ("splitWeekViewEvents", "()Ljava/util/List;", "GetSplitWeekViewEventsHandler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Taltetix.Weekview.WeekViewEvent> SplitWeekViewEvents ()
		{
			// Calls Java's splitWeekViewEvents and wraps the java.util.List it returns.
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("splitWeekViewEvents.()Ljava/util/List;", this, null);
				// FromJniHandle takes over the returned local reference and presents the Java list
				// as an IList of WeekViewEvent wrappers.
				return global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekViewEvent>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

	}
}
