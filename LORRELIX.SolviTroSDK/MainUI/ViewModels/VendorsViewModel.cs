/*
 * Builds and updates the vendor list shown on screen from the JSON data passed to the constructor.
 * InitialSetup must run first, because every later method dereferences VendorsData. It reads the
 * filter options, creates VendorsData, sets the tab colors and then applies any filters for the
 * requested group. Searching, switching tabs and changing filters each replace FilteredVendorsList
 * with a new ObservableCollection rather than editing it, then recompute IsAllSelected for the new
 * set. The toggle commands flip vendor flags in that list and report the new consent values to
 * ZalsaLix, either per vendor or as one comma-separated batch.
 */
using CommunityToolkit.Maui.Core.Extensions;
using Newtonsoft.Json.Linq;
using cmp.SolviTroSDK.Helpers;
using LORRELIX.SolviTroSDK.MainUI.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace LORRELIX.SolviTroSDK.MainUI.ViewModels
{
    /// <summary>
    /// Drives the vendor list screen. It switches between the IAB and Google lists, applies search
    /// text and purpose or feature filters, and sends single and bulk consent changes to
    /// ZalsaLix.
    /// </summary>
    public class VendorsViewModel : ViewModelBase
    {
        #region PrivateVariables

        /// <summary>
        /// VendorTypeSelected holds one of these two values; the methods below compare against them
        /// to pick the IAB or Google list and the matching ZalsaLix call.
        /// </summary>
        private const string iabVendorsType = "iabVendors";
        private const string googleVendorsType = "googleVendors";
        /// <summary>
        /// The unselected tab's background is this fixed constant, while the selected colors are
        /// read from the data.
        /// </summary>
        private const string unselectedBackgroundColor = "#e6e6e6";
        /// <summary>
        /// Static, so it is shared by every instance. A later constructor call with non-null data
        /// replaces it for all instances, and a null argument keeps the data from an earlier
        /// instance.
        /// </summary>
        private static JObject _dataForVendors;
        private string _backgroundColorGoogleVendorsButton;
        private string _backgroundColorIabVendorsButton;
        private string _filterIconColor;
        private List<FilterOptionModel> _filtersApplied;
        private bool _showFilterButton;
        private string _textColorGoogleVendorsButton;
        private string _textColorIabVendorsButton;
        private VendorsDataModel _vendorsData;
        private string _vendorTypeSelected;

        #endregion

        #region Internal properties

        /// <summary>
        /// The group id the screen was opened for; SetRequestedFilters preselects the filters that
        /// match it.
        /// </summary>
        internal string OptanonGroupIdRequested;
        /// <summary>
        /// Starts empty, so the name Contains checks in the list rebuilds match every vendor until
        /// a search is made.
        /// </summary>
        internal string SearchText = "";

        #endregion

        #region Private/Protected properties

        /// <summary>
        /// These defaults apply until SetVendorTypeSelectedProps replaces them from the data. The
        /// selected background also colors the filter icon while filters are active.
        /// </summary>
        private string selectedBackgroundColor = "#000000";

        private string selectedTextColor = "#ffffff";

        private string unselectedTextColor = "#000000";

        #endregion

        public VendorsViewModel(JObject dataForVendors, string optanonGroupIdRequested)
        {
            if (dataForVendors != null)
                _dataForVendors = dataForVendors;

            OptanonGroupIdRequested = optanonGroupIdRequested;
        }

        public VendorsDataModel VendorsData
        {
            get => _vendorsData;
            set
            {
                _vendorsData = value;
                OnPropertyChanged(nameof(VendorsData));
            }
        }

        public string VendorTypeSelected
        {
            get => _vendorTypeSelected;
            set
            {
                _vendorTypeSelected = value;
                OnPropertyChanged(nameof(VendorTypeSelected));
            }
        }

        public string BackgroundColorIabVendorsButton
        {
            get => _backgroundColorIabVendorsButton;
            set
            {
                _backgroundColorIabVendorsButton = value;
                OnPropertyChanged(nameof(BackgroundColorIabVendorsButton));
            }
        }

        public string TextColorIabVendorsButton
        {
            get => _textColorIabVendorsButton;
            set
            {
                _textColorIabVendorsButton = value;
                OnPropertyChanged(nameof(TextColorIabVendorsButton));
            }
        }

        public string BackgroundColorGoogleVendorsButton
        {
            get => _backgroundColorGoogleVendorsButton;
            set
            {
                _backgroundColorGoogleVendorsButton = value;
                OnPropertyChanged(nameof(BackgroundColorGoogleVendorsButton));
            }
        }

        public string TextColorGoogleVendorsButton
        {
            get => _textColorGoogleVendorsButton;
            set
            {
                _textColorGoogleVendorsButton = value;
                OnPropertyChanged(nameof(TextColorGoogleVendorsButton));
            }
        }

        public bool ShowFilterButton
        {
            get => _showFilterButton;
            set
            {
                _showFilterButton = value;
                OnPropertyChanged(nameof(ShowFilterButton));
            }
        }
        public List<FilterOptionModel> FiltersApplied
        {
            get => _filtersApplied;
            set
            {
                _filtersApplied = value;
                OnPropertyChanged(nameof(FiltersApplied));
            }

        }

        public string FilterIconColor
        {
            get => _filterIconColor;
            set
            {
                _filterIconColor = value;
                OnPropertyChanged(nameof(FilterIconColor));
            }
        }

        /// <summary>
        /// Each read of these properties creates a new Command instance.
        /// </summary>
        public ICommand VendorListTappedCommand => new Microsoft.Maui.Controls.Command<string>((vendorType) => OnVendorListTapped(vendorType));
        public ICommand ToggleCommand => new Microsoft.Maui.Controls.Command(PurposeOnToggle);
        public ICommand AllowAllToggleCommand => new Microsoft.Maui.Controls.Command(AllowAllOnToggle);

        public void InitialSetup()
        {
            if (_dataForVendors != null)
            {
                // A missing filter options key yields an empty list, so SetRequestedFilters and
                // the filter loops never iterate null.
                FiltersApplied = _dataForVendors["vendorListFilterOptions"]?.ToObject<List<FilterOptionModel>>()
                    ?? new List<FilterOptionModel>();
                VendorsData = new VendorsDataModel(_dataForVendors);
                SetVendorTypeSelectedProps();

                // Runs last because it needs FiltersApplied, VendorsData and the selected
                // background color, which UpdateVendorListByFilters uses for the filter icon.
                SetRequestedFilters();
            }
        }

        internal void SetRequestedFilters()
        {
            // Set filter if the vendor list screen is opened from one specific purpose
            if (!string.IsNullOrEmpty(OptanonGroupIdRequested))
            {
                var needToUpdateVendorList = false;

                // A filter matches when its own id or its parent id equals the requested id, so
                // requesting a parent group selects all of its children as well.
                foreach (var filter in FiltersApplied)
                    if (filter.OptanonGroupId == OptanonGroupIdRequested || filter.Parent == OptanonGroupIdRequested)
                    {
                        filter.IsSelected = true;
                        needToUpdateVendorList = true;
                    }

                // The list is rebuilt once, after all matches are marked, and only if at least one
                // filter matched.
                if (needToUpdateVendorList)
                    UpdateVendorListByFilters(FiltersApplied);
            }
        }

        internal void SetVendorTypeSelectedProps()
        {
            // The screen always starts on the IAB tab.
            VendorTypeSelected = iabVendorsType;
            // Each color falls back to the field's current value when the data lacks the key.
            selectedBackgroundColor = _dataForVendors?["savePreferencesButtonColorCalculated"]?.ToString() ?? selectedBackgroundColor;
            selectedTextColor = _dataForVendors?["savePreferencesButtonTextColorCalculated"]?.ToString() ?? selectedTextColor;
            unselectedTextColor = _dataForVendors?["listItemTitleTextColorCalculated"]?.ToString() ?? unselectedTextColor;
            BackgroundColorIabVendorsButton = selectedBackgroundColor;
            TextColorIabVendorsButton = selectedTextColor;
            BackgroundColorGoogleVendorsButton = unselectedBackgroundColor;
            TextColorGoogleVendorsButton = unselectedTextColor;
            // This is the idle icon color. UpdateVendorListByFilters switches the icon to the
            // selected background while filters are active and back to this color when none are.
            FilterIconColor = _dataForVendors?["descriptionTextColorCalculated"]?.ToString() ?? string.Empty;
            ShowFilterButton = true;
        }

        /// <summary>
        /// Matching is a case-insensitive substring test on the vendor name, and vendors hidden by
        /// filters stay hidden. For example, "ads" matches a vendor named "Media Ads" only if its
        /// ShouldShowVendor is true. SearchText is stored so that later filter changes keep
        /// applying the same search.
        /// </summary>
        public void SearchVendor(string textToSearch)
        {
            SearchText = textToSearch;
            if (VendorTypeSelected == iabVendorsType)
                VendorsData.FilteredVendorsList = new System.Collections.ObjectModel.ObservableCollection<VendorModel>(VendorsData.VendorsList
                    .Where(vendor => vendor.Name.ToLower().Contains(textToSearch?.ToLower()) && vendor.ShouldShowVendor));
            else if (VendorTypeSelected == googleVendorsType)
                VendorsData.FilteredVendorsList = new System.Collections.ObjectModel.ObservableCollection<VendorModel>(VendorsData.GoogleVendorsList
                    .Where(vendor => vendor.Name.ToLower().Contains(textToSearch?.ToLower()) && vendor.ShouldShowVendor));

            // The visible set has changed, so the allow-all state is recomputed for it.
            ValidateAllToggleShouldChange();
        }

        internal void OnVendorListTapped(string vendorType)
        {
            // Tapping the tab that is already selected does nothing, so its searched and filtered
            // list is kept.
            if (VendorTypeSelected != vendorType)
            {
                VendorTypeSelected = vendorType;

                if (vendorType == iabVendorsType)
                {
                    BackgroundColorIabVendorsButton = selectedBackgroundColor;
                    TextColorIabVendorsButton = selectedTextColor;
                    BackgroundColorGoogleVendorsButton = unselectedBackgroundColor;
                    TextColorGoogleVendorsButton = unselectedTextColor;
                    ShowFilterButton = true;
                    // Switching tabs resets the list to the full source list, without the current
                    // search text or the ShouldShowVendor flags.
                    VendorsData.FilteredVendorsList = new System.Collections.ObjectModel.ObservableCollection<VendorModel>(VendorsData.VendorsList);

                }
                else if (vendorType == googleVendorsType)
                {
                    BackgroundColorIabVendorsButton = unselectedBackgroundColor;
                    TextColorIabVendorsButton = unselectedTextColor;
                    BackgroundColorGoogleVendorsButton = selectedBackgroundColor;
                    TextColorGoogleVendorsButton = selectedTextColor;
                    // Filters only act on the IAB list, so the filter button is hidden on the
                    // Google tab.
                    ShowFilterButton = false;
                    VendorsData.FilteredVendorsList = new System.Collections.ObjectModel.ObservableCollection<VendorModel>(VendorsData.GoogleVendorsList);
                }
                ValidateAllToggleShouldChange();
            }

        }

        /// <summary>
        /// Looks up the vendor by Id in the filtered list, flips its toggle there, and sends the
        /// new value through the single-vendor ZalsaLix call for the active tab. A vendor missing
        /// from the filtered list is left alone and nothing is sent.
        /// </summary>
        void PurposeOnToggle(object parameter)
        {
            var vendorSelected = parameter as VendorModel;
            if (vendorSelected != null)
            {
                var vendor = VendorsData.FilteredVendorsList.FirstOrDefault(vendor => vendor.Id == vendorSelected.Id);
                if (vendor != null)
                {
                    vendor.VendorConsentToggleIsOn = !vendor.VendorConsentToggleIsOn;

                    if (VendorTypeSelected == iabVendorsType)
                        ZalsaLix.UpdateConsentValueForVendor(vendor.Id, vendor.VendorConsentToggleIsOn);
                    else if (VendorTypeSelected == googleVendorsType)
                        ZalsaLix.UpdateConsentValueForGoogleVendor(vendor.Id, vendor.VendorConsentToggleIsOn);
                }
                // Runs after every toggle, so turning one vendor off clears the allow-all state
                // and turning the last one on sets it.
                ValidateAllToggleShouldChange();
            }
        }

        /// <summary>
        /// Flips IsAllSelected and applies the new value to every vendor in the filtered list, so
        /// only vendors visible under the current search and filters change. The ids are joined
        /// with commas for one bulk ZalsaLix call; for example, ids 3, 7 and 12 give "3,7,12".
        /// </summary>
        void AllowAllOnToggle(object parameter)
        {
            VendorsData.IsAllSelected = !VendorsData.IsAllSelected;
            var vendorIdsBuilder = new System.Text.StringBuilder();
            foreach (var vendor in VendorsData.FilteredVendorsList)
            {
                vendor.VendorConsentToggleIsOn = VendorsData.IsAllSelected;
                vendorIdsBuilder.Append(vendor.Id);
                vendorIdsBuilder.Append(",");
            }

            // Drops the trailing comma. With an empty list the string stays empty and is still
            // sent.
            if (vendorIdsBuilder.Length > 0)
                vendorIdsBuilder.Length--;
            if (VendorTypeSelected == iabVendorsType)
                ZalsaLix.UpdateConsentValueForVendors(vendorIdsBuilder.ToString(), VendorsData.IsAllSelected);
            else if (VendorTypeSelected == googleVendorsType)
                ZalsaLix.UpdateConsentValueForGoogleVendors(vendorIdsBuilder.ToString(), VendorsData.IsAllSelected);
        }

        /// <summary>
        /// Allow-all is on when every visible vendor either has no consent toggle or has it turned
        /// on. For example, vendor A with no toggle, B on and C off gives false, and turning C on
        /// gives true. An empty list also gives true, because All holds when there are no items.
        /// </summary>
        internal void ValidateAllToggleShouldChange()
        {
            VendorsData.IsAllSelected = VendorsData.FilteredVendorsList.All(vendor => !vendor.ShouldShowConsentToggleForVendor || vendor.VendorConsentToggleIsOn);
        }

        internal void UpdateVendorListByFilters(List<FilterOptionModel> filtersApplied)
        {
            // Stores the selections so FiltersApplied reflects the last set applied.
            FiltersApplied = filtersApplied;
            var featuresSelected = new List<int>();
            var specialFeaturesSelected = new List<int>();
            var purposesSelected = new List<int>();
            var specialPurposesSelected = new List<int>();
            // These prefixes decide which list each selected filter's KeyId goes into.
            var prefixData = _dataForVendors?["IABGroupsPrefixData"]?.ToObject<IabGroupsPrefixModel>() ?? new IabGroupsPrefixModel();

            // With at least one filter selected, a vendor is shown if any of its features,
            // purposes, legitimate interest purposes, special purposes or special features has a
            // KeyId among the selected ones of that kind. Selections therefore combine as OR:
            // selecting purpose 1 and feature 2 shows a vendor that has only feature 2. With
            // nothing selected, the else branch shows every IAB vendor instead of none.
            bool noFiltersSelected = filtersApplied.All(f => f.IsSelected == false);
            if (!noFiltersSelected)
            {
                // Get the KeyId for the filters selected by the user
                foreach (var filter in filtersApplied)
                    if (filter.IsSelected)
                    {
                        // The first prefix contained in the id decides the list, checked in the
                        // order Feature, SpecialFeature, Purpose, SpecialPurpose. A filter that
                        // matches none of them is ignored.
                        if (filter.OptanonGroupId.Contains(prefixData.Feature))
                            featuresSelected.Add(filter.KeyId);
                        else if (filter.OptanonGroupId.Contains(prefixData.SpecialFeature))
                            specialFeaturesSelected.Add(filter.KeyId);
                        else if (filter.OptanonGroupId.Contains(prefixData.Purpose))
                            purposesSelected.Add(filter.KeyId);
                        else if (filter.OptanonGroupId.Contains(prefixData.SpecialPurpose))
                            specialPurposesSelected.Add(filter.KeyId);
                    }

                // Use the filters selected to determine if we show the vendor or not
                foreach (var iabVendor in VendorsData.VendorsList)
                    if (iabVendor.Features.Count > 0 && iabVendor.Features.Any(v => featuresSelected.Contains(v)))
                        iabVendor.ShouldShowVendor = true;
                    else if ((iabVendor.Purposes.Count > 0 || iabVendor.LegIntPurposes.Count > 0) && 
                        (iabVendor.Purposes.Any(v => purposesSelected.Contains(v)) || iabVendor.LegIntPurposes.Any(v => purposesSelected.Contains(v))))
                        iabVendor.ShouldShowVendor = true;
                    else if (iabVendor.SpecialPurposes.Count > 0 && iabVendor.SpecialPurposes.Any(v => specialPurposesSelected.Contains(v)))
                        iabVendor.ShouldShowVendor = true;
                    else if (iabVendor.SpecialFeatures.Count > 0 && iabVendor.SpecialFeatures.Any(v => specialFeaturesSelected.Contains(v)))
                        iabVendor.ShouldShowVendor = true;
                    else
                        iabVendor.ShouldShowVendor = false;
                // The rebuilt list applies both the filter flags and the stored search text.
                VendorsData.FilteredVendorsList = new System.Collections.ObjectModel.ObservableCollection<VendorModel>(VendorsData.VendorsList
                    .Where(vendor => vendor.Name.ToLower().Contains(SearchText?.ToLower()) && vendor.ShouldShowVendor));
                // The icon takes the selected background color to show that filters are active.
                FilterIconColor = selectedBackgroundColor;
            }
            else
            {
                // Every flag is reset to shown, so later searches, which test ShouldShowVendor, no
                // longer hide these vendors.
                foreach (var vendor in VendorsData.VendorsList)
                    vendor.ShouldShowVendor = true;
                FilterIconColor = _dataForVendors["descriptionTextColorCalculated"]?.ToString() ?? string.Empty;
                // Only the search text applies here.
                VendorsData.FilteredVendorsList = new System.Collections.ObjectModel.ObservableCollection<VendorModel>(VendorsData.VendorsList
                    .Where(vendor => vendor.Name.ToLower().Contains(SearchText?.ToLower())));
            }
            // Recomputes allow-all for the rebuilt list.
            ValidateAllToggleShouldChange();
        }
    }
}
