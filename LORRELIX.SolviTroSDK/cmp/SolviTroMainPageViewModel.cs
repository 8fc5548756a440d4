/*
 * View model that starts the SDK through ZalsaLix when constructed and waits for its data-ready
 * event. It opens the banner, preference center and vendor list as Mopups popups, built from the
 * data dictionaries ZalsaLix exposes.
 */
using LORRELIX.SolviTroSDK.MainUI.Models;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Services;
using Newtonsoft.Json.Linq;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using LORRELIX.SolviTroSDK.MainUI.Views;
using System.Threading.Tasks;
using System;
using cmp.SolviTroSDK.Helpers;

namespace cmp
{

    public class SolviTroMainPageViewModel : BaseViewModel
    {
        public SolviTroMainPageViewModel(SolviTroSettings sdkSettings)
        {
            // Subscribes before SetupSDKParameters starts the SDK, so the ready event cannot fire
            // before a handler is attached. The event is static, so every new instance adds its
            // own handler and stays referenced by it.
            ZalsaLix.OTUI_DataIsReady += SolviTroDataReady;
            ZalsaLix.SetupSDKParameters(sdkSettings);

            LightModeColor = Microsoft.Maui.Graphics.Colors.White;
            DarkModeColor = Microsoft.Maui.Graphics.Colors.Black;
            // The page color starts as the light-mode color, white.
            CurrentColor = LightModeColor;

        }

        private Microsoft.Maui.Graphics.Color _CurrentColor;
        public Microsoft.Maui.Graphics.Color CurrentColor
        {
            get { return _CurrentColor; }
            set => SetProperty(ref _CurrentColor, value);
        }
        private Microsoft.Maui.Graphics.Color DarkModeColor;
        private readonly Microsoft.Maui.Graphics.Color LightModeColor;
        /// <summary>
        /// An async void event handler. The banner opens only when the SDK reports that it should
        /// be shown.
        /// </summary>
        private async void SolviTroDataReady(object sender, EventArgs e)
        {
            //NOTES
            // this how developers will know when the data from TELDANIX has been loaded
            if (ZalsaLix.ShowBanner)
            {
                await LoadBanner();
            }
        }

        public async Task LoadBanner()
        {
            //NOTES
           // this api is called to preview banner
            var bannerPage = new BannerPage(new BannerViewModel(ZalsaLix.DataForBanner)) { Animation = new MoveAnimation(MoveAnimationOptions.Bottom, MoveAnimationOptions.Bottom) };
            await MopupService.Instance.PushAsync(bannerPage);
        }

        public async Task LoadPreferenceCenter(string from = null)
        {
            //NOTES
            // this api is called to preview preference center
            JObject dsidinfo = ZalsaLix.DsIdInfo;
            var preferenceCenterPage = new PreferenceCenterPage(new PreferenceCenterViewModel(ZalsaLix.DataForPreferenceCenter, dsidinfo)) { Animation = new MoveAnimation(MoveAnimationOptions.Bottom, MoveAnimationOptions.Bottom) };
            await MopupService.Instance.PushAsync(preferenceCenterPage);
        }

        /// <summary>
        /// Unlike LoadPreferenceCenter, this passes from on to its view model. The page slides in
        /// from the right.
        /// </summary>
        public async Task LoadVendorList(string from = null)
        {
            //NOTES
            //this api is called to call the vendor list
            var vendorsPage = new VendorsPage(new VendorsViewModel(ZalsaLix.DataForVendorList, from)) { Animation = new MoveAnimation(MoveAnimationOptions.Right, MoveAnimationOptions.Right) };
            await MopupService.Instance.PushAsync(vendorsPage);
        }

        public async Task ShowMessageAsync(string message, string title, string buttonText)
        {
            // Needs Application.Current and its MainPage to be set when called.
            await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(title, message, buttonText);

        }
    }
}
