/*
 * Wraps a platform rewarded-video client and re-raises its six events with this object as sender,
 * including the reward event that carries a RewardedItem. Construction takes a client from the
 * shared factory, or one supplied through the internal constructor. It then calls Create with the
 * placement id and wires the events. Load, Show and Destroy forward directly to the client. The
 * preference overload of Load passes the Preference's inner client.
 */
using System;

namespace DalneRio.API.Rewarded
{
    public class RewardedVideoAd
    {
        private DalneRio.Rumtime.Internal.IRewardedVideoAdClient _rewardedVideoAdClient;

        public event EventHandler<EventArgs> OnRewardedVideoAdLoaded;
        public event EventHandler<DalneRioError> OnRewardedVideoAdError;
        public event EventHandler<EventArgs> OnRewardedVideoAdClicked;
        public event EventHandler<EventArgs> OnRewardedVideoAdClosed;
        public event EventHandler<EventArgs> OnRewardedVideoAdAppeared;
        public event EventHandler<RewardedItem> OnUserRewardEarned;

        /// <summary>
        /// Chains to the internal constructor with a client from the shared factory; the internal
        /// overload lets assembly code supply any client instead.
        /// </summary>
        public RewardedVideoAd(string placementId) : this(placementId, DalneRioAds.GetClientsFactory().CreatRewardedVideoAdClient()){}

        internal RewardedVideoAd(string placementId, DalneRio.Rumtime.Internal.IRewardedVideoAdClient rewardedVideoAdClient)
        {
            _rewardedVideoAdClient = rewardedVideoAdClient;
            _rewardedVideoAdClient.Create(placementId);
            ConfigureEvents();
        }
        
        private void ConfigureEvents()
        {
            // Client and wrapper event names differ; for example, OnRewardedVideoLoaded is
            // re-raised as OnRewardedVideoAdLoaded, so both sides must be kept in step when events
            // are added.
            _rewardedVideoAdClient.OnRewardedVideoLoaded += (sender, args) => {
                OnRewardedVideoAdLoaded?.Invoke(this, args);
            };

            _rewardedVideoAdClient.OnRewardedVideoError += (sender, args) => {
                OnRewardedVideoAdError?.Invoke(this, args);
            };

            _rewardedVideoAdClient.OnRewardedVideoClosed += (sender, args) => {
                OnRewardedVideoAdClosed?.Invoke(this, args);
            };

            _rewardedVideoAdClient.OnRewardedVideoClicked += (sender, args) => {
                OnRewardedVideoAdClicked?.Invoke(this, args);
            };

            _rewardedVideoAdClient.OnRewardedVideoAppeared += (sender, args) => {
                OnRewardedVideoAdAppeared?.Invoke(this, args);
            };

            // The RewardedItem from the client reaches subscribers unchanged, so its Amount is
            // whatever the client reported.
            _rewardedVideoAdClient.OnUserRewardEarned += (sender, args) => {
                OnUserRewardEarned?.Invoke(this, args);
            };
        }

        public void Load()
        {
            _rewardedVideoAdClient.Load();
        }

        public void Load(Preference preference)
        {
            // A null preference throws here, because its client is read before the call is made.
            _rewardedVideoAdClient.Load(preference.getIPreferenceClient());
        }

        public void Show()
        {
           _rewardedVideoAdClient.Show();
        }

        public void Destroy()
        {
            _rewardedVideoAdClient.Destroy();
        }        

    }
}
