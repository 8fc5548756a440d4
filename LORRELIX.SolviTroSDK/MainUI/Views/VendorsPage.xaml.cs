/*
 * Code-behind for a popup that lists vendors, bound to a VendorsViewModel whose VendorTypeSelected
 * decides what a vendor tap does. Buttons switch the list type through the view model's command
 * and clear the search bar first when the type changes. Search text and applied filters are
 * forwarded to the view model, and the filters are chosen in an SdkFiltersModal that opens from
 * the bottom. Tapping a vendor in the IAB list pushes a VendorDetailsPage, while tapping one in
 * the Google list opens its privacy policy in the system browser.
 */
using SolviTro;
using LORRELIX.SolviTroSDK.Helpers;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Handlers;
using Mopups.Enums;
using Mopups.Pages;
using Mopups.Services;
using LORRELIX.SolviTroSDK.MainUI.Models;
using System.Linq;
using Mopups.Animations;
using Mopups.Animations.Base;
using Microsoft.Maui.ApplicationModel;

namespace LORRELIX.SolviTroSDK.MainUI.Views;

public partial class VendorsPage : PopupPage
{
    /// <summary>
    /// These are the only two type values that lead to an action in VendorTapped. With any other
    /// selected type, a vendor tap does nothing.
    /// </summary>
    const string iabVendorsType = "iabVendors";
    const string googleVendorsType = "googleVendors";
    private readonly VendorsViewModel ViewModel;

    public VendorsPage(VendorsViewModel vm)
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
    
    private async void VendorTapped(object sender, EventArgs e)
    {
        // Only StackLayout senders whose BindingContext is a VendorModel are handled; anything
        // else falls through silently.
        StackLayout tappedVendor = sender as StackLayout;

        if (tappedVendor != null)
        {
            // Navigate to the VendorDetailsPage from an IAB vendor selection and all vendors IAB and non-IAB show vendors details
            var vendorWasTapped = tappedVendor.BindingContext;
            if(vendorWasTapped is VendorModel selectedVendor)
            {
                if(ViewModel.VendorTypeSelected == iabVendorsType)
                {
                    // The details page is built from the vendor-list data, not the
                    // preference-center data, together with the tapped vendor.
                    VendorDetailsPage vendorDetailsPage = new VendorDetailsPage(new VendorDetailsViewModel(SolviTro.CMPSDK.sharedInstance.dataForVendorList, selectedVendor));
                    vendorDetailsPage.Animation = new MoveAnimation(MoveAnimationOptions.Right,MoveAnimationOptions.Right);
                    await MopupService.Instance.PushAsync(vendorDetailsPage);
                }
                else if(ViewModel.VendorTypeSelected == googleVendorsType)
                {
                    // Navigate to the privacy policy for a Google vendor
                    
                    string iab2v2 = TELDANIXEnums.IABTCFPrefix.IAB2v2.ToString().getCustomGroupIdPrefix(TELDANIXEnums.IABTCFVersion.IAB2v2);
                    
                    // Same URL choice as PolicyLinkTapped on VendorDetailsPage. PolicyUrl is used
                    // unless IAB2v2 data has a Urls entry for the current language, in which case
                    // that entry's Privacy is used, even if it is empty.
                    string privacyUrl = selectedVendor.PolicyUrl;
                    if (ViewModel.VendorsData.IabType == iab2v2)
                    {
                        var urls = selectedVendor.Urls;
                        var iab2v2PrivacyLink = urls?.FirstOrDefault(url => url.LangId == ViewModel.VendorsData.LanguageFromCulture);

                        if(iab2v2PrivacyLink != null)
                            privacyUrl = iab2v2PrivacyLink.Privacy;
                    }
        
                    // Nothing opens when the chosen URL is null or empty.
                    if(!string.IsNullOrEmpty(privacyUrl))
                        await Browser.OpenAsync(privacyUrl, BrowserLaunchMode.SystemPreferred);
                }
                
            }
            
        }
        
        
    }

    private void SearchBarTextChanged(object sender, TextChangedEventArgs e)
    {
        // A null search text is turned into an empty string before SearchVendor is called.
        if(e.NewTextValue != null)
            ViewModel.SearchVendor(e.NewTextValue);
        else
            ViewModel.SearchVendor("");
    }
    
    private async void SdkFiltersTapped(Object obj, EventArgs e)
    {
        // Opens the filters for the vendor-list data with the current FiltersApplied and the
        // "fromVendorList" tag. The applied options come back through OnApplyChanges into
        // UpdateVendorListByFilters, which is subscribed before the push.
        SdkFiltersModal sdkFiltersModal = new SdkFiltersModal(new SdkFiltersViewModel(SolviTro.CMPSDK.sharedInstance.dataForVendorList, ViewModel.FiltersApplied, "fromVendorList"));
        sdkFiltersModal.Animation = new MoveAnimation(MoveAnimationOptions.Bottom,MoveAnimationOptions.Bottom);
        sdkFiltersModal.OnApplyChanges +=
            (sender, data) => { ViewModel.UpdateVendorListByFilters(data); };
        await MopupService.Instance.PushAsync(sdkFiltersModal);
        
    }
    
    private void VendorListTapped(object sender, EventArgs e)
    {
        Button vendorType = sender as Button;

        if (vendorType != null)
        {
            // The page's binding context must be a VendorsViewModel before its command is used;
            // otherwise the tap is ignored.
            var vendorListBind = this.BindingContext as VendorsViewModel;
            if(vendorListBind != null)
            {
                if(vendorType.CommandParameter is string cpTypeSelected)
                {
                    // The search bar is cleared only when the tapped type differs from the
                    // selected one, and this happens before the command runs. Tapping the type
                    // that is already selected keeps the current search text.
                    if(ViewModel.VendorTypeSelected != cpTypeSelected)
                        searchBar.Text = "";
                
                    // CanExecute is checked first, and the command then receives the button's
                    // CommandParameter, which is the same type string compared just above.
                    if (vendorListBind.VendorListTappedCommand.CanExecute(null))
                        vendorListBind.VendorListTappedCommand.Execute(vendorType.CommandParameter);
                }
            }
        }
        
    }
    
    private void Switch_Toggled(object sender, ToggledEventArgs e)
    {
        // Note: CommunityToolkit.Maui.Marker.Switch does not correctly set the switch color on Android (the web view retains the inital color)
        Switch switchControl = (Switch)sender;
        // Same per-platform recolor, reading the VendorsData colors.
        if (DeviceInfo.Current.Platform == DevicePlatform.Android)
        {
            string switchColor = switchControl.IsToggled ? ViewModel.VendorsData.ToggleActiveColor : ViewModel.VendorsData.ToggleInactiveColor ;
            SwitchColorHelper.ModifySwitchColors(switchControl.Handler as ISwitchHandler, switchColor);
        }
        else
        {
            SwitchColorHelper.ModifySwitchColors(switchControl.Handler as ISwitchHandler, ViewModel.VendorsData.ToggleActiveColor, ViewModel.VendorsData.ToggleInactiveColor);
        }
        
    }

}
