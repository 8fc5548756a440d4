/*
 * Drives one native interstitial ad and turns its listener callbacks into .NET events. Create must
 * run first: it builds the native ad on the current activity, sets the placement and registers
 * this object as listener. Before that, Load, Show and Destroy do nothing. Errors from the native
 * side reach subscribers as cross-platform DalneRioError values.
 */
using System;
using Android.Runtime;
using Com.Zallatia.Dalnerio.Maui.Interstitial;
using Microsoft.Maui.ApplicationModel;

namespace Platforms.Android;

public class InterstitialAdClient: Java.Lang.Object, DalneRio.Rumtime.Internal.IInterstitialAdClient, IInterstitialAdListener {
    private Com.Zallatia.Dalnerio.Maui.Interstitial.InterstitialAd? _interstitialAd;
    
    public void Create(string placementId)
    {
        _interstitialAd = new Com.Zallatia.Dalnerio.Maui.Interstitial.InterstitialAd(Platform.CurrentActivity);
        _interstitialAd.SetPlacement(placementId);
        _interstitialAd.SetInterstitialAdListener(this);
    }

    public void Load()
    {
       _interstitialAd?.Load();
    }

    public void Load(DalneRio.Rumtime.Internal.IPreferenceClient iPreferenceClient)
    {
        // Only the Android PreferenceClient carries a native AdPreference; any other
        // implementation, or null, is logged and no load happens.
        if (iPreferenceClient is not PreferenceClient preferenceClient)
        {
            DalneRio.SDK.Maui.Logger.Debug("InterstitialAdClient",
                "bannerLoadWithPreference.Preference is not Platforms.Android.PreferenceClient");
            return;
        }

        _interstitialAd?.Load(preferenceClient.getAdPreference());
    }
    
    public void Show()
    {
        _interstitialAd?.Show();
    }

    public void Destroy()
    {
        // The native ad is destroyed, its binding disposed and the field cleared, and then this
        // object's own Java peer is disposed, so Destroy ends this client.
        _interstitialAd?.Destroy();
        _interstitialAd?.Dispose();
        _interstitialAd = null;
        base.Dispose();
    }

    public event EventHandler<EventArgs>? OnInterstitialDidLoaded;
    public event EventHandler<DalneRio.API.DalneRioError>? OnInterstitialDidFail;
    public event EventHandler<EventArgs>? OnInterstitialClicked;
    public event EventHandler<EventArgs>? OnInterstitialDisappear;
    public event EventHandler<EventArgs>? OnInterstitialDidShown;


    /// <summary>
    /// The explicit implementations keep the native-facing callbacks off the public surface, where
    /// only the events with the same names are visible.
    /// </summary>
    void IInterstitialAdListener.OnInterstitialClicked()
    {
        OnInterstitialClicked?.Invoke(this, EventArgs.Empty);
    }

    void IInterstitialAdListener.OnInterstitialDidFail(Com.Zallatia.Dalnerio.Maui.DalneRioError dalneRioError)
    {
        OnInterstitialDidFail?.Invoke(this,
            new DalneRio.API.DalneRioError(dalneRioError.ErrorCode, dalneRioError.ErrorMessage));
    }

    void IInterstitialAdListener.OnInterstitialDidLoaded()
    {
        OnInterstitialDidLoaded?.Invoke(this, EventArgs.Empty);
    }

    void IInterstitialAdListener.OnInterstitialDidShown()
    {
        OnInterstitialDidShown?.Invoke(this, EventArgs.Empty);
    }

    void IInterstitialAdListener.OnInterstitialDisappear()
    {
        OnInterstitialDisappear?.Invoke(this, EventArgs.Empty);
    }
}
