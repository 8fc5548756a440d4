/*
 * Code-behind for a popup that shows one vendor's details, bound to a VendorDetailsViewModel that
 * is set up on construction. Two link handlers open the vendor's privacy policy and its
 * legitimate-interest claim page in the system browser. When the vendor data's IabType equals the
 * IAB2v2 prefix, each handler uses the Urls entry that matches the current language. Back taps pop
 * the top popup, and switch toggles recolor the native switch.
 */
using SolviTro;
using LORRELIX.SolviTroSDK.Helpers;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Handlers;
using Mopups.Pages;
using Mopups.Services;
using System.Linq;
using Microsoft.Maui.ApplicationModel;

namespace LORRELIX.SolviTroSDK.MainUI.Views;

public partial class VendorDetailsPage : PopupPage
{
    public readonly VendorDetailsViewModel ViewModel;

    public VendorDetailsPage(VendorDetailsViewModel vm)
    {
        ViewModel = vm;
        BindingContext = ViewModel;
        InitializeComponent();
        vm.InitialSetup();
    }
    
    private async void CloseVendorsPage()
    {
        await MopupService.Instance.PopAsync();
    }
    
    private void BackTapped(object sender, EventArgs e)
    {
        CloseVendorsPage();
    }
    
    private async void PolicyLinkTapped(object sender, EventArgs e)
    {
        // The prefix string is rebuilt on every tap and compared with the vendor data's IabType.
        string iab2v2 = TELDANIXEnums.IABTCFPrefix.IAB2v2.ToString().getCustomGroupIdPrefix(TELDANIXEnums.IABTCFVersion.IAB2v2);
        
        // PolicyUrl is the default. For IAB2v2 data, the first Urls entry whose LangId equals
        // LanguageFromCulture replaces it, even if that entry's Privacy is empty, in which case
        // nothing opens. For example, with no entry matching the language, the plain PolicyUrl is
        // opened.
        string privacyUrl = ViewModel.VendorData.CurrentVendor.PolicyUrl;
        if (ViewModel.VendorData.IabType == iab2v2)
        {
            var urls = ViewModel.VendorData.CurrentVendor.Urls;
            var iab2v2PrivacyLink = urls?.FirstOrDefault(url => url.LangId == ViewModel.VendorData.LanguageFromCulture);

            if(iab2v2PrivacyLink != null)
                privacyUrl = iab2v2PrivacyLink.Privacy;
        }
        
        // A null or empty URL is skipped without opening the browser.
        if(!string.IsNullOrEmpty(privacyUrl))
            await Browser.OpenAsync(privacyUrl, BrowserLaunchMode.SystemPreferred);
    }
    
    private async void LegIntClaimTapped(object sender, EventArgs e)
    {
        string iab2v2 = TELDANIXEnums.IABTCFPrefix.IAB2v2.ToString().getCustomGroupIdPrefix(TELDANIXEnums.IABTCFVersion.IAB2v2);

        // The legitimate-interest claim has no fallback. A vendor that is not IAB2v2, a null Urls
        // list, no entry for the current language, or an empty LegIntClaim all leave the tap with
        // no effect.
        if (ViewModel.VendorData.IabType == iab2v2)
        {
            var urls = ViewModel.VendorData.CurrentVendor.Urls;
            var iab2v2PrivacyLink = urls?.FirstOrDefault(url => url.LangId == ViewModel.VendorData.LanguageFromCulture);
            
            if(!string.IsNullOrEmpty(iab2v2PrivacyLink?.LegIntClaim))
                await Browser.OpenAsync(iab2v2PrivacyLink.LegIntClaim, BrowserLaunchMode.SystemPreferred);
        }
        
    }

    private void Switch_Toggled(object sender, ToggledEventArgs e)
    {
        // Note: CommunityToolkit.Maui.Marker.Switch does not correctly set the switch color on Android (the web view retains the inital color)
        Switch switchControl = (Switch)sender;
        // Same per-platform recolor, reading the VendorData colors.
        if (DeviceInfo.Current.Platform == DevicePlatform.Android)
        {
            string switchColor = switchControl.IsToggled ? ViewModel.VendorData.ToggleActiveColor : ViewModel.VendorData.ToggleInactiveColor ;
            SwitchColorHelper.ModifySwitchColors(switchControl.Handler as ISwitchHandler, switchColor);
        }
        else
        {
            SwitchColorHelper.ModifySwitchColors(switchControl.Handler as ISwitchHandler, ViewModel.VendorData.ToggleActiveColor, ViewModel.VendorData.ToggleInactiveColor);
        }
        
    }


}
