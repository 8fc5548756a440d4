/*
 * Code-behind for a popup that shows one purpose's details, bound to a PurposeDetailsViewModel
 * that is set up on construction. While the page is shown, it listens to the shared SDK instance's
 * events. When the secondary layer reports it has loaded, the page copies the preference-center
 * groups and passes them to the view model. Taps on legal links push a PCDetailsLegalPage popup
 * that slides in from the right, back taps pop the top popup, and switch toggles recolor the
 * native switch for the current platform.
 */
using SolviTro;
using LORRELIX.SolviTroSDK.Helpers;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Handlers;
using Mopups.Pages;
using Mopups.Services;
using Newtonsoft.Json.Linq;
using LORRELIX.SolviTroSDK.MainUI.Models;
using Mopups.Enums;
using Mopups.Animations;
using Mopups.Animations.Base;

namespace LORRELIX.SolviTroSDK.MainUI.Views;

public partial class PurposeDetailsPage : PopupPage
{
    /// <summary>
    /// Public, and also used as the BindingContext, so the XAML bindings and the event handlers
    /// read the same view model instance.
    /// </summary>
    public readonly PurposeDetailsViewModel ViewModel;

    public PurposeDetailsPage(PurposeDetailsViewModel vm)
    {
        // The view model is assigned and bound before InitializeComponent, and InitialSetup is
        // called only after the XAML controls have been created.
        ViewModel = vm;
        BindingContext = ViewModel;
        InitializeComponent();
        vm.InitialSetup();
        
        // Subscribes to the singleton's event. The matching unsubscribe is in OnDisappearing, so
        // the singleton stops holding a reference to this page's handler once the page goes away.
        SolviTro.CMPSDK.sharedInstance.SolviTroEventsSubscription += SDKEventHandler;

    }
    
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        SolviTro.CMPSDK.sharedInstance.SolviTroEventsSubscription -= SDKEventHandler;
    }

    /// <summary>
    /// async void because it is called from tap handlers. It pops whatever popup is on top of the
    /// Mopups stack, which is this page while it is in front.
    /// </summary>
    private async void ClosePurposeDetailsPage()
    {
        await MopupService.Instance.PopAsync();
    }
    
    private void BackTapped(object sender, EventArgs e)
    {
        ClosePurposeDetailsPage();
    }
    
    private async void ShowPCDLegalTapped(object sender, EventArgs e)
    {
        // Senders that are not a Label are ignored.
        if (sender is Label tappedLabel)
        {
            // Handle clicking the link from the IAB list of purposes within a purpose detail
            object tappedLabelBindingContext = tappedLabel.BindingContext;
            // A label inside an item template carries a ConsentModel and opens the legal page for
            // that item. A label bound to the page's view model opens it for the view model's
            // CurrentPurpose instead. Any other context does nothing.
            if(tappedLabelBindingContext is ConsentModel currentItem)
            {
                PCDetailsLegalPage pcdLegalPage = new PCDetailsLegalPage(new PCDetailsLegalViewModel(SolviTro.CMPSDK.sharedInstance.dataForPreferenceCenter, currentItem));
                pcdLegalPage.Animation = new MoveAnimation(MoveAnimationOptions.Right,MoveAnimationOptions.Right);
                await MopupService.Instance.PushAsync(pcdLegalPage);
            }
            else
            {
                // Handle clicking the link from the purposes list
                
                tappedLabelBindingContext = tappedLabel.BindingContext;
                if(tappedLabelBindingContext is PurposeDetailsViewModel pcViewModel)
                {
                    PCDetailsLegalPage pcdLegalPage = new PCDetailsLegalPage(new PCDetailsLegalViewModel(SolviTro.CMPSDK.sharedInstance.dataForPreferenceCenter, pcViewModel.PDData.CurrentPurpose));
                    pcdLegalPage.Animation = new MoveAnimation(MoveAnimationOptions.Right,MoveAnimationOptions.Right);
                    await MopupService.Instance.PushAsync(pcdLegalPage);
                }
            }
           
        }
    }
    
    /// <summary>
    /// Reacts only to SECONDARY_LAYER_DID_LOAD; every other event name passes through with no
    /// effect.
    /// </summary>
    void SDKEventHandler(object sender, SolviTroEventArgs e)
    {
        if (e.eventName == SolviTroEvent.EventNamesEnum.SECONDARY_LAYER_DID_LOAD)
        {
            JObject preferenceCenterData = SolviTro.CMPSDK.sharedInstance.dataForPreferenceCenter;
            JArray groupsUpdated = new JArray();
            
            // Expects a groups token whose children are JObjects, because the foreach casts each
            // child to JObject.
            var groups = preferenceCenterData["groups"];
            
            // Loop preferenceCenterData groups to find toggle data with CustomGroupId 
            foreach (JObject pcGroup in groups.Children())
            {
                // The copy constructor makes a separate JObject, so the view model receives new
                // objects instead of the SDK's own group instances. The toggle-related fields are
                // then written onto each copy.
                JObject newGroup = new JObject(pcGroup); // Copy the pcGroup
                // Set CustomGroupId in the pcGroup copy
                newGroup["CustomGroupId"] = pcGroup.GetValue("CustomGroupId");
                
                // Set uiControlState in the pcGroup copy
                newGroup["uiControlState"] = pcGroup.GetValue("uiControlState");
                
                // CustomGroupId and uiControlState are always assigned, but uiControlState_LI is
                // assigned only when the source group has a value for it.
                if(pcGroup.GetValue("uiControlState_LI") != null)
                    newGroup["uiControlState_LI"] = pcGroup.GetValue("uiControlState_LI");
                
                groupsUpdated.Add(newGroup);
            }
            
            // Update the groups with the latest values 
            ViewModel.UpdateGroupsData(groupsUpdated);
            
        }
    }

    private void Switch_Toggled(object sender, ToggledEventArgs e)
    {
        // Note: CommunityToolkit.Maui.Marker.Switch does not correctly set the switch color on Android (the web view retains the inital color)
        Switch switchControl = (Switch)sender;
        // On Android, one color is chosen from the new IsToggled value; for example, switching on
        // gives ToggleActiveColor. Other platforms get both colors at once. The "as" cast passes
        // null if the handler is not an ISwitchHandler.
        if (DeviceInfo.Current.Platform == DevicePlatform.Android)
        {
            string switchColor = switchControl.IsToggled ? ViewModel.PDData.ToggleActiveColor : ViewModel.PDData.ToggleInactiveColor ;
            SwitchColorHelper.ModifySwitchColors(switchControl.Handler as ISwitchHandler, switchColor);
        }
        else
        {
            SwitchColorHelper.ModifySwitchColors(switchControl.Handler as ISwitchHandler, ViewModel.PDData.ToggleActiveColor, ViewModel.PDData.ToggleInactiveColor);
        }
        
    }
}
