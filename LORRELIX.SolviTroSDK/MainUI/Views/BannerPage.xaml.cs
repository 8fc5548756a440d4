/*
 * Shows the consent banner as a Mopups popup bound to a BannerViewModel. Accept and reject taps
 * hand the choice to the shared CMPSDK instance on a background task and clear its showBanner
 * flag. They then raise the vendor and SDK list restart flags and pop the page. Back presses are
 * left to the view model, and the policy link opens in the system browser.
 */
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using Mopups.Pages;
using Mopups.Services;
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls.Xaml;


namespace LORRELIX.SolviTroSDK.MainUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class BannerPage : PopupPage
    {
        public readonly BannerViewModel ViewModel;

        public BannerPage()
        {
        }

        public BannerPage(BannerViewModel vm)
        {
            ViewModel = vm;
            // The binding context is set before InitializeComponent so the XAML bindings attach to
            // vm as they load, and InitialSetup runs only once the controls exist.
            BindingContext = ViewModel;
            InitializeComponent();
            vm.InitialSetup();
        }

        public void AcceptOnClick(Object sender, EventArgs e)
        {
            // The task is not awaited, so the toggle reset and the pop below run at once without
            // waiting for the SDK to record the accept.
            Task.Run(async () =>
            {
                SolviTro.CMPSDK.sharedInstance.bannerAccept();
                SolviTro.CMPSDK.sharedInstance.showBanner =  false;
                await Task.CompletedTask;
            });
            RestartToggleValues();
            CloseBannerPage();
        }
        public void RejectOnClick(Object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                SolviTro.CMPSDK.sharedInstance.bannerRejectAll();
                SolviTro.CMPSDK.sharedInstance.showBanner = false;
                await Task.CompletedTask;
            });
            RestartToggleValues();
            CloseBannerPage();
        }

        //Close BannerPage
        private async void CloseBannerPage()
        {
            await MopupService.Instance.PopAsync(true);
        }

        protected override bool OnBackButtonPressed()
        {
            // The view model decides. By MAUI rules, true marks the back press as handled and
            // false lets the default back behaviour run.
            return ViewModel.DeviceBackButtonPressed();
        }

        private async void PolicyLinkOnTapped(object sender, TappedEventArgs e)
        {
            await Browser.OpenAsync(ViewModel.BannerData.PolicyLinkUrl, BrowserLaunchMode.SystemPreferred);
        }

        private void RestartToggleValues()
        {
            Models.VendorsDataModel.RestartVendorListValues = true;
            Models.SdkListDataModel.RestartSdkListValues = true;
        }
    }
}
