// Stands in for Java.Interop (JniPeerMembers, JniObjectReference, JniArgumentValue, EventHelper):
// calls made by generated bindings are routed through JavaSide to Java-side objects.
using System;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace Java.Interop
{
    public interface IJavaPeerable : IDisposable
    {
        JniObjectReference PeerReference { get; }
    }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [FieldOffset(0)] long j; [FieldOffset(0)] int i; [FieldOffset(0)] byte z; [FieldOffset(0)] double d;
        [FieldOffset(0)] float f; [FieldOffset(0)] short s; [FieldOffset(0)] IntPtr l;
        public JniArgumentValue(bool value) : this() { z = (byte)(value ? 1 : 0); }
        public JniArgumentValue(int value) : this() { i = value; }
        public JniArgumentValue(long value) : this() { j = value; }
        public JniArgumentValue(double value) : this() { d = value; }
        public JniArgumentValue(IntPtr value) : this() { l = value; }
        /// <summary>The value read as the JNI type code says (L = object behind the handle).</summary>
        public object As(char code) => code switch
        {
            'Z' => z != 0, 'B' => (sbyte)i, 'C' => (char)i, 'S' => s, 'I' => i, 'J' => j, 'F' => f, 'D' => d,
            _ => JavaSide.Resolve(l),
        };
    }

    public class JniType
    {
        /// <summary>
        /// No lookup happens here: any name gets a class handle, while Java.Interop throws when the
        /// class cannot be found.
        /// </summary>
        public JniType(string name) { Name = name; PeerReference = new JniObjectReference(JNIEnv.FindClass(name)); }
        public string Name { get; }
        public JniObjectReference PeerReference { get; }
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName; ManagedPeerType = managedPeerType;
            JniPeerType = new JniType(jniPeerTypeName);
            InstanceMethods = new JniInstanceMethods(this); StaticMethods = new JniStaticMethods(this);
        }
        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }

        static (string, string) Split(string id) { var k = id.IndexOf('.'); return (id.Substring(0, k), id.Substring(k + 1)); }

        public sealed unsafe class JniInstanceMethods
        {
            readonly JniPeerMembers m;
            internal JniInstanceMethods(JniPeerMembers m) { this.m = m; }
            public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
                => new JniObjectReference(JavaSide.Create(m.JniPeerTypeName, constructorSignature, JavaSide.Unpack(constructorSignature, parameters)));
            /// <summary>
            /// This is empty in the stub because StartCreateInstance already builds the object with
            /// its constructor arguments. In Java.Interop the constructor runs in this step, after
            /// the start step has only allocated the object.
            /// </summary>
            public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) { }
            object Call(string id, IJavaPeerable self, JniArgumentValue* a)
            { var (n, s) = Split(id); return JavaSide.Call(self.PeerReference.Handle, n, s, JavaSide.Unpack(s, a)); }
            public void InvokeVirtualVoidMethod(string id, IJavaPeerable self, JniArgumentValue* a) => Call(id, self, a);
            public bool InvokeVirtualBooleanMethod(string id, IJavaPeerable self, JniArgumentValue* a) => Call(id, self, a) is bool b && b;
            public int InvokeVirtualInt32Method(string id, IJavaPeerable self, JniArgumentValue* a) => System.Convert.ToInt32(Call(id, self, a) ?? 0);
            public long InvokeVirtualInt64Method(string id, IJavaPeerable self, JniArgumentValue* a) => System.Convert.ToInt64(Call(id, self, a) ?? 0L);
            public double InvokeVirtualDoubleMethod(string id, IJavaPeerable self, JniArgumentValue* a) => System.Convert.ToDouble(Call(id, self, a) ?? 0d);
            public JniObjectReference InvokeVirtualObjectMethod(string id, IJavaPeerable self, JniArgumentValue* a) => new JniObjectReference(JavaSide.ToHandle(Call(id, self, a)));
        }

        public sealed unsafe class JniStaticMethods
        {
            readonly JniPeerMembers m;
            internal JniStaticMethods(JniPeerMembers m) { this.m = m; }
            object Call(string id, JniArgumentValue* a)
            { var (n, s) = Split(id); return JavaSide.Call(m.JniPeerType.PeerReference.Handle, n, s, JavaSide.Unpack(s, a)); }
            public bool InvokeBooleanMethod(string id, JniArgumentValue* a) => Call(id, a) is bool b && b;
            public JniObjectReference InvokeObjectMethod(string id, JniArgumentValue* a) => new JniObjectReference(JavaSide.ToHandle(Call(id, a)));
        }
    }

    /// <summary>Adds and removes C# event handlers on a listener implementor, as Mono.Android does.</summary>
    public static class EventHelper
    {
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator,
            Action<TInterface> setListener, Action<TImplementor> add) where TImplementor : Java.Lang.Object, TInterface
        {
            TImplementor impl = null;
            if (implementor == null || !(implementor.Target is TImplementor current))
            {
                impl = creator();
                implementor = new WeakReference(impl, true);
                setListener(impl);
            }
            else impl = current;
            add(impl);
        }

        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty,
            Action<TInterface> unsetListener, Action<TImplementor> remove) where TImplementor : Java.Lang.Object, TInterface
        {
            if (!(implementor?.Target is TImplementor impl)) return;
            remove(impl);
            if (!empty(impl)) return;
            unsetListener(default);
            implementor = null;
            impl.Dispose();
        }
    }
}
