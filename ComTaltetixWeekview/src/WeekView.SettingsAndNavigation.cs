// The part of the com.taltetix.weekview.WeekView binding that the other pieces stop short of: the
// properties and navigation methods the app calls, and the listener setters the events in
// WeekView.Events.cs call. Same generated shape as WeekView.cs.
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Taltetix.Weekview
{
	public partial class WeekView
	{
#pragma warning disable 0169
		/// <summary>
		/// Connector named in the [Register] attribute on the EmptyViewLongPressListener setter.
		/// The runtime finds it by that exact string when it links the Java method to managed code,
		/// so renaming either side breaks the link. The first call wraps
		/// n_SetEmptyViewLongPressListener in a marshalling delegate and keeps it in the static
		/// field. Every later call returns that same delegate.
		/// </summary>
		static Delegate GetSetEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_Handler ()
		{
			if (cb_setEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_ == null)
				cb_setEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_);
			return cb_setEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_;
		}

		/// <summary>
		/// Java lands here when setEmptyViewLongPressListener runs on an object whose class is a
		/// managed subclass. Both handles are resolved with DoNotTransfer because the JNI caller
		/// still owns them. The value then goes through the virtual property, so a managed override
		/// of the setter is the code that runs.
		/// </summary>
		static void n_SetEmptyViewLongPressListener_Lcom_taltetix_weekview_WeekView_EmptyViewLongPressListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var value = Java.Lang.Object.GetObject<WeekView.IEmptyViewLongPressListener> (native_value, JniHandleOwnership.DoNotTransfer);
			__this.EmptyViewLongPressListener = value;
		}
#pragma warning restore 0169

		/// <summary>
		/// The getter and setter each call the Java accessor through _members.InstanceMethods. The
		/// call is keyed by __id, which is the Java method name, a dot, and the JNI signature, for
		/// example "setEmptyViewLongPressListener.(L…EmptyViewLongPressListener;)V".
		/// </summary>
		public virtual unsafe WeekView.IEmptyViewLongPressListener EmptyViewLongPressListener {
			[Register ("getEmptyViewLongPressListener", "()Lcom/taltetix/weekview/WeekView$EmptyViewLongPressListener;", "GetGetEmptyViewLongPressListenerHandler")]
			get {
				const string __id = "getEmptyViewLongPressListener.()Lcom/taltetix/weekview/WeekView$EmptyViewLongPressListener;";
				try {
					// Java hands back a local reference. TransferLocalRef gives it to the returned
					// wrapper, which releases it, so repeated reads do not pile up local refs.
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
					// A null listener is sent as IntPtr.Zero, which reaches Java as null. Any
					// other value must be a Java.Lang.Object, since the cast is unchecked here.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Keeps the managed listener reachable until the Java call has returned, so
					// the handle read above is not released while Java is using it.
					GC.KeepAlive (value);
				}
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Same cached-delegate pattern as above. The _JniMarshal_PP_I cast fixes the native shape
		/// as (env, this) returning an int, which matches the "()I" in the getter's [Register]
		/// signature.
		/// </summary>
		static Delegate GetGetEventTextSizeHandler ()
		{
			if (cb_getEventTextSize == null)
				cb_getEventTextSize = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetEventTextSize);
			return cb_getEventTextSize;
		}

		/// <summary>
		/// Java's getEventTextSize on a managed subclass ends up here. It reads the virtual
		/// property, so a managed override supplies the answer.
		/// </summary>
		static int n_GetEventTextSize (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EventTextSize;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// _JniMarshal_PPI_V is (env, this, int) with no return value, which matches "(I)V" on
		/// setEventTextSize.
		/// </summary>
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

		/// <summary>
		/// The int passes through unchanged in both directions. The setter fills a one-slot
		/// argument array and the getter returns the Java int as is. No range check is made here,
		/// so any limit on the size is whatever the Java side enforces.
		/// </summary>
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
					// An int is copied into the argument slot by value. That is why this setter,
					// unlike the listener setters, has nothing to keep alive in its finally block.
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Connector for the Java getter. It is used only when a managed subclass stands behind a
		/// Java call to getEventLongPressListener.
		/// </summary>
		static Delegate GetGetEventLongPressListenerHandler ()
		{
			if (cb_getEventLongPressListener == null)
				cb_getEventLongPressListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetEventLongPressListener);
			return cb_getEventLongPressListener;
		}

		/// <summary>
		/// Converts the managed listener into a new local JNI handle with ToLocalJniHandle. Java
		/// receives that reference as the return value of its call.
		/// </summary>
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

		/// <summary>
		/// Routes the call the same way as the empty-view setter: DoNotTransfer on both handles,
		/// then the virtual property, so managed overrides are honoured.
		/// </summary>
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
					// The local ref returned by getEventLongPressListener is taken over by the
					// wrapper through TransferLocalRef.
					return Java.Lang.Object.GetObject<WeekView.IEventLongPressListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setEventLongPressListener", "(Lcom/taltetix/weekview/WeekView$EventLongPressListener;)V", "GetSetEventLongPressListener_Lcom_taltetix_weekview_WeekView_EventLongPressListener_Handler")]
			set {
				const string __id = "setEventLongPressListener.(Lcom/taltetix/weekview/WeekView$EventLongPressListener;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Null clears the Java listener by passing IntPtr.Zero. Otherwise the
					// listener's own JNI handle is passed.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Keeps the listener reachable until setEventLongPressListener has returned.
					GC.KeepAlive (value);
				}
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// FirstVisibleDay has a getter connector only. No setter is bound for it anywhere in this
		/// part.
		/// </summary>
		static Delegate GetGetFirstVisibleDayHandler ()
		{
			if (cb_getFirstVisibleDay == null)
				cb_getFirstVisibleDay = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetFirstVisibleDay);
			return cb_getFirstVisibleDay;
		}

		static IntPtr n_GetFirstVisibleDay (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed Calendar goes back to Java as a fresh local handle made by
			// ToLocalJniHandle.
			return JNIEnv.ToLocalJniHandle (__this.FirstVisibleDay);
		}
#pragma warning restore 0169

		/// <summary>
		/// Read-only in this binding. Only getFirstVisibleDay is exposed, so the value can be read
		/// but not assigned from C#.
		/// </summary>
		public virtual unsafe global::Java.Util.Calendar FirstVisibleDay {
			[Register ("getFirstVisibleDay", "()Ljava/util/Calendar;", "GetGetFirstVisibleDayHandler")]
			get {
				const string __id = "getFirstVisibleDay.()Ljava/util/Calendar;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// The Calendar returned by Java arrives as a local ref. It is wrapped as a
					// java.util.Calendar, and the wrapper takes ownership of the reference.
					return Java.Lang.Object.GetObject<global::Java.Util.Calendar> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Connector for getNumberOfVisibleDays, cached in its static delegate field after the
		/// first call.
		/// </summary>
		static Delegate GetGetNumberOfVisibleDaysHandler ()
		{
			if (cb_getNumberOfVisibleDays == null)
				cb_getNumberOfVisibleDays = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetNumberOfVisibleDays);
			return cb_getNumberOfVisibleDays;
		}

		/// <summary>
		/// Lets Java read the count from a managed subclass through the virtual property.
		/// </summary>
		static int n_GetNumberOfVisibleDays (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NumberOfVisibleDays;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Setter connector with the (env, this, int) shape that "(I)V" requires.
		/// </summary>
		static Delegate GetSetNumberOfVisibleDays_IHandler ()
		{
			if (cb_setNumberOfVisibleDays_I == null)
				cb_setNumberOfVisibleDays_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetNumberOfVisibleDays_I);
			return cb_setNumberOfVisibleDays_I;
		}

		/// <summary>
		/// Assigns through the virtual property, so a managed override of the setter sees any count
		/// Java sets.
		/// </summary>
		static void n_SetNumberOfVisibleDays_I (IntPtr jnienv, IntPtr native__this, int value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NumberOfVisibleDays = value;
		}
#pragma warning restore 0169

		/// <summary>
		/// Forwards the count unchanged. For example, setting 7 puts 7 into the single argument
		/// slot for setNumberOfVisibleDays, and a later read returns whatever
		/// getNumberOfVisibleDays reports. Zero or negative values are not filtered here.
		/// </summary>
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
		/// <summary>
		/// Connector for getScrollListener. The delegate is built once and then reused.
		/// </summary>
		static Delegate GetGetScrollListenerHandler ()
		{
			if (cb_getScrollListener == null)
				cb_getScrollListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetScrollListener);
			return cb_getScrollListener;
		}

		/// <summary>
		/// Turns the managed ScrollListener into a local JNI handle for the Java caller.
		/// </summary>
		static IntPtr n_GetScrollListener (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ScrollListener);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Connector for setScrollListener, named exactly as in the setter's [Register] attribute.
		/// </summary>
		static Delegate GetSetScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_Handler ()
		{
			if (cb_setScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_ == null)
				cb_setScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_);
			return cb_setScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_;
		}

		/// <summary>
		/// Wraps the incoming Java listener without taking ownership of the handle, then stores it
		/// through the virtual property.
		/// </summary>
		static void n_SetScrollListener_Lcom_taltetix_weekview_WeekView_ScrollListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var value = Java.Lang.Object.GetObject<WeekView.IScrollListener> (native_value, JniHandleOwnership.DoNotTransfer);
			__this.ScrollListener = value;
		}
#pragma warning restore 0169

		/// <summary>
		/// Property over getScrollListener and setScrollListener. It follows the same null and
		/// lifetime handling as the other listener properties.
		/// </summary>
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
					// Null becomes IntPtr.Zero, so Java drops its scroll listener.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Holds the listener until the Java setter returns.
					GC.KeepAlive (value);
				}
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Boolean getters use Java's "is" prefix. So the connector is
		/// GetIsShowDistinctPastFutureColorHandler, while the C# property name drops the prefix.
		/// </summary>
		static Delegate GetIsShowDistinctPastFutureColorHandler ()
		{
			if (cb_isShowDistinctPastFutureColor == null)
				cb_isShowDistinctPastFutureColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsShowDistinctPastFutureColor);
			return cb_isShowDistinctPastFutureColor;
		}

		/// <summary>
		/// The _JniMarshal_PP_Z shape returns a bool, which JNI carries as a jboolean back to Java.
		/// </summary>
		static bool n_IsShowDistinctPastFutureColor (IntPtr jnienv, IntPtr native__this)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ShowDistinctPastFutureColor;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Setter connector; _JniMarshal_PPZ_V takes one bool and returns nothing, matching "(Z)V".
		/// </summary>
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

		/// <summary>
		/// Flag that is read through isShowDistinctPastFutureColor and written through
		/// setShowDistinctPastFutureColor.
		/// </summary>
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
		/// <summary>
		/// Same "is" naming rule as the past/future flag. The connector name must match the
		/// getter's [Register] string.
		/// </summary>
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

		/// <summary>
		/// Stores the flag through the virtual property so a managed override sees the change.
		/// </summary>
		static void n_SetShowDistinctWeekendColor_Z (IntPtr jnienv, IntPtr native__this, bool value)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowDistinctWeekendColor = value;
		}
#pragma warning restore 0169

		/// <summary>
		/// Weekend-colour flag, marshalled as "()Z" when read and "(Z)V" when written.
		/// </summary>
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
		/// <summary>
		/// Connector for isShowNowLine, created lazily and cached.
		/// </summary>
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

		/// <summary>
		/// Now-line flag. The bool passes through unchanged in both directions.
		/// </summary>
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
		/// <summary>
		/// Connector for getTextSize. It is separate from getEventTextSize, which is bound above
		/// with its own cached delegate.
		/// </summary>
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

		/// <summary>
		/// Int text size. It is forwarded to setTextSize unchanged and read back from getTextSize
		/// as Java reports it.
		/// </summary>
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
		/// <summary>
		/// Connector for goToDate. Its _JniMarshal_PPL_V shape carries one object reference and
		/// returns nothing.
		/// </summary>
		static Delegate GetGoToDate_Ljava_util_Calendar_Handler ()
		{
			if (cb_goToDate_Ljava_util_Calendar_ == null)
				cb_goToDate_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_GoToDate_Ljava_util_Calendar_);
			return cb_goToDate_Ljava_util_Calendar_;
		}

		/// <summary>
		/// Java's goToDate on a managed subclass comes here. The date handle is wrapped without
		/// taking ownership, and the call goes to the virtual GoToDate.
		/// </summary>
		static void n_GoToDate_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_date)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var date = Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_date, JniHandleOwnership.DoNotTransfer);
			__this.GoToDate (date);
		}
#pragma warning restore 0169

		/// <summary>
		/// Navigation entry that hands the Calendar to Java's goToDate. A null date is sent as Java
		/// null, and what the view does with that is decided in Java.
		/// </summary>
		[Register ("goToDate", "(Ljava/util/Calendar;)V", "GetGoToDate_Ljava_util_Calendar_Handler")]
		public virtual unsafe void GoToDate (global::Java.Util.Calendar date)
		{
			const string __id = "goToDate.(Ljava/util/Calendar;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (((date == null) ? IntPtr.Zero : ((global::Java.Lang.Object) date).Handle));
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the Calendar alive until goToDate returns, so its handle stays valid
				// during the call.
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

		/// <summary>
		/// The hour arrives as a double and is passed to the virtual GoToHour unchanged.
		/// </summary>
		static void n_GoToHour_D (IntPtr jnienv, IntPtr native__this, double hour)
		{
			WeekView __this = Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.GoToHour (hour);
		}
#pragma warning restore 0169

		/// <summary>
		/// The hour is sent as a double, matching "(D)V", so a fractional value such as 8.5 reaches
		/// Java without rounding. No range check is made here.
		/// </summary>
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

		/// <summary>
		/// GoToToday takes no arguments, so null is passed in place of an argument array.
		/// </summary>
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

		/// <summary>
		/// NotifyDatasetChanged is also argument-free. It makes a plain virtual void call to
		/// notifyDatasetChanged.
		/// </summary>
		[Register ("notifyDatasetChanged", "()V", "GetNotifyDatasetChangedHandler")]
		public virtual unsafe void NotifyDatasetChanged ()
		{
			const string __id = "notifyDatasetChanged.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// The listener setters of the Java class, as the events in WeekView.Events.cs call them. Each one is
		// the Java setter behind the matching property.
		public void SetEmptyViewClickListener (IEmptyViewClickListener? listener) => EmptyViewClickListener = listener;
		/// <summary>
		/// A null listener sets the property to null, which the property setter passes to Java as
		/// IntPtr.Zero.
		/// </summary>
		public void SetEmptyViewLongPressListener (IEmptyViewLongPressListener? listener) => EmptyViewLongPressListener = listener;
		public void SetEventLongPressListener (IEventLongPressListener? listener) => EventLongPressListener = listener;
		public void SetScrollListener (IScrollListener? listener) => ScrollListener = listener;
	}
}
