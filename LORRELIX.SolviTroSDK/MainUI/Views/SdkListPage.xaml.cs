/*
 * Code-behind for a popup that lists SDKs, bound to an SdkListViewModel that is set up on
 * construction. Search text is forwarded to the view model for filtering. The filter button opens
 * an SdkFiltersModal from the bottom, and the options applied there flow back into the view model
 * through the modal's OnApplyChanges event. Back taps pop the top popup, and switch toggles
 * recolor the native switch for the current platform.
 */
using SolviTro;
using LORRELIX.SolviTroSDK.Helpers;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Handlers;
using Mopups.Pages;
using Mopups.Services;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Mopups.Animations;
using Mopups.Animations.Base;
using Mopups.Enums;


namespace LORRELIX.SolviTroSDK.MainUI.Views;

public partial class SdkListPage : PopupPage
{
    public readonly SdkListViewModel ViewModel;

    public SdkListPage(SdkListViewModel vm)
    {
        ViewModel = vm;
        BindingContext = ViewModel;
        InitializeComponent();
        vm.InitialSetup();
        
    }

    /// <summary>
    /// Pops whatever popup is on top of the Mopups stack, which is this list while it is in front.
    /// </summary>
    private async void ClosePurposeDetailsPage()
    {
        await MopupService.Instance.PopAsync();
    }
    
    private void BackTapped(object sender, EventArgs e)
    {
        ClosePurposeDetailsPage();
    }
    
    private void SearchBarTextChanged(object sender, TextChangedEventArgs e)
    {
        // A null search text reaches the view model as an empty string, so SearchSdkItem always
        // receives a string.
        if(e.NewTextValue != null)
            ViewModel.SearchSdkItem(e.NewTextValue);
        else
            ViewModel.SearchSdkItem("");
    }

    private async void SdkFiltersTapped(Object obj, EventArgs e)
    {
        // The modal starts from the currently applied filters and the preference-center data, and
        // the "fromPC" tag tells it which list it serves.
        SdkFiltersModal sdkFiltersModal = new SdkFiltersModal(new SdkFiltersViewModel(SolviTro.CMPSDK.sharedInstance.dataForPreferenceCenter, ViewModel.FiltersApplied, "fromPC"));
        sdkFiltersModal.Animation = new MoveAnimation(MoveAnimationOptions.Bottom,MoveAnimationOptions.Bottom);
        // The handler is subscribed before the push. When Apply is tapped, SdkFiltersModal raises
        // OnApplyChanges with a list copy of its options and then pops itself, so the SDK list
        // updates as the modal closes.
        sdkFiltersModal.OnApplyChanges +=
            (sender, data) => { ViewModel.UpdateSdkListByFilters(data); };
        await MopupService.Instance.PushAsync(sdkFiltersModal);
        
    }
    
    private void Switch_Toggled(object sender, ToggledEventArgs e)
    {
        // Note: CommunityToolkit.Maui.Marker.Switch does not correctly set the switch color on Android (the web view retains the inital color)
        Switch switchControl = (Switch)sender;
        // Same per-platform recolor as the other pages, using the SdkListData colors.
        if (DeviceInfo.Current.Platform == DevicePlatform.Android)
        {
            string switchColor = switchControl.IsToggled ? ViewModel.SdkListData.ToggleActiveColor : ViewModel.SdkListData.ToggleInactiveColor ;
            SwitchColorHelper.ModifySwitchColors(switchControl.Handler as ISwitchHandler, switchColor);
        }
        else
        {
            SwitchColorHelper.ModifySwitchColors(switchControl.Handler as ISwitchHandler, ViewModel.SdkListData.ToggleActiveColor, ViewModel.SdkListData.ToggleInactiveColor);
        }
    }
    
}
