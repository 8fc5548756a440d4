/*
 * Drives one native rewarded video ad and re-raises its listener callbacks as .NET events,
 * converting errors to the cross-platform DalneRioError and rewards to RewardedItem. Create must
 * run first: it builds the native ad on the current activity, sets the placement and registers
 * this object as listener. Until then, Load, Show and Destroy do nothing.
 */
using Android.Runtime;
using DalneRio.API.Rewarded;
using Com.Zallatia.Dalnerio.Maui.Rewarded;
using Microsoft.Maui.ApplicationModel;
using DalneRioError = DalneRio.API.DalneRioError;
using IRewardedAdListener = Com.Zallatia.Dalnerio.Maui.Rewarded.IRewardedAdListener;
using PreferenceClient = Platforms.Android.PreferenceClient;
using RewardedVideoAd = Com.Zallatia.Dalnerio.Maui.Rewarded.RewardedVideoAd;

namespace Platforms.Android;

public class RewardedVideoAdClient: Java.Lang.Object, DalneRio.Rumtime.Internal.IRewardedVideoAdClient, IRewardedAdListener {
    
    private RewardedVideoAd? _rewardedVideoAd;

    public event EventHandler<EventArgs>? OnRewardedVideoLoaded;
    public event EventHandler<DalneRioError>? OnRewardedVideoError;
    public event EventHandler<EventArgs>? OnRewardedVideoClicked;
    public event EventHandler<EventArgs>? OnRewardedVideoClosed;
    public event EventHandler<EventArgs>? OnRewardedVideoAppeared;
    public event EventHandler<RewardedItem>? OnUserRewardEarned;

    public void Create(string placementId)
    {
        _rewardedVideoAd = new RewardedVideoAd(Platform.CurrentActivity);
        _rewardedVideoAd.SetPlacement(placementId);
        _rewardedVideoAd.SetRewardedAdListener(this);
    }

    public void Load()
    {
        _rewardedVideoAd?.Load();
    }

    public void Load(DalneRio.Rumtime.Internal.IPreferenceClient iPreferenceClient)
    {
        // Only the Android PreferenceClient exposes a native AdPreference; other implementations,
        // or null, are logged and the load is skipped.
        if (iPreferenceClient is not PreferenceClient preferenceClient)
        {
            DalneRio.SDK.Maui.Logger.Debug("InterstitialAdClient",
                "bannerLoadWithPreference.Preference is not Platforms.Android.PreferenceClient");
            return;
        }

        _rewardedVideoAd?.Load(preferenceClient.getAdPreference());
    }
    
    public void Show()
    {
        _rewardedVideoAd?.Show();
    }

    public void Destroy()
    {
        // Destroy ends this client: the native ad is destroyed, its binding disposed and the field
        // cleared, and then this object's Java peer is disposed.
        _rewardedVideoAd?.Destroy();
        _rewardedVideoAd?.Dispose();
        _rewardedVideoAd = null;
        base.Dispose();
    }

    /// <summary>
    /// The listener methods are explicit implementations, so the public surface shows only the
    /// events with the same names.
    /// </summary>
    void IRewardedAdListener.OnRewardedVideoAppeared()
    {
       OnRewardedVideoAppeared?.Invoke(this,EventArgs.Empty);
    }

    void IRewardedAdListener.OnRewardedVideoClicked()
    {
        OnRewardedVideoClicked?.Invoke(this,EventArgs.Empty);
    }

    void IRewardedAdListener.OnRewardedVideoClosed()
    {
        OnRewardedVideoClosed?.Invoke(this,EventArgs.Empty);
    }

    void IRewardedAdListener.OnRewardedVideoError(Com.Zallatia.Dalnerio.Maui.DalneRioError dalneRioError)
    {
        OnRewardedVideoError?.Invoke(this,new DalneRioError(dalneRioError.ErrorCode, dalneRioError.ErrorMessage));
    }

    void IRewardedAdListener.OnRewardedVideoLoaded()
    {
        OnRewardedVideoLoaded?.Invoke(this,EventArgs.Empty);
    }

    void IRewardedAdListener.OnUserRewardEarned(VideoReward? videoReward)
    {
        // Only the amount is carried over. A null reward still raises OnUserRewardEarned, with a
        // null RewardedItem.
        var rewardedItem = videoReward != null ? new RewardedItem( videoReward.Amount) : null;
        OnUserRewardEarned?.Invoke(this,rewardedItem);
    }
}
