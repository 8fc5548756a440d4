/*
 * Backs the vendor details screen. InitialSetup builds a VendorDetailsDataModel from the JSON
 * configuration and the chosen vendor. Two commands flip the vendor's consent toggle and its
 * legitimate-interest toggle, and each passes the new state with the vendor's Id to ZalsaLix.
 */
using cmp.SolviTroSDK.Helpers;
using Newtonsoft.Json.Linq;
using LORRELIX.SolviTroSDK.MainUI.Models;
using System.Windows.Input;

namespace LORRELIX.SolviTroSDK.MainUI.ViewModels
{
    public class VendorDetailsViewModel : ViewModelBase
    {
        #region Properties

        private JObject _dataForVendors;
        private VendorModel _selectedVendor;
        private VendorDetailsDataModel _vendorData;

        public VendorDetailsDataModel VendorData
        {
            get => _vendorData;
            set
            {
                _vendorData = value;
                OnPropertyChanged(nameof(VendorData));
            }
        }

        public ICommand ToggleCommand => new Command(PurposeOnToggle);
        public ICommand LIToggleCommand => new Command(LIConsentOnToggle);

        #endregion 

        #region Constructor
        public VendorDetailsViewModel(JObject dataForVendors, VendorModel selectedVendor)
        {
            _dataForVendors = dataForVendors;
            _selectedVendor = selectedVendor;
        }

        #endregion 
        #region Methods

        /// <summary>
        /// If either the configuration or the vendor is null, VendorData stays unset, so the toggle
        /// handlers below depend on this call having built it.
        /// </summary>
        public void InitialSetup()
        {
            if (_dataForVendors != null && _selectedVendor != null)
                VendorData = new VendorDetailsDataModel(_dataForVendors, _selectedVendor);
        }

        #region Event Handlers

        /// <summary>
        /// The UI flag is flipped first and the resulting value is the one sent, so the stored
        /// consent matches the toggle.
        /// </summary>
        private void PurposeOnToggle(object parameter)
        {
            VendorData.CurrentVendor.VendorConsentToggleIsOn = !VendorData.CurrentVendor.VendorConsentToggleIsOn;
            ZalsaLix.UpdateConsentValueForVendor(VendorData.CurrentVendor.Id, VendorData.CurrentVendor.VendorConsentToggleIsOn);
        }

        private void LIConsentOnToggle(object parameter)
        {
            VendorData.CurrentVendor.VendorLegitimateInterestToggleIsOn = !VendorData.CurrentVendor.VendorLegitimateInterestToggleIsOn;
            ZalsaLix.UpdateConsentValueForVendorLegitimateInterest(VendorData.CurrentVendor.Id, VendorData.CurrentVendor.VendorLegitimateInterestToggleIsOn);
        }

        #endregion

        #endregion 
    }
}
