/*
 * Bridges the cross-platform BannerAdView control to the native MauiBannerView through MAUI's
 * handler mappers. Changes to PlacementId are pushed to the native view. Commands raised by the
 * control are dispatched by name to static map methods: load, load with preference, start, stop
 * and force refresh, destroy, and listener registration. The load commands type-check their
 * argument and log and return on a mismatch, while the listener command returns silently. The
 * native view is created against the current activity with its own load-eligibility object.
 */
using DalneRio.API;
using DalneRio.Rumtime.Internal;
using DalneRio.SDK.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Platforms.Android;
using Platforms.Android.Banner;

namespace DalneRio.Controls.BannerAdView
{
    /// <summary>
    /// Requested banner size, carried by the load command args into the native view's loadAd.
    /// </summary>
    public enum AdSize { 
        Banner,
        DynamicBanner ,
        LargeBanner,
        FullBanner,
        Leaderboard, 
        DynamicLeaderboard,
        MediumRectangle
    } 

    /// <summary>
    /// Listener handed to the native view through SetBannerAdListener; the two failure callbacks
    /// carry a DalneRioError with its code and message.
    /// </summary>
    public interface IMauiBannerAdListener
    {
        void OnBannerDidLoad();
        void OnBannerDidFailed(DalneRioError dalneRioError);
        void OnAdClicked();
        void OnBannerDidRefresh();
        void OnBannerDidFailToRefresh(DalneRioError dalneRioError);
    }

    public class BannerAdViewHandler : ViewHandler<BannerAdView, MauiBannerView>
    {
        /// <summary>
        /// Log tag for the debug messages written when command args have the wrong type.
        /// </summary>
        private static string TAG = "Android_BannerAdViewHandler";
        /// <summary>
        /// Starts from ViewHandler.ViewMapper so the base view properties keep mapping; only
        /// PlacementId is added on top.
        /// </summary>
        public static IPropertyMapper<BannerAdView, BannerAdViewHandler> PropertyMapper = new PropertyMapper<BannerAdView, BannerAdViewHandler>(ViewHandler.ViewMapper)
        {
            [nameof(BannerAdView.PlacementId)] = MapPlacementId
        };
        
        /// <summary>
        /// Each key is the command name the control sends, and nameof ties it to the BannerAdView
        /// member so the names stay in step.
        /// </summary>
        public static CommandMapper<BannerAdView, BannerAdViewHandler> CommandMapper = new(ViewCommandMapper)
        {
            [nameof(BannerAdView.LoadCalled)] = MapLoadCalled,
            [nameof(BannerAdView.LoadCalledWithPreference)] = MapLoadCalledWithPreference,
            [nameof(BannerAdView.StartRefreshCalled)] = MapStartRefreshCalled,
            [nameof(BannerAdView.StopRefreshCalled)] = MapStopRefreshCalled,
            [nameof(BannerAdView.ForceRefreshCalled)] = MapForceRefreshCalled,
            [nameof(BannerAdView.DestroyCalled)] = MapDestroyCalled,
            [nameof(BannerAdView.SetBannerAdListenerCalled)] = MapSetBannerAdListenerCalled,
        };

        public BannerAdViewHandler() : base(PropertyMapper, CommandMapper)
        {

        }

        public BannerAdViewHandler(IPropertyMapper mapper, CommandMapper commandMapper = null) : base(
           mapper, commandMapper)
        {
        }

        /// <summary>
        /// Each handler gets a new BannerAdLoadEligibility instance, so its state is not shared
        /// between banner views; Platform.CurrentActivity supplies the Android context.
        /// </summary>
        protected override MauiBannerView CreatePlatformView()
        {
            return new MauiBannerView(Platform.CurrentActivity, new BannerAdLoadEligibility());
        }

        /// <summary>
        /// PlatformView?. skips the update when the native view has not been created yet.
        /// </summary>
        public static void MapPlacementId(BannerAdViewHandler handler, BannerAdView bannerAdView)
        {
            handler.PlatformView?.setPlacementId(bannerAdView.PlacementId);
        }

        /// <summary>
        /// A null or differently typed args object is logged at debug level and ignored, so no load
        /// happens.
        /// </summary>
        public static void MapLoadCalled(BannerAdViewHandler handler, BannerAdView bannerAdView, object args)
        {
            if (args is not BannerLoadEventArgs bannerLoad)
            {
                Logger.Debug(TAG, "args is not BannerLoadEventArgs type.");
                return;
            }
            handler.PlatformView?.loadAd(bannerLoad.AdSize);
        }

        public static void MapLoadCalledWithPreference(BannerAdViewHandler handler, BannerAdView bannerAdView, object args)
        {
            if (args is not BannerLoadWithPreferenceEventArgs bannerLoadWithPreference)
            {
                Logger.Debug(TAG, "args is not BannerLoadWithPreferenceEventArgs type.");
                return;
            }

            // Only the Android PreferenceClient can supply the native ad preference; any other
            // IPreferenceClient implementation turns this load into a logged no-op.
            if (bannerLoadWithPreference.PreferenceClient is not PreferenceClient preferenceClient)
            {
                Logger.Debug(TAG, "bannerLoadWithPreference.Preference is not Platforms.Android.PreferenceClient");
                return;
            }

            // Passes the ad size from the args together with the native preference taken from the
            // client.
            handler.PlatformView.loadAd(bannerLoadWithPreference.AdSize, preferenceClient.getAdPreference());
        }

        public static void MapStartRefreshCalled(BannerAdViewHandler handler, BannerAdView bannerAdView, object args)
        {
            handler.PlatformView.StartRefresh();
        }

        public static void MapStopRefreshCalled(BannerAdViewHandler handler, BannerAdView bannerAdView, object args)
        {
            handler.PlatformView.StopRefresh();
        }

        public static void MapForceRefreshCalled(BannerAdViewHandler handler, BannerAdView bannerAdView, object args)
        {
            handler.PlatformView.ForceRefresh();
        }

        public static void MapDestroyCalled(BannerAdViewHandler handler, BannerAdView bannerAdView, object args)
        {
            handler.PlatformView.Destroy();
        }

        /// <summary>
        /// The args object must itself implement IMauiBannerAdListener; anything else, including
        /// null, is dropped without logging.
        /// </summary>
        public static void MapSetBannerAdListenerCalled(BannerAdViewHandler handler, BannerAdView bannerAdView, object args)
        {
            if(args is not IMauiBannerAdListener mauiBannerAdListener)
            {
                return;
            }

            handler.PlatformView?.SetBannerAdListener(mauiBannerAdListener);
        }
    }
}
