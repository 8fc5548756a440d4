/*
 * Defines the platform contract that RewardedVideoAd wraps: its constructor calls Create with the
 * placement id, then subscribes to all six events and re-raises each with itself as sender, while
 * Load, Show and Destroy pass straight through.
 */
using DalneRio.API;
using DalneRio.API.Rewarded;
using System;

namespace DalneRio.Rumtime.Internal
{
    /// <summary>
    /// Platform contract behind RewardedVideoAd; Create must run before Load, Show or Destroy.
    /// </summary>
    public interface IRewardedVideoAdClient
    {
        event EventHandler<EventArgs> OnRewardedVideoLoaded;
        event EventHandler<DalneRioError> OnRewardedVideoError;
        event EventHandler<EventArgs> OnRewardedVideoClicked;
        event EventHandler<EventArgs> OnRewardedVideoClosed;
        event EventHandler<EventArgs> OnRewardedVideoAppeared;
        event EventHandler<RewardedItem> OnUserRewardEarned;
        void Create(string placementId);
        void Load();
        /// <summary>
        /// Receives the Preference's own client object rather than a copy.
        /// </summary>
        void Load(IPreferenceClient iPreferenceClient);
        void Show();
        void Destroy();
    }
}
