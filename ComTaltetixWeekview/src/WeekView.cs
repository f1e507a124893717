/*
 * Exposes the Java view class com/taltetix/weekview/WeekView to C# as an Android View subclass,
 * with constructors and properties forwarded over JNI. Calls from C# to Java go through a shared
 * peer-members table, keyed by each Java method's name plus its JNI signature. Calls from Java to
 * C# arrive at static n_ callbacks, which find the managed peer from the native this pointer and
 * run the C# property, so a managed subclass can override it. Each callback is wrapped once and
 * cached by a Get...Handler method, which the property's Register attribute names. Reference
 * arguments travel as JNI handles, and GC.KeepAlive keeps the managed object reachable until the
 * Java call returns.
 */
using Android.Runtime;
using Com.Taltetix.Weekview;
using Java.Interop;
using Java.Lang;
using Java.Util;
using System;

namespace Com.Taltetix.Weekview
{
	[Register ("com/taltetix/weekview/WeekView", DoNotGenerateAcw=true)]
	public partial class WeekView : Android.Views.View
	{
		/// <summary>
		/// Deprecated constants mapped to the Java fields LENGTH_LONG (2) and LENGTH_SHORT (1); as
		/// C# const values they are copied into callers at compile time, so editing them here does
		/// not change code that is already built.
		/// </summary>
		[Register ("LENGTH_LONG")]
		[Obsolete ("deprecated")]
		public const int LengthLong = 2;

		[Register ("LENGTH_SHORT")]
		[Obsolete ("deprecated")]
		public const int LengthShort = 1;

		private WeakReference weak_implementor_SetEventDragListener;
		private WeakReference weak_implementor_SetOnEventClickListener;
		private WeakReference weak_implementor___SetEmptyViewClickListener;
		private WeakReference weak_implementor___SetEmptyViewLongPressListener;
		private WeakReference weak_implementor___SetEventLongPressListener;
		private WeakReference weak_implementor_MonthChange;
		private WeakReference weak_implementor___SetMonthChangeListener;
		private WeakReference weak_implementor___SetScrollListener;
		private WeakReference weak_implementor_WeekChange;
		private WeakReference weak_implementor___SetWeekChangeListener;

		static Delegate cb_setEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_;
		static Delegate cb_getEventClickListener;
		static Delegate cb_getEventCornerRadius;
		static Delegate cb_setEventCornerRadius_I;
		static Delegate cb_getEventLongPressListener;
		static Delegate cb_setEventLongPressListener_Lcom_taltetix_weekview_WeekView_EventLongPressListener_;
		static Delegate cb_getEventMargin;
		static Delegate cb_setEventMargin_I;
		static Delegate cb_getEventPadding;
		static Delegate cb_setEventPadding_I;
		static Delegate cb_getEventTextColor;
		static Delegate cb_setEventTextColor_I;
		static Delegate cb_getEventTextSize;
		static Delegate cb_setEventTextSize_I;
		static Delegate cb_getFirstDayOfWeek;
		static Delegate cb_setFirstDayOfWeek_I;
		static Delegate cb_getFirstVisibleDay;
		static Delegate cb_getFirstVisibleHour;
		static Delegate cb_getHeaderColumnBackgroundColor;
		static Delegate cb_setHeaderColumnBackgroundColor_I;
		static Delegate cb_getHeaderColumnPadding;
		static Delegate cb_setHeaderColumnPadding_I;
		static Delegate cb_getHeaderColumnTextColor;
		static Delegate cb_setHeaderColumnTextColor_I;
		static Delegate cb_getHeaderRowBackgroundColor;
		static Delegate cb_setHeaderRowBackgroundColor_I;
		static Delegate cb_getHeaderRowPadding;
		static Delegate cb_setHeaderRowPadding_I;
		static Delegate cb_isHorizontalFlingEnabled;
		static Delegate cb_setHorizontalFlingEnabled_Z;
		static Delegate cb_getHourHeight;
		static Delegate cb_setHourHeight_I;
		static Delegate cb_getHourSeparatorColor;
		static Delegate cb_setHourSeparatorColor_I;
		static Delegate cb_getHourSeparatorHeight;
		static Delegate cb_setHourSeparatorHeight_I;
		static Delegate cb_getLastVisibleDay;
		static Delegate cb_getMonthChangeListener;
		static Delegate cb_setMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_;
		static Delegate cb_getNowLineColor;
		static Delegate cb_setNowLineColor_I;
		static Delegate cb_getNowLineThickness;
		static Delegate cb_setNowLineThickness_I;
		static Delegate cb_getNumberOfVisibleDays;
		static Delegate cb_setNumberOfVisibleDays_I;
		static Delegate cb_getOverlappingEventGap;
		static Delegate cb_setOverlappingEventGap_I;
		static Delegate cb_getScrollListener;
		static Delegate cb_setScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_;
		static Delegate cb_isShowDistinctPastFutureColor;
		static Delegate cb_setShowDistinctPastFutureColor_Z;
		static Delegate cb_isShowDistinctWeekendColor;
		static Delegate cb_setShowDistinctWeekendColor_Z;
		static Delegate cb_isShowNowLine;
		static Delegate cb_setShowNowLine_Z;
		static Delegate cb_getTextSize;
		static Delegate cb_setTextSize_I;
		static Delegate cb_getTodayBackgroundColor;
		static Delegate cb_setTodayBackgroundColor_I;
		static Delegate cb_getTodayHeaderTextColor;
		static Delegate cb_setTodayHeaderTextColor_I;
		static Delegate cb_isVerticalFlingEnabled;
		static Delegate cb_setVerticalFlingEnabled_Z;
		static Delegate cb_getWeekChangeListener;
		static Delegate cb_setWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_;
		static Delegate cb_getWeekViewLoader;
		static Delegate cb_setWeekViewLoader_Lcom_taltetix_weekview_WeekViewLoader_;
		static Delegate cb_getXScrollingSpeed;
		static Delegate cb_setXScrollingSpeed_F;
		static Delegate cb_GetCalendarFromDragEvent_Landroid_view_View_Landroid_view_DragEvent_;
		static Delegate cb_goToDate_Ljava_util_Calendar_;
		static Delegate cb_goToHour_D;
		static Delegate cb_goToToday;
		static Delegate cb_notifyDatasetChanged;
		static Delegate cb_setEventDragListener_Lcom_taltetix_weekview_WeekView_EventDragListener_;
		static Delegate cb_setOnEventClickListener_Lcom_taltetix_weekview_WeekView_EventClickListener_;
		static Delegate cb_setWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_I;
		static Delegate cb_setWeekWorkingHours_Ljava_util_List_;

		/// <summary>
		/// This is the JNI class handle for com/taltetix/weekview/WeekView. It comes from the shared
		/// peer-members table rather than a per-instance lookup.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Hidden from the debugger and IntelliSense because it is plumbing: it hands the binding
		/// base classes the same members table that every property and constructor here uses for
		/// method lookup.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// The Java class handle and the managed type at which bound calls start; both come
			// from the same members table as class_ref, so the three always agree.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java WeekView instead of creating one; transfer says whether this
		/// wrapper takes over the given JNI reference or leaves it to the caller.
		/// </summary>
		protected WeekView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Creates a new Java WeekView from a context; the Register entry ties this constructor to
		/// the Java signature (Context)V.
		/// </summary>
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe WeekView (Android.Content.Context context)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means this object is being built as the peer of a Java instance
			// that already exists, so a second Java object must not be created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null context becomes IntPtr.Zero, which Java receives as null.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((Java.Lang.Object) context).Handle);
				// Passing GetType() rather than a fixed type lets a managed subclass of WeekView
				// be created with its own Java-side class.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", this.GetType (), __args);
				// SetHandle binds this managed object to the new Java object between the start and
				// finish steps, so any Java call made back into managed code during construction
				// can find this peer.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
			} finally {
				// Keeps the managed context alive until the Java constructor has finished using
				// its handle.
				GC.KeepAlive (context);
			}
		}

		/// <summary>
		/// The (Context, AttributeSet) form is the one Android uses when a view is inflated from a
		/// layout XML, so attrs carries the XML attributes.
		/// </summary>
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe WeekView (Android.Content.Context context, Android.Util.IAttributeSet attrs)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue ((attrs == null) ? IntPtr.Zero : ((Java.Lang.Object) attrs).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
			} finally {
				GC.KeepAlive (context);
				// Both reference arguments are held alive for the same reason as in the
				// one-argument constructor; each null argument is sent as IntPtr.Zero.
				GC.KeepAlive (attrs);
			}
		}

		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
		public unsafe WeekView (Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue ((attrs == null) ? IntPtr.Zero : ((Java.Lang.Object) attrs).Handle);
				// defStyleAttr is a plain int copied into the argument slot, so unlike the two
				// references it has no managed object to keep alive.
				__args [2] = new JniArgumentValue (defStyleAttr);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", this, __args);
			} finally {
				GC.KeepAlive (context);
				GC.KeepAlive (attrs);
			}
		}

		static Delegate cb_getAllDayEventHeight;
#pragma warning disable 0169
		static Delegate GetGetAllDayEventHeightHandler ()
		{
			// Creates the wrapper delegate on the first request and returns the cached one
			// afterwards, so registration does not allocate again for each subclass.
			if (cb_getAllDayEventHeight == null)
				cb_getAllDayEventHeight = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetAllDayEventHeight);
			return cb_getAllDayEventHeight;
		}

		/// <summary>
		/// Entry point Java calls for getAllDayEventHeight on a managed subclass; it resolves the
		/// peer and runs the C# property, so an override in C# supplies the value.
		/// </summary>
		static int n_GetAllDayEventHeight (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves ownership of native__this with the JNI caller; the wrapper
			// looked up here must not delete that reference.
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.AllDayEventHeight;
		}
#pragma warning restore 0169

		static Delegate cb_setAllDayEventHeight_I;
#pragma warning disable 0169
		static Delegate GetSetAllDayEventHeight_IHandler ()
		{
			if (cb_setAllDayEventHeight_I == null)
				cb_setAllDayEventHeight_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetAllDayEventHeight_I);
			return cb_setAllDayEventHeight_I;
		}

		static void n_SetAllDayEventHeight_I (IntPtr jnienv, IntPtr native__this, int height)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Setting the C# property runs any managed override; the base property then forwards
			// the value to Java.
			__this.AllDayEventHeight = height;
		}
#pragma warning restore 0169

		/// <summary>
		/// Reads and writes the all-day event height by calling the Java getter and setter; no
		/// range check is made here, so any int is passed through unchanged.
		/// </summary>
		public virtual unsafe int AllDayEventHeight {
			[Register ("getAllDayEventHeight", "()I", "GetGetAllDayEventHeightHandler")]
			get {
				const string __id = "getAllDayEventHeight.()I";
				try {
					// For an object whose type is exactly WeekView this dispatches virtually in
					// Java; for a managed subclass the members table calls the Java method
					// non-virtually, so base.AllDayEventHeight inside an override does not loop
					// back through n_GetAllDayEventHeight.
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}

			[Register ("setAllDayEventHeight", "(I)V", "GetSetAllDayEventHeight_IHandler")]
			set {
				const string __id = "setAllDayEventHeight.(I)V";
				try {
					// One argument slot per Java parameter, in signature order; (I)V takes one int
					// and returns nothing.
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// ColumnGap follows the same pattern as AllDayEventHeight: a cached callback for each
		/// direction and a property that forwards to getColumnGap and setColumnGap.
		/// </summary>
		static Delegate cb_getColumnGap;
#pragma warning disable 0169
		static Delegate GetGetColumnGapHandler ()
		{
			if (cb_getColumnGap == null)
				cb_getColumnGap = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetColumnGap);
			return cb_getColumnGap;
		}

		static int n_GetColumnGap (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ColumnGap;
		}
#pragma warning restore 0169

		static Delegate cb_setColumnGap_I;
#pragma warning disable 0169
		static Delegate GetSetColumnGap_IHandler ()
		{
			if (cb_setColumnGap_I == null)
				cb_setColumnGap_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetColumnGap_I);
			return cb_setColumnGap_I;
		}

		static void n_SetColumnGap_I (IntPtr jnienv, IntPtr native__this, int columnGap)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ColumnGap = columnGap;
		}
#pragma warning restore 0169

		/// <summary>
		/// The gap value is forwarded as a raw int; any limits on it are up to the Java setter.
		/// </summary>
		public virtual unsafe int ColumnGap {
			[Register ("getColumnGap", "()I", "GetGetColumnGapHandler")]
			get {
				const string __id = "getColumnGap.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}

			[Register ("setColumnGap", "(I)V", "GetSetColumnGap_IHandler")]
			set {
				const string __id = "setColumnGap.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

		static Delegate cb_getDateTimeInterpreter;
#pragma warning disable 0169
		static Delegate GetGetDateTimeInterpreterHandler ()
		{
			if (cb_getDateTimeInterpreter == null)
				cb_getDateTimeInterpreter = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetDateTimeInterpreter);
			return cb_getDateTimeInterpreter;
		}

		/// <summary>
		/// Java-to-C# getter for the interpreter; the result must be returned as a JNI handle, not
		/// a managed object.
		/// </summary>
		static IntPtr n_GetDateTimeInterpreter (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives Java a new local reference that the caller owns; a null
			// interpreter becomes IntPtr.Zero.
			return JNIEnv.ToLocalJniHandle (__this.DateTimeInterpreter);
		}
#pragma warning restore 0169

		static Delegate cb_setDateTimeInterpreter_Lcom_taltetix_weekview_DateTimeInterpreter_;
#pragma warning disable 0169
		static Delegate GetSetDateTimeInterpreter_Lcom_taltetix_weekview_DateTimeInterpreter_Handler ()
		{
			if (cb_setDateTimeInterpreter_Lcom_taltetix_weekview_DateTimeInterpreter_ == null)
				cb_setDateTimeInterpreter_Lcom_taltetix_weekview_DateTimeInterpreter_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetDateTimeInterpreter_Lcom_taltetix_weekview_DateTimeInterpreter_);
			return cb_setDateTimeInterpreter_Lcom_taltetix_weekview_DateTimeInterpreter_;
		}

		static void n_SetDateTimeInterpreter_Lcom_taltetix_weekview_DateTimeInterpreter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_dateTimeInterpreter)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The incoming handle is converted to the managed interface without taking ownership,
			// so the Java caller's reference stays valid.
			IDateTimeInterpreter dateTimeInterpreter = Java.Lang.Object.GetObject<IDateTimeInterpreter> (native_dateTimeInterpreter, JniHandleOwnership.DoNotTransfer);
			__this.DateTimeInterpreter = dateTimeInterpreter;
		}
#pragma warning restore 0169

		/// <summary>
		/// Gets or sets the object that supplies date and time text to the Java view, as an
		/// IDateTimeInterpreter.
		/// </summary>
		public virtual unsafe IDateTimeInterpreter DateTimeInterpreter {
			[Register ("getDateTimeInterpreter", "()Lcom/taltetix/weekview/DateTimeInterpreter;", "GetGetDateTimeInterpreterHandler")]
			get {
				const string __id = "getDateTimeInterpreter.()Lcom/taltetix/weekview/DateTimeInterpreter;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// TransferLocalRef lets the returned wrapper take over the local reference
					// from the call, so it is released once it has been wrapped.
					return Java.Lang.Object.GetObject<IDateTimeInterpreter> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			[Register ("setDateTimeInterpreter", "(Lcom/taltetix/weekview/DateTimeInterpreter;)V", "GetSetDateTimeInterpreter_Lcom_taltetix_weekview_DateTimeInterpreter_Handler")]
			set {
				const string __id = "setDateTimeInterpreter.(Lcom/taltetix/weekview/DateTimeInterpreter;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The cast requires the implementation to derive from Java.Lang.Object; a
					// plain C# class that only implements the interface throws
					// InvalidCastException here, and null is sent as Java null.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Keeps the interpreter alive until Java has received its handle, even if the
					// caller drops its last reference.
					GC.KeepAlive (value);
				}
			}
		}
		static Delegate cb_getDayBackgroundColor;
#pragma warning disable 0169
		static Delegate GetGetDayBackgroundColorHandler ()
		{
			if (cb_getDayBackgroundColor == null)
				cb_getDayBackgroundColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetDayBackgroundColor);
			return cb_getDayBackgroundColor;
		}

		static int n_GetDayBackgroundColor (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DayBackgroundColor;
		}
#pragma warning restore 0169

		static Delegate cb_setDayBackgroundColor_I;
#pragma warning disable 0169
		static Delegate GetSetDayBackgroundColor_IHandler ()
		{
			if (cb_setDayBackgroundColor_I == null)
				cb_setDayBackgroundColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetDayBackgroundColor_I);
			return cb_setDayBackgroundColor_I;
		}

		static void n_SetDayBackgroundColor_I (IntPtr jnienv, IntPtr native__this, int dayBackgroundColor)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DayBackgroundColor = dayBackgroundColor;
		}
#pragma warning restore 0169

		/// <summary>
		/// The color is passed as a plain int with no conversion, so it must already be in the
		/// packed form that the Java side reads.
		/// </summary>
		public virtual unsafe int DayBackgroundColor {
			[Register ("getDayBackgroundColor", "()I", "GetGetDayBackgroundColorHandler")]
			get {
				const string __id = "getDayBackgroundColor.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}

			[Register ("setDayBackgroundColor", "(I)V", "GetSetDayBackgroundColor_IHandler")]
			set {
				const string __id = "setDayBackgroundColor.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// The DayNameLength callback members carry Obsolete to match the deprecated property,
		/// which avoids obsolete-use warnings where the two refer to each other.
		/// </summary>
		[Obsolete ("deprecated")]
		static Delegate cb_getDayNameLength;
#pragma warning disable 0169
		[Obsolete]
		static Delegate GetGetDayNameLengthHandler ()
		{
			if (cb_getDayNameLength == null)
				cb_getDayNameLength = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetDayNameLength);
			return cb_getDayNameLength;
		}

		[Obsolete]
		static int n_GetDayNameLength (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DayNameLength;
		}
#pragma warning restore 0169

		[Obsolete ("deprecated")]
		static Delegate cb_setDayNameLength_I;
#pragma warning disable 0169
		[Obsolete]
		static Delegate GetSetDayNameLength_IHandler ()
		{
			if (cb_setDayNameLength_I == null)
				cb_setDayNameLength_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetDayNameLength_I);
			return cb_setDayNameLength_I;
		}

		[Obsolete]
		static void n_SetDayNameLength_I (IntPtr jnienv, IntPtr native__this, int length)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DayNameLength = length;
		}
#pragma warning restore 0169

		/// <summary>
		/// Deprecated passthrough to getDayNameLength and setDayNameLength; callers get a compiler
		/// warning but the Java calls still run.
		/// </summary>
		[Obsolete ("deprecated")]
		public virtual unsafe int DayNameLength {
			[Register ("getDayNameLength", "()I", "GetGetDayNameLengthHandler")]
			get {
				const string __id = "getDayNameLength.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}

			[Register ("setDayNameLength", "(I)V", "GetSetDayNameLength_IHandler")]
			set {
				const string __id = "setDayNameLength.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// DefaultEventColor uses the same int-forwarding pattern as DayBackgroundColor, through
		/// getDefaultEventColor and setDefaultEventColor.
		/// </summary>
		static Delegate cb_getDefaultEventColor;
#pragma warning disable 0169
		static Delegate GetGetDefaultEventColorHandler ()
		{
			if (cb_getDefaultEventColor == null)
				cb_getDefaultEventColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetDefaultEventColor);
			return cb_getDefaultEventColor;
		}

		static int n_GetDefaultEventColor (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DefaultEventColor;
		}
#pragma warning restore 0169

		static Delegate cb_setDefaultEventColor_I;
#pragma warning disable 0169
		static Delegate GetSetDefaultEventColor_IHandler ()
		{
			if (cb_setDefaultEventColor_I == null)
				cb_setDefaultEventColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetDefaultEventColor_I);
			return cb_setDefaultEventColor_I;
		}

		static void n_SetDefaultEventColor_I (IntPtr jnienv, IntPtr native__this, int defaultEventColor)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DefaultEventColor = defaultEventColor;
		}
#pragma warning restore 0169

		public virtual unsafe int DefaultEventColor {
			[Register ("getDefaultEventColor", "()I", "GetGetDefaultEventColorHandler")]
			get {
				const string __id = "getDefaultEventColor.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}

			[Register ("setDefaultEventColor", "(I)V", "GetSetDefaultEventColor_IHandler")]
			set {
				const string __id = "setDefaultEventColor.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

		static Delegate cb_getEmptyViewClickListener;
#pragma warning disable 0169
		static Delegate GetGetEmptyViewClickListenerHandler ()
		{
			if (cb_getEmptyViewClickListener == null)
				cb_getEmptyViewClickListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetEmptyViewClickListener);
			return cb_getEmptyViewClickListener;
		}

		static IntPtr n_GetEmptyViewClickListener (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A listener set from C# or from Java is returned as a fresh local reference; if none
			// is set, Java gets null.
			return JNIEnv.ToLocalJniHandle (__this.EmptyViewClickListener);
		}
#pragma warning restore 0169

		static Delegate cb_setEmptyViewClickListener_Lcom_taltetix_weekview_WeekView_EmptyViewClickListener_;
#pragma warning disable 0169
		static Delegate GetSetEmptyViewClickListener_Lcom_taltetix_weekview_WeekView_EmptyViewClickListener_Handler ()
		{
			if (cb_setEmptyViewClickListener_Lcom_taltetix_weekview_WeekView_EmptyViewClickListener_ == null)
				cb_setEmptyViewClickListener_Lcom_taltetix_weekview_WeekView_EmptyViewClickListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetEmptyViewClickListener_Lcom_taltetix_weekview_WeekView_EmptyViewClickListener_);
			return cb_setEmptyViewClickListener_Lcom_taltetix_weekview_WeekView_EmptyViewClickListener_;
		}

		static void n_SetEmptyViewClickListener_Lcom_taltetix_weekview_WeekView_EmptyViewClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_emptyViewClickListener)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the Java listener as the nested managed interface without owning the handle,
			// then stores it through the C# property so overrides see it.
			WeekView.IEmptyViewClickListener emptyViewClickListener = Java.Lang.Object.GetObject<WeekView.IEmptyViewClickListener> (native_emptyViewClickListener, JniHandleOwnership.DoNotTransfer);
			__this.EmptyViewClickListener = emptyViewClickListener;
		}
#pragma warning restore 0169

		/// <summary>
		/// Gets or sets the listener for taps on empty areas of the view; the value lives on the
		/// Java side, so reading it back can return a different wrapper object than the one
		/// assigned.
		/// </summary>
		public virtual unsafe WeekView.IEmptyViewClickListener EmptyViewClickListener {
			[Register ("getEmptyViewClickListener", "()Lcom/taltetix/weekview/WeekView$EmptyViewClickListener;", "GetGetEmptyViewClickListenerHandler")]
			get {
				const string __id = "getEmptyViewClickListener.()Lcom/taltetix/weekview/WeekView$EmptyViewClickListener;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return Java.Lang.Object.GetObject<WeekView.IEmptyViewClickListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			[Register ("setEmptyViewClickListener", "(Lcom/taltetix/weekview/WeekView$EmptyViewClickListener;)V", "GetSetEmptyViewClickListener_Lcom_taltetix_weekview_WeekView_EmptyViewClickListener_Handler")]
			set {
				const string __id = "setEmptyViewClickListener.(Lcom/taltetix/weekview/WeekView$EmptyViewClickListener;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// As with DateTimeInterpreter, a managed listener must derive from
					// Java.Lang.Object or the cast throws; null clears the Java listener.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// The listener is held alive only for the duration of the call; after that,
					// keeping it alive depends on the Java object holding its reference.
					GC.KeepAlive (value);
				}
			}
		}
		/// <summary>
		/// Cached callback for getEmptyViewLongPressListener, created on first request in the same
		/// way as the click-listener handler.
		/// </summary>
		static Delegate cb_getEmptyViewLongPressListener;
#pragma warning disable 0169
		static Delegate GetGetEmptyViewLongPressListenerHandler ()
		{
			if (cb_getEmptyViewLongPressListener == null)
				cb_getEmptyViewLongPressListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetEmptyViewLongPressListener);
			return cb_getEmptyViewLongPressListener;
		}

		static IntPtr n_GetEmptyViewLongPressListener (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the long-press listener as a new local JNI reference for the Java caller, or
			// IntPtr.Zero when none is set.
			return JNIEnv.ToLocalJniHandle (__this.EmptyViewLongPressListener);
		}
#pragma warning restore 0169
	}
}
