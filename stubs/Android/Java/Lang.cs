// Stands in for java.lang (Object with JNI handle, Class, Boolean, Integer, String) and java.lang.reflect.Field.
using System;
using System.Reflection;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    /// <summary>A managed peer of a Java object; its handle is made on first use (or given by the binding).</summary>
    public class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        IntPtr handle;
        readonly bool autoHandle;
        public Object() { autoHandle = true; }
        public Object(IntPtr handle, JniHandleOwnership transfer) { SetHandle(handle, transfer); }

        public IntPtr Handle
        {
            get
            {
                if (handle == IntPtr.Zero && autoHandle) { handle = JavaSide.NewHandle(this); }
                return handle;
            }
        }
        public JniObjectReference PeerReference => new JniObjectReference(Handle);
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            handle = value;
            if (value != IntPtr.Zero && JavaSide.PeerOf(value) == null) JavaSide.Bind(value, this);
        }
        public virtual JniPeerMembers JniPeerMembers => null;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => GetType();
        public Class Class => new Class(GetType());
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        /// <summary>
        /// Does nothing in this stub, unlike Xamarin's Java.Lang.Object, which releases the JNI
        /// reference when disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
            => GetObject<T>(handle, transfer);
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
            => (T)GetObject(handle, transfer, typeof(T));

        /// <summary>The managed peer of a handle; makes a wrapper (or the interface's Invoker) when there is none.</summary>
        public static object GetObject(IntPtr handle, JniHandleOwnership transfer, Type type)
        {
            if (handle == IntPtr.Zero) return null;
            var peer = JavaSide.PeerOf(handle);
            if (peer != null && type.IsInstanceOfType(peer)) return peer;
            var target = JavaSide.TargetOf(handle);
            if (type.IsInstanceOfType(target)) return target;
            if (target is string s && type.IsAssignableFrom(typeof(String))) return new String(s);
            var make = type;
            if (type.IsInterface || type.IsAbstract)
            {
                var reg = type.GetCustomAttribute<RegisterAttribute>(false);
                var name = reg?.Connector;
                make = string.IsNullOrEmpty(name) ? null : type.Assembly.GetType(name.Replace('/', '+'));
                make ??= type.Assembly.GetType(type.FullName + "Invoker") ?? type.Assembly.GetType(type.Namespace + "." + type.Name + "Invoker");
                if (make == null && type == typeof(Java.Util.Calendar)) make = typeof(Java.Util.GregorianCalendar);
                if (make == null) throw new InvalidCastException("No invoker for " + type.FullName);
            }
            var ctor = make.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            if (ctor == null) throw new InvalidCastException("No (IntPtr, JniHandleOwnership) constructor on " + make.FullName);
            return ctor.Invoke(new object[] { handle, transfer });
        }

        /// <summary>
        /// Gives the .NET type's default text here, while Xamarin forwards to the Java object's
        /// toString.
        /// </summary>
        public override string ToString() => base.ToString();

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static explicit operator int(Object value) => value is Integer i ? i.Value : Convert.ToInt32(value?.ToString());
    }

    public sealed class String : Object
    {
        public String(string value) { Value = value; }
        public string Value { get; }
        public override string ToString() => Value;
        public override bool Equals(object o) => o is String s && s.Value == Value;
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }
    public sealed class Integer : Object
    {
        public Integer(int value) { Value = value; }
        public int Value { get; }
        public override string ToString() => Value.ToString();
        public override bool Equals(object o) => o is Integer i && i.Value == Value;
        public override int GetHashCode() => Value;
    }
    public sealed class Long : Object
    {
        /// <summary>
        /// This stub has no constructor taking a value, unlike Java.Lang.Long, so Value is always
        /// 0.
        /// </summary>
        public long Value { get; }
        public override string ToString() => Value.ToString();
    }
    public sealed class Boolean : Object
    {
        public Boolean(bool value) { Value = value; }
        public Boolean(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { Value = JavaSide.TargetOf(handle) is bool b && b; }
        public bool Value { get; }
        public static explicit operator Boolean(bool value) => new Boolean(value);
        public override string ToString() => Value ? "true" : "false";
    }

    public sealed class Class : Object
    {
        internal Class(Type type) { Type = type; }
        public Type Type { get; }
        /// <summary>
        /// Never throws for an unknown name here; Java's getDeclaredField throws
        /// NoSuchFieldException, while this Field's SetBoolean then silently writes nothing.
        /// </summary>
        public Reflect.Field GetDeclaredField(string name) => new Reflect.Field(Type, name);
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }
    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
    public class IllegalStateException : Exception { public IllegalStateException(string m) : base(m) { } }

}

namespace Java.Lang.Reflect
{
    /// <summary>A Java field: setting it writes a same-named C# field or property of the object if there is one.</summary>
    public sealed class Field : Java.Lang.Object
    {
        readonly Type type; readonly string name;
        internal Field(Type type, string name) { this.type = type; this.name = name; }
        public bool Accessible { get; set; }
        public void SetBoolean(object target, bool value)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;
            var f = type.GetField(name, all) ?? type.GetField(name.TrimStart('m'), all);
            if (f != null) { f.SetValue(target, value); return; }
            var p = type.GetProperty(name, all) ?? type.GetProperty(name.TrimStart('m'), all);
            if (p != null && p.CanWrite) p.SetValue(target, value);
        }
    }
}
