/*
 * Backs the consent banner popup. The constructor only keeps the banner JSON. Once InitialSetup
 * runs, the view model builds a BannerDataModel from that JSON and turns its description and
 * additional description HTML into FormattedStrings for binding. Two commands open more popups
 * through MopupService: the preference center slides in from the bottom and the vendor list from
 * the right, each fed from data held on ZalsaLix. Nothing is parsed before InitialSetup, so the
 * bound properties stay null or empty until it is called.
 */
using cmp.SolviTroSDK.Helpers;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Pages;
using Mopups.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LORRELIX.SolviTroSDK.MainUI.Views;
using System.Windows.Input;
using LORRELIX.SolviTroSDK.Helpers;
using LORRELIX.SolviTroSDK.Models;
using LORRELIX.SolviTroSDK.MainUI.Models;

namespace LORRELIX.SolviTroSDK.MainUI.ViewModels
{
    public class BannerViewModel : ViewModelBase
    {
        private JObject _dataForBanner = null;
        private BannerDataModel _bannerData = null;
        private FormattedString _additionalDescriptionTextFormatted = new FormattedString();
        private FormattedString _descriptionTextFormatted = new FormattedString();

        public BannerViewModel(JObject dataForBanner)
        {
            _dataForBanner = dataForBanner;
        }

        /// <summary>
        /// Each read of this property builds a new Command instance, so every binding gets its own
        /// object rather than a shared one.
        /// </summary>
        public ICommand ShowPreferenceCenter => new Command(async () => await ShowPreferenceCenterTask());

        public ICommand ShowVendorList => new Command(async () => await ShowVendorListTask());

        public BannerDataModel BannerData
        {
            get => _bannerData;
            set
            {
                _bannerData = value;
                OnPropertyChanged();
            }
        }

        public FormattedString DescriptionTextFormatted
        {
            get => _descriptionTextFormatted;
            set
            {
                _descriptionTextFormatted = value;
                OnPropertyChanged();
            }
        }

        public FormattedString AdditionalDescriptionTextFormatted
        {
            get => _additionalDescriptionTextFormatted;
            set
            {
                _additionalDescriptionTextFormatted = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Pops the topmost popup only when the event carries a CustomEventArg with CloseBanner
        /// set. Any other EventArgs leaves the popup stack unchanged.
        /// </summary>
        private async void SolviTroContentViewer_OTUI_OnClose(object sender, EventArgs e)
        {
            if (e is CustomEventArg eventArgs && eventArgs.CloseBanner)
            {
                await MopupService.Instance.PopAsync();
            }
        }

        private async Task ShowPreferenceCenterTask()
        {
            JObject dsidInfo = ZalsaLix.DsIdInfo;
            // The preference center receives the current DsIdInfo along with its data.
            // PreferenceCenterViewModel stores both in static fields when they are non-null, so
            // this also replaces what its other instances see.
            var pcView = new PreferenceCenterPage(new PreferenceCenterViewModel(ZalsaLix.DataForPreferenceCenter, dsidInfo))
            {
                Animation = new MoveAnimation(MoveAnimationOptions.Bottom, MoveAnimationOptions.Bottom)
            };
            await MopupService.Instance.PushAsync(pcView);
        }

        private async Task ShowVendorListTask()
        {
            // Passes null as the second VendorsViewModel argument, and the page slides in and out
            // from the right.
            var vendorView = new VendorsPage(new VendorsViewModel(ZalsaLix.DataForVendorList, null))
            {
                Animation = new MoveAnimation(MoveAnimationOptions.Right, MoveAnimationOptions.Right)
            };
            await MopupService.Instance.PushAsync(vendorView);
        }

        /// <summary>
        /// Must run after construction. BannerData is assigned before the two format calls because
        /// both read it. With null banner data nothing changes and both formatted strings stay
        /// empty.
        /// </summary>
        public void InitialSetup()
        {
            if (_dataForBanner != null)
            {
                BannerData = new BannerDataModel(_dataForBanner);
                FormatDescriptionText();
                FormatAdditionalDescriptionText();
            }
        }

        public bool DeviceBackButtonPressed()
        {
            return false;
        }

        #region Private Methods

        private void FormatDescriptionText()
        {
            DescriptionTextFormatted = FormatHtmlString.CreateFormattedStringFromHtmlString(BannerData.DescriptionText, BannerData.DescriptionFontSize, BannerData.DescriptionTextColor, BannerData.PolicyLinkTextColor);
        }

        private void FormatAdditionalDescriptionText()
        {
            AdditionalDescriptionTextFormatted = FormatHtmlString.CreateFormattedStringFromHtmlString(BannerData.AdditionalDescriptionText, BannerData.AdditionalDescriptionFontSize, BannerData.AdditionalDescriptionTextColor, BannerData.PolicyLinkTextColor);
        }

        #endregion
    }
}
