/*
 * Adapts rewarded-ad callbacks from Java into .NET events: the Register attribute ties this class
 * to a Java type implementing the listener interface, so Java code calls these methods directly.
 * Each callback reads its matching delegate field and, if one is set, invokes it with the stored
 * sender and fresh event args. The constructor must create the Java peer before any callback can
 * arrive.
 */
namespace Com.Zallatia.Dalnerio.Maui.Rewarded;

[global::Android.Runtime.Register ("mono/com/zallatia/dalnerio/maui/rewarded/RewardedAdListenerImplementor")]
internal sealed class IRewardedAdListenerImplementor : global::Java.Lang.Object, global::Com.Zallatia.Dalnerio.Maui.Rewarded.IRewardedAdListener {
	object sender;

	public IRewardedAdListenerImplementor (object sender)
		: base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
	{
		if (Handle != global::System.IntPtr.Zero)
			return;
		// Creates the Java object through its no-argument constructor "()V": the start call
		// allocates it, SetHandle takes over the returned local reference, and the finish call
		// runs the constructor with this managed peer bound.
		var __h = JniPeerMembers.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
		SetHandle (__h.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		JniPeerMembers.InstanceMethods.FinishCreateInstance ("()V", this, null);
		this.sender = sender;
	}

#pragma warning disable 0649
	/// <summary>
	/// Handlers are plain public fields, so callers add and remove delegates directly; a null field
	/// means no subscriber for that callback.
	/// </summary>
	public global::System.EventHandler OnRewardedVideoAppearedHandler;
	public global::System.EventHandler OnRewardedVideoClickedHandler;
	public global::System.EventHandler OnRewardedVideoClosedHandler;
	public global::System.EventHandler<global::Com.Zallatia.Dalnerio.Maui.Rewarded.RewardedVideoErrorEventArgs> OnRewardedVideoErrorHandler;
	public global::System.EventHandler OnRewardedVideoLoadedHandler;
	public global::System.EventHandler<global::Com.Zallatia.Dalnerio.Maui.Rewarded.UserRewardEarnedEventArgs> OnUserRewardEarnedHandler;
#pragma warning restore 0649

	/// <summary>
	/// Returns true only when all six handler fields are null, letting a caller tell that no
	/// subscriber remains.
	/// </summary>
	internal static bool __IsEmpty (IRewardedAdListenerImplementor value)
	{
		return value.OnRewardedVideoAppearedHandler == null &&
			value.OnRewardedVideoClickedHandler == null &&
			value.OnRewardedVideoClosedHandler == null &&
			value.OnRewardedVideoErrorHandler == null &&
			value.OnRewardedVideoLoadedHandler == null &&
			value.OnUserRewardEarnedHandler == null;
	}


	public void OnRewardedVideoAppeared ()
	{
		// Copying the field to a local first means a handler cleared by another thread between the
		// check and the call is not invoked as null.
		var __h = OnRewardedVideoAppearedHandler;
		if (__h != null)
			__h (sender, new global::System.EventArgs ());
	}

	public void OnRewardedVideoClicked ()
	{
		var __h = OnRewardedVideoClickedHandler;
		if (__h != null)
			__h (sender, new global::System.EventArgs ());
	}

	public void OnRewardedVideoClosed ()
	{
		var __h = OnRewardedVideoClosedHandler;
		if (__h != null)
			__h (sender, new global::System.EventArgs ());
	}

	public void OnRewardedVideoError (global::Com.Zallatia.Dalnerio.Maui.DalneRioError p0)
	{
		var __h = OnRewardedVideoErrorHandler;
		if (__h != null)
			__h (sender, new global::Com.Zallatia.Dalnerio.Maui.Rewarded.RewardedVideoErrorEventArgs (p0));
	}

	public void OnRewardedVideoLoaded ()
	{
		var __h = OnRewardedVideoLoadedHandler;
		if (__h != null)
			__h (sender, new global::System.EventArgs ());
	}

	public void OnUserRewardEarned (global::Com.Zallatia.Dalnerio.Maui.Rewarded.VideoReward p0)
	{
		var __h = OnUserRewardEarnedHandler;
		if (__h != null)
			__h (sender, new global::Com.Zallatia.Dalnerio.Maui.Rewarded.UserRewardEarnedEventArgs (p0));
	}
}
