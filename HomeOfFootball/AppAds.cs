/*
 * Connects the shared Ads show and hide calls to the main page's banner methods; every call does
 * nothing to the page when no MainPage is found. The prediction banner is loaded only once per
 * process, because a static flag records the load.
 */
using brirera.UI;
using brirera.UI.Services;

namespace HomeOfFootball;

public class AppAds : Ads
{
    public static bool PredictionBannerLoaded;
    /// <summary>
    /// Read once, when the object is built; if the application has no MainPage yet, this stays null
    /// for the object's whole life.
    /// </summary>
    private readonly MainPage _mainPage = Application.Current?.MainPage as MainPage;

    public AppAds(INavigationService navigationService, Microsoft.Extensions.Logging.ILogger<AppAds> logger) : base(navigationService, logger)
    {
    }

    public override int NavBarAdHeight => 55;

    public override void HideNavBarAd()
    {
        base.HideNavBarAd();

        _mainPage?.HideNavBarAd();
    }

    public override void ShowNavBarAd()
    {
        base.ShowNavBarAd();

        _mainPage?.ShowNavBarAd();
    }

    /// <summary>
    /// Unlike the other overrides, this one does not call the base method.
    /// </summary>
    public override void ReloadNavBarAd()
    {
        _mainPage?.ReloadNavBarAd();
    }

    public override void HidePredictionAd()
    {
        base.HidePredictionAd();

        _mainPage?.HidePredictionAd();
    }
    
    public override void ShowPredictionAd()
    {
        // The banner is loaded before the base and page show calls run.
        LoadPredictionAd();
        
        base.ShowPredictionAd();

        _mainPage?.ShowPredictionAd();
    }

    /// <summary>
    /// Goes through the overrides above, so both the base and the page are updated for each ad.
    /// </summary>
    public override void HideAds()
    {
        HideNavBarAd();
        HidePredictionAd();
    }

    public override void ShowAds()
    {
        ShowNavBarAd();
        ShowPredictionAd();
    }
    
    private void LoadPredictionAd()
    {
        // The static flag is set only after the load call, and it is never cleared here.
        if (PredictionBannerLoaded)
        {
            return;
        }
        
        _mainPage?.LoadPredictionBanner();
        PredictionBannerLoaded = true;
    }
}
