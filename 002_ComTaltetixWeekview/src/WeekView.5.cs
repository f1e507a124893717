// The part of the com.taltetix.weekview.WeekView binding that the other pieces stop short of: the
// remaining properties (one per cb_* field of WeekView.cs), the navigation methods and the listener
// setters the events in Weekview.2.cs call. Same generated shape as WeekView.cs.
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Taltetix.Weekview
{
	public partial class WeekView
	{
#pragma warning disable 0169
		static Delegate GetSetEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_Handler ()
		{
			if (cb_setEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_ == null)
				cb_setEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_);
			return cb_setEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_;
		}

		static void n_SetEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var value = Java.Lang.Object.GetObject<WeekView.IEmptyViewLongPressListener> (native_value, JniHandleOwnership.DoNotTransfer);
			__this.EmptyViewLongPressListener = value;
		}
#pragma warning restore 0169

		public virtual unsafe WeekView.IEmptyViewLongPressListener EmptyViewLongPressListener {
			[Register ("getEmptyViewLongPressListener", "()Lcom/taltetix/weekview/WeekView$EmptyViewLongPressListener;", "GetGetEmptyViewLongPressListenerHandler")]
			get {
				const string __id = "getEmptyViewLongPressListener.()Lcom/taltetix/weekview/WeekView$EmptyViewLongPressListener;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return Java.Lang.Object.GetObject<WeekView.IEmptyViewLongPressListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setEmptyViewLongPressListener", "(Lcom/taltetix/weekview/WeekView$EmptyViewLongPressListener;)V", "GetSetEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_Handler")]
			set {
				const string __id = "setEmptyViewLongPressListener.(Lcom/taltetix/weekview/WeekView$EmptyViewLongPressListener;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					GC.KeepAlive (value);
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetEventClickListenerHandler ()
		{
			if (cb_getEventClickListener == null)
				cb_getEventClickListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetEventClickListener);
			return cb_getEventClickListener;
		}

		static IntPtr n_GetEventClickListener (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.EventClickListener);
		}
#pragma warning restore 0169

		public virtual unsafe WeekView.IEventClickListener EventClickListener {
			[Register ("getEventClickListener", "()Lcom/taltetix/weekview/WeekView$EventClickListener;", "GetGetEventClickListenerHandler")]
			get {
				const string __id = "getEventClickListener.()Lcom/taltetix/weekview/WeekView$EventClickListener;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return Java.Lang.Object.GetObject<WeekView.IEventClickListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetEventCornerRadiusHandler ()
		{
			if (cb_getEventCornerRadius == null)
				cb_getEventCornerRadius = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetEventCornerRadius);
			return cb_getEventCornerRadius;
		}

		static int n_GetEventCornerRadius (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EventCornerRadius;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetEventCornerRadius_IHandler ()
		{
			if (cb_setEventCornerRadius_I == null)
				cb_setEventCornerRadius_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetEventCornerRadius_I);
			return cb_setEventCornerRadius_I;
		}

		static void n_SetEventCornerRadius_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.EventCornerRadius = value;
		}
#pragma warning restore 0169

		public virtual unsafe int EventCornerRadius {
			[Register ("getEventCornerRadius", "()I", "GetGetEventCornerRadiusHandler")]
			get {
				const string __id = "getEventCornerRadius.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setEventCornerRadius", "(I)V", "GetSetEventCornerRadius_IHandler")]
			set {
				const string __id = "setEventCornerRadius.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetEventMarginHandler ()
		{
			if (cb_getEventMargin == null)
				cb_getEventMargin = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetEventMargin);
			return cb_getEventMargin;
		}

		static int n_GetEventMargin (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EventMargin;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetEventMargin_IHandler ()
		{
			if (cb_setEventMargin_I == null)
				cb_setEventMargin_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetEventMargin_I);
			return cb_setEventMargin_I;
		}

		static void n_SetEventMargin_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.EventMargin = value;
		}
#pragma warning restore 0169

		public virtual unsafe int EventMargin {
			[Register ("getEventMargin", "()I", "GetGetEventMarginHandler")]
			get {
				const string __id = "getEventMargin.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setEventMargin", "(I)V", "GetSetEventMargin_IHandler")]
			set {
				const string __id = "setEventMargin.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetEventPaddingHandler ()
		{
			if (cb_getEventPadding == null)
				cb_getEventPadding = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetEventPadding);
			return cb_getEventPadding;
		}

		static int n_GetEventPadding (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EventPadding;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetEventPadding_IHandler ()
		{
			if (cb_setEventPadding_I == null)
				cb_setEventPadding_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetEventPadding_I);
			return cb_setEventPadding_I;
		}

		static void n_SetEventPadding_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.EventPadding = value;
		}
#pragma warning restore 0169

		public virtual unsafe int EventPadding {
			[Register ("getEventPadding", "()I", "GetGetEventPaddingHandler")]
			get {
				const string __id = "getEventPadding.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setEventPadding", "(I)V", "GetSetEventPadding_IHandler")]
			set {
				const string __id = "setEventPadding.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetEventTextColorHandler ()
		{
			if (cb_getEventTextColor == null)
				cb_getEventTextColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetEventTextColor);
			return cb_getEventTextColor;
		}

		static int n_GetEventTextColor (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EventTextColor;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetEventTextColor_IHandler ()
		{
			if (cb_setEventTextColor_I == null)
				cb_setEventTextColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetEventTextColor_I);
			return cb_setEventTextColor_I;
		}

		static void n_SetEventTextColor_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.EventTextColor = value;
		}
#pragma warning restore 0169

		public virtual unsafe int EventTextColor {
			[Register ("getEventTextColor", "()I", "GetGetEventTextColorHandler")]
			get {
				const string __id = "getEventTextColor.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setEventTextColor", "(I)V", "GetSetEventTextColor_IHandler")]
			set {
				const string __id = "setEventTextColor.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetEventTextSizeHandler ()
		{
			if (cb_getEventTextSize == null)
				cb_getEventTextSize = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetEventTextSize);
			return cb_getEventTextSize;
		}

		static int n_GetEventTextSize (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EventTextSize;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetEventTextSize_IHandler ()
		{
			if (cb_setEventTextSize_I == null)
				cb_setEventTextSize_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetEventTextSize_I);
			return cb_setEventTextSize_I;
		}

		static void n_SetEventTextSize_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.EventTextSize = value;
		}
#pragma warning restore 0169

		public virtual unsafe int EventTextSize {
			[Register ("getEventTextSize", "()I", "GetGetEventTextSizeHandler")]
			get {
				const string __id = "getEventTextSize.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setEventTextSize", "(I)V", "GetSetEventTextSize_IHandler")]
			set {
				const string __id = "setEventTextSize.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetFirstDayOfWeekHandler ()
		{
			if (cb_getFirstDayOfWeek == null)
				cb_getFirstDayOfWeek = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetFirstDayOfWeek);
			return cb_getFirstDayOfWeek;
		}

		static int n_GetFirstDayOfWeek (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.FirstDayOfWeek;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetFirstDayOfWeek_IHandler ()
		{
			if (cb_setFirstDayOfWeek_I == null)
				cb_setFirstDayOfWeek_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetFirstDayOfWeek_I);
			return cb_setFirstDayOfWeek_I;
		}

		static void n_SetFirstDayOfWeek_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.FirstDayOfWeek = value;
		}
#pragma warning restore 0169

		public virtual unsafe int FirstDayOfWeek {
			[Register ("getFirstDayOfWeek", "()I", "GetGetFirstDayOfWeekHandler")]
			get {
				const string __id = "getFirstDayOfWeek.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setFirstDayOfWeek", "(I)V", "GetSetFirstDayOfWeek_IHandler")]
			set {
				const string __id = "setFirstDayOfWeek.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetEventLongPressListenerHandler ()
		{
			if (cb_getEventLongPressListener == null)
				cb_getEventLongPressListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetEventLongPressListener);
			return cb_getEventLongPressListener;
		}

		static IntPtr n_GetEventLongPressListener (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.EventLongPressListener);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetEventLongPressListener_Lcom_taltetix_weekview_WeekView_EventLongPressListener_Handler ()
		{
			if (cb_setEventLongPressListener_Lcom_taltetix_weekview_WeekView_EventLongPressListener_ == null)
				cb_setEventLongPressListener_Lcom_taltetix_weekview_WeekView_EventLongPressListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetEventLongPressListener_Lcom_taltetix_weekview_WeekView_EventLongPressListener_);
			return cb_setEventLongPressListener_Lcom_taltetix_weekview_WeekView_EventLongPressListener_;
		}

		static void n_SetEventLongPressListener_Lcom_taltetix_weekview_WeekView_EventLongPressListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var value = Java.Lang.Object.GetObject<WeekView.IEventLongPressListener> (native_value, JniHandleOwnership.DoNotTransfer);
			__this.EventLongPressListener = value;
		}
#pragma warning restore 0169

		public virtual unsafe WeekView.IEventLongPressListener EventLongPressListener {
			[Register ("getEventLongPressListener", "()Lcom/taltetix/weekview/WeekView$EventLongPressListener;", "GetGetEventLongPressListenerHandler")]
			get {
				const string __id = "getEventLongPressListener.()Lcom/taltetix/weekview/WeekView$EventLongPressListener;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return Java.Lang.Object.GetObject<WeekView.IEventLongPressListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setEventLongPressListener", "(Lcom/taltetix/weekview/WeekView$EventLongPressListener;)V", "GetSetEventLongPressListener_Lcom_taltetix_weekview_WeekView_EventLongPressListener_Handler")]
			set {
				const string __id = "setEventLongPressListener.(Lcom/taltetix/weekview/WeekView$EventLongPressListener;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					GC.KeepAlive (value);
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetFirstVisibleDayHandler ()
		{
			if (cb_getFirstVisibleDay == null)
				cb_getFirstVisibleDay = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetFirstVisibleDay);
			return cb_getFirstVisibleDay;
		}

		static IntPtr n_GetFirstVisibleDay (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.FirstVisibleDay);
		}
#pragma warning restore 0169

		public virtual unsafe global::Java.Util.Calendar FirstVisibleDay {
			[Register ("getFirstVisibleDay", "()Ljava/util/Calendar;", "GetGetFirstVisibleDayHandler")]
			get {
				const string __id = "getFirstVisibleDay.()Ljava/util/Calendar;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return Java.Lang.Object.GetObject<global::Java.Util.Calendar> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetFirstVisibleHourHandler ()
		{
			if (cb_getFirstVisibleHour == null)
				cb_getFirstVisibleHour = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_D) n_GetFirstVisibleHour);
			return cb_getFirstVisibleHour;
		}

		static double n_GetFirstVisibleHour (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.FirstVisibleHour;
		}
#pragma warning restore 0169

		public virtual unsafe double FirstVisibleHour {
			[Register ("getFirstVisibleHour", "()D", "GetGetFirstVisibleHourHandler")]
			get {
				const string __id = "getFirstVisibleHour.()D";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualDoubleMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetHeaderColumnBackgroundColorHandler ()
		{
			if (cb_getHeaderColumnBackgroundColor == null)
				cb_getHeaderColumnBackgroundColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetHeaderColumnBackgroundColor);
			return cb_getHeaderColumnBackgroundColor;
		}

		static int n_GetHeaderColumnBackgroundColor (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HeaderColumnBackgroundColor;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetHeaderColumnBackgroundColor_IHandler ()
		{
			if (cb_setHeaderColumnBackgroundColor_I == null)
				cb_setHeaderColumnBackgroundColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetHeaderColumnBackgroundColor_I);
			return cb_setHeaderColumnBackgroundColor_I;
		}

		static void n_SetHeaderColumnBackgroundColor_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.HeaderColumnBackgroundColor = value;
		}
#pragma warning restore 0169

		public virtual unsafe int HeaderColumnBackgroundColor {
			[Register ("getHeaderColumnBackgroundColor", "()I", "GetGetHeaderColumnBackgroundColorHandler")]
			get {
				const string __id = "getHeaderColumnBackgroundColor.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setHeaderColumnBackgroundColor", "(I)V", "GetSetHeaderColumnBackgroundColor_IHandler")]
			set {
				const string __id = "setHeaderColumnBackgroundColor.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetHeaderColumnPaddingHandler ()
		{
			if (cb_getHeaderColumnPadding == null)
				cb_getHeaderColumnPadding = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetHeaderColumnPadding);
			return cb_getHeaderColumnPadding;
		}

		static int n_GetHeaderColumnPadding (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HeaderColumnPadding;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetHeaderColumnPadding_IHandler ()
		{
			if (cb_setHeaderColumnPadding_I == null)
				cb_setHeaderColumnPadding_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetHeaderColumnPadding_I);
			return cb_setHeaderColumnPadding_I;
		}

		static void n_SetHeaderColumnPadding_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.HeaderColumnPadding = value;
		}
#pragma warning restore 0169

		public virtual unsafe int HeaderColumnPadding {
			[Register ("getHeaderColumnPadding", "()I", "GetGetHeaderColumnPaddingHandler")]
			get {
				const string __id = "getHeaderColumnPadding.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setHeaderColumnPadding", "(I)V", "GetSetHeaderColumnPadding_IHandler")]
			set {
				const string __id = "setHeaderColumnPadding.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetHeaderColumnTextColorHandler ()
		{
			if (cb_getHeaderColumnTextColor == null)
				cb_getHeaderColumnTextColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetHeaderColumnTextColor);
			return cb_getHeaderColumnTextColor;
		}

		static int n_GetHeaderColumnTextColor (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HeaderColumnTextColor;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetHeaderColumnTextColor_IHandler ()
		{
			if (cb_setHeaderColumnTextColor_I == null)
				cb_setHeaderColumnTextColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetHeaderColumnTextColor_I);
			return cb_setHeaderColumnTextColor_I;
		}

		static void n_SetHeaderColumnTextColor_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.HeaderColumnTextColor = value;
		}
#pragma warning restore 0169

		public virtual unsafe int HeaderColumnTextColor {
			[Register ("getHeaderColumnTextColor", "()I", "GetGetHeaderColumnTextColorHandler")]
			get {
				const string __id = "getHeaderColumnTextColor.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setHeaderColumnTextColor", "(I)V", "GetSetHeaderColumnTextColor_IHandler")]
			set {
				const string __id = "setHeaderColumnTextColor.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetHeaderRowBackgroundColorHandler ()
		{
			if (cb_getHeaderRowBackgroundColor == null)
				cb_getHeaderRowBackgroundColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetHeaderRowBackgroundColor);
			return cb_getHeaderRowBackgroundColor;
		}

		static int n_GetHeaderRowBackgroundColor (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HeaderRowBackgroundColor;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetHeaderRowBackgroundColor_IHandler ()
		{
			if (cb_setHeaderRowBackgroundColor_I == null)
				cb_setHeaderRowBackgroundColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetHeaderRowBackgroundColor_I);
			return cb_setHeaderRowBackgroundColor_I;
		}

		static void n_SetHeaderRowBackgroundColor_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.HeaderRowBackgroundColor = value;
		}
#pragma warning restore 0169

		public virtual unsafe int HeaderRowBackgroundColor {
			[Register ("getHeaderRowBackgroundColor", "()I", "GetGetHeaderRowBackgroundColorHandler")]
			get {
				const string __id = "getHeaderRowBackgroundColor.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setHeaderRowBackgroundColor", "(I)V", "GetSetHeaderRowBackgroundColor_IHandler")]
			set {
				const string __id = "setHeaderRowBackgroundColor.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetHeaderRowPaddingHandler ()
		{
			if (cb_getHeaderRowPadding == null)
				cb_getHeaderRowPadding = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetHeaderRowPadding);
			return cb_getHeaderRowPadding;
		}

		static int n_GetHeaderRowPadding (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HeaderRowPadding;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetHeaderRowPadding_IHandler ()
		{
			if (cb_setHeaderRowPadding_I == null)
				cb_setHeaderRowPadding_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetHeaderRowPadding_I);
			return cb_setHeaderRowPadding_I;
		}

		static void n_SetHeaderRowPadding_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.HeaderRowPadding = value;
		}
#pragma warning restore 0169

		public virtual unsafe int HeaderRowPadding {
			[Register ("getHeaderRowPadding", "()I", "GetGetHeaderRowPaddingHandler")]
			get {
				const string __id = "getHeaderRowPadding.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setHeaderRowPadding", "(I)V", "GetSetHeaderRowPadding_IHandler")]
			set {
				const string __id = "setHeaderRowPadding.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetIsHorizontalFlingEnabledHandler ()
		{
			if (cb_isHorizontalFlingEnabled == null)
				cb_isHorizontalFlingEnabled = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsHorizontalFlingEnabled);
			return cb_isHorizontalFlingEnabled;
		}

		static bool n_IsHorizontalFlingEnabled (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HorizontalFlingEnabled;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetHorizontalFlingEnabled_ZHandler ()
		{
			if (cb_setHorizontalFlingEnabled_Z == null)
				cb_setHorizontalFlingEnabled_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetHorizontalFlingEnabled_Z);
			return cb_setHorizontalFlingEnabled_Z;
		}

		static void n_SetHorizontalFlingEnabled_Z (IntPtr jnienv, IntPtr native__this, bool value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.HorizontalFlingEnabled = value;
		}
#pragma warning restore 0169

		public virtual unsafe bool HorizontalFlingEnabled {
			[Register ("isHorizontalFlingEnabled", "()Z", "GetIsHorizontalFlingEnabledHandler")]
			get {
				const string __id = "isHorizontalFlingEnabled.()Z";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setHorizontalFlingEnabled", "(Z)V", "GetSetHorizontalFlingEnabled_ZHandler")]
			set {
				const string __id = "setHorizontalFlingEnabled.(Z)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetHourHeightHandler ()
		{
			if (cb_getHourHeight == null)
				cb_getHourHeight = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetHourHeight);
			return cb_getHourHeight;
		}

		static int n_GetHourHeight (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HourHeight;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetHourHeight_IHandler ()
		{
			if (cb_setHourHeight_I == null)
				cb_setHourHeight_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetHourHeight_I);
			return cb_setHourHeight_I;
		}

		static void n_SetHourHeight_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.HourHeight = value;
		}
#pragma warning restore 0169

		public virtual unsafe int HourHeight {
			[Register ("getHourHeight", "()I", "GetGetHourHeightHandler")]
			get {
				const string __id = "getHourHeight.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setHourHeight", "(I)V", "GetSetHourHeight_IHandler")]
			set {
				const string __id = "setHourHeight.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetHourSeparatorColorHandler ()
		{
			if (cb_getHourSeparatorColor == null)
				cb_getHourSeparatorColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetHourSeparatorColor);
			return cb_getHourSeparatorColor;
		}

		static int n_GetHourSeparatorColor (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HourSeparatorColor;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetHourSeparatorColor_IHandler ()
		{
			if (cb_setHourSeparatorColor_I == null)
				cb_setHourSeparatorColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetHourSeparatorColor_I);
			return cb_setHourSeparatorColor_I;
		}

		static void n_SetHourSeparatorColor_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.HourSeparatorColor = value;
		}
#pragma warning restore 0169

		public virtual unsafe int HourSeparatorColor {
			[Register ("getHourSeparatorColor", "()I", "GetGetHourSeparatorColorHandler")]
			get {
				const string __id = "getHourSeparatorColor.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setHourSeparatorColor", "(I)V", "GetSetHourSeparatorColor_IHandler")]
			set {
				const string __id = "setHourSeparatorColor.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetHourSeparatorHeightHandler ()
		{
			if (cb_getHourSeparatorHeight == null)
				cb_getHourSeparatorHeight = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetHourSeparatorHeight);
			return cb_getHourSeparatorHeight;
		}

		static int n_GetHourSeparatorHeight (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HourSeparatorHeight;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetHourSeparatorHeight_IHandler ()
		{
			if (cb_setHourSeparatorHeight_I == null)
				cb_setHourSeparatorHeight_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetHourSeparatorHeight_I);
			return cb_setHourSeparatorHeight_I;
		}

		static void n_SetHourSeparatorHeight_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.HourSeparatorHeight = value;
		}
#pragma warning restore 0169

		public virtual unsafe int HourSeparatorHeight {
			[Register ("getHourSeparatorHeight", "()I", "GetGetHourSeparatorHeightHandler")]
			get {
				const string __id = "getHourSeparatorHeight.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setHourSeparatorHeight", "(I)V", "GetSetHourSeparatorHeight_IHandler")]
			set {
				const string __id = "setHourSeparatorHeight.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetLastVisibleDayHandler ()
		{
			if (cb_getLastVisibleDay == null)
				cb_getLastVisibleDay = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetLastVisibleDay);
			return cb_getLastVisibleDay;
		}

		static IntPtr n_GetLastVisibleDay (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LastVisibleDay);
		}
#pragma warning restore 0169

		public virtual unsafe global::Java.Util.Calendar LastVisibleDay {
			[Register ("getLastVisibleDay", "()Ljava/util/Calendar;", "GetGetLastVisibleDayHandler")]
			get {
				const string __id = "getLastVisibleDay.()Ljava/util/Calendar;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return Java.Lang.Object.GetObject<global::Java.Util.Calendar> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetMonthChangeListenerHandler ()
		{
			if (cb_getMonthChangeListener == null)
				cb_getMonthChangeListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetMonthChangeListener);
			return cb_getMonthChangeListener;
		}

		static IntPtr n_GetMonthChangeListener (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.MonthChangeListener);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_Handler ()
		{
			if (cb_setMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_ == null)
				cb_setMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_);
			return cb_setMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_;
		}

		static void n_SetMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var value = Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener> (native_value, JniHandleOwnership.DoNotTransfer);
			__this.MonthChangeListener = value;
		}
#pragma warning restore 0169

		public virtual unsafe global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener MonthChangeListener {
			[Register ("getMonthChangeListener", "()Lcom/taltetix/weekview/MonthLoader$MonthChangeListener;", "GetGetMonthChangeListenerHandler")]
			get {
				const string __id = "getMonthChangeListener.()Lcom/taltetix/weekview/MonthLoader$MonthChangeListener;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.MonthLoader.IMonthChangeListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setMonthChangeListener", "(Lcom/taltetix/weekview/MonthLoader$MonthChangeListener;)V", "GetSetMonthChangeListener_Lcom_taltetix_weekview_MonthLoader_MonthChangeListener_Handler")]
			set {
				const string __id = "setMonthChangeListener.(Lcom/taltetix/weekview/MonthLoader$MonthChangeListener;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					GC.KeepAlive (value);
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetNowLineColorHandler ()
		{
			if (cb_getNowLineColor == null)
				cb_getNowLineColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetNowLineColor);
			return cb_getNowLineColor;
		}

		static int n_GetNowLineColor (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NowLineColor;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetNowLineColor_IHandler ()
		{
			if (cb_setNowLineColor_I == null)
				cb_setNowLineColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetNowLineColor_I);
			return cb_setNowLineColor_I;
		}

		static void n_SetNowLineColor_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NowLineColor = value;
		}
#pragma warning restore 0169

		public virtual unsafe int NowLineColor {
			[Register ("getNowLineColor", "()I", "GetGetNowLineColorHandler")]
			get {
				const string __id = "getNowLineColor.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setNowLineColor", "(I)V", "GetSetNowLineColor_IHandler")]
			set {
				const string __id = "setNowLineColor.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetNowLineThicknessHandler ()
		{
			if (cb_getNowLineThickness == null)
				cb_getNowLineThickness = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetNowLineThickness);
			return cb_getNowLineThickness;
		}

		static int n_GetNowLineThickness (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NowLineThickness;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetNowLineThickness_IHandler ()
		{
			if (cb_setNowLineThickness_I == null)
				cb_setNowLineThickness_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetNowLineThickness_I);
			return cb_setNowLineThickness_I;
		}

		static void n_SetNowLineThickness_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NowLineThickness = value;
		}
#pragma warning restore 0169

		public virtual unsafe int NowLineThickness {
			[Register ("getNowLineThickness", "()I", "GetGetNowLineThicknessHandler")]
			get {
				const string __id = "getNowLineThickness.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setNowLineThickness", "(I)V", "GetSetNowLineThickness_IHandler")]
			set {
				const string __id = "setNowLineThickness.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetNumberOfVisibleDaysHandler ()
		{
			if (cb_getNumberOfVisibleDays == null)
				cb_getNumberOfVisibleDays = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetNumberOfVisibleDays);
			return cb_getNumberOfVisibleDays;
		}

		static int n_GetNumberOfVisibleDays (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NumberOfVisibleDays;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetNumberOfVisibleDays_IHandler ()
		{
			if (cb_setNumberOfVisibleDays_I == null)
				cb_setNumberOfVisibleDays_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetNumberOfVisibleDays_I);
			return cb_setNumberOfVisibleDays_I;
		}

		static void n_SetNumberOfVisibleDays_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NumberOfVisibleDays = value;
		}
#pragma warning restore 0169

		public virtual unsafe int NumberOfVisibleDays {
			[Register ("getNumberOfVisibleDays", "()I", "GetGetNumberOfVisibleDaysHandler")]
			get {
				const string __id = "getNumberOfVisibleDays.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setNumberOfVisibleDays", "(I)V", "GetSetNumberOfVisibleDays_IHandler")]
			set {
				const string __id = "setNumberOfVisibleDays.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetOverlappingEventGapHandler ()
		{
			if (cb_getOverlappingEventGap == null)
				cb_getOverlappingEventGap = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetOverlappingEventGap);
			return cb_getOverlappingEventGap;
		}

		static int n_GetOverlappingEventGap (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.OverlappingEventGap;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetOverlappingEventGap_IHandler ()
		{
			if (cb_setOverlappingEventGap_I == null)
				cb_setOverlappingEventGap_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetOverlappingEventGap_I);
			return cb_setOverlappingEventGap_I;
		}

		static void n_SetOverlappingEventGap_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OverlappingEventGap = value;
		}
#pragma warning restore 0169

		public virtual unsafe int OverlappingEventGap {
			[Register ("getOverlappingEventGap", "()I", "GetGetOverlappingEventGapHandler")]
			get {
				const string __id = "getOverlappingEventGap.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setOverlappingEventGap", "(I)V", "GetSetOverlappingEventGap_IHandler")]
			set {
				const string __id = "setOverlappingEventGap.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetScrollListenerHandler ()
		{
			if (cb_getScrollListener == null)
				cb_getScrollListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetScrollListener);
			return cb_getScrollListener;
		}

		static IntPtr n_GetScrollListener (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ScrollListener);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_Handler ()
		{
			if (cb_setScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_ == null)
				cb_setScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_);
			return cb_setScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_;
		}

		static void n_SetScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var value = Java.Lang.Object.GetObject<WeekView.IScrollListener> (native_value, JniHandleOwnership.DoNotTransfer);
			__this.ScrollListener = value;
		}
#pragma warning restore 0169

		public virtual unsafe WeekView.IScrollListener ScrollListener {
			[Register ("getScrollListener", "()Lcom/taltetix/weekview/WeekView$ScrollListener;", "GetGetScrollListenerHandler")]
			get {
				const string __id = "getScrollListener.()Lcom/taltetix/weekview/WeekView$ScrollListener;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return Java.Lang.Object.GetObject<WeekView.IScrollListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setScrollListener", "(Lcom/taltetix/weekview/WeekView$ScrollListener;)V", "GetSetScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_Handler")]
			set {
				const string __id = "setScrollListener.(Lcom/taltetix/weekview/WeekView$ScrollListener;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					GC.KeepAlive (value);
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetIsShowDistinctPastFutureColorHandler ()
		{
			if (cb_isShowDistinctPastFutureColor == null)
				cb_isShowDistinctPastFutureColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsShowDistinctPastFutureColor);
			return cb_isShowDistinctPastFutureColor;
		}

		static bool n_IsShowDistinctPastFutureColor (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ShowDistinctPastFutureColor;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetShowDistinctPastFutureColor_ZHandler ()
		{
			if (cb_setShowDistinctPastFutureColor_Z == null)
				cb_setShowDistinctPastFutureColor_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetShowDistinctPastFutureColor_Z);
			return cb_setShowDistinctPastFutureColor_Z;
		}

		static void n_SetShowDistinctPastFutureColor_Z (IntPtr jnienv, IntPtr native__this, bool value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowDistinctPastFutureColor = value;
		}
#pragma warning restore 0169

		public virtual unsafe bool ShowDistinctPastFutureColor {
			[Register ("isShowDistinctPastFutureColor", "()Z", "GetIsShowDistinctPastFutureColorHandler")]
			get {
				const string __id = "isShowDistinctPastFutureColor.()Z";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setShowDistinctPastFutureColor", "(Z)V", "GetSetShowDistinctPastFutureColor_ZHandler")]
			set {
				const string __id = "setShowDistinctPastFutureColor.(Z)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetIsShowDistinctWeekendColorHandler ()
		{
			if (cb_isShowDistinctWeekendColor == null)
				cb_isShowDistinctWeekendColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsShowDistinctWeekendColor);
			return cb_isShowDistinctWeekendColor;
		}

		static bool n_IsShowDistinctWeekendColor (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ShowDistinctWeekendColor;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetShowDistinctWeekendColor_ZHandler ()
		{
			if (cb_setShowDistinctWeekendColor_Z == null)
				cb_setShowDistinctWeekendColor_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetShowDistinctWeekendColor_Z);
			return cb_setShowDistinctWeekendColor_Z;
		}

		static void n_SetShowDistinctWeekendColor_Z (IntPtr jnienv, IntPtr native__this, bool value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowDistinctWeekendColor = value;
		}
#pragma warning restore 0169

		public virtual unsafe bool ShowDistinctWeekendColor {
			[Register ("isShowDistinctWeekendColor", "()Z", "GetIsShowDistinctWeekendColorHandler")]
			get {
				const string __id = "isShowDistinctWeekendColor.()Z";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setShowDistinctWeekendColor", "(Z)V", "GetSetShowDistinctWeekendColor_ZHandler")]
			set {
				const string __id = "setShowDistinctWeekendColor.(Z)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetIsShowNowLineHandler ()
		{
			if (cb_isShowNowLine == null)
				cb_isShowNowLine = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsShowNowLine);
			return cb_isShowNowLine;
		}

		static bool n_IsShowNowLine (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ShowNowLine;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetShowNowLine_ZHandler ()
		{
			if (cb_setShowNowLine_Z == null)
				cb_setShowNowLine_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetShowNowLine_Z);
			return cb_setShowNowLine_Z;
		}

		static void n_SetShowNowLine_Z (IntPtr jnienv, IntPtr native__this, bool value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowNowLine = value;
		}
#pragma warning restore 0169

		public virtual unsafe bool ShowNowLine {
			[Register ("isShowNowLine", "()Z", "GetIsShowNowLineHandler")]
			get {
				const string __id = "isShowNowLine.()Z";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setShowNowLine", "(Z)V", "GetSetShowNowLine_ZHandler")]
			set {
				const string __id = "setShowNowLine.(Z)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetTextSizeHandler ()
		{
			if (cb_getTextSize == null)
				cb_getTextSize = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetTextSize);
			return cb_getTextSize;
		}

		static int n_GetTextSize (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TextSize;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetTextSize_IHandler ()
		{
			if (cb_setTextSize_I == null)
				cb_setTextSize_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetTextSize_I);
			return cb_setTextSize_I;
		}

		static void n_SetTextSize_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TextSize = value;
		}
#pragma warning restore 0169

		public virtual unsafe int TextSize {
			[Register ("getTextSize", "()I", "GetGetTextSizeHandler")]
			get {
				const string __id = "getTextSize.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setTextSize", "(I)V", "GetSetTextSize_IHandler")]
			set {
				const string __id = "setTextSize.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetTodayBackgroundColorHandler ()
		{
			if (cb_getTodayBackgroundColor == null)
				cb_getTodayBackgroundColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetTodayBackgroundColor);
			return cb_getTodayBackgroundColor;
		}

		static int n_GetTodayBackgroundColor (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TodayBackgroundColor;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetTodayBackgroundColor_IHandler ()
		{
			if (cb_setTodayBackgroundColor_I == null)
				cb_setTodayBackgroundColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetTodayBackgroundColor_I);
			return cb_setTodayBackgroundColor_I;
		}

		static void n_SetTodayBackgroundColor_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TodayBackgroundColor = value;
		}
#pragma warning restore 0169

		public virtual unsafe int TodayBackgroundColor {
			[Register ("getTodayBackgroundColor", "()I", "GetGetTodayBackgroundColorHandler")]
			get {
				const string __id = "getTodayBackgroundColor.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setTodayBackgroundColor", "(I)V", "GetSetTodayBackgroundColor_IHandler")]
			set {
				const string __id = "setTodayBackgroundColor.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetTodayHeaderTextColorHandler ()
		{
			if (cb_getTodayHeaderTextColor == null)
				cb_getTodayHeaderTextColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetTodayHeaderTextColor);
			return cb_getTodayHeaderTextColor;
		}

		static int n_GetTodayHeaderTextColor (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TodayHeaderTextColor;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetTodayHeaderTextColor_IHandler ()
		{
			if (cb_setTodayHeaderTextColor_I == null)
				cb_setTodayHeaderTextColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetTodayHeaderTextColor_I);
			return cb_setTodayHeaderTextColor_I;
		}

		static void n_SetTodayHeaderTextColor_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TodayHeaderTextColor = value;
		}
#pragma warning restore 0169

		public virtual unsafe int TodayHeaderTextColor {
			[Register ("getTodayHeaderTextColor", "()I", "GetGetTodayHeaderTextColorHandler")]
			get {
				const string __id = "getTodayHeaderTextColor.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setTodayHeaderTextColor", "(I)V", "GetSetTodayHeaderTextColor_IHandler")]
			set {
				const string __id = "setTodayHeaderTextColor.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetIsVerticalFlingEnabledHandler ()
		{
			if (cb_isVerticalFlingEnabled == null)
				cb_isVerticalFlingEnabled = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsVerticalFlingEnabled);
			return cb_isVerticalFlingEnabled;
		}

		static bool n_IsVerticalFlingEnabled (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.VerticalFlingEnabled;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetVerticalFlingEnabled_ZHandler ()
		{
			if (cb_setVerticalFlingEnabled_Z == null)
				cb_setVerticalFlingEnabled_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetVerticalFlingEnabled_Z);
			return cb_setVerticalFlingEnabled_Z;
		}

		static void n_SetVerticalFlingEnabled_Z (IntPtr jnienv, IntPtr native__this, bool value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.VerticalFlingEnabled = value;
		}
#pragma warning restore 0169

		public virtual unsafe bool VerticalFlingEnabled {
			[Register ("isVerticalFlingEnabled", "()Z", "GetIsVerticalFlingEnabledHandler")]
			get {
				const string __id = "isVerticalFlingEnabled.()Z";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setVerticalFlingEnabled", "(Z)V", "GetSetVerticalFlingEnabled_ZHandler")]
			set {
				const string __id = "setVerticalFlingEnabled.(Z)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetWeekChangeListenerHandler ()
		{
			if (cb_getWeekChangeListener == null)
				cb_getWeekChangeListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetWeekChangeListener);
			return cb_getWeekChangeListener;
		}

		static IntPtr n_GetWeekChangeListener (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.WeekChangeListener);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_Handler ()
		{
			if (cb_setWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_ == null)
				cb_setWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_);
			return cb_setWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_;
		}

		static void n_SetWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var value = Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekLoader.IWeekChangeListener> (native_value, JniHandleOwnership.DoNotTransfer);
			__this.WeekChangeListener = value;
		}
#pragma warning restore 0169

		public virtual unsafe global::Com.Taltetix.Weekview.WeekLoader.IWeekChangeListener WeekChangeListener {
			[Register ("getWeekChangeListener", "()Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;", "GetGetWeekChangeListenerHandler")]
			get {
				const string __id = "getWeekChangeListener.()Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.WeekLoader.IWeekChangeListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setWeekChangeListener", "(Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;)V", "GetSetWeekChangeListener_Lcom_taltetix_weekview_WeekLoader_WeekChangeListener_Handler")]
			set {
				const string __id = "setWeekChangeListener.(Lcom/taltetix/weekview/WeekLoader$WeekChangeListener;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					GC.KeepAlive (value);
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetWeekViewLoaderHandler ()
		{
			if (cb_getWeekViewLoader == null)
				cb_getWeekViewLoader = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetWeekViewLoader);
			return cb_getWeekViewLoader;
		}

		static IntPtr n_GetWeekViewLoader (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.WeekViewLoader);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetWeekViewLoader_Lcom_taltetix_weekview_WeekViewLoader_Handler ()
		{
			if (cb_setWeekViewLoader_Lcom_taltetix_weekview_WeekViewLoader_ == null)
				cb_setWeekViewLoader_Lcom_taltetix_weekview_WeekViewLoader_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetWeekViewLoader_Lcom_taltetix_weekview_WeekViewLoader_);
			return cb_setWeekViewLoader_Lcom_taltetix_weekview_WeekViewLoader_;
		}

		static void n_SetWeekViewLoader_Lcom_taltetix_weekview_WeekViewLoader_ (IntPtr jnienv, IntPtr native__this, IntPtr native_value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var value = Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.IWeekViewLoader> (native_value, JniHandleOwnership.DoNotTransfer);
			__this.WeekViewLoader = value;
		}
#pragma warning restore 0169

		public virtual unsafe global::Com.Taltetix.Weekview.IWeekViewLoader WeekViewLoader {
			[Register ("getWeekViewLoader", "()Lcom/taltetix/weekview/WeekViewLoader;", "GetGetWeekViewLoaderHandler")]
			get {
				const string __id = "getWeekViewLoader.()Lcom/taltetix/weekview/WeekViewLoader;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return Java.Lang.Object.GetObject<global::Com.Taltetix.Weekview.IWeekViewLoader> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setWeekViewLoader", "(Lcom/taltetix/weekview/WeekViewLoader;)V", "GetSetWeekViewLoader_Lcom_taltetix_weekview_WeekViewLoader_Handler")]
			set {
				const string __id = "setWeekViewLoader.(Lcom/taltetix/weekview/WeekViewLoader;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					GC.KeepAlive (value);
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGetXScrollingSpeedHandler ()
		{
			if (cb_getXScrollingSpeed == null)
				cb_getXScrollingSpeed = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_F) n_GetXScrollingSpeed);
			return cb_getXScrollingSpeed;
		}

		static float n_GetXScrollingSpeed (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.XScrollingSpeed;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetXScrollingSpeed_FHandler ()
		{
			if (cb_setXScrollingSpeed_F == null)
				cb_setXScrollingSpeed_F = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPF_V) n_SetXScrollingSpeed_F);
			return cb_setXScrollingSpeed_F;
		}

		static void n_SetXScrollingSpeed_F (IntPtr jnienv, IntPtr native__this, float value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.XScrollingSpeed = value;
		}
#pragma warning restore 0169

		public virtual unsafe float XScrollingSpeed {
			[Register ("getXScrollingSpeed", "()F", "GetGetXScrollingSpeedHandler")]
			get {
				const string __id = "getXScrollingSpeed.()F";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualSingleMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
			[Register ("setXScrollingSpeed", "(F)V", "GetSetXScrollingSpeed_FHandler")]
			set {
				const string __id = "setXScrollingSpeed.(F)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		static Delegate GetGoToDate_Ljava_util_Calendar_Handler ()
		{
			if (cb_goToDate_Ljava_util_Calendar_ == null)
				cb_goToDate_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_GoToDate_Ljava_util_Calendar_);
			return cb_goToDate_Ljava_util_Calendar_;
		}

		static void n_GoToDate_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_date)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var date = Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_date, JniHandleOwnership.DoNotTransfer);
			__this.GoToDate (date);
		}
#pragma warning restore 0169

		[Register ("goToDate", "(Ljava/util/Calendar;)V", "GetGoToDate_Ljava_util_Calendar_Handler")]
		public virtual unsafe void GoToDate (global::Java.Util.Calendar date)
		{
			const string __id = "goToDate.(Ljava/util/Calendar;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (((date == null) ? IntPtr.Zero : ((global::Java.Lang.Object) date).Handle));
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (date);
			}
		}

#pragma warning disable 0169
		static Delegate GetGoToHour_DHandler ()
		{
			if (cb_goToHour_D == null)
				cb_goToHour_D = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPD_V) n_GoToHour_D);
			return cb_goToHour_D;
		}

		static void n_GoToHour_D (IntPtr jnienv, IntPtr native__this, double hour)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.GoToHour (hour);
		}
#pragma warning restore 0169

		[Register ("goToHour", "(D)V", "GetGoToHour_DHandler")]
		public virtual unsafe void GoToHour (double hour)
		{
			const string __id = "goToHour.(D)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (hour);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

#pragma warning disable 0169
		static Delegate GetGoToTodayHandler ()
		{
			if (cb_goToToday == null)
				cb_goToToday = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_GoToToday);
			return cb_goToToday;
		}

		static void n_GoToToday (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.GoToToday ();
		}
#pragma warning restore 0169

		[Register ("goToToday", "()V", "GetGoToTodayHandler")]
		public virtual unsafe void GoToToday ()
		{
			const string __id = "goToToday.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

#pragma warning disable 0169
		static Delegate GetNotifyDatasetChangedHandler ()
		{
			if (cb_notifyDatasetChanged == null)
				cb_notifyDatasetChanged = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_NotifyDatasetChanged);
			return cb_notifyDatasetChanged;
		}

		static void n_NotifyDatasetChanged (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NotifyDatasetChanged ();
		}
#pragma warning restore 0169

		[Register ("notifyDatasetChanged", "()V", "GetNotifyDatasetChangedHandler")]
		public virtual unsafe void NotifyDatasetChanged ()
		{
			const string __id = "notifyDatasetChanged.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

#pragma warning disable 0169
		static Delegate GetGetCalendarFromDragEvent_Landroid_view_View_Landroid_view_DragEvent_Handler ()
		{
			if (cb_GetCalendarFromDragEvent_Landroid_view_View_Landroid_view_DragEvent_ == null)
				cb_GetCalendarFromDragEvent_Landroid_view_View_Landroid_view_DragEvent_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_GetCalendarFromDragEvent_Landroid_view_View_Landroid_view_DragEvent_);
			return cb_GetCalendarFromDragEvent_Landroid_view_View_Landroid_view_DragEvent_;
		}

		static IntPtr n_GetCalendarFromDragEvent_Landroid_view_View_Landroid_view_DragEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_view, IntPtr native_e)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var view = Java.Lang.Object.GetObject<global::Android.Views.View> (native_view, JniHandleOwnership.DoNotTransfer);
			var e = Java.Lang.Object.GetObject<global::Android.Views.DragEvent> (native_e, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetCalendarFromDragEvent (view, e));
		}
#pragma warning restore 0169

		[Register ("GetCalendarFromDragEvent", "(Landroid/view/View;Landroid/view/DragEvent;)Ljava/util/Calendar;", "GetGetCalendarFromDragEvent_Landroid_view_View_Landroid_view_DragEvent_Handler")]
		public virtual unsafe global::Java.Util.Calendar GetCalendarFromDragEvent (global::Android.Views.View view, global::Android.Views.DragEvent e)
		{
			const string __id = "GetCalendarFromDragEvent.(Landroid/view/View;Landroid/view/DragEvent;)Ljava/util/Calendar;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (((view == null) ? IntPtr.Zero : ((global::Java.Lang.Object) view).Handle));
				__args [1] = new JniArgumentValue (((e == null) ? IntPtr.Zero : ((global::Java.Lang.Object) e).Handle));
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return Java.Lang.Object.GetObject<global::Java.Util.Calendar> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (view);
				GC.KeepAlive (e);
			}
		}

		// The listener setters of the Java class, as the events in Weekview.2.cs call them. Each one is
		// the Java setter behind the matching property.
		public void SetEmptyViewClickListener (IEmptyViewClickListener? listener) => EmptyViewClickListener = listener;
		public void SetEmptyViewLongPressListener (IEmptyViewLongPressListener? listener) => EmptyViewLongPressListener = listener;
		public void SetEventLongPressListener (IEventLongPressListener? listener) => EventLongPressListener = listener;
		public void SetScrollListener (IScrollListener? listener) => ScrollListener = listener;
		public void SetMonthChangeListener (MonthLoader.IMonthChangeListener? listener) => MonthChangeListener = listener;
	}
}
