/*
 * Wraps one native banner view in a FrameLayout, checks every load against an eligibility object,
 * and forwards native listener callbacks to the app's listener. Each load records the size and any
 * preference, so ForceRefresh can destroy the native view, build a fresh one with the stored
 * placement, and repeat the last load.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DalneRio.API;
using DalneRio.Controls.BannerAdView;
using DalneRio.Rumtime.Internal;
using Com.Zallatia.Dalnerio.Maui;
using Com.Zallatia.Dalnerio.Maui.Banner;
using Java.Lang;
using Logger = DalneRio.SDK.Maui.Logger;


namespace Platforms.Android.Banner
{
    /// <summary>
    /// This view hosts the native banner view and passes its listener calls on, with errors
    /// converted to the cross-platform DalneRioError.
    /// </summary>
    public class MauiBannerView : global::Android.Widget.FrameLayout, IBannerAdListener
    {
        private static string TAG = "Android_MauiBannerView";
        private Com.Zallatia.Dalnerio.Maui.Banner.BannerAdView? _bannerAdView;
        private IMauiBannerAdListener? _mauiBannerAdListener;
        private IAdLoadEligibility? _adLoadEligibility;
        /// <summary>
        /// Set by each load and read by ForceRefresh; while it is null nothing has been loaded, so
        /// ForceRefresh does nothing.
        /// </summary>
        private AdSize? _adSize;
        private string? _placementId;
        private AdPreference? _adPreference;

        /// <summary>
        /// The native view is created and added at construction, so _bannerAdView is non-null until
        /// Destroy or until a ForceRefresh rebuilds it.
        /// </summary>
        public MauiBannerView(Context context, IAdLoadEligibility? adLoadEligibility):base(context) {
            _adLoadEligibility = adLoadEligibility;
            _createBannerView(context);
        }

        public void SetBannerAdListener(IMauiBannerAdListener mauiBannerAdListener) {
            _mauiBannerAdListener = mauiBannerAdListener;
        }

        /// <summary>
        /// The placement is stored as well as applied, because _createBannerView reapplies it to
        /// each new native view that a ForceRefresh creates.
        /// </summary>
        public void setPlacementId(string placementId) {
            _placementId = placementId;
            _bannerAdView?.SetPlacement(_placementId);
        }

        public void loadAd(AdSize adSize) {
            // When eligibility refuses, nothing loads and the listener gets the already-loaded
            // error with code 1. The last load time is stamped when the request is sent, not when
            // the ad arrives.
            if (CanLoadBannerAd(_adLoadEligibility)) {
                LoadBannerAd(adSize);
                _adLoadEligibility?.UpdateLastLoadTime();
            }
            else {
                _mauiBannerAdListener?.OnBannerDidFailed(DalneRio.Rumtime.Internal.DalneRioErrorUtils.AlreadyLoadedError());
            }
        }

        public void loadAd(AdSize adSize, AdPreference? adPreference) {
            if (CanLoadBannerAd(_adLoadEligibility)) {
                LoadBannerAd(adSize, adPreference);
                _adLoadEligibility?.UpdateLastLoadTime();
            }
            else {
                _mauiBannerAdListener?.OnBannerDidFailed(DalneRio.Rumtime.Internal.DalneRioErrorUtils.AlreadyLoadedError());
            }
        }

        private void LoadBannerAd(AdSize adSize, AdPreference? adPreference = null) {
            _adSize = adSize;
            // Only a non-null preference overwrites _adPreference. So after loadAd(size, pref)
            // followed by loadAd(size), ForceRefresh still loads with pref.
            if(adPreference is not null ) {
                _adPreference = adPreference;
                _bannerAdView?.LoadAd(adSize.ToString(), adPreference);
            }
            else {
                _bannerAdView?.LoadAd(adSize.ToString());
            }
        }

        private bool CanLoadBannerAd(IAdLoadEligibility? adLoadEligibility) {
            // A null eligibility, or any IAdLoadEligibility type other than
            // BannerAdLoadEligibility, refuses; such a view reports every load as already loaded.
            if(adLoadEligibility is not BannerAdLoadEligibility bannerAdLoadEligibility) {
                Logger.Debug(TAG, "Not a BannerAdLoadEligibility");
                return false;
            }
            if(bannerAdLoadEligibility.CanLoadAd()) {
                return true;
            }
            return false;
        }

        public void ForceRefresh() 
        {
            if(Context == null ) {
                Logger.Debug(TAG, "ForceLoad: Context is null");
                return;
            }
            // ForceRefresh needs the size from a previous load; without one it logs and returns
            // without calling the listener.
            if(_adSize is not AdSize adSize) {
                Logger.Debug(TAG, "Not an AdSize");
                return;
            }
            if(CanLoadBannerAd(_adLoadEligibility)) {
                if(_bannerAdView is not null ) {
                    _bannerAdView.Destroy();
                    _bannerAdView = null;
                }
                _createBannerView(Context);
                // _createBannerView has already added the new view. RemoveAllViews also clears the
                // destroyed one, and the new view is then added back on its own.
                if(_bannerAdView is not null ) {
                    RemoveAllViews();
                    AddView(_bannerAdView);
                }
                LoadBannerAd(adSize, _adPreference);
                _adLoadEligibility?.UpdateLastLoadTime();
            }
            else {
                _mauiBannerAdListener?.OnBannerDidFailed(DalneRio.Rumtime.Internal.DalneRioErrorUtils.AlreadyLoadedError());
            }
        }
      
        private void _createBannerView(Context context) {
            _bannerAdView = new Com.Zallatia.Dalnerio.Maui.Banner.BannerAdView(context);
            _bannerAdView.SetBannerAdListener(this);
            
            if(_placementId is not null ) {
                _bannerAdView.SetPlacement(_placementId);
            }

            // The banner takes the full width of this layout and the height of its own content.
            var bannerAdViewLayoutParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            AddView(_bannerAdView, bannerAdViewLayoutParams);
        }

        public void OnAdClicked() {
            _mauiBannerAdListener?.OnAdClicked();
        }

        public void OnBannerDidFailToRefresh(Com.Zallatia.Dalnerio.Maui.DalneRioError dalneRioError) {
            // Native errors are rebuilt as the cross-platform error by copying the code and
            // message; OnBannerDidFailed does the same.
            _mauiBannerAdListener?.OnBannerDidFailToRefresh( new DalneRio.API.DalneRioError(dalneRioError.ErrorCode, dalneRioError.ErrorMessage));
        }

        public void OnBannerDidFailed(Com.Zallatia.Dalnerio.Maui.DalneRioError dalneRioError) {
            _mauiBannerAdListener?.OnBannerDidFailed( new DalneRio.API.DalneRioError(dalneRioError.ErrorCode, dalneRioError.ErrorMessage));
        }

        public void OnBannerDidLoad() {
            _mauiBannerAdListener?.OnBannerDidLoad();
        }

        public void OnBannerDidRefresh() {
            _mauiBannerAdListener?.OnBannerDidRefresh();
        }

        public void Destroy() 
        {
        
            // The listener is cleared first so no callbacks reach the app during teardown. The
            // view then disposes itself, so Destroy is its last call.
            _mauiBannerAdListener = null;
            RemoveView(_bannerAdView);
            if(_bannerAdView != null) {
                _bannerAdView.Destroy();
                _bannerAdView.Dispose();
                _bannerAdView = null;
            }
            base.Dispose();
        }

        public void StartRefresh() {
            // Auto-refresh calls go straight to the native view with no eligibility check, unlike
            // ForceRefresh.
            _bannerAdView?.StartAutoRefresh();
        }

        public void StopRefresh() {
            _bannerAdView?.StopAutoRefresh();
        }
    }
}
