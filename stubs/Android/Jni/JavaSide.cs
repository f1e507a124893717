// Stands in for the Java VM behind JNI: a table of handles (managed peers, strings, lists and
// Java-side objects) and a registry of Java-side classes by JNI class name that later steps fill.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Interop
{
    /// <summary>An object living on the "Java side": its class gets calls by name and JNI signature.</summary>
    public interface IJavaSideObject
    {
        /// <summary>Runs a Java method; args are already converted (handles → objects).</summary>
        object Invoke(string name, string signature, object[] args);
    }

    /// <summary>The handle table and the registry of Java-side classes.</summary>
    public static class JavaSide
    {
        sealed class Entry { public object Target; public Java.Lang.Object Peer; public string ClassName; }
        static readonly object gate = new object();
        static readonly Dictionary<long, Entry> handles = new Dictionary<long, Entry>();
        static readonly Dictionary<object, long> byTarget = new Dictionary<object, long>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<string, Func<string, object[], IJavaSideObject>> classes = new Dictionary<string, Func<string, object[], IJavaSideObject>>();
        static long next = 0x1000;

        /// <summary>Registers a Java-side class: factory(constructorSignature, args) makes the instance.</summary>
        public static void RegisterClass(string jniClassName, Func<string, object[], IJavaSideObject> factory)
        { lock (gate) classes[jniClassName] = factory; }
        public static bool IsRegistered(string jniClassName) { lock (gate) return classes.ContainsKey(jniClassName); }

        /// <summary>Makes a new handle for a target (string, list, Java-side object, class name …).</summary>
        public static IntPtr NewHandle(object target, string className = null)
        {
            lock (gate)
            {
                var h = next += 8;
                var e = new Entry { Target = target, ClassName = className ?? (target as Java.Lang.Object)?.GetType().FullName };
                if (target is Java.Lang.Object jo) { e.Peer = jo; e.Target = null; }
                else if (target != null && !(target is string)) byTarget[target] = h;
                handles[h] = e;
                return new IntPtr(h);
            }
        }

        /// <summary>Creates the Java object of a class; a registered class builds its Java side. A "mono/…"
        /// class is the Java wrapper of a managed type (a listener implementor): it has no Java side of
        /// its own and its calls go to the managed peer. Any other class nobody registered gets a bean.</summary>
        public static IntPtr Create(string className, string signature, object[] args)
        {
            Func<string, object[], IJavaSideObject> f;
            lock (gate) classes.TryGetValue(className ?? "", out f);
            object target = f != null ? f(signature, args) : className != null && className.StartsWith("mono/") ? null : new JavaBean(signature, args);
            return NewHandle(target, className);
        }

        internal static void Bind(IntPtr handle, Java.Lang.Object peer)
        {
            if (handle == IntPtr.Zero) return;
            lock (gate)
            {
                if (!handles.TryGetValue((long)handle, out var e)) handles[(long)handle] = e = new Entry { ClassName = peer.GetType().FullName };
                e.Peer = peer;
            }
        }

        /// <summary>The class name a handle was created with.</summary>
        public static string ClassOf(IntPtr handle) { lock (gate) return handles.TryGetValue((long)handle, out var e) ? e.ClassName : null; }
        /// <summary>The managed peer bound to a handle, if any.</summary>
        public static Java.Lang.Object PeerOf(IntPtr handle) { lock (gate) return handles.TryGetValue((long)handle, out var e) ? e.Peer : null; }
        /// <summary>The Java-side object (or plain value) of a handle, if any.</summary>
        public static object TargetOf(IntPtr handle) { lock (gate) return handles.TryGetValue((long)handle, out var e) ? e.Target : null; }
        /// <summary>What a Java method sees for a handle: the Java-side object if there is one, else the managed peer.</summary>
        public static object Resolve(IntPtr handle)
        {
            if (handle == IntPtr.Zero) return null;
            lock (gate) return handles.TryGetValue((long)handle, out var e) ? (e.Target ?? e.Peer) : null;
        }
        /// <summary>The handle to pass for an object coming back from the Java side.</summary>
        public static IntPtr ToHandle(object o)
        {
            if (o == null) return IntPtr.Zero;
            if (o is Java.Lang.Object jo) return jo.Handle;
            lock (gate) if (byTarget.TryGetValue(o, out var h)) return new IntPtr(h);
            return NewHandle(o, o is string ? "java/lang/String" : null);
        }

        /// <summary>Calls a method on the object behind a handle: the Java side if it has one, else the managed
        /// peer's method registered with [Register(name, signature, …)] (how Java calls back into C#).</summary>
        public static object Call(IntPtr handle, string name, string signature, object[] args)
        {
            Entry e;
            lock (gate) handles.TryGetValue((long)handle, out e);
            if (e == null) throw new NullReferenceException("JNI: no object for handle " + handle);
            if (e.Target is IJavaSideObject js) return js.Invoke(name, signature, args);
            if (e.Peer != null) return CallPeer(e.Peer, name, signature, args);
            throw new InvalidOperationException("JNI: object " + e.ClassName + " has no method " + name + signature);
        }

        /// <summary>Calls the managed member registered for a Java method (used by Java sides to call back).</summary>
        public static object CallPeer(object peer, string name, string signature, object[] args)
        {
            foreach (var m in Registered(peer.GetType()))
            {
                var r = m.GetCustomAttribute<RegisterAttribute>();
                if (r.Name != name || (r.Signature != null && r.Signature != signature)) continue;
                // As on a phone, Java reaches the managed member through the n_* callback its connector names.
                var cb = Callback(m, r.Connector);
                if (cb != null && peer is Java.Lang.Object jo) return FromNative(cb.DynamicInvoke(ToNative(cb, jo.Handle, args)), cb);
                var target = m.DeclaringType.IsInterface ? InterfaceImpl(peer.GetType(), m) : m;
                var ps = target.GetParameters();
                var conv = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) conv[i] = ConvertArg(i < args.Length ? args[i] : null, ps[i].ParameterType);
                return target.Invoke(peer, conv);
            }
            throw new MissingMethodException(peer.GetType().FullName, name + signature);
        }

        /// <summary>The delegate of a connector "GetXHandler[:Type, Assembly]" (static handler of the invoker or declaring type).</summary>
        static Delegate Callback(MethodInfo m, string connector)
        {
            if (string.IsNullOrEmpty(connector)) return null;
            var k = connector.IndexOf(':');
            var type = k < 0 ? m.DeclaringType : Type.GetType(connector.Substring(k + 1).Replace('/', '+'), false);
            var get = type?.GetMethod(k < 0 ? connector : connector.Substring(0, k), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return get?.Invoke(null, null) as Delegate;
        }
        /// <summary>JNI arguments of a callback: env, this, then handles for objects and plain values.</summary>
        static object[] ToNative(Delegate cb, IntPtr self, object[] args)
        {
            var ps = cb.Method.GetParameters();
            var r = new object[ps.Length];
            r[0] = IntPtr.Zero; r[1] = self;
            for (int i = 2; i < ps.Length; i++)
            {
                var a = i - 2 < args.Length ? args[i - 2] : null;
                r[i] = ps[i].ParameterType == typeof(IntPtr) ? ToHandle(a) : a == null ? Activator.CreateInstance(ps[i].ParameterType) : System.Convert.ChangeType(a, ps[i].ParameterType);
            }
            return r;
        }
        static object FromNative(object ret, Delegate cb) => cb.Method.ReturnType == typeof(IntPtr) ? Resolve((IntPtr)ret) : ret;

        static IEnumerable<MethodInfo> Registered(Type t)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var types = new List<Type>();
            for (var b = t; b != null; b = b.BaseType) types.Add(b);
            types.AddRange(t.GetInterfaces());
            foreach (var ty in types)
                foreach (var m in ty.GetMethods(all | BindingFlags.DeclaredOnly))
                    if (m.GetCustomAttribute<RegisterAttribute>() != null) yield return m;
                    else
                    {   // property accessors carry the attribute on the accessor itself
                        continue;
                    }
        }

        static MethodInfo InterfaceImpl(Type t, MethodInfo im)
        {
            var map = t.GetInterfaceMap(im.DeclaringType);
            for (int i = 0; i < map.InterfaceMethods.Length; i++) if (map.InterfaceMethods[i] == im) return map.TargetMethods[i];
            return im;
        }

        static object ConvertArg(object a, Type pt)
        {
            if (a == null) return pt.IsValueType ? Activator.CreateInstance(pt) : null;
            if (pt.IsInstanceOfType(a)) return a;
            if (a is IList list && pt.IsGenericType)
            {
                var et = pt.GetGenericArguments()[0];
                var res = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (var x in list) res.Add(ConvertArg(x, et));
                return res;
            }
            var h = ToHandle(a);
            var peer = Java.Lang.Object.GetObject(h, JniHandleOwnership.DoNotTransfer, pt);
            if (peer != null) return peer;
            return System.Convert.ChangeType(a, pt);
        }

        /// <summary>Splits "(ILjava/lang/String;[I)V" into parameter codes and the return code.</summary>
        public static (char[] Params, char Return) ParseSignature(string sig)
        {
            var ps = new List<char>();
            int i = sig.IndexOf('(') + 1;
            while (i < sig.Length && sig[i] != ')')
            {
                char c = sig[i];
                bool array = false;
                while (c == '[') { array = true; c = sig[++i]; }
                if (c == 'L') i = sig.IndexOf(';', i);
                ps.Add(array ? 'L' : c);
                i++;
            }
            var rc = sig[i + 1];
            return (ps.ToArray(), rc == '[' ? 'L' : rc);
        }

        /// <summary>Turns JNI argument values into objects by the signature's parameter codes.</summary>
        public static unsafe object[] Unpack(string signature, JniArgumentValue* args)
        {
            var codes = ParseSignature(signature).Params;
            var r = new object[codes.Length];
            for (int i = 0; i < codes.Length; i++) r[i] = args == null ? null : args[i].As(codes[i]);
            return r;
        }
        public static unsafe object[] Unpack(string signature, JValue* args)
        {
            var codes = ParseSignature(signature).Params;
            var r = new object[codes.Length];
            for (int i = 0; i < codes.Length; i++) r[i] = args == null ? null : ((JniArgumentValue*)args)[i].As(codes[i]);
            return r;
        }
    }

    /// <summary>Java side of a class nobody registered: a bean that keeps what its setters get
    /// (setX/getX/isX) and the constructor arguments.</summary>
    public sealed class JavaBean : IJavaSideObject
    {
        public JavaBean() { }
        public JavaBean(string constructorSignature, object[] constructorArgs) { ConstructorSignature = constructorSignature; ConstructorArgs = constructorArgs; }
        public string ConstructorSignature { get; }
        public object[] ConstructorArgs { get; }
        public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
        public object Invoke(string name, string signature, object[] args)
        {
            if (name.StartsWith("set") && args.Length >= 1) { Fields[name.Substring(3)] = args[0]; return null; }
            var key = name.StartsWith("get") ? name.Substring(3) : name.StartsWith("is") ? name.Substring(2) : name;
            Fields.TryGetValue(key, out var v);
            return v;
        }
    }
}
