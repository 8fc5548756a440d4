/*
 * Drives the preference center popup. It keeps the preference center JSON and dsid info in static
 * fields, builds a PreferenceCenterDataModel from them in InitialSetup, and formats the model's
 * HTML description. Commands push the vendor list and SDK list popups and flip a purpose's consent
 * toggle, and each toggle is mirrored into ZalsaLix's list of pending changes. UpdateGroupsData
 * hands new group JSON to the data model, so InitialSetup has to run first.
 */
using cmp.SolviTroSDK.Helpers;
using Microsoft.Maui.Controls;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Pages;
using Mopups.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LORRELIX.SolviTroSDK.Helpers;
using LORRELIX.SolviTroSDK.MainUI.Models;
using LORRELIX.SolviTroSDK.MainUI.Views;
using System;
using System.Linq;
using System.Windows.Input;
namespace LORRELIX.SolviTroSDK.MainUI.ViewModels
{
    public class PreferenceCenterViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so the value is shared by every instance. The constructor overwrites it only
        /// with a non-null argument, so passing null keeps whatever an earlier instance stored.
        /// </summary>
        private static JObject _dataForPC = null;
        private static JObject _dsIdInfo = null;
        private PreferenceCenterDataModel _PCData = null;
        private FormattedString _descriptionTextFormatted = new FormattedString();

        public PreferenceCenterViewModel(JObject dataForPC, JObject dsIdInfo)
        {
            if (dataForPC != null)
                _dataForPC = dataForPC;

            if (dsIdInfo != null)
                _dsIdInfo = dsIdInfo;
        }

        public PreferenceCenterDataModel PCData
        {
            get => _PCData;
            set
            {
                _PCData = value;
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

        public ICommand ShowVendorList => new Command(async () => await ShowVendorListTask());
        public ICommand ShowSDKList => new Command(async () => await ShowSDKListTask());

        /// <summary>
        /// The parameter is expected to be a ConsentModel; PurposeOnToggle ignores anything else.
        /// </summary>
        public ICommand ToggleCommand => new Command((parameter) => PurposeOnToggle(parameter));

        private async void SolviTroContentViewer_OTUI_OnClose(object sender, EventArgs e)
        {
            if (e is CustomEventArg eventArgs && eventArgs.CloseBanner)
            {
                await MopupService.Instance.PopAsync();
            }
        }

        public void InitialSetup()
        {
            if (_dataForPC != null)
            {
                PCData = new PreferenceCenterDataModel(_dataForPC, _dsIdInfo);
                FormatDescriptionText();
            }
        }

        private void FormatDescriptionText()
        {
            DescriptionTextFormatted = FormatHtmlString.CreateFormattedStringFromHtmlString(PCData.DescriptionText, PCData.DescriptionFontSize, PCData.DescriptionTextColor, PCData.PolicyLinkTextColor);
        }

        private async Task ShowVendorListTask()
        {
            var vendorView = new VendorsPage(new VendorsViewModel(ZalsaLix.DataForVendorList, null))
            {
                Animation = new MoveAnimation(MoveAnimationOptions.Right, MoveAnimationOptions.Right)
            };
            await MopupService.Instance.PushAsync(vendorView);
        }

        private async Task ShowSDKListTask()
        {
            // The SDK list is fed the preference center data from ZalsaLix, not the vendor list
            // data.
            var sdkView = new SdkListPage(new SdkListViewModel(ZalsaLix.DataForPreferenceCenter, null))
            {
                Animation = new MoveAnimation(MoveAnimationOptions.Right, MoveAnimationOptions.Right)
            };
            await MopupService.Instance.PushAsync(sdkView);
        }
        private void PurposeOnToggle(object parameter)
        {
            ConsentModel purposeSelected = parameter as ConsentModel;
            if(purposeSelected !=null)
            {
                // The group is found by OptanonGroupId and set to the opposite of the parameter's
                // state. When the parameter is that same ParentGroups instance, the value passed
                // to ZalsaLix below is already the flipped one: a purpose that was false becomes
                // true, and true is reported.
                ConsentModel purposesExist = PCData.ParentGroups.FirstOrDefault(purpose =>  (purpose.OptanonGroupId == purposeSelected.OptanonGroupId));
                purposesExist.UiControlState = !purposeSelected.UiControlState;

                ZalsaLix.UpdateConsentValueForCategoryOnChangesList(purposeSelected.OptanonGroupId, purposeSelected.UiControlState, true);
            }
        }

        public void UpdateGroupsData(JArray newGroups)
        {
            PCData.UpdateConsentsUI(newGroups);
        }
    }
}
