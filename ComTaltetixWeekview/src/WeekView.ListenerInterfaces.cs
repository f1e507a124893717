/*
 * Declares the Java-callable listener interfaces nested in WeekView, one per callback kind: taps
 * and long presses on empty space, taps, drags and long presses on events, and changes of the
 * first visible day. Each interface and method carries a Register attribute that ties it to a Java
 * type name and a JNI method signature, so Android code can call an implementation through its
 * Java peer. Because the interfaces extend IJavaObject and IJavaPeerable, implementations must be
 * Java-backed objects, usually by deriving from Java.Lang.Object.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Graphics;
using Android.Content;
using Android.Widget;
using Android.OS;
using Paint = Android.Graphics.Paint;
using Android.Util;
using Java.Util;
using Java.Lang;
using Android.Graphics.Drawables;
using System.Runtime.CompilerServices;

namespace Com.Taltetix.Weekview
{
    public partial class WeekView : View
    {
        /// <summary>
        /// The Java name uses '$' because the interface is nested inside the Java WeekView class,
        /// and the third argument names the invoker type that wraps Java instances of this
        /// interface.
        /// </summary>
        [Register("com/taltetix/weekview/WeekView$EmptyViewClickListener", "", "Com.Taltetix.Weekview.WeekView/IEmptyViewClickListenerInvoker")]
        public interface IEmptyViewClickListener : IJavaObject, IDisposable, Java.Interop.IJavaPeerable
        {

            /// <summary>
            /// The signature "(Ljava/util/Calendar;)V" means one java.util.Calendar argument and a
            /// void result, and the connector string names the handler method and the
            /// WeekViewLibrary assembly where it is looked up.
            /// </summary>
            [Register("onEmptyViewClicked", "(Ljava/util/Calendar;)V", "GetOnEmptyViewClicked_Ljava_util_Calendar_Handler:Com.Taltetix.Weekview.WeekView/IEmptyViewClickListenerInvoker, WeekViewLibrary")]
            void OnEmptyViewClicked(Calendar p0);

        }

        [Register("com/taltetix/weekview/WeekView$EmptyViewLongPressListener", "", "Com.Taltetix.Weekview.WeekView/IEmptyViewLongPressListenerInvoker")]
        public interface IEmptyViewLongPressListener : IJavaObject, IDisposable, Java.Interop.IJavaPeerable
        {

            /// <summary>
            /// This uses the same Calendar-to-void signature as the click callback, and only the
            /// Java method name tells the two apart.
            /// </summary>
            [Register("onEmptyViewLongPress", "(Ljava/util/Calendar;)V", "GetOnEmptyViewLongPress_Ljava_util_Calendar_Handler:Com.Taltetix.Weekview.WeekView/IEmptyViewLongPressListenerInvoker, WeekViewLibrary")]
            void OnEmptyViewLongPress(Calendar p0);

        }

        [Register("com/taltetix/weekview/WeekView$EventClickListener", "", "Com.Taltetix.Weekview.WeekView/IEventClickListenerInvoker")]
        public interface IEventClickListener : IJavaObject, IDisposable, Java.Interop.IJavaPeerable
        {

            /// <summary>
            /// The signature takes a WeekViewEvent and an android.graphics.RectF and returns void,
            /// so the C# parameter types must change together with it or the JNI binding no longer
            /// matches.
            /// </summary>
            [Register("onEventClick", "(Lcom/taltetix/weekview/WeekViewEvent;Landroid/graphics/RectF;)V", "GetOnEventClick_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_Handler:Com.Taltetix.Weekview.WeekView/IEventClickListenerInvoker, WeekViewLibrary")]
            void OnEventClick(WeekViewEvent p0, RectF p1);

        }

        [Register("com/taltetix/weekview/WeekView$EventDragListener", "", "Com.Taltetix.Weekview.WeekView/IEventDragListenerInvoker")]
        public interface IEventDragListener : IJavaObject, IDisposable, Java.Interop.IJavaPeerable
        {

            /// <summary>
            /// This shares the event-plus-RectF signature with the click and long-press callbacks.
            /// </summary>
            [Register("onDrag", "(Lcom/taltetix/weekview/WeekViewEvent;Landroid/graphics/RectF;)V", "GetOnDrag_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_Handler:Com.Taltetix.Weekview.WeekView/IEventDragListenerInvoker, WeekViewLibrary")]
            void OnDrag(WeekViewEvent p0, RectF p1);

        }

        [Register("com/taltetix/weekview/WeekView$EventLongPressListener", "", "Com.Taltetix.Weekview.WeekView/IEventLongPressListenerInvoker")]
        public interface IEventLongPressListener : IJavaObject, IDisposable, Java.Interop.IJavaPeerable
        {

            [Register("onEventLongPress", "(Lcom/taltetix/weekview/WeekViewEvent;Landroid/graphics/RectF;)V", "GetOnEventLongPress_Lcom_taltetix_weekview_WeekViewEvent_Landroid_graphics_RectF_Handler:Com.Taltetix.Weekview.WeekView/IEventLongPressListenerInvoker, WeekViewLibrary")]
            void OnEventLongPress(WeekViewEvent p0, RectF p1);

        }

        [Register("com/taltetix/weekview/WeekView$ScrollListener", "", "Com.Taltetix.Weekview.WeekView/IScrollListenerInvoker")]
        public interface IScrollListener : IJavaObject, IDisposable, Java.Interop.IJavaPeerable
        {

            /// <summary>
            /// The two Calendar arguments arrive in the order the signature lists them, so p0 and
            /// p1 must keep that order to match the Java call.
            /// </summary>
            [Register("onFirstVisibleDayChanged", "(Ljava/util/Calendar;Ljava/util/Calendar;)V", "GetOnFirstVisibleDayChanged_Ljava_util_Calendar_Ljava_util_Calendar_Handler:Com.Taltetix.Weekview.WeekView/IScrollListenerInvoker, WeekViewLibrary")]
            void OnFirstVisibleDayChanged(Calendar p0, Calendar p1);

        }
    }
}
