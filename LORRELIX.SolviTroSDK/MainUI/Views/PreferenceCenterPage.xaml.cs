/*
 * Runs the preference center popup. It binds a PreferenceCenterViewModel, listens to the shared
 * CMPSDK event stream, and forwards accept-all, reject-all and confirm choices to the SDK on
 * background tasks. Each of those three actions clears showBanner, raises the vendor and SDK list
 * restart flags and pops every Mopups page, while an SDK close request pops only the top one. A
 * secondary-layer load rebuilds the group data handed to the view model. Tapping a purpose pushes
 * its details page, and switch toggles recolour the native switch.
 */
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using Mopups.Pages;
using Mopups.Services;
using SolviTro;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Mopups.Animations;
using Mopups.Enums;
using Microsoft.Maui.Devices;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls.Xaml;
using Newtonsoft.Json.Linq;


namespace LORRELIX.SolviTroSDK.MainUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class PreferenceCenterPage : PopupPage
    {
        public readonly PreferenceCenterViewModel ViewModel;

        public PreferenceCenterPage()
        {
        }

        public PreferenceCenterPage(PreferenceCenterViewModel vm)
        {
            ViewModel = vm;
            BindingContext = ViewModel;
            InitializeComponent();
            vm.InitialSetup();
            // Only this constructor attaches the handler and OnDisappearing detaches it, so SDK
            // events reach this instance only until it first disappears.
            SolviTro.CMPSDK.sharedInstance.SolviTroEventsSubscription += SDKEventHandler;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            SolviTro.CMPSDK.sharedInstance.SolviTroEventsSubscription -= SDKEventHandler;
        }

        //Explore partner policy
        private async void PolicyLinkOnTapped(object sender, EventArgs e)
        {
            await Browser.OpenAsync(ViewModel.PCData.PolicyLinkUrl, BrowserLaunchMode.SystemPreferred);
        }

        //Accept All
        public void AcceptOnClick(Object sender, EventArgs e)
        {
            // Not awaited: the flags and PopAllAsync below run at once, possibly before
            // preferenceCenterAcceptAll finishes.
            Task.Run(async () =>
            {
                SolviTro.CMPSDK.sharedInstance.preferenceCenterAcceptAll();
                SolviTro.CMPSDK.sharedInstance.showBanner = false;
                await Task.CompletedTask;
            });
            RestartToggleValues();
            CloseAllPopupPages();
        }
        //Reject All
        public void RejectOnClick(Object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                SolviTro.CMPSDK.sharedInstance.preferenceCenterRejectAll();
                SolviTro.CMPSDK.sharedInstance.showBanner = false;
                await Task.CompletedTask;
            });
            RestartToggleValues();
            CloseAllPopupPages();
        }

        //Confirm My Choices
        public void ConfirmMyChoicesOnClick(Object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                SolviTro.CMPSDK.sharedInstance.saveChanges();
                SolviTro.CMPSDK.sharedInstance.showBanner = false;
                await Task.CompletedTask;
            });
            RestartToggleValues();
            CloseAllPopupPages();
        }

        //Close PreferenceCenterPage
        private async void ClosePreferenceCenterPage()
        {
            await MopupService.Instance.PopAsync(true);
        }

        //Close all popup pages
        private async void CloseAllPopupPages()
        {
            // PopAllAsync empties the whole Mopups stack, so a banner or details popup beneath the
            // preference center closes as well.
            await MopupService.Instance.PopAllAsync(true);
        }

        //SDK event handler
        private void SDKEventHandler(object sender, SolviTroEventArgs e)
        {
            // A secondary layer load refreshes the groups and a close request closes the page;
            // other SDK events are ignored.
            if (e.eventName == SolviTroEvent.EventNamesEnum.SECONDARY_LAYER_DID_LOAD)
            {
                // dataForPreferenceCenter must hold a groups entry whose children are all
                // JObjects; the foreach cast throws on any other child.
                var consentData = SolviTro.CMPSDK.sharedInstance.dataForPreferenceCenter;
                JArray _groupsData = new JArray();
                foreach (JObject parameter in consentData["groups"].Children())
                {
                    // Each group is copied with the JObject copy constructor, so the view model
                    // gets objects apart from the SDK's tree; for example, three groups yield a
                    // three-element array in the same order.
                    var groupCopy = new JObject(parameter);
                    groupCopy["CustomGroupId"] = parameter.GetValue("CustomGroupId");
                    groupCopy["uiControlState"] = parameter.GetValue("uiControlState");
                    // uiControlState_LI is assigned only when the source group has it, since
                    // GetValue returns null for a missing key.
                    if (parameter.GetValue("uiControlState_LI") != null)
                        groupCopy["uiControlState_LI"] = parameter.GetValue("uiControlState_LI");

                    _groupsData.Add(groupCopy);
                }
                ViewModel.UpdateGroupsData(_groupsData);
            }
            else if (e.eventName == SolviTroEvent.EventNamesEnum.RequestPreferenceCenterClosed)
                ClosePreferenceCenterPage();
        }

        private async void PurposeClicked(Object sender, EventArgs e)
        {
            // Only a StackLayout whose BindingContext is a ConsentModel opens details; any other
            // sender or context is ignored.
            if (sender is StackLayout stackedLayout)
            {
                var currentItem = stackedLayout.BindingContext as Models.ConsentModel;
                if (currentItem is not null)
                {
                    // The details view model gets the SDK's preference-center data plus the tapped
                    // item, and MoveAnimation slides the page in and out from the right.
                    var page = new PurposeDetailsPage(new PurposeDetailsViewModel(SolviTro.CMPSDK.sharedInstance.dataForPreferenceCenter, currentItem));
                    page.Animation = new MoveAnimation(MoveAnimationOptions.Right, MoveAnimationOptions.Right);
                    await MopupService.Instance.PushAsync(page, true);
                }
            }
        }

        //Copy text to clipboard
        private async void CopyDsIdValueTapped(object sender, EventArgs e)
        {
            // If ViewModel or PCData is null, the null-conditional chain passes null to
            // SetTextAsync instead of throwing here.
            await Clipboard.SetTextAsync(ViewModel?.PCData?.DsIdDetailsDsIdValue);
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            var switchControl = (Microsoft.Maui.Controls.Switch)sender;
            // Android gets one colour chosen by the new state, for example ToggleActiveColor when
            // switched on; other platforms get both colours at once.
            if (DeviceInfo.Current.Platform == DevicePlatform.Android)
            {
                string color = switchControl.IsToggled ? ViewModel.PCData.ToggleActiveColor : ViewModel.PCData.ToggleInactiveColor;
                Helpers.SwitchColorHelper.ModifySwitchColors(switchControl.Handler as Microsoft.Maui.Handlers.ISwitchHandler, color);
            }
            else
            {
                Helpers.SwitchColorHelper.ModifySwitchColors(switchControl.Handler as Microsoft.Maui.Handlers.ISwitchHandler, ViewModel.PCData.ToggleActiveColor, ViewModel.PCData.ToggleInactiveColor);
            }
        }

        private void RestartToggleValues()
        {
            // These are static flags on the model types, shared by every page instance, and
            // BannerPage sets the same pair.
            Models.VendorsDataModel.RestartVendorListValues = true;
            Models.SdkListDataModel.RestartSdkListValues = true;
        }
    }
}
