/*
 * Backs a purpose-details popup: InitialSetup builds PDData from the purpose JSON and consent held
 * in static fields, and the bound commands then read and change that model. The toggle commands
 * flip the consent or legitimate-interest state of the shown purpose or of one of its requested
 * purposes, then report the change to a ZalsaLix change list. The vendor and SDK commands push
 * further popups through MopupService, each filled from data ZalsaLix holds at that moment.
 * InitialSetup must run before any toggle or UpdateGroupsData, since those use PDData without a
 * null check.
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
    public class PurposeDetailsViewModel : ViewModelBase
    {
        private PurposeDetailsDataModel _PDData = null;
        /// <summary>
        /// Static, shared across instances; the constructor only replaces them when both arguments
        /// are non-null.
        /// </summary>
        private static JObject _dataForPD = null;
        private static ConsentModel _currentConsent = null;

        public PurposeDetailsViewModel(JObject dataForPD, ConsentModel currentConsent)
        {
            if (dataForPD != null && currentConsent != null)
            {
                _dataForPD = dataForPD;
                _currentConsent = currentConsent;
            }
        }

        public PurposeDetailsDataModel PDData
        {
            get => _PDData;
            set
            {
                _PDData = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each of these properties builds a new Command on every read, so a binding holds
        /// whichever instance it read.
        /// </summary>
        public ICommand ShowVendorList => new Command(async () => await ShowVendorListTask());
        public ICommand ShowSDKList => new Command(async () => await ShowSDKListTask());
        public ICommand ToggleCommand => new Command(PurposeOnToggle);
        public ICommand ToggleLICommand => new Command(PurposeLIOnToggle);

        /// <summary>
        /// The source fields are static, so an instance built with null arguments still builds
        /// PDData from the last non-null pair given to any earlier instance. If no such pair was
        /// ever given, PDData stays null.
        /// </summary>
        public void InitialSetup()
        {
            if (_dataForPD != null && _currentConsent != null)
                PDData = new PurposeDetailsDataModel(_dataForPD, _currentConsent);
        }

        /// <summary>
        /// Pops the top popup only when the args are a CustomEventArg with CloseBanner set; any
        /// other args do nothing.
        /// </summary>
        private async void SolviTroContentViewer_OTUI_OnClose(object sender, EventArgs e)
        {
            if (e is CustomEventArg eventArgs && eventArgs.CloseBanner)
            {
                await MopupService.Instance.PopAsync();
            }
        }

        #region Private Methods

        /// <summary>
        /// The vendor list is built from ZalsaLix's vendor data and a null second argument, so it
        /// does not depend on which purpose is shown here.
        /// </summary>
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
            // Passes the current group id so the SDK list can show that purpose only; null when no
            // consent was stored.
            var sdkView = new SdkListPage(new SdkListViewModel(ZalsaLix.DataForPreferenceCenter, _currentConsent?.OptanonGroupId))
            {
                Animation = new MoveAnimation(MoveAnimationOptions.Right, MoveAnimationOptions.Right)
            };
            await MopupService.Instance.PushAsync(sdkView);
        }

        private void PurposeOnToggle(object parameter)
        {
            ConsentModel purposeSelected = parameter as ConsentModel;
            if (purposeSelected != null)
            {
                // The shown purpose and its related requested purposes are kept in separate
                // places, so the tapped id decides which object to flip.
                if (purposeSelected.OptanonGroupId == PDData.CurrentPurpose.OptanonGroupId)
                {
                    PDData.CurrentPurpose.UiControlState = !purposeSelected.UiControlState;
                }
                else
                {
                    // Assumes the id is always among RequestedPurposes; a miss leaves null and the
                    // next line throws.
                    ConsentModel purposesExist = PDData.RequestedPurposes.FirstOrDefault(purpose => (purpose.OptanonGroupId == purposeSelected.OptanonGroupId));
                    purposesExist.UiControlState = !purposeSelected.UiControlState;
                }
                // The change is recorded under the tapped purpose's group id, whichever of the two
                // objects above was flipped.
                ZalsaLix.UpdateConsentValueForCategoryOnChangesList(purposeSelected.OptanonGroupId, purposeSelected.UiControlState, true);
            }
        }

        /// <summary>
        /// Same lookup as PurposeOnToggle but flips the legitimate-interest state and records it in
        /// its own change list.
        /// </summary>
        private void PurposeLIOnToggle(object parameter)
        {
            ConsentModel purposeSelected = parameter as ConsentModel;
            if (purposeSelected != null)
            {
                if (purposeSelected.OptanonGroupId == PDData.CurrentPurpose.OptanonGroupId)
                {
                    PDData.CurrentPurpose.UiControlState_LI = !purposeSelected.UiControlState_LI;
                }
                else
                {
                    // An id missing from RequestedPurposes leaves null here too, and the next line
                    // throws.
                    ConsentModel purposesExist = PDData.RequestedPurposes.FirstOrDefault(purpose => (purpose.OptanonGroupId == purposeSelected.OptanonGroupId));
                    purposesExist.UiControlState_LI = !purposeSelected.UiControlState_LI;
                }

                ZalsaLix.UpdateConsentValueForCategoryLegitimateInterestOnChangesList(purposeSelected.OptanonGroupId, purposeSelected.UiControlState_LI);
            }
        }

        /// <summary>
        /// Passes the new groups to PDData so it refreshes its consent UI; without an earlier
        /// InitialSetup, PDData is null and this throws.
        /// </summary>
        public void UpdateGroupsData(JArray newGroups)
        {
            PDData.UpdateConsentsUI(newGroups);
        }

        #endregion
    }
}
