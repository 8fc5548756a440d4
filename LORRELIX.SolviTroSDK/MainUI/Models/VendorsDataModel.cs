/*
 * Builds the vendor list screen state from one JObject: colors and texts, an IAB vendor list, a
 * Google vendor list and the select-all flag. The constructor runs four setters in order, and the
 * order matters because the Google step clears the static RestartVendorListValues flag that the
 * IAB step reads. Both vendor lists live in static fields, so they outlive the instance. Later
 * instances reuse the earlier lists, with their toggle states, instead of the new JSON until
 * RestartVendorListValues is set true again.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json.Linq;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;

namespace LORRELIX.SolviTroSDK.MainUI.Models;

public class VendorsDataModel : ViewModelBase
{
    /// <summary>
    /// Shared by all instances through the list properties below, so a change notification fires
    /// only on the instance doing the assignment.
    /// </summary>
    private static ObservableCollection<VendorModel> _vendorsList;
    private static ObservableCollection<VendorModel> _googleVendorsList;

    public VendorsDataModel(JObject vendorsData)
    {
        // With null data nothing is set, yet VendorsList and GoogleVendorsList still return
        // whatever an earlier instance stored in the static fields.
        if (vendorsData != null)
        {
            SetGeneralVendorsProps(vendorsData);
            SetHeadersAndSearchVendorsProps(vendorsData);
            SetIabVendorsListProps(vendorsData);
            SetGoogleVendorsListProps(vendorsData);
        }
    }

    public string BackgroundColor { get; set; }

    public bool ShowNavBar { get; set; }

    #region GeneralVendorsProps

    public string DescriptionTextColor { get; set; }

    public bool ShowBackButton { get; set; }

    public string IabType { get; set; }

    public string LanguageFromCulture { get; set; }

    public string LineBreakColor { get; set; }

    public string ToggleActiveColor { get; set; }

    public string ToggleInactiveColor { get; set; }

    #endregion

    #region HeadersAndSearchVendorsProps

    public string ListItemTitleTextColor { get; set; }

    public string VendorListPageHeaderTitle { get; set; }

    public string IabVendorsText { get; set; }

    public string GoogleVendorsText { get; set; }

    public string SearchBarPlaceholderText { get; set; }

    #endregion

    #region IabVendors

    /// <summary>
    /// Starts true so the first build reads the JSON; setting it true again makes the next instance
    /// rebuild both lists instead of reusing the static ones.
    /// </summary>
    public static bool RestartVendorListValues = true;

    public string VendorListAllowAllConsentText { get; set; }

    private bool _isAllSelected;

    public bool IsAllSelected
    {
        get => _isAllSelected;
        set
        {
            if (_isAllSelected != value)
            {
                _isAllSelected = value;
                OnPropertyChanged(nameof(IsAllSelected));
            }
        }
    }

    private bool _showVendorsTypeMenu;

    public bool ShowVendorsTypeMenu
    {
        get => _showVendorsTypeMenu;
        set
        {
            if (_showVendorsTypeMenu != value)
            {
                _showVendorsTypeMenu = value;
                OnPropertyChanged(nameof(ShowVendorsTypeMenu));
            }
        }
    }

    public ObservableCollection<VendorModel> VendorsList
    {
        get => _vendorsList;
        set
        {
            if (_vendorsList != value)
            {
                _vendorsList = value;
                OnPropertyChanged(nameof(VendorsList));
            }
        }
    }

    #endregion

    #region GoogleVendors

    public ObservableCollection<VendorModel> GoogleVendorsList
    {
        get => _googleVendorsList;
        set
        {
            if (_googleVendorsList != value)
            {
                _googleVendorsList = value;
                OnPropertyChanged(nameof(GoogleVendorsList));
            }
        }
    }

    #endregion

    private ObservableCollection<VendorModel> _filteredVendorsList;

    public ObservableCollection<VendorModel> FilteredVendorsList
    {
        get => _filteredVendorsList;
        set
        {
            if (_filteredVendorsList != value)
            {
                _filteredVendorsList = value;
                OnPropertyChanged(nameof(FilteredVendorsList));
            }
        }
    }

    internal void SetGeneralVendorsProps(JObject data)
    {
        // Color fields fall back to an empty string when the key is missing, while most header
        // texts in the next method stay null instead.
        BackgroundColor = data["vendorListBackgroundColorCalculated"]?.ToString() ?? string.Empty;
        ShowNavBar = true;
        ShowBackButton = true;

        DescriptionTextColor = data["descriptionTextColorCalculated"]?.ToString() ?? string.Empty;

        IabType = data["iabType"]?.ToString() ?? string.Empty;

        LanguageFromCulture = data["languageFromCulture"]?.ToString() ?? string.Empty;

        LineBreakColor = data["lineBreakColor"]?.ToString() ?? string.Empty;
        ToggleActiveColor = data["toggleActiveColorCalculated"]?.ToString() ?? string.Empty;
        ToggleInactiveColor = data["toggleInactiveColorCalculated"]?.ToString() ?? string.Empty;
    }

    internal void SetHeadersAndSearchVendorsProps(JObject data)
    {
        ListItemTitleTextColor = data["listItemTitleTextColorCalculated"]?.ToString();

        VendorListPageHeaderTitle = data["vendorListPageHeaderTitle"]?.ToString();

        SearchBarPlaceholderText = data["pCenterVendorListSearch"]?.ToString() ?? string.Empty;

        IabVendorsText = data["iabVendorsText"]?.ToString();
        GoogleVendorsText = data["googleVendorsText"]?.ToString();
    }

    internal void SetIabVendorsListProps(JObject data)
    {
        VendorListAllowAllConsentText = data["vendorListAllowAllConsentText"]?.ToString();

        // Each ToObject call creates new VendorModel objects, so the IAB and Google lists built
        // here do not share instances even though both read the same vendors array.
        var vendors = data["vendors"]?.ToObject<ObservableCollection<VendorModel>>() ??
                      new ObservableCollection<VendorModel>();

        if (_vendorsList == null || RestartVendorListValues)
        {
            // Keeps vendors that are not Google vendors and have ShouldShowVendor set, sorted by
            // Name.
            FilteredVendorsList =
                new ObservableCollection<VendorModel>(vendors.Where(item => !item.IsGoogleVendor &&
                                                                            item.ShouldShowVendor ||
                                                                            (item.ShowAnyway &&
                                                                             !item.IsGoogleVendor &&
                                                                             item.ShouldShowVendor))
                    .OrderBy(item => item.Name));
            // Makes a separate collection holding the same VendorModel objects, so removing items
            // from FilteredVendorsList leaves VendorsList whole, while toggle changes show in
            // both.
            VendorsList = new ObservableCollection<VendorModel>(FilteredVendorsList);
        }
        else
        {
            // Reuses the stored list and drops the vendors just read, so toggle states set earlier
            // survive; each property gets its own copy.
            FilteredVendorsList = new ObservableCollection<VendorModel>(_vendorsList);
            VendorsList = new ObservableCollection<VendorModel>(_vendorsList);
        }

        // True when every listed vendor has consent on or shows no consent toggle; an empty list
        // gives true, since All returns true for no items.
        IsAllSelected =
            FilteredVendorsList.All(vendor =>
                vendor.VendorConsentToggleIsOn ||
                !vendor.ShouldShowConsentToggleForVendor);
    }

    internal void SetGoogleVendorsListProps(JObject data)
    {
        var vendors = data["vendors"]?.ToObject<ObservableCollection<VendorModel>>() ??
                      new ObservableCollection<VendorModel>();

        if (_googleVendorsList == null || RestartVendorListValues)
            GoogleVendorsList = new ObservableCollection<VendorModel>(vendors.Where(item => item.IsGoogleVendor &&
                    item.ShouldShowVendor)
                .OrderBy(item => item.Name));
        else
            GoogleVendorsList = new ObservableCollection<VendorModel>(_googleVendorsList);
        // Cleared only here, after both lists are built, so the IAB step above still saw the
        // restart request.
        RestartVendorListValues = false;

        // The IAB/Google switch appears only when at least one Google vendor is listed.
        ShowVendorsTypeMenu = GoogleVendorsList.Count > 0;
    }
}
