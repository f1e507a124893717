// Stands in for Android.Runtime (JNIEnv, JValue, RegisterAttribute, JavaList …) over the JavaSide handle table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Java.Interop;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1 }

    public interface IJavaObject : IDisposable { IntPtr Handle { get; } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class NamespaceMappingAttribute : Attribute { public string Java { get; set; } public string Managed { get; set; } }

    [StructLayout(LayoutKind.Explicit)]
    public struct JValue
    {
        [FieldOffset(0)] JniArgumentValue v;
        public JValue(int value) : this() { v = new JniArgumentValue(value); }
        public JValue(IntPtr value) : this() { v = new JniArgumentValue(value); }
        public JValue(IJavaObject value) : this() { v = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle); }
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }

    /// <summary>
    /// The delegate comes back unchanged, while Mono.Android wraps it so that a managed exception
    /// is passed on to Java instead of escaping the callback.
    /// </summary>
    public static class JNINativeWrapper { public static Delegate CreateDelegate(Delegate dlg) => dlg; }

    /// <summary>JNI functions over the JavaSide table: handles are table keys, method ids name a method.</summary>
    public static unsafe class JNIEnv
    {
        sealed class MethodRef { public string Name, Signature; }
        static readonly Dictionary<string, IntPtr> classRefs = new Dictionary<string, IntPtr>();

        public static IntPtr FindClass(string name)
        {
            lock (classRefs)
            {
                if (!classRefs.TryGetValue(name, out var h)) classRefs[name] = h = JavaSide.NewHandle(new StaticSide(name), name);
                return h;
            }
        }
        public static IntPtr GetObjectClass(IntPtr handle) => FindClass(JavaSide.ClassOf(handle) ?? "java/lang/Object");
        public static string GetClassNameFromInstance(IntPtr handle) => (JavaSide.ClassOf(handle) ?? "java/lang/Object").Replace('/', '.');
        /// <summary>
        /// Any non-zero handle counts as an instance of any class, whereas the real JNI call checks
        /// the object's class against klass.
        /// </summary>
        public static bool IsInstanceOf(IntPtr handle, IntPtr klass) => handle != IntPtr.Zero;
        /// <summary>
        /// Neither the class nor the method is checked, so this never fails, unlike JNI, which
        /// raises NoSuchMethodError for a missing method. Each call makes a new handle.
        /// </summary>
        public static IntPtr GetMethodID(IntPtr klass, string name, string signature) => JavaSide.NewHandle(new MethodRef { Name = name, Signature = signature });
        static object Call(IntPtr self, IntPtr method, JValue* args)
        {
            var m = (MethodRef)JavaSide.TargetOf(method);
            return JavaSide.Call(self, m.Name, m.Signature, JavaSide.Unpack(m.Signature, args));
        }
        public static void CallVoidMethod(IntPtr self, IntPtr method, JValue* args) => Call(self, method, args);
        public static IntPtr CallObjectMethod(IntPtr self, IntPtr method, JValue* args) => JavaSide.ToHandle(Call(self, method, args));
        public static double CallDoubleMethod(IntPtr self, IntPtr method, JValue* args) => Convert.ToDouble(Call(self, method, args) ?? 0d);

        /// <summary>
        /// The same handle comes back and the delete calls do nothing, whereas JNI creates a
        /// separate global reference that must be freed.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr handle) => handle;
        public static void DeleteGlobalRef(IntPtr handle) { }
        public static void DeleteLocalRef(IntPtr handle) { }

        public static IntPtr NewString(string text) => text == null ? IntPtr.Zero : JavaSide.NewHandle(text, "java/lang/String");
        public static string GetString(IntPtr handle, JniHandleOwnership transfer)
        {
            var o = JavaSide.Resolve(handle);
            return o == null ? null : o as string ?? o.ToString();
        }
        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;

        static object[] Unpack(string sig, JValue[] a)
        {
            if (a == null || a.Length == 0) return new object[0];
            fixed (JValue* p = a) return JavaSide.Unpack(sig, p);
        }
        public static IntPtr StartCreateInstance(string jniClassName, string constructorSignature, params JValue[] constructorParameters)
            => JavaSide.Create(jniClassName.Replace('.', '/'), constructorSignature, Unpack(constructorSignature, constructorParameters));
        public static void FinishCreateInstance(IntPtr instance, string constructorSignature, params JValue[] constructorParameters) { }

        /// <summary>A class object: static calls go to the registered Java side of "class:NAME" if any.</summary>
        sealed class StaticSide : IJavaSideObject
        {
            readonly string name; IJavaSideObject impl;
            public StaticSide(string name) { this.name = name; }
            public object Invoke(string method, string signature, object[] args)
            {
                if (impl == null)
                {
                    if (!JavaSide.IsRegistered("class:" + name)) throw new InvalidOperationException("JNI: no Java side for static " + name + "." + method);
                    var h = JavaSide.Create("class:" + name, "()V", new object[0]);
                    impl = (IJavaSideObject)JavaSide.TargetOf(h);
                }
                return impl.Invoke(method, signature, args);
            }
        }
    }

    /// <summary>java.util.ArrayList seen from C#.</summary>
    public class JavaList : Java.Lang.Object, IList
    {
        protected readonly List<object> items = new List<object>();
        public JavaList() { }
        /// <summary>
        /// The items are copied once, so later changes on either side are not seen by the other.
        /// This is unlike Mono.Android's JavaList, whose members call through to the Java list.
        /// </summary>
        public JavaList(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        { if (JavaSide.TargetOf(handle) is IEnumerable e) foreach (var x in e) items.Add(x); }
        public int Count => items.Count;
        public bool IsReadOnly => false; public bool IsFixedSize => false; public bool IsSynchronized => false; public object SyncRoot => items;
        public object this[int index] { get => items[index]; set => items[index] = value; }
        public int Add(object value) { items.Add(value); return items.Count - 1; }
        public void Clear() => items.Clear();
        public bool Contains(object value) => items.Contains(value);
        public int IndexOf(object value) => items.IndexOf(value);
        public void Insert(int index, object value) => items.Insert(index, value);
        public void Remove(object value) => items.Remove(value);
        public void RemoveAt(int index) => items.RemoveAt(index);
        public void CopyTo(Array array, int index) => ((IList)items).CopyTo(array, index);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class JavaList<T> : JavaList, IList<T>
    {
        public JavaList() { }
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle == IntPtr.Zero) return null;
            var list = new JavaList<T>();
            if (JavaSide.Resolve(handle) is IEnumerable e)
                foreach (var x in e) list.items.Add(x is T t ? t : (T)(object)Java.Lang.Object.GetObject(JavaSide.ToHandle(x), JniHandleOwnership.DoNotTransfer, typeof(T)));
            return list;
        }
        public static IntPtr ToLocalJniHandle(IList<T> items) => items == null ? IntPtr.Zero : JavaSide.NewHandle(new List<object>(items.Cast<object>()), "java/util/ArrayList");
        public new T this[int index] { get => (T)items[index]; set => items[index] = value; }
        public void Add(T item) => items.Add(item);
        public bool Contains(T item) => items.Contains(item);
        public int IndexOf(T item) => items.IndexOf(item);
        public void Insert(int index, T item) => items.Insert(index, item);
        public bool Remove(T item) => items.Remove(item);
        public void CopyTo(T[] array, int index) { foreach (var x in items) array[index++] = (T)x; }
        public new IEnumerator<T> GetEnumerator() => items.Cast<T>().GetEnumerator();
    }
}
