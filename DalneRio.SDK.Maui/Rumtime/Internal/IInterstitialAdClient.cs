using DalneRio.API;
using System;

namespace DalneRio.Rumtime.Internal
{
    /// <summary>
    /// Platform contract behind InterstitialAd; Create must run before Load, Show or Destroy.
    /// </summary>
    public interface IInterstitialAdClient
    {
        /// <summary>
        /// Delegate method to notify the observer when interstitial ad is loaded/prepared.
        /// </summary>
        event EventHandler<EventArgs> OnInterstitialDidLoaded;

        /// <summary>
        /// Delegate method to notify the observer on interstitial ad fails to load/prepare.
        /// </summary>
        event EventHandler<DalneRioError> OnInterstitialDidFail;

        /// <summary>
        /// Delegate method to notify the observer on a click event on the interstitial ad.
        /// </summary>
        event EventHandler<EventArgs> OnInterstitialClicked;

        /// <summary>
        /// Delegate method to notify the observer when interstitial ad is getting hidden from screen.
        /// </summary>
        event EventHandler<EventArgs> OnInterstitialDisappear;

        /// <summary>
        /// Delegate method to notify the observer when interstitial ad is shown on the screen.
        /// </summary>
        event EventHandler<EventArgs> OnInterstitialDidShown;

        /// <summary>
        /// Creates an instance/view of <c>InterstitialAd</c>.
        /// </summary>
        /// <param name="placementId">Placement Id</param>
        void Create(string placementId);

        /// <summary>
        /// To load the interstitial ad.
        /// </summary>
        void Load();

        /// <summary>
        /// To load the interstitial ad with preference.
        /// </summary>
        /// <param name="iPreferenceClient">Preference value required to set preference for ad</param>
        void Load(IPreferenceClient iPreferenceClient);

        /// <summary>
        /// To show the interstitial ad on the screen.
        /// </summary>
        void Show();

        /// <summary>
        /// Destroys the interstitial ad view.
        /// </summary>
        void Destroy();
    }
}
