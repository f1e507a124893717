// The invokers named by the [Register] connectors of IDateTimeInterpreter and IWeekViewLoader: they
// wrap a Java object implementing the interface so managed code can call it, and supply the
// handlers through which Java calls a managed implementation. Same generated shape as the others.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Taltetix.Weekview
{
	[global::Android.Runtime.Register ("com/taltetix/weekview/DateTimeInterpreter", DoNotGenerateAcw=true)]
	internal partial class IDateTimeInterpreterInvoker : global::Java.Lang.Object, IDateTimeInterpreter {
		/// <summary>
		/// Peer members for the Java interface type. java_class_ref reads the interface's class
		/// handle from them for the instance check in Validate.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taltetix/weekview/DateTimeInterpreter", typeof (IDateTimeInterpreterInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Returns the interface's peer members, so the Java.Lang.Object base uses this type's JNI
		/// lookups.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports class_ref, which is the concrete class of the wrapped object rather than the
		/// interface class.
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
		/// Global reference to the wrapped object's runtime class. It is set in the constructor and
		/// released in Dispose, and the method IDs below are looked up against it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Converts a raw handle to the interface through Java.Lang.Object.GetObject instead of
		/// calling the invoker constructor directly.
		/// </summary>
		public static IDateTimeInterpreter GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IDateTimeInterpreter> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the constructor's base-call argument. A handle that is not an instance of
		/// DateTimeInterpreter throws InvalidCastException before any wrapper state exists, and the
		/// message names the handle's actual class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.taltetix.weekview.DateTimeInterpreter"));
			return handle;
		}

		/// <summary>
		/// Deletes the class global ref, then zeroes it so a second Dispose skips the delete. Base
		/// disposal follows.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass returns a local ref that is valid only in the current JNI frame. It is
		/// promoted to a global ref that lasts as long as the invoker, and the local ref is freed
		/// at once.
		/// </summary>
		public IDateTimeInterpreterInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Static cache of the delegate through which Java calls a managed InterpretDate.
		/// </summary>
		static Delegate cb_interpretDate_Ljava_util_Calendar_;
#pragma warning disable 0169
		static Delegate GetInterpretDate_Ljava_util_Calendar_Handler ()
		{
			if (cb_interpretDate_Ljava_util_Calendar_ == null)
				cb_interpretDate_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_InterpretDate_Ljava_util_Calendar_);
			return cb_interpretDate_Ljava_util_Calendar_;
		}

		/// <summary>
		/// Java calling a managed implementation comes here. Both handles are wrapped without
		/// taking ownership, InterpretDate is called, and the result is returned as a new Java
		/// string made by JNIEnv.NewString.
		/// </summary>
		static IntPtr n_InterpretDate_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<IDateTimeInterpreter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.InterpretDate (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for interpretDate. It is looked up on class_ref at the first call and then
		/// reused by this invoker instance.
		/// </summary>
		IntPtr id_interpretDate_Ljava_util_Calendar_;
		public unsafe string InterpretDate (global::Java.Util.Calendar p0)
		{
			if (id_interpretDate_Ljava_util_Calendar_ == IntPtr.Zero)
				id_interpretDate_Ljava_util_Calendar_ = JNIEnv.GetMethodID (class_ref, "interpretDate", "(Ljava/util/Calendar;)Ljava/lang/String;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// CallObjectMethod returns a local ref to a java.lang.String. GetString with
			// TransferLocalRef converts it to a managed string and releases the ref.
			return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_interpretDate_Ljava_util_Calendar_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_interpretTime_II;
#pragma warning disable 0169
		static Delegate GetInterpretTime_IIHandler ()
		{
			if (cb_interpretTime_II == null)
				cb_interpretTime_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_L) n_InterpretTime_II);
			return cb_interpretTime_II;
		}

		/// <summary>
		/// Forwards both ints, in the order Java passed them, to the managed InterpretTime.
		/// </summary>
		static IntPtr n_InterpretTime_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			var __this = global::Java.Lang.Object.GetObject<IDateTimeInterpreter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.InterpretTime (p0, p1));
		}
#pragma warning restore 0169

		IntPtr id_interpretTime_II;
		/// <summary>
		/// Packs p0 and p1 into a two-slot argument array in the order "(II)" declares, then
		/// converts the returned Java string the same way InterpretDate does.
		/// </summary>
		public unsafe string InterpretTime (int p0, int p1)
		{
			if (id_interpretTime_II == IntPtr.Zero)
				id_interpretTime_II = JNIEnv.GetMethodID (class_ref, "interpretTime", "(II)Ljava/lang/String;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_interpretTime_II, __args), JniHandleOwnership.TransferLocalRef);
		}
	}

	[global::Android.Runtime.Register ("com/taltetix/weekview/WeekViewLoader", DoNotGenerateAcw=true)]
	internal partial class IWeekViewLoaderInvoker : global::Java.Lang.Object, IWeekViewLoader {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taltetix/weekview/WeekViewLoader", typeof (IWeekViewLoaderInvoker));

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

		public static IWeekViewLoader GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IWeekViewLoader> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.taltetix.weekview.WeekViewLoader"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IWeekViewLoaderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_onLoad_I;
#pragma warning disable 0169
		static Delegate GetOnLoad_IHandler ()
		{
			if (cb_onLoad_I == null)
				cb_onLoad_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_OnLoad_I);
			return cb_onLoad_I;
		}

		/// <summary>
		/// Converts the managed IList&lt;WeekViewEvent&gt; into a Java list handle with
		/// JavaList.ToLocalJniHandle before returning it to Java.
		/// </summary>
		static IntPtr n_OnLoad_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<IWeekViewLoader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekViewEvent>.ToLocalJniHandle (__this.OnLoad (p0));
		}
#pragma warning restore 0169

		IntPtr id_onLoad_I;
		/// <summary>
		/// Sends p0 to Java's onLoad. The returned java.util.List is exposed as
		/// IList&lt;WeekViewEvent&gt; through JavaList.FromJniHandle, which takes over the local
		/// ref.
		/// </summary>
		public unsafe IList<WeekViewEvent> OnLoad (int p0)
		{
			if (id_onLoad_I == IntPtr.Zero)
				id_onLoad_I = JNIEnv.GetMethodID (class_ref, "onLoad", "(I)Ljava/util/List;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return global::Android.Runtime.JavaList<global::Com.Taltetix.Weekview.WeekViewEvent>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_onLoad_I, __args), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_toWeekViewPeriodIndex_Ljava_util_Calendar_;
#pragma warning disable 0169
		static Delegate GetToWeekViewPeriodIndex_Ljava_util_Calendar_Handler ()
		{
			if (cb_toWeekViewPeriodIndex_Ljava_util_Calendar_ == null)
				cb_toWeekViewPeriodIndex_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_D) n_ToWeekViewPeriodIndex_Ljava_util_Calendar_);
			return cb_toWeekViewPeriodIndex_Ljava_util_Calendar_;
		}

		/// <summary>
		/// Returns the managed double directly, with no handle conversion.
		/// </summary>
		static double n_ToWeekViewPeriodIndex_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<IWeekViewLoader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.ToWeekViewPeriodIndex (p0);
		}
#pragma warning restore 0169

		IntPtr id_toWeekViewPeriodIndex_Ljava_util_Calendar_;
		/// <summary>
		/// A null calendar is sent as Java null. The double from CallDoubleMethod is returned as
		/// is.
		/// </summary>
		public unsafe double ToWeekViewPeriodIndex (global::Java.Util.Calendar p0)
		{
			if (id_toWeekViewPeriodIndex_Ljava_util_Calendar_ == IntPtr.Zero)
				id_toWeekViewPeriodIndex_Ljava_util_Calendar_ = JNIEnv.GetMethodID (class_ref, "toWeekViewPeriodIndex", "(Ljava/util/Calendar;)D");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			return JNIEnv.CallDoubleMethod (((global::Java.Lang.Object) this).Handle, id_toWeekViewPeriodIndex_Ljava_util_Calendar_, __args);
		}
	}
}
