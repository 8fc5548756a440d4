/*
 * Holds fully qualified Java class names as string constants, grouped by the comments into ad
 * factory and model types, interstitial and rewarded types, banner types, and two platform
 * classes. The names use dotted package form. Each constant is only a string, so a name that no
 * longer matches a Java class is not caught at compile time.
 */
namespace Platforms.Android
{
    public class DalneRioNativeClassNames
    {
        //MNG
        public const string MNGAdsSDKFactoryListener = "com.mngads.listener.MNGAdsSDKFactoryListener";
        public const string MNGAdsClassName = "com.mngads.MNGAdsFactory";
        public const string AdPreference = "com.zallatia.dalnerio.maui.AdPreference";
        public const string Gender = "com.zallatia.dalnerio.maui.Gender";
        public const string MNGFrameClass = "com.mngads.util.MNGFrame";
        
        public const string DalneRioInitializationStatus = "com.mngads.models.DalneRioInitializationStatus";
        
        public const string DalneRioAdapterStatus = "com.mngads.models.DalneRioAdapterStatus";
        
        public const string DalneRioAdapterInitializationState = "com.mngads.enumeration.DalneRioAdapterInitializationState";
        
        //Unity Dependencies
        public const string UnityRewardedVideoAd = "com.zallatia.dalnerio.unity.rewarded.UnityRewardedVideoAd";
        public const string UnityRewardedAdListener = "com.zallatia.dalnerio.unity.rewarded.UnityRewardedAdListener";
        public const string UnityInterstitialAd = "com.zallatia.dalnerio.unity.interstitial.UnityInterstitialAd";
        public const string UnityInterstitialAdListener = "com.zallatia.dalnerio.unity.interstitial.UnityInterstitialAdListener";
        
        //Banner
        public const string MauiBannerAdClassName = "com.zallatia.dalnerio.maui.banner.MauiBannerAd";
        public const string BannerSizeClassName = "com.zallatia.dalnerio.maui.utils.BannerSize";
        public const string UnityBannerAdListenerClassName = "com.zallatia.dalnerio.unity.banner.UnityBannerAdListener";

        public const string UnityActivityClassName = "com.unity3d.player.UnityPlayer";
        /// <summary>
        /// This is the standard Android location class, the same type PreferenceClient creates
        /// through the Android bindings.
        /// </summary>
        public const string location = "android.location.Location";
    }
}
