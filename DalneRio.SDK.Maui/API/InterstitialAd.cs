/*
 * Wraps a platform interstitial client behind a public ad object and re-raises the client's events
 * as its own. The public constructor takes the client from the shared factory, and the internal
 * one accepts a supplied client. Either way, the internal constructor calls Create with the
 * placement id and then subscribes to the client's five events. Load, Show and Destroy pass
 * straight through to the client. The preference overload of Load unwraps the Preference into its
 * underlying preference client.
 */
using DalneRio.Rumtime.Internal;
using System;
namespace DalneRio.API
{
    public class InterstitialAd
    {
        private IInterstitialAdClient _interstitialAdClient;

        public event EventHandler<EventArgs> OnInterstitialDidLoaded;
        public event EventHandler<DalneRioError> OnInterstitialDidFail;
        public event EventHandler<EventArgs> OnInterstitialClicked;
        public event EventHandler<EventArgs> OnInterstitialDisappear;
        public event EventHandler<EventArgs> OnInterstitialDidShown;

        /// <summary>
        /// Chains to the internal constructor with a client from the factory shared with
        /// DalneRioAds, so the same platform selection applies.
        /// </summary>
        public InterstitialAd(string placementId) : this(placementId, DalneRioAds.GetClientsFactory().CreatInterstitialAdClient()) { }

        internal InterstitialAd(string placementId, IInterstitialAdClient interstitialAdClient)
        {
            _interstitialAdClient = interstitialAdClient;
            _interstitialAdClient.Create(placementId);
            // Subscriptions are made after Create, so any event raised during Create itself
            // reaches no subscriber of this object.
            ConfigureEvents();
        }

        private void ConfigureEvents()
        {
            // Each handler replaces the client as sender with this wrapper and passes the args
            // through unchanged; ?.Invoke skips the call when nobody has subscribed.
            _interstitialAdClient.OnInterstitialDidLoaded += (sender, args) => {
                OnInterstitialDidLoaded?.Invoke(this, args);
            };
            _interstitialAdClient.OnInterstitialDidShown += (sender, args) => {
                OnInterstitialDidShown?.Invoke(this, args);
            };
            _interstitialAdClient.OnInterstitialDisappear += (sender, args) => {
                OnInterstitialDisappear?.Invoke(this, args);
            };
            _interstitialAdClient.OnInterstitialDidFail += (sender, args) => {
                OnInterstitialDidFail?.Invoke(this, args);
            };
            _interstitialAdClient.OnInterstitialClicked += (sender, args) =>
            {
                OnInterstitialClicked?.Invoke(this, args);
            };
        }

        public void Load()
        {
            _interstitialAdClient.Load();
        }

        /// <summary>
        /// The preference must be non-null, because its underlying client is read before the call;
        /// that client, not the Preference itself, is what gets passed.
        /// </summary>
        public void Load(Preference preference)
        {
            _interstitialAdClient.Load(preference.getIPreferenceClient());
        }

        public void Show()
        {
            _interstitialAdClient.Show();
        }        

        public void Destroy()
        {
            _interstitialAdClient.Destroy();
        }
    }
}
