// Stand-in for the ad network's native Android SDK behind the DalneRio bridge: the binding types that
// 002 and 003 use and 002 does not hold, doing the SDK's part without a network. A load with a
// placement id succeeds, a load without one fails; shown ads report their click and close.
// Compiled into 002's assembly, where a binding's generated types live.
using System.Collections.Concurrent;
using Android.Content;
using Android.Util;

namespace Com.Zallatia.Dalnerio.Maui
{
    public class DalneRioError : Java.Lang.Object
    {
        public DalneRioError(int errorCode, string? errorMessage) { ErrorCode = errorCode; ErrorMessage = errorMessage; }
        public int ErrorCode { get; }
        public string? ErrorMessage { get; }

        internal static DalneRioError NoPlacement() => new(2, "Placement id is missing");
        internal static DalneRioError NotLoaded() => new(3, "Ad is not loaded");
    }

    public enum AdapterInitializationState { NotReady, Ready }

    public class AdapterStatus : Java.Lang.Object
    {
        public AdapterStatus(string provider, AdapterInitializationState state, string descriptionStatus)
        {
            Provider = provider; State = state; DescriptionStatus = descriptionStatus;
        }
        public string Provider { get; }
        public AdapterInitializationState State { get; }
        public string DescriptionStatus { get; }
    }

    public class InitializationStatus : Java.Lang.Object
    {
        public InitializationStatus(IList<AdapterStatus>? adapterStatuses) { AdapterStatuses = adapterStatuses; }
        public IList<AdapterStatus>? AdapterStatuses { get; }
    }

    public enum Gender { Unknown, Male, Female }

    public class AdPreference : Java.Lang.Object
    {
        int? _age, _consentFlag;
        string? _language, _keyword, _contentUrl;
        Gender? _gender;
        Android.Locations.Location? _location;

        public void SetAge(int age) => _age = age;
        public void SetLocation(Android.Locations.Location location) => _location = location;
        public void SetConsentFlag(int consentFlag) => _consentFlag = consentFlag;
        public void SetLanguage(string language) => _language = language;
        public void SetGender(Gender gender) => _gender = gender;
        public void SetKeyword(string keyword) => _keyword = keyword;
        public void SetContentUrl(string contentUrl) => _contentUrl = contentUrl;

        public override string ToString()
            => $"age={_age}, gender={_gender}, location={_location?.Provider}({_location?.Latitude},{_location?.Longitude}), consent={_consentFlag}, language={_language}, keyword={_keyword}, contentUrl={_contentUrl}";
    }

    /// <summary>The ad network's side: every request it received, in order, as text.</summary>
    public static class AdNetwork
    {
        public static ConcurrentQueue<string> Requests { get; } = new();

        internal static bool Request(string format, string? placement, string what, AdPreference? preference = null)
        {
            var line = $"{format} {placement} {what}" + (preference == null ? "" : $" [{preference}]");
            Requests.Enqueue(line);
            Log.Debug("DalneRioNative", line);
            return !string.IsNullOrEmpty(placement);
        }
    }

    /// <summary>The Java class behind 002's DalneRioBridgeSDK, reached through the JNI stand-in.</summary>
    [Android.Runtime.Register("com/zallatia/dalnerio/maui/DalneRioBridgeSDK")]
    sealed class DalneRioBridgeSDKJava : Java.Interop.JavaInstance
    {
        IntPtr _listener;

        public override void Invoke(string encodedMember, Java.Interop.JniArgumentValue[] args)
        {
            switch (encodedMember[..encodedMember.IndexOf('.')])
            {
                case "setSDKInitializationListener":
                    _listener = args[0].L;
                    break;
                case "setDebugMode":
                    Log.Debug("DalneRioNative", $"debug mode {args[0].Z}");
                    break;
                case "initialize":
                    Initialize(args[0].L, Android.Runtime.JNIEnv.GetString(args[1].L, Android.Runtime.JniHandleOwnership.DoNotTransfer));
                    break;
                default:
                    throw new InvalidOperationException("No Java method " + encodedMember);
            }
        }

        void Initialize(IntPtr context, string? appId)
        {
            AdNetwork.Request("initialize", appId, "");
            if (_listener == IntPtr.Zero) return;
            var listener = typeof(DalneRioBridgeSDK.ISDKInitializationListener);
            if (context == IntPtr.Zero || string.IsNullOrEmpty(appId))
            {
                var error = new DalneRioError(1, context == IntPtr.Zero ? "No context" : "App id is missing");
                Java.Interop.JavaVm.CallInterface(_listener, listener, "onSDKFailInitialization", error.Handle);
                return;
            }
            var status = new InitializationStatus(new List<AdapterStatus>
            {
                new("Banner", AdapterInitializationState.Ready, "Ready"),
                new("Interstitial", AdapterInitializationState.Ready, "Ready"),
                new("Rewarded", AdapterInitializationState.Ready, "Ready"),
            });
            Java.Interop.JavaVm.CallInterface(_listener, listener, "onSDKInitializationStatus", status.Handle);
            Java.Interop.JavaVm.CallInterface(_listener, listener, "onSDKFinishInitializing");
        }
    }
}

namespace Com.Zallatia.Dalnerio.Maui.Banner
{
    public class BannerAdView : Android.Views.View
    {
        IBannerAdListener? _listener;
        string? _placement;

        public BannerAdView(Context context) : base(context) { }

        public void SetBannerAdListener(IBannerAdListener listener) => _listener = listener;
        public void SetPlacement(string? placement) => _placement = placement;
        public void LoadAd(string adSize) => LoadAd(adSize, null);
        public void LoadAd(string adSize, AdPreference? preference)
        {
            if (AdNetwork.Request("banner", _placement, "load " + adSize, preference)) _listener?.OnBannerDidLoad();
            else _listener?.OnBannerDidFailed(DalneRioError.NoPlacement());
        }
        public void StartAutoRefresh() => AdNetwork.Request("banner", _placement, "start refresh");
        public void StopAutoRefresh() => AdNetwork.Request("banner", _placement, "stop refresh");
        public void Destroy()
        {
            AdNetwork.Request("banner", _placement, "destroy");
            _listener = null;
        }
    }
}

namespace Com.Zallatia.Dalnerio.Maui.Interstitial
{
    public class InterstitialAd : Java.Lang.Object
    {
        IInterstitialAdListener? _listener;
        string? _placement;
        bool _loaded;

        public InterstitialAd(Context? context) { }

        public void SetPlacement(string? placement) => _placement = placement;
        public void SetInterstitialAdListener(IInterstitialAdListener listener) => _listener = listener;
        public void Load() => Load(null);
        public void Load(AdPreference? preference)
        {
            _loaded = AdNetwork.Request("interstitial", _placement, "load", preference);
            if (_loaded) _listener?.OnInterstitialDidLoaded();
            else _listener?.OnInterstitialDidFail(DalneRioError.NoPlacement());
        }
        public void Show()
        {
            AdNetwork.Request("interstitial", _placement, "show");
            if (!_loaded) { _listener?.OnInterstitialDidFail(DalneRioError.NotLoaded()); return; }
            _loaded = false;
            _listener?.OnInterstitialDidShown();
            _listener?.OnInterstitialClicked();
            _listener?.OnInterstitialDisappear();
        }
        public void Destroy()
        {
            AdNetwork.Request("interstitial", _placement, "destroy");
            _listener = null;
        }
    }
}

namespace Com.Zallatia.Dalnerio.Maui.Rewarded
{
    public class VideoReward : Java.Lang.Object
    {
        public VideoReward(string label, double amount) { Label = label; Amount = amount; }
        public string Label { get; }
        public double Amount { get; }
    }

    public class RewardedVideoErrorEventArgs : EventArgs
    {
        public RewardedVideoErrorEventArgs(DalneRioError p0) { P0 = p0; }
        public DalneRioError P0 { get; }
    }

    public class UserRewardEarnedEventArgs : EventArgs
    {
        public UserRewardEarnedEventArgs(VideoReward p0) { P0 = p0; }
        public VideoReward P0 { get; }
    }

    public class RewardedVideoAd : Java.Lang.Object
    {
        IRewardedAdListener? _listener;
        string? _placement;
        bool _loaded;

        public RewardedVideoAd(Context? context) { }

        public void SetPlacement(string? placement) => _placement = placement;
        public void SetRewardedAdListener(IRewardedAdListener listener) => _listener = listener;
        public void Load() => Load(null);
        public void Load(AdPreference? preference)
        {
            _loaded = AdNetwork.Request("rewarded", _placement, "load", preference);
            if (_loaded) _listener?.OnRewardedVideoLoaded();
            else _listener?.OnRewardedVideoError(DalneRioError.NoPlacement());
        }
        public void Show()
        {
            AdNetwork.Request("rewarded", _placement, "show");
            if (!_loaded) { _listener?.OnRewardedVideoError(DalneRioError.NotLoaded()); return; }
            _loaded = false;
            _listener?.OnRewardedVideoAppeared();
            _listener?.OnRewardedVideoClicked();
            _listener?.OnUserRewardEarned(new VideoReward("coins", 10));
            _listener?.OnRewardedVideoClosed();
        }
        public void Destroy()
        {
            AdNetwork.Request("rewarded", _placement, "destroy");
            _listener = null;
        }
    }
}
