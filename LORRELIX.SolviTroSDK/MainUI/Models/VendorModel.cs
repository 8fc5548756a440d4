/*
 * Holds one vendor's data as read from the vendor JSON, plus UI state for its list entry. Only the
 * two toggle states and ShouldShowVendor raise change notifications, and only when the value
 * actually changes. Every other property is a plain auto-property, so a binding to it won't update
 * if it is set after display.
 */
using System.Collections.Generic;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;

namespace LORRELIX.SolviTroSDK.MainUI.Models;

public class VendorModel : ViewModelBase
{
    public string Id { get; set; }

    public List<int> Purposes { get; set; }

    public List<int> LegIntPurposes { get; set; }

    public List<int> FlexiblePurposes { get; set; }

    public List<int> SpecialPurposes { get; set; }

    public List<int> Features { get; set; }

    public List<int> SpecialFeatures { get; set; }

    public string Name { get; set; }

    public string Iab2V2GVLVersion { get; set; }

    public List<int> DataDeclaration { get; set; }

    public List<UrlModel> Urls { get; set; }

    public DataRetentionModel DataRetention { get; set; }

    public double CookieMaxAgeSeconds { get; set; }

    public bool UsesNonCookieAccess { get; set; }

    public string DeviceStorageDisclosureUrl { get; set; }

    public string PolicyUrl { get; set; }

    /// <summary>
    /// Preformatted text that is not derived here from CookieMaxAgeSeconds, so it must be set
    /// separately.
    /// </summary>
    public string Lifespan { get; set; }

    public bool ShouldShowLegitimateInterestToggleForVendor { get; set; }

    public bool ShouldShowConsentToggleForVendor { get; set; }

    public bool VendorLegitimateInterestToggleIsOn
    {
        get => _vendorLegitimateInterestToggleIsOn;
        set
        {
            if (_vendorLegitimateInterestToggleIsOn != value)
            {
                _vendorLegitimateInterestToggleIsOn = value;
                OnPropertyChanged(nameof(VendorLegitimateInterestToggleIsOn));
            }
        }
    }

    public bool VendorConsentToggleIsOn
    {
        get => _vendorConsentToggleIsOn;
        set
        {
            if (_vendorConsentToggleIsOn != value)
            {
                _vendorConsentToggleIsOn = value;
                OnPropertyChanged(nameof(VendorConsentToggleIsOn));
            }
        }
    }

    /// <summary>
    /// Decides whether VendorsDataModel puts this vendor in the Google list or the IAB list.
    /// </summary>
    public bool IsGoogleVendor { get; set; }

    public bool ShowAnyway { get; set; }

    /// <summary>
    /// Starts true, so a vendor whose JSON omits this value passes the visibility filters in
    /// VendorsDataModel.
    /// </summary>
    private bool _shouldShowVendor = true;
    private bool _vendorConsentToggleIsOn;
    private bool _vendorLegitimateInterestToggleIsOn;

    public bool IsSelected { get; set; }

    public bool ShouldShowVendor
    {
        get => _shouldShowVendor;
        set
        {
            if (_shouldShowVendor != value)
            {
                _shouldShowVendor = value;
                OnPropertyChanged(nameof(ShouldShowVendor));
            }
        }
    }
}
