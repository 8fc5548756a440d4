// Stand-in for the JNI layer of Android's runtime (Java.Interop, Android.Runtime, Java.Lang.Object).
// There is no JVM: a handle table maps each handle to its managed peer and to the "Java side" of the
// object, which is either a plain value (a string) or a stand-in Java class found by its JNI name.
using System.Collections.Concurrent;
using System.Reflection;
using Android.Runtime;

namespace Java.Interop
{
    public interface IJavaPeerable { }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
    }

    public readonly struct JniArgumentValue
    {
        public readonly IntPtr L;
        public readonly bool Z;
        public JniArgumentValue(IntPtr value) { L = value; Z = false; }
        public JniArgumentValue(bool value) { L = IntPtr.Zero; Z = value; }
    }

    public sealed class JniType
    {
        /// <summary>
        /// Any name gets a handle here, even one with no class behind it; Java.Interop's JniType
        /// looks the class up and throws when it is missing.
        /// </summary>
        internal JniType(string name) { PeerReference = new JniObjectReference(JavaVm.ClassHandle(name)); }
        public JniObjectReference PeerReference { get; }
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            JniPeerType = new JniType(jniPeerTypeName);
            InstanceMethods = new JniInstanceMethods(this);
        }
        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
    }

    public sealed class JniInstanceMethods
    {
        readonly JniPeerMembers _members;
        internal JniInstanceMethods(JniPeerMembers members) { _members = members; }

        /// <summary>Creates the Java object: an instance of the stand-in Java class of that name, if there is one.</summary>
        public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue[]? parameters)
            => new(JavaVm.NewHandle(JavaVm.CreateJavaInstance(_members.JniPeerTypeName)));

        public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue[]? parameters) { }

        public unsafe void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
        {
            var args = new JniArgumentValue[JavaVm.ParameterCount(encodedMember)];
            for (var i = 0; i < args.Length; i++) args[i] = parameters[i];
            var handle = ((IJavaObject)self).Handle;
            if (JavaVm.JavaSide(handle) is not JavaInstance java)
                throw new InvalidOperationException($"No Java method {_members.JniPeerTypeName}.{encodedMember}");
            java.Invoke(encodedMember, args);
        }
    }

    /// <summary>The Java side of a stand-in Java class; its [Register] name is its JNI class name.</summary>
    public abstract class JavaInstance
    {
        public abstract void Invoke(string encodedMember, JniArgumentValue[] args);
    }

    public static class JavaVm
    {
        static long _next = 0x1000;
        static readonly ConcurrentDictionary<IntPtr, object> _java = new();
        static readonly ConcurrentDictionary<IntPtr, Java.Lang.Object> _peers = new();
        static readonly ConcurrentDictionary<string, IntPtr> _classes = new();

        public static IntPtr NewHandle(object? javaSide = null)
        {
            var handle = (IntPtr)Interlocked.Increment(ref _next);
            if (javaSide != null) _java[handle] = javaSide;
            return handle;
        }

        public static IntPtr ClassHandle(string name) => _classes.GetOrAdd(name, _ => NewHandle(name));
        public static object? JavaSide(IntPtr handle) => _java.TryGetValue(handle, out var o) ? o : null;
        public static Java.Lang.Object? Peer(IntPtr handle) => _peers.TryGetValue(handle, out var o) ? o : null;
        internal static void Bind(IntPtr handle, Java.Lang.Object peer) => _peers[handle] = peer;

        internal static void Release(IntPtr handle)
        {
            _peers.TryRemove(handle, out _);
            _java.TryRemove(handle, out _);
        }

        internal static object? CreateJavaInstance(string jniName)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => typeof(JavaInstance).IsAssignableFrom(t) && !t.IsAbstract
                    && t.GetCustomAttribute<RegisterAttribute>()?.Name == jniName);
            return type == null ? null : Activator.CreateInstance(type, true);
        }

        internal static int ParameterCount(string encodedMember)
        {
            var sig = encodedMember[(encodedMember.IndexOf('(') + 1)..encodedMember.IndexOf(')')];
            var count = 0;
            for (var i = 0; i < sig.Length; i++)
            {
                if (sig[i] == '[') continue;
                if (sig[i] == 'L') i = sig.IndexOf(';', i);
                count++;
            }
            return count;
        }

        /// <summary>
        /// Calls a Java interface method on the object behind <paramref name="target"/> the way the
        /// runtime does: through the connector of the interface method's [Register] attribute.
        /// </summary>
        public static void CallInterface(IntPtr target, Type iface, string javaMethod, params object[] args)
        {
            var register = iface.GetMethods().Select(m => m.GetCustomAttribute<RegisterAttribute>())
                .First(r => r?.Name == javaMethod)!;
            var parts = register.Connector!.Split(':', 2);
            var invoker = Type.GetType(parts[1].Replace('/', '+'), true)!;
            var handler = (Delegate)invoker.GetMethod(parts[0], BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, null)!;
            handler.DynamicInvoke([IntPtr.Zero, target, .. args]);
        }
    }

    public static class EventHelper
    {
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference? implementor,
            Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
            where TImplementor : Java.Lang.Object, TInterface
        {
            if (implementor?.Target is not TImplementor impl)
            {
                impl = creator();
                implementor = new WeakReference(impl, true);
                setListener(impl);
            }
            add(impl);
        }

        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference? implementor,
            Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
            where TImplementor : Java.Lang.Object, TInterface
        {
            if (implementor?.Target is not TImplementor impl) return;
            remove(impl);
            if (!empty(impl)) return;
            unsetListener(impl);
            impl.Dispose();
            implementor = null;
        }
    }

    public static class TypeManager
    {
        // The packages' Java names resolve through the handle table here, so there is nothing to keep.
        public static void RegisterPackages(string[] packages, Converter<string, Type?>[] lookups) { }
        public static string? LookupTypeMapping(string[] mappings, string javaType)
            => mappings.Select(m => m.Split(':', 2)).FirstOrDefault(m => m[0] == javaType)?[1];
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) : this(name) { Signature = signature; Connector = connector; }
        public string Name { get; }
        public string? Signature { get; set; }
        public string? Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public class XAPeerMembers : Java.Interop.JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate unchanged, whereas Xamarin.Android wraps it so that managed
        /// exceptions are caught before control goes back to Java.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public readonly struct JValue
    {
        public readonly IntPtr L;
        public JValue(IntPtr value) { L = value; }
    }

    public static class JNIEnv
    {
        public static IntPtr NewString(string? text) => text == null ? IntPtr.Zero : Java.Interop.JavaVm.NewHandle(text);
        /// <summary>
        /// Ignores the ownership argument and gives null for a handle whose Java side is not a
        /// string; Xamarin.Android's GetString deletes the reference when ownership is transferred.
        /// </summary>
        public static string? GetString(IntPtr handle, JniHandleOwnership transfer) => Java.Interop.JavaVm.JavaSide(handle) as string;
        public static void DeleteLocalRef(IntPtr handle)
        {
            if (Java.Interop.JavaVm.Peer(handle) == null) Java.Interop.JavaVm.Release(handle);
        }
        public static void DeleteGlobalRef(IntPtr handle) => DeleteLocalRef(handle);
        /// <summary>
        /// Returns the same handle, while real JNI hands back a new global reference.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr handle) => handle;
        /// <summary>
        /// Always zero here, unlike JNI, which returns the object's class reference.
        /// </summary>
        public static IntPtr GetObjectClass(IntPtr handle) => IntPtr.Zero;
        /// <summary>
        /// Ignores the class, so any handle with a bound peer counts as an instance; JNI tests the
        /// object against that class.
        /// </summary>
        public static bool IsInstanceOf(IntPtr handle, IntPtr klass) => Java.Interop.JavaVm.Peer(handle) != null;
        public static string GetClassNameFromInstance(IntPtr handle) => Java.Interop.JavaVm.Peer(handle)?.GetType().FullName ?? "";
        /// <summary>
        /// Always zero here; Xamarin.Android looks the method up and throws when it does not exist.
        /// </summary>
        public static IntPtr GetMethodID(IntPtr klass, string name, string signature) => IntPtr.Zero;
        // A listener implemented in Java: this app never hands one to managed code.
        public static void CallVoidMethod(IntPtr handle, IntPtr method) => throw new NotSupportedException();
        public static unsafe void CallVoidMethod(IntPtr handle, IntPtr method, JValue* args) => throw new NotSupportedException();
    }
}

namespace Java.Lang
{
    public class Object : IJavaObject, Java.Interop.IJavaPeerable
    {
        Java.Interop.JniPeerMembers? _members;

        public Object() { SetHandle(Java.Interop.JavaVm.NewHandle(), JniHandleOwnership.TransferLocalRef); }
        public Object(IntPtr handle, JniHandleOwnership transfer) { if (handle != IntPtr.Zero) SetHandle(handle, transfer); }

        public IntPtr Handle { get; private set; }

        public virtual Java.Interop.JniPeerMembers JniPeerMembers
            => _members ??= new XAPeerMembers(GetType().GetCustomAttribute<RegisterAttribute>()?.Name ?? "java/lang/Object", GetType());
        protected virtual IntPtr ThresholdClass => JniPeerMembers.JniPeerType.PeerReference.Handle;
        protected virtual Type ThresholdType => GetType();

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            Handle = value;
            // The ownership argument is ignored; Xamarin.Android uses it to make a global
            // reference and delete the reference it was given.
            Java.Interop.JavaVm.Bind(value, this);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (Handle == IntPtr.Zero) return;
            Java.Interop.JavaVm.Release(Handle);
            Handle = IntPtr.Zero;
        }

        public static T? GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
            => GetObject<T>(handle, transfer);
        /// <summary>
        /// Gives null when no peer is bound to the handle, whereas Xamarin.Android creates a new
        /// managed peer for it.
        /// </summary>
        public static T? GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
            => Java.Interop.JavaVm.Peer(handle) as T;
    }
}
