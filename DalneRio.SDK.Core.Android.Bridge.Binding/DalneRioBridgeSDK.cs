/*
 * Exposes a Java class and its nested listener interface to .NET through JNI, so managed code can
 * call initialize, setDebugMode and setSDKInitializationListener, and receive the listener's three
 * callbacks as .NET events. Managed-to-Java calls go through the shared _members lookup cache with
 * JNI signature strings. Java-to-managed calls arrive at the static n_ methods, which find the
 * managed peer and call the virtual method, so .NET overrides run. All three events share one
 * listener implementor, held in a weak reference. The first subscription registers it with Java,
 * and removing the last handler unregisters it. An invoker type wraps Java-side listener objects,
 * and two EventArgs types carry callback arguments.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zallatia.Dalnerio.Maui {
	/// <summary>
	/// DoNotGenerateAcw maps this type onto an existing Java class of this name. No Java wrapper
	/// class is emitted for it, so the Java class must already be present at runtime.
	/// </summary>
	[global::Android.Runtime.Register ("com/zallatia/dalnerio/maui/DalneRioBridgeSDK", DoNotGenerateAcw=true)]
	public class DalneRioBridgeSDK : global::Java.Lang.Object {

		/// <summary>
		/// Caches the JNI class and the method lookups by signature string, and every call in this
		/// class resolves through it. The name must match the Java class exactly, or lookups fail
		/// at runtime rather than at build time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zallatia/dalnerio/maui/DalneRioBridgeSDK", typeof (DalneRioBridgeSDK));
		/// <summary>
		/// Raw JNI handle of the Java class; the new modifier hides the inherited member of the
		/// same name.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returns this class's lookup cache, so base Java.Lang.Object code resolves members
		/// against this Java class rather than the base one.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime when a Java object already exists and needs a managed wrapper. The
		/// transfer argument says whether this wrapper takes ownership of the incoming JNI
		/// reference.
		/// </summary>
		protected DalneRioBridgeSDK (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe DalneRioBridgeSDK () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			global::Java.Interop.JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// A static field keeps the marshaling delegate reachable for as long as Java may call it,
		/// and it is built only once.
		/// </summary>
		static Delegate cb_initialize_Landroid_content_Context_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Looked up by name through the third argument of Initialize's Register attribute when a
		/// .NET subclass overrides Initialize. Renaming it breaks that native registration.
		/// </summary>
		static Delegate GetInitialize_Landroid_content_Context_Ljava_lang_String_Handler ()
		{
			if (cb_initialize_Landroid_content_Context_Ljava_lang_String_ == null)
				cb_initialize_Landroid_content_Context_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_Initialize_Landroid_content_Context_Ljava_lang_String_);
			return cb_initialize_Landroid_content_Context_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point from Java. Handles are wrapped with DoNotTransfer because the JNI caller
		/// still owns those references. The virtual Initialize is then called so a managed override
		/// runs. The ! operators only silence nullable warnings and do not check anything.
		/// </summary>
		static void n_Initialize_Landroid_content_Context_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_appId)
		{
			var __this = global::Java.Lang.Object.GetObject<DalneRioBridgeSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer)!;
			string? appId = JNIEnv.GetString (native_appId, JniHandleOwnership.DoNotTransfer);
			__this.Initialize (context, appId);
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("initialize", "(Landroid/content/Context;Ljava/lang/String;)V", "GetInitialize_Landroid_content_Context_Ljava_lang_String_Handler")]
		public virtual unsafe void Initialize (global::Android.Content.Context? context, string? appId)
		{
			// Creates a Java string as a JNI local reference; the finally block frees it.
			IntPtr native_appId = JNIEnv.NewString (appId);
			try {
				// Arguments must be packed in the order of the JNI signature: context first, then
				// appId. A null context is passed as a zero handle.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_appId);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("initialize.(Landroid/content/Context;Ljava/lang/String;)V", this, __args);
			} finally {
				// Deleting the local reference keeps repeated calls from filling the JNI local
				// reference table. KeepAlive holds context reachable until the Java call returns,
				// since only its raw handle was handed over.
				JNIEnv.DeleteLocalRef (native_appId);
				GC.KeepAlive (context);
			}
		}

		/// <summary>
		/// Cached marshaling delegate for setDebugMode, built lazily by the getter below.
		/// </summary>
		static Delegate cb_setDebugMode_Z;
#pragma warning disable 0169
		static Delegate GetSetDebugMode_ZHandler ()
		{
			if (cb_setDebugMode_Z == null)
				cb_setDebugMode_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_SetDebugMode_Z);
			return cb_setDebugMode_Z;
		}

		/// <summary>
		/// Entry point from Java for setDebugMode. The jboolean arrives already as bool and is
		/// forwarded to the virtual method.
		/// </summary>
		static void n_SetDebugMode_Z (IntPtr jnienv, IntPtr native__this, bool enabled)
		{
			var __this = global::Java.Lang.Object.GetObject<DalneRioBridgeSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetDebugMode (enabled);
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("setDebugMode", "(Z)V", "GetSetDebugMode_ZHandler")]
		public virtual unsafe void SetDebugMode (bool enabled)
		{
			// A bool is passed by value as a jboolean, so no reference needs freeing afterwards.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (enabled);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("setDebugMode.(Z)V", this, __args);
		}

		/// <summary>
		/// Cached marshaling delegate for setSDKInitializationListener.
		/// </summary>
		static Delegate cb_setSDKInitializationListener_Lcom_zallatia_dalnerio_maui_DalneRioBridgeSDK_SDKInitializationListener_;
#pragma warning disable 0169
		static Delegate GetSetSDKInitializationListener_Lcom_zallatia_dalnerio_maui_DalneRioBridgeSDK_SDKInitializationListener_Handler ()
		{
			if (cb_setSDKInitializationListener_Lcom_zallatia_dalnerio_maui_DalneRioBridgeSDK_SDKInitializationListener_ == null)
				cb_setSDKInitializationListener_Lcom_zallatia_dalnerio_maui_DalneRioBridgeSDK_SDKInitializationListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSDKInitializationListener_Lcom_zallatia_dalnerio_maui_DalneRioBridgeSDK_SDKInitializationListener_);
			return cb_setSDKInitializationListener_Lcom_zallatia_dalnerio_maui_DalneRioBridgeSDK_SDKInitializationListener_;
		}

		/// <summary>
		/// Wraps the incoming listener handle as the managed interface. A Java listener without a
		/// managed implementation comes back as an invoker, and the call is forwarded to the
		/// virtual setter.
		/// </summary>
		static void n_SetSDKInitializationListener_Lcom_zallatia_dalnerio_maui_DalneRioBridgeSDK_SDKInitializationListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_sdkInitializationListener)
		{
			var __this = global::Java.Lang.Object.GetObject<DalneRioBridgeSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var sdkInitializationListener = global::Java.Lang.Object.GetObject<Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener> (native_sdkInitializationListener, JniHandleOwnership.DoNotTransfer)!;
			__this.SetSDKInitializationListener (sdkInitializationListener);
		}
#pragma warning restore 0169

		/// <summary>
		/// Weak reference to the one implementor shared by all three events. EventHelper reads it
		/// to reuse a live implementor and writes it when creating or dropping one.
		/// </summary>
		WeakReference? weak_implementor_SetSDKInitializationListener;

		[global::Android.Runtime.Register ("setSDKInitializationListener", "(Lcom/zallatia/dalnerio/maui/DalneRioBridgeSDK$SDKInitializationListener;)V", "GetSetSDKInitializationListener_Lcom_zallatia_dalnerio_maui_DalneRioBridgeSDK_SDKInitializationListener_Handler")]
		public virtual unsafe void SetSDKInitializationListener (global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener? sdkInitializationListener)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((sdkInitializationListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) sdkInitializationListener).Handle);

				_members.InstanceMethods.InvokeVirtualVoidMethod ("setSDKInitializationListener.(Lcom/zallatia/dalnerio/maui/DalneRioBridgeSDK$SDKInitializationListener;)V", this, __args);
			} finally {
				GC.KeepAlive (sdkInitializationListener);
			}
		}

		/// <summary>
		/// On add, EventHelper reuses the implementor from the weak reference if it is still alive.
		/// Otherwise it creates one through __CreateISDKInitializationListenerImplementor and
		/// registers it with SetSDKInitializationListener. The handler is then combined into the
		/// implementor's delegate field.
		/// </summary>
		public event EventHandler<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.SDKFailInitializationEventArgs> SDKFailInitialization {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener, global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListenerImplementor>(
						ref weak_implementor_SetSDKInitializationListener,
						__CreateISDKInitializationListenerImplementor,
						SetSDKInitializationListener,
						__h => __h.OnSDKFailInitializationHandler += value);
			}
			// On remove, the handler is taken out first. If __IsEmpty then reports that all three
			// delegate fields are null, the listener is unregistered by passing null and the weak
			// reference is cleared.
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener, global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListenerImplementor>(
						ref weak_implementor_SetSDKInitializationListener,
						global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListenerImplementor.__IsEmpty,
						__v => SetSDKInitializationListener (null),
						__h => __h.OnSDKFailInitializationHandler -= value);
			}
		}

		/// <summary>
		/// Same shared-implementor scheme as SDKFailInitialization, but it attaches to the
		/// no-argument callback, so handlers receive EventArgs.Empty.
		/// </summary>
		public event EventHandler SDKFinishInitializing {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener, global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListenerImplementor>(
						ref weak_implementor_SetSDKInitializationListener,
						__CreateISDKInitializationListenerImplementor,
						SetSDKInitializationListener,
						__h => __h.OnSDKFinishInitializingHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener, global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListenerImplementor>(
						ref weak_implementor_SetSDKInitializationListener,
						global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListenerImplementor.__IsEmpty,
						__v => SetSDKInitializationListener (null),
						__h => __h.OnSDKFinishInitializingHandler -= value);
			}
		}

		/// <summary>
		/// Same shared-implementor scheme, delivering the callback argument wrapped in
		/// SDKInitializationStatusEventArgs.
		/// </summary>
		public event EventHandler<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.SDKInitializationStatusEventArgs> SDKInitializationStatus {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener, global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListenerImplementor>(
						ref weak_implementor_SetSDKInitializationListener,
						__CreateISDKInitializationListenerImplementor,
						SetSDKInitializationListener,
						__h => __h.OnSDKInitializationStatusHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener, global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListenerImplementor>(
						ref weak_implementor_SetSDKInitializationListener,
						global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListenerImplementor.__IsEmpty,
						__v => SetSDKInitializationListener (null),
						__h => __h.OnSDKInitializationStatusHandler -= value);
			}
		}

		/// <summary>
		/// Passes this object as the sender, so every event handler receives the bridge instance as
		/// its sender argument.
		/// </summary>
		global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListenerImplementor __CreateISDKInitializationListenerImplementor ()
		{
			return new global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListenerImplementor (this);
		}

		/// <summary>
		/// Wraps Java objects that implement the listener interface but have no managed
		/// implementation, so .NET code can call their methods. The interface's Register attribute
		/// names this type as its invoker.
		/// </summary>
		[global::Android.Runtime.Register ("com/zallatia/dalnerio/maui/DalneRioBridgeSDK$SDKInitializationListener", DoNotGenerateAcw=true)]
		internal class ISDKInitializationListenerInvoker : global::Java.Lang.Object, ISDKInitializationListener {

			/// <summary>
			/// Lookup cache keyed to the Java interface name, not to the object's concrete class.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/zallatia/dalnerio/maui/DalneRioBridgeSDK$SDKInitializationListener", typeof (ISDKInitializationListenerInvoker));

			/// <summary>
			/// Handle of the Java interface class, used by Validate for the instance-of check.
			/// </summary>
			static IntPtr java_class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				// Returns the wrapped object's actual class, held in the instance field, rather
				// than the interface class.
				get { return class_ref; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global reference to the wrapped object's runtime class. Method IDs are looked up on
			/// it, and Dispose frees it.
			/// </summary>
			IntPtr class_ref;

			public static global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener> (handle, transfer)!;
			}

			/// <summary>
			/// Runs before the base constructor, so an object that does not implement the interface
			/// throws InvalidCastException before any wrapper state exists. The message names the
			/// object's real Java class.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.zallatia.dalnerio.maui.DalneRioBridgeSDK.SDKInitializationListener"));
				return handle;
			}

			protected override void Dispose (bool disposing)
			{
				// Deletes the global reference once, then zeroes it, so a second Dispose does not
				// delete it again.
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			public ISDKInitializationListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference that is only valid during the current
				// JNI call. It is promoted to a global reference so the invoker can keep using it,
				// and the local one is then released.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Cached marshaling delegate for the failure callback, shared by every managed
			/// implementor of the interface.
			/// </summary>
			static Delegate cb_onSDKFailInitialization_Lcom_zallatia_dalnerio_maui_DalneRioError_;
#pragma warning disable 0169
			static Delegate GetOnSDKFailInitialization_Lcom_zallatia_dalnerio_maui_DalneRioError_Handler ()
			{
				if (cb_onSDKFailInitialization_Lcom_zallatia_dalnerio_maui_DalneRioError_ == null)
					cb_onSDKFailInitialization_Lcom_zallatia_dalnerio_maui_DalneRioError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnSDKFailInitialization_Lcom_zallatia_dalnerio_maui_DalneRioError_);
				return cb_onSDKFailInitialization_Lcom_zallatia_dalnerio_maui_DalneRioError_;
			}

			/// <summary>
			/// Entry point from Java for the failure callback. It resolves the managed
			/// implementation behind native__this, which may be the event implementor or user code,
			/// and forwards the wrapped argument.
			/// </summary>
			static void n_OnSDKFailInitialization_Lcom_zallatia_dalnerio_maui_DalneRioError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener __this = global::Java.Lang.Object.GetObject<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::Com.Zallatia.Dalnerio.Maui.DalneRioError p0 = global::Java.Lang.Object.GetObject<global::Com.Zallatia.Dalnerio.Maui.DalneRioError> (native_p0, JniHandleOwnership.DoNotTransfer)!;
				__this.OnSDKFailInitialization (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Method ID cached per instance and looked up lazily on the object's own class on
			/// first use, so repeated calls skip GetMethodID.
			/// </summary>
			IntPtr id_onSDKFailInitialization_Lcom_zallatia_dalnerio_maui_DalneRioError_;
			public unsafe void OnSDKFailInitialization (global::Com.Zallatia.Dalnerio.Maui.DalneRioError? p0)
			{
				if (id_onSDKFailInitialization_Lcom_zallatia_dalnerio_maui_DalneRioError_ == IntPtr.Zero)
					id_onSDKFailInitialization_Lcom_zallatia_dalnerio_maui_DalneRioError_ = JNIEnv.GetMethodID (class_ref, "onSDKFailInitialization", "(Lcom/zallatia/dalnerio/maui/DalneRioError;)V");
				JValue* __args = stackalloc JValue [1];
				// A null argument is passed to Java as a zero handle, meaning Java null.
				__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				JNIEnv.CallVoidMethod (Handle, id_onSDKFailInitialization_Lcom_zallatia_dalnerio_maui_DalneRioError_, __args);
			}

			/// <summary>
			/// Cached marshaling delegate for the no-argument finish callback.
			/// </summary>
			static Delegate cb_onSDKFinishInitializing;
#pragma warning disable 0169
			static Delegate GetOnSDKFinishInitializingHandler ()
			{
				if (cb_onSDKFinishInitializing == null)
					cb_onSDKFinishInitializing = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnSDKFinishInitializing);
				return cb_onSDKFinishInitializing;
			}

			/// <summary>
			/// Entry point from Java for the finish callback. It resolves the managed
			/// implementation and calls it with no arguments.
			/// </summary>
			static void n_OnSDKFinishInitializing (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener __this = global::Java.Lang.Object.GetObject<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				__this.OnSDKFinishInitializing ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Lazily cached method ID for onSDKFinishInitializing, looked up on the same
			/// per-instance class reference.
			/// </summary>
			IntPtr id_onSDKFinishInitializing;
			public void OnSDKFinishInitializing ()
			{
				if (id_onSDKFinishInitializing == IntPtr.Zero)
					id_onSDKFinishInitializing = JNIEnv.GetMethodID (class_ref, "onSDKFinishInitializing", "()V");
				JNIEnv.CallVoidMethod (Handle, id_onSDKFinishInitializing);
			}

			/// <summary>
			/// Cached marshaling delegate for the status callback.
			/// </summary>
			static Delegate cb_onSDKInitializationStatus_Lcom_zallatia_dalnerio_maui_InitializationStatus_;
#pragma warning disable 0169
			static Delegate GetOnSDKInitializationStatus_Lcom_zallatia_dalnerio_maui_InitializationStatus_Handler ()
			{
				if (cb_onSDKInitializationStatus_Lcom_zallatia_dalnerio_maui_InitializationStatus_ == null)
					cb_onSDKInitializationStatus_Lcom_zallatia_dalnerio_maui_InitializationStatus_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnSDKInitializationStatus_Lcom_zallatia_dalnerio_maui_InitializationStatus_);
				return cb_onSDKInitializationStatus_Lcom_zallatia_dalnerio_maui_InitializationStatus_;
			}

			/// <summary>
			/// Entry point from Java for the status callback. It wraps the argument handle without
			/// taking ownership and forwards it.
			/// </summary>
			static void n_OnSDKInitializationStatus_Lcom_zallatia_dalnerio_maui_InitializationStatus_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener __this = global::Java.Lang.Object.GetObject<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::Com.Zallatia.Dalnerio.Maui.InitializationStatus p0 = global::Java.Lang.Object.GetObject<global::Com.Zallatia.Dalnerio.Maui.InitializationStatus> (native_p0, JniHandleOwnership.DoNotTransfer)!;
				__this.OnSDKInitializationStatus (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Lazily cached method ID for onSDKInitializationStatus.
			/// </summary>
			IntPtr id_onSDKInitializationStatus_Lcom_zallatia_dalnerio_maui_InitializationStatus_;
			public unsafe void OnSDKInitializationStatus (global::Com.Zallatia.Dalnerio.Maui.InitializationStatus? p0)
			{
				if (id_onSDKInitializationStatus_Lcom_zallatia_dalnerio_maui_InitializationStatus_ == IntPtr.Zero)
					id_onSDKInitializationStatus_Lcom_zallatia_dalnerio_maui_InitializationStatus_ = JNIEnv.GetMethodID (class_ref, "onSDKInitializationStatus", "(Lcom/zallatia/dalnerio/maui/InitializationStatus;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// Calls the Java method with the argument's handle. A null argument is sent as
				// zero.
				JNIEnv.CallVoidMethod (Handle, id_onSDKInitializationStatus_Lcom_zallatia_dalnerio_maui_InitializationStatus_, __args);
			}

		}

		/// <summary>
		/// Carries the single callback argument to SDKFailInitialization handlers. It is set once
		/// in the constructor and exposed read-only through P0.
		/// </summary>
		public class SDKFailInitializationEventArgs : global::System.EventArgs {

			global::Com.Zallatia.Dalnerio.Maui.DalneRioError p0;

			public SDKFailInitializationEventArgs (global::Com.Zallatia.Dalnerio.Maui.DalneRioError p0)
			{
				this.p0 = p0;
			}

			public global::Com.Zallatia.Dalnerio.Maui.DalneRioError P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// Carries the single callback argument to SDKInitializationStatus handlers, read-only
		/// through P0.
		/// </summary>
		public class SDKInitializationStatusEventArgs : global::System.EventArgs {

			global::Com.Zallatia.Dalnerio.Maui.InitializationStatus p0;

			public SDKInitializationStatusEventArgs (global::Com.Zallatia.Dalnerio.Maui.InitializationStatus p0)
			{
				this.p0 = p0;
			}

			public global::Com.Zallatia.Dalnerio.Maui.InitializationStatus P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// Managed listener with a Java counterpart under the registered name, so Java can call it.
		/// Each callback is forwarded to the matching delegate field, with the stored sender.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/zallatia/dalnerio/maui/DalneRioBridgeSDK_SDKInitializationListenerImplementor")]
		internal sealed class ISDKInitializationListenerImplementor : global::Java.Lang.Object, ISDKInitializationListener {

			/// <summary>
			/// The object given to the constructor, passed as sender to every handler.
			/// </summary>
			object sender;

			public ISDKInitializationListenerImplementor (object sender) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Same creation pattern as the outer constructor. A handle that is already set
				// means the Java side is activating this peer.
				if (Handle != IntPtr.Zero)
					return;

				global::Java.Interop.JniObjectReference o = JniPeerMembers.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				JniPeerMembers.InstanceMethods.FinishCreateInstance ("()V", this, null);
				this.sender = sender;
			}

#pragma warning disable 0649
			/// <summary>
			/// Public so the event accessors can combine and remove handlers with += and -=.
			/// </summary>
			public EventHandler<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.SDKFailInitializationEventArgs> OnSDKFailInitializationHandler;
#pragma warning restore 0649

			public void OnSDKFailInitialization (global::Com.Zallatia.Dalnerio.Maui.DalneRioError p0)
			{
				// Copies the delegate to a local before the null check, so a concurrent removal
				// between the check and the call cannot cause a NullReferenceException.
				var __h = OnSDKFailInitializationHandler;
				if (__h != null)
					__h (sender, new global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.SDKFailInitializationEventArgs (p0));
			}
#pragma warning disable 0649
			public EventHandler OnSDKFinishInitializingHandler;
#pragma warning restore 0649

			public void OnSDKFinishInitializing ()
			{
				// Same local-copy pattern. With no subscribers the callback is silently ignored.
				var __h = OnSDKFinishInitializingHandler;
				if (__h != null)
					__h (sender, EventArgs.Empty);
			}
#pragma warning disable 0649
			public EventHandler<global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.SDKInitializationStatusEventArgs> OnSDKInitializationStatusHandler;
#pragma warning restore 0649

			public void OnSDKInitializationStatus (global::Com.Zallatia.Dalnerio.Maui.InitializationStatus p0)
			{
				// Wraps the callback argument in a new EventArgs for each call, then invokes all
				// combined handlers.
				var __h = OnSDKInitializationStatusHandler;
				if (__h != null)
					__h (sender, new global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.SDKInitializationStatusEventArgs (p0));
			}

			/// <summary>
			/// Example: with handlers on SDKFinishInitializing and SDKInitializationStatus,
			/// removing the first leaves one field non-null, so this returns false and the listener
			/// stays registered. Removing the second makes all three null, so it returns true and
			/// the remove accessor unregisters with null.
			/// </summary>
			internal static bool __IsEmpty (global::Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK.ISDKInitializationListenerImplementor self)
			{
				return 
					self.OnSDKFailInitializationHandler == null &&
					self.OnSDKFinishInitializingHandler == null &&
					self.OnSDKInitializationStatusHandler == null;
			}
		}

		/// <summary>
		/// The third Register argument names the invoker type used to wrap Java objects of this
		/// interface. Each method's connector string names the invoker's handler getter, which is
		/// used when a .NET class implements the interface.
		/// </summary>
		[global::Android.Runtime.Register ("com/zallatia/dalnerio/maui/DalneRioBridgeSDK$SDKInitializationListener", "", "Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK/ISDKInitializationListenerInvoker")]
		public interface ISDKInitializationListener : IJavaObject, IDisposable, IJavaPeerable {

			[global::Android.Runtime.Register ("onSDKFailInitialization", "(Lcom/zallatia/dalnerio/maui/DalneRioError;)V", "GetOnSDKFailInitialization_Lcom_zallatia_dalnerio_maui_DalneRioError_Handler:Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK/ISDKInitializationListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
			void OnSDKFailInitialization (global::Com.Zallatia.Dalnerio.Maui.DalneRioError? p0);

			[global::Android.Runtime.Register ("onSDKFinishInitializing", "()V", "GetOnSDKFinishInitializingHandler:Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK/ISDKInitializationListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
			void OnSDKFinishInitializing ();

			[global::Android.Runtime.Register ("onSDKInitializationStatus", "(Lcom/zallatia/dalnerio/maui/InitializationStatus;)V", "GetOnSDKInitializationStatus_Lcom_zallatia_dalnerio_maui_InitializationStatus_Handler:Com.Zallatia.Dalnerio.Maui.DalneRioBridgeSDK/ISDKInitializationListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
			void OnSDKInitializationStatus (global::Com.Zallatia.Dalnerio.Maui.InitializationStatus? p0);

		}
	}
}
