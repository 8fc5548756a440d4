/*
 * Builds the bindable state for one vendor's detail screen from a JSON settings object and a
 * selected vendor model. The constructor runs a fixed chain of Set...Props steps. The early steps
 * copy labels, colors, the IAB type and the day/month unit words from the JSON. Later steps read
 * those values to build lifespan, retention, purpose and feature text. Purpose and feature lists
 * are built by matching each vendor key to an entry in Groups whose OptanonGroupId is a prefix, an
 * underscore and the key, and the matched group objects are changed in place. The last step
 * fetches a disclosure document over the network and fills the storage and domain collections when
 * the response arrives.
 */
using SolviTro;
using static SolviTro.TELDANIXEnums;
using LORRELIX.SolviTroSDK.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    /// <summary>
    /// Only CurrentVendor, the two show flags and the two collections raise OnPropertyChanged,
    /// because the asynchronous fetch can change them after the view has bound. Every other
    /// property is a plain auto-property that is filled during construction and sends no
    /// notification.
    /// </summary>
    public class VendorDetailsDataModel : ViewModelBase
    {
        private VendorModel _currentVendor;
        /// <summary>
        /// Stays null unless the disclosure fetch returns status 200 with at least one disclosure;
        /// _domainsAndUses follows the same rule for domains.
        /// </summary>
        private ObservableCollection<DisclosureModel> _deviceStorageDisclosures;
        private ObservableCollection<DomainModel> _domainsAndUses;
        /// <summary>
        /// Defaults to false and is set to true only inside the fetch callback, after the
        /// disclosures collection is filled.
        /// </summary>
        private bool _shouldShowDeviceStorage;

        /// <summary>
        /// With a vendor but null data, only CurrentVendor is set, so every list property stays
        /// null and every flag stays false.
        /// </summary>
        public VendorDetailsDataModel(JObject dataForVendors, VendorModel selectedVendor)
        {
            // The vendor is assigned before any data step because the steps from SetLinksProps
            // onward read CurrentVendor. Without a vendor no data step runs.
            if (selectedVendor != null) SetCurrentVendorDetailsProps(selectedVendor);

            if (dataForVendors != null && selectedVendor != null)
            {
                // Must run first: it sets IabType, LanguageFromCulture, the lifespan words,
                // IabGroupsPrefixData and Groups, which SetLinksProps and every later step read.
                SetGeneralVendorsDetailsProps(dataForVendors);
                SetHeadersVendorDetailsProps(dataForVendors);
                SetLinksProps(dataForVendors);
                SetVendorDetailsProps(dataForVendors);
                SetLegitimateInterestToggleProps(dataForVendors);
                // This step writes into CurrentVendor.Lifespan, so the caller's vendor object is
                // changed, not a copy of it.
                SetCookieLifeSpanProps(dataForVendors);
                SetDataDeclarationProps(dataForVendors);
                SetDataRetentionProps(dataForVendors);
                // From here on the steps change shared ConsentModel objects in Groups, overwriting
                // their Id and GroupNameMobile, so the order of these calls affects the names and
                // ids that later steps see.
                SetConsetPurposesProps(dataForVendors);
                SetSpecialPurposesProps(dataForVendors);
                SetLegitimateInterestPurposesProps(dataForVendors);
                SetConsentFeaturesProps(dataForVendors);
                SetSpecialFeaturesProps(dataForVendors);
                // The method is async void, so the constructor returns before the network response
                // arrives; results appear later through the notifying setters.
                SetDeviceStorageDisclosureAndDomainsProps(dataForVendors);

            }
        }

        public string BackgroundColor { get; set; }

        public bool ShowNavBar { get; set; }

        public bool ShowBackButton { get; set; }

        public string IabType { get; set; }

        public string LanguageFromCulture { get; set; }

        public IabGroupsPrefixModel IabGroupsPrefixData { get; set; }

        public List<ConsentModel> Groups { get; set; }

        /// <summary>
        /// These four words are chosen by value, singular when the count is exactly 1. For example,
        /// 1 uses LifespanDay and 30 uses LifespanDays.
        /// </summary>
        public string LifespanDay { get; set; }

        public string LifespanDays { get; set; }

        public string LifespanMonth { get; set; }

        public string LifespanMonths { get; set; }

        public string ListItemTitleTextColor { get; set; }

        public string VendorNameTitleFontSize { get; set; }

        public bool HideItemPrivacyLink { get; set; }

        public bool VendorListPolicyLinkShow { get; set; }

        public string VendorListPolicyLinkTextColor { get; set; }

        public string VendorListCookiePolicyText { get; set; }

        public string VendorListPolicyLinkFontSize { get; set; }

        public string VendorListPolicyLinkTextAlign { get; set; }

        public string PolicyLinkAriaLabel { get; set; }

        public bool ShowLegIntClaimLink { get; set; }

        public string PCIABVendorLegIntClaimText { get; set; }

        public VendorModel CurrentVendor
        {
            get => _currentVendor;
            set
            {
                if (_currentVendor != value)
                {
                    _currentVendor = value;
                    OnPropertyChanged(nameof(CurrentVendor));
                }
            }
        }

        public string VendorListConsentText { get; set; }

        public string DescriptionTextColor { get; set; }

        public string ListItemTitleFontSize { get; set; }

        public string ToggleActiveColor { get; set; }

        public string ToggleInactiveColor { get; set; }

        public string VendorListLegitInterestText { get; set; }

        public bool VendorLegitimateInterestToggleIsOn { get; set; }

        public string VendorListLifespanText { get; set; }

        public string VendorListNonCookieUsageText { get; set; }

        public string PCVListDataDeclarationText { get; set; }

        public bool ShowDataDeclaration { get; set; }

        public List<string> DataDeclaration { get; set; }

        public bool ShowDataRetention { get; set; }

        public string PCVListDataRetentionText { get; set; }

        /// <summary>
        /// A value of -1 is treated as "no standard retention" and hides the retention text.
        /// </summary>
        public int StandarRetentionValue { get; set; }

        public string DataRetentionTextValue { get; set; }

        public bool ShowDataRetentionTextValue { get; set; }

        public bool ShowConsentPurposes { get; set; }

        public string VendorListConsentPurposesText { get; set; }

        public List<ConsentModel> ConsentPurposes { get; set; }

        public bool ShowSpecialPurposes { get; set; }

        public string VendorListSpecialPurposesText { get; set; }

        public List<ConsentModel> SpecialPurposes { get; set; }

        public bool ShowLegitimateInterestPurposes { get; set; }

        public string VendorListLegitimateInterestText { get; set; }

        public List<ConsentModel> LegitimateInterestPurposes { get; set; }

        public bool ShowConsentFeatures { get; set; }

        public string VendorListFeaturesText { get; set; }

        public List<ConsentModel> ConsentFeatures { get; set; }

        public bool ShowSpecialFeatures { get; set; }

        public string VendorListSpecialFeaturesText { get; set; }

        public List<ConsentModel> SpecialFeatures { get; set; }

        public bool ShouldShowDeviceStorage
        {
            get => _shouldShowDeviceStorage;
            set
            {
                if (_shouldShowDeviceStorage != value)
                {
                    _shouldShowDeviceStorage = value;
                    OnPropertyChanged(nameof(ShouldShowDeviceStorage));
                }
            }
        }

        public string VendorListDisclosureStorageText { get; set; }

        public ObservableCollection<DisclosureModel> DeviceStorageDisclosures
        {
            get => _deviceStorageDisclosures;
            set
            {
                if (_deviceStorageDisclosures != value)
                {
                    _deviceStorageDisclosures = value;
                    OnPropertyChanged(nameof(DeviceStorageDisclosures));
                }
            }
        }

        public string IdentifierLabel { get; set; }

        public string TypeLabel { get; set; }

        public string DomainLabel { get; set; }

        public string PurposesLabel { get; set; }

        /// <summary>
        /// A private auto-property serves as the backing store here instead of a field; the public
        /// setter below still raises the notification only when the value changes.
        /// </summary>
        private bool _shouldShowDomainsAndUses { get; set; }

        public bool ShouldShowDomainsAndUses
        {
            get => _shouldShowDomainsAndUses;
            set
            {
                if (_shouldShowDomainsAndUses != value)
                {
                    _shouldShowDomainsAndUses = value;
                    OnPropertyChanged(nameof(ShouldShowDomainsAndUses));
                }
            }
        }

        public string VendorListDomainsUsedText { get; set; }

        public ObservableCollection<DomainModel> DomainsAndUses
        {
            get => _domainsAndUses;
            set
            {
                if (_domainsAndUses != value)
                {
                    _domainsAndUses = value;
                    OnPropertyChanged(nameof(DomainsAndUses));
                }
            }
        }

        public string DomainsUsedDomainLabel { get; set; }

        public string DomainsUsedUseLabel { get; set; }

        internal void SetGeneralVendorsDetailsProps(JObject data)
        {
            // Missing keys become an empty string in this step, whereas most later steps leave
            // null for a missing key.
            this.BackgroundColor = data["vendorListBackgroundColorCalculated"]?.ToString() ?? string.Empty;
            this.IabType = data["iabType"]?.ToString() ?? string.Empty;
            this.LanguageFromCulture = data["languageFromCulture"]?.ToString() ?? string.Empty;
            this.DescriptionTextColor = data["descriptionTextColorCalculated"]?.ToString() ?? string.Empty;
            // The nav bar and back button are always shown on this screen, whatever the data says.
            this.ShowNavBar = true;
            this.ShowBackButton = true;
            this.LifespanDay = data["vendorListLifespanDay"]?.ToString();
            this.LifespanDays = data["vendorListLifespanDays"]?.ToString();
            this.LifespanMonth = data["vendorListLifespanMonth"]?.ToString();
            this.LifespanMonths = data["vendorListLifespanMonths"]?.ToString();
            // If the key is missing, the prefix data stays null and the group ids built later are
            // just an underscore and the key, for example "_3".
            this.IabGroupsPrefixData = data["IABGroupsPrefixData"]?.ToObject<IabGroupsPrefixModel>();
            this.Groups = data["Groups"]?.ToObject<List<ConsentModel>>();
        }

        internal void SetHeadersVendorDetailsProps(JObject data)
        {
            this.ListItemTitleTextColor = data["listItemTitleTextColorCalculated"]?.ToString();
            this.VendorNameTitleFontSize = data["vendorNameTitleFontSize"]?.ToString();
        }

        internal void SetCurrentVendorDetailsProps(VendorModel selectedVendor)
        {
            this.CurrentVendor = selectedVendor;
        }

        internal void SetLinksProps(JObject data)
        {
            // A missing key yields null from the null-conditional call, which the coalesce turns
            // into false.
            this.VendorListPolicyLinkShow = data["vendorListPolicyLinkShow"]?.ToObject<bool>() ?? false;
            this.VendorListPolicyLinkTextColor = data["vendorListPolicyLinkTextColorCalculated"]?.ToString();
            this.VendorListCookiePolicyText = data["vendorListCookiePolicyText"]?.ToString();
            this.VendorListPolicyLinkFontSize = data["vendorListPolicyLinkFontSize"]?.ToString();
            this.VendorListPolicyLinkTextAlign = data["vendorListPolicyLinkTextAlign"]?.ToString();
            // A missing key interpolates as empty text, so if only the second value exists the
            // label becomes a comma, a space and that value.
            this.PolicyLinkAriaLabel = $"{data["vendorListPolicyLinkText"]}, {data["pcPrivacyLinkActionAriaLabel"]}";
            this.PCIABVendorLegIntClaimText = data["PCIABVendorLegIntClaimText"]?.ToString();

            // The reference type string is derived from the IABGroup enum name through a helper;
            // the link logic below runs only when IabType equals it.
            var iabType = IABTCFPrefix.IABGroup.ToString().getCustomGroupIdPrefix(IABTCFVersion.IABTCF_V2);

            // For any other IAB type, HideItemPrivacyLink and ShowLegIntClaimLink keep their
            // default of false.
            if (this.IabType == iabType)
            {
                // For the matching type the link starts hidden. It is shown only when the vendor
                // has a URL for the current language and the policy-link switch is on.
                this.HideItemPrivacyLink = true;
                // Matching is exact string equality between LangId and LanguageFromCulture, and
                // the first match wins.
                var url = this.CurrentVendor?.Urls?.FirstOrDefault(url => url.LangId == this.LanguageFromCulture);

                if (url != null)
                {
                    if (this.VendorListPolicyLinkShow) this.HideItemPrivacyLink = false;
                    // The claim link needs both the label text and the matched URL's LegIntClaim
                    // to be non-empty.
                    if (!string.IsNullOrEmpty(this.PCIABVendorLegIntClaimText) && !string.IsNullOrEmpty(url.LegIntClaim)) this.ShowLegIntClaimLink = true;
                }
            }
        }


        internal void SetVendorDetailsProps(JObject data)
        {
            this.VendorListConsentText = data["vendorListConsentText"]?.ToString();
            // This overwrites the value from SetGeneralVendorsDetailsProps with the same key, but
            // here a missing key leaves null instead of an empty string.
            this.DescriptionTextColor = data["descriptionTextColorCalculated"]?.ToString();
            this.ListItemTitleFontSize = data["listItemTitleFontSize"]?.ToString();
            this.VendorListLegitInterestText = data["vendorListLegitInterestText"]?.ToString();
            this.ToggleActiveColor = data["toggleActiveColorCalculated"]?.ToString();
            this.ToggleInactiveColor = data["toggleInactiveColorCalculated"]?.ToString();
        }

        internal void SetLegitimateInterestToggleProps(JObject data)
        {
            // The same key was already read in SetVendorDetailsProps, so the text is unchanged.
            this.VendorListLegitInterestText = data["vendorListLegitInterestText"]?.ToString();
            this.VendorLegitimateInterestToggleIsOn = data["vendorLegitimateInterestToggleIsOn"]?.ToObject<bool>() ?? false;
        }

        internal void SetCookieLifeSpanProps(JObject data)
        {
            this.VendorListLifespanText = data["vendorListLifespanText"]?.ToString();
            this.VendorListNonCookieUsageText = data["vendorListNonCookieUsageText"]?.ToString();
            // Relies on CurrentVendor being non-null, which the constructor guarantees before
            // calling. The four unit words let the helper pick day or month wording for the
            // maximum age in seconds.
            this.CurrentVendor.Lifespan = CalculateLifespan.CreateLifespanString(CurrentVendor.CookieMaxAgeSeconds, LifespanDay, LifespanDays, LifespanMonth, LifespanMonths);
        }

        internal void SetDataDeclarationProps(JObject data)
        {
            this.PCVListDataDeclarationText = data["PCVListDataDeclarationText"]?.ToString();
            this.DataDeclaration = new List<string>();
            var categories = data["IABDataCategories"]?.ToObject<List<IabDataCategoryModel>>();

            // Each vendor declaration id is looked up by Id among IABDataCategories, keeping the
            // vendor's order. For example, ids [1, 4] against categories 1 and 2 yield only
            // category 1's name. When the categories key is missing, nothing is added.
            foreach (var dataDeclarationKey in CurrentVendor.DataDeclaration)
            {
                var categorie = categories != null ? categories.FirstOrDefault(categorie => categorie.Id == dataDeclarationKey) : null;

                if (categorie != null) this.DataDeclaration.Add(categorie.Name);
            }

            if (this.DataDeclaration.Count > 0) this.ShowDataDeclaration = true;
        }

        internal void SetDataRetentionProps(JObject data)
        {
            var iabType = IABTCFPrefix.IABGroup.ToString().getCustomGroupIdPrefix(IABTCFVersion.IABTCF_V2);
            // The retention text is built below for every type, but ShowDataRetention becomes true
            // only for the matching IAB type.
            if (this.IabType == iabType) this.ShowDataRetention = true;

            this.PCVListDataRetentionText = data["PCVListDataRetentionText"]?.ToString();
            // Requires CurrentVendor.DataRetention to be non-null, since it is read without a null
            // check.
            this.StandarRetentionValue = CurrentVendor.DataRetention.StdRetention;
            this.DataRetentionTextValue = $"{data["PCVListStdRetentionText"]} ({StandarRetentionValue} {(StandarRetentionValue == 1 ? LifespanDay : LifespanDays)})";

            this.ShowDataRetentionTextValue = StandarRetentionValue != -1;
        }

        internal void SetConsetPurposesProps(JObject data)
        {
            this.VendorListConsentPurposesText = data["vendorListConsentPurposesText"]?.ToString();
            this.ConsentPurposes = new List<ConsentModel>();
            var groupPrefix = this.IabGroupsPrefixData?.Purpose;
            var iabType = IABTCFPrefix.IABGroup.ToString().getCustomGroupIdPrefix(IABTCFVersion.IABTCF_V2);

            // For example, prefix X and key 3 look for a group whose OptanonGroupId is "X_3"; keys
            // with no matching group are skipped.
            foreach (var purposeKey in CurrentVendor.Purposes)
            {
                var itemLorsatorGroupId = $"{groupPrefix}_{purposeKey}";
                var group = Groups?.FirstOrDefault(group => group.OptanonGroupId == itemLorsatorGroupId);

                if (group != null)
                {
                    // Overwrites the group's Id with the vendor key. Disclosure purposes are later
                    // matched on this Id.
                    group.Id = purposeKey;

                    var groupName = group?.GroupNameMobile;

                    // A retention suffix is added only when the type matches, the purpose has a
                    // retention entry, and that entry parses as an int of at least 0. For example,
                    // 0 gives "Name (0 <days word>)", 1 uses the singular word, and -1 or
                    // non-numeric text leaves the name unchanged.
                    if (IabType == iabType && (CurrentVendor?.DataRetention?.Purposes?.ContainsKey(purposeKey.ToString()) ?? false) && int.TryParse(CurrentVendor?.DataRetention?.Purposes[purposeKey.ToString()]?.ToString(), out var purposeDateRetention) && purposeDateRetention >= 0)
                    {
                        var day = CurrentVendor?.DataRetention?.Purposes?[purposeKey.ToString()]?.Value<int>() == 1 ? LifespanDay : LifespanDays;
                        groupName = $"{group?.GroupNameMobile} ({CurrentVendor?.DataRetention?.Purposes?[purposeKey.ToString()]} {day})";
                    }

                    // The name is written back to the shared group object.
                    // SetLegitimateInterestPurposesProps matches with the same Purpose prefix, so
                    // it receives these objects with the suffix already attached.
                    group.GroupNameMobile = groupName;

                    ConsentPurposes.Add(group);
                }
            }

            this.ShowConsentPurposes = ConsentPurposes.Count > 0;
        }

        internal void SetSpecialPurposesProps(JObject data)
        {
            this.VendorListSpecialPurposesText = data["vendorListSpecialPurposesText"]?.ToString();
            this.SpecialPurposes = new List<ConsentModel>();
            var groupPrefix = this.IabGroupsPrefixData?.SpecialPurpose;
            var iabType = IABTCFPrefix.IABGroup.ToString().getCustomGroupIdPrefix(IABTCFVersion.IABTCF_V2);

            // Same pattern as consent purposes, but it uses the SpecialPurpose prefix and the
            // DataRetention.SpecialPurposes entries.
            foreach (var purposeKey in CurrentVendor.SpecialPurposes)
            {
                var itemLorsatorGroupId = $"{groupPrefix}_{purposeKey}";
                var group = Groups?.FirstOrDefault(group => group.OptanonGroupId == itemLorsatorGroupId);

                if (group != null)
                {
                    group.Id = purposeKey;

                    var groupName = group?.GroupNameMobile;

                    if (IabType == iabType && (CurrentVendor?.DataRetention?.SpecialPurposes?.ContainsKey(purposeKey.ToString()) ?? false) && int.TryParse(CurrentVendor?.DataRetention?.SpecialPurposes[purposeKey.ToString()]?.ToString(), out var specialPurposeDateRetention) && specialPurposeDateRetention >= 0)
                    {
                        var day = CurrentVendor?.DataRetention?.SpecialPurposes?[purposeKey.ToString()]?.Value<int>() == 1 ? LifespanDay : LifespanDays;
                        groupName = $"{group?.GroupNameMobile} ({CurrentVendor?.DataRetention?.SpecialPurposes?[purposeKey.ToString()]} {day})";
                    }

                    group.GroupNameMobile = groupName;

                    SpecialPurposes.Add(group);
                }
            }

            this.ShowSpecialPurposes = SpecialPurposes.Count > 0;
        }

        internal void SetLegitimateInterestPurposesProps(JObject data)
        {
            this.VendorListLegitimateInterestText = data["vendorListLegitimateInterestText"]?.ToString();
            this.LegitimateInterestPurposes = new List<ConsentModel>();
            // Uses the Purpose prefix, so a key that appears in both Purposes and LegIntPurposes
            // resolves to the same group object. No retention suffix is added in this step.
            var groupPrefix = this.IabGroupsPrefixData?.Purpose;

            foreach (var legitimateInterestPurposeKey in CurrentVendor.LegIntPurposes)
            {
                var itemLorsatorGroupId = $"{groupPrefix}_{legitimateInterestPurposeKey}";
                var group = Groups?.FirstOrDefault(group => group.OptanonGroupId == itemLorsatorGroupId);

                if (group != null)
                {
                    group.Id = legitimateInterestPurposeKey;

                    LegitimateInterestPurposes.Add(group);
                }
            }

            this.ShowLegitimateInterestPurposes = LegitimateInterestPurposes.Count > 0;
        }


        internal void SetConsentFeaturesProps(JObject data)
        {
            this.VendorListFeaturesText = data["vendorListFeaturesText"]?.ToString();
            this.ConsentFeatures = new List<ConsentModel>();
            // Same pattern as consent purposes, but it uses the Feature prefix and the
            // DataRetention.Features entries.
            var groupPrefix = this.IabGroupsPrefixData?.Feature;
            var iabType = IABTCFPrefix.IABGroup.ToString().getCustomGroupIdPrefix(IABTCFVersion.IABTCF_V2);

            foreach (var featureKey in CurrentVendor.Features)
            {
                var itemLorsatorGroupId = $"{groupPrefix}_{featureKey}";
                var group = Groups?.FirstOrDefault(group => group.OptanonGroupId == itemLorsatorGroupId);

                if (group != null)
                {
                    group.Id = featureKey;

                    var groupName = group?.GroupNameMobile;

                    if (IabType == iabType && (CurrentVendor?.DataRetention?.Features?.ContainsKey(featureKey.ToString()) ?? false) && int.TryParse(CurrentVendor?.DataRetention?.Features[featureKey.ToString()]?.ToString(), out var featureDateRetention) && featureDateRetention >= 0)
                    {
                        var day = CurrentVendor?.DataRetention?.Features?[featureKey.ToString()]?.Value<int>() == 1 ? LifespanDay : LifespanDays;
                        groupName = $"{group?.GroupNameMobile} ({CurrentVendor?.DataRetention?.Features?[featureKey.ToString()]} {day})";
                    }

                    group.GroupNameMobile = groupName;

                    ConsentFeatures.Add(group);
                }
            }

            this.ShowConsentFeatures = ConsentFeatures.Count > 0;
        }

        internal void SetSpecialFeaturesProps(JObject data)
        {
            this.VendorListSpecialFeaturesText = data["vendorListSpecialFeaturesText"]?.ToString();
            this.SpecialFeatures = new List<ConsentModel>();
            // Same pattern as consent purposes, but it uses the SpecialFeature prefix and the
            // DataRetention.SpecialFeatures entries.
            var groupPrefix = this.IabGroupsPrefixData?.SpecialFeature;
            var iabType = IABTCFPrefix.IABGroup.ToString().getCustomGroupIdPrefix(IABTCFVersion.IABTCF_V2);

            foreach (var specialFeatureKey in CurrentVendor.SpecialFeatures)
            {
                var itemLorsatorGroupId = $"{groupPrefix}_{specialFeatureKey}";
                var group = Groups?.FirstOrDefault(group => group.OptanonGroupId == itemLorsatorGroupId);

                if (group != null)
                {
                    group.Id = specialFeatureKey;

                    var groupName = group?.GroupNameMobile;

                    if (IabType == iabType && (CurrentVendor?.DataRetention?.SpecialFeatures?.ContainsKey(specialFeatureKey.ToString()) ?? false) && int.TryParse(CurrentVendor?.DataRetention?.SpecialFeatures[specialFeatureKey.ToString()]?.ToString(), out var specialFeaturesDateRetention) && specialFeaturesDateRetention >= 0)
                    {
                        var day = CurrentVendor?.DataRetention?.SpecialFeatures?[specialFeatureKey.ToString()]?.Value<int>() == 1 ? LifespanDay : LifespanDays;
                        groupName = $"{group?.GroupNameMobile} ({CurrentVendor?.DataRetention?.SpecialFeatures?[specialFeatureKey.ToString()]} {day})";
                    }

                    group.GroupNameMobile = groupName;

                    SpecialFeatures.Add(group);
                }
            }

            this.ShowSpecialFeatures = SpecialFeatures.Count > 0;
        }

        /// <summary>
        /// Label texts are set synchronously. The collections and show flags change only inside the
        /// callback, after the awaited request completes.
        /// </summary>
        internal async void SetDeviceStorageDisclosureAndDomainsProps(JObject data)
        {
            this.VendorListDisclosureStorageText = data["vendorListDisclosureStorageText"]?.ToString();
            this.VendorListDomainsUsedText = data["vendorListDomainsUsedText"]?.ToString();
            this.IdentifierLabel = data["vendorListDisclosureStorageIdentifier"]?.ToString();
            this.TypeLabel = data["vendorListDisclosureStorageType"]?.ToString();
            this.DomainLabel = data["vendorListDisclosureStorageDomain"]?.ToString();
            this.PurposesLabel = data["vendorListDisclosureStoragePurposes"]?.ToString();
            this.DomainsUsedDomainLabel = data["vendorListDomainsUsedDomainText"]?.ToString();
            this.DomainsUsedUseLabel = data["vendorListDomainsUsedUseText"]?.ToString();

            // With no disclosure URL there is no request, so both flags stay false and both
            // collections stay null.
            if (!String.IsNullOrEmpty(CurrentVendor?.DeviceStorageDisclosureUrl))
                await JsonRequest.GetJson(CurrentVendor.DeviceStorageDisclosureUrl, (status, response) =>
                {
                    // Only status 200 is processed; any other status sets both flags to false.
                    if (status == 200)
                    {
                        var responseJson = JsonConvert.DeserializeObject<DisclosuresResponse>(response != null ? response.ToString() : null);

                        if (responseJson?.Disclosures != null && responseJson?.Disclosures.Count > 0)
                        {
                            // A new collection is assigned before any items are added, so the
                            // setter notifies once and each later Add is reported through the
                            // ObservableCollection's own change events.
                            this.DeviceStorageDisclosures = new ObservableCollection<DisclosureModel>();
                            
                            foreach (DisclosureModel disclosure in responseJson?.Disclosures)
                            {
                                // Each disclosure's maximum age becomes display text through the
                                // same helper and unit words used for the vendor's cookie
                                // lifespan.
                                disclosure.MaxAgeSecondsString = CalculateLifespan.CreateLifespanString(disclosure.MaxAgeSeconds, LifespanDay, LifespanDays, LifespanMonth, LifespanMonths);

                                // When the purpose list is empty, PurposesData is left as it was
                                // deserialized.
                                if (disclosure.Purposes.Count > 0)
                                {
                                    disclosure.PurposesData = new List<ConsentModel>();

                                    foreach (var purpose in disclosure.Purposes)
                                    {
                                        // Matches on group.Id. For groups found in the purpose and
                                        // feature steps, that Id now holds the vendor key written
                                        // there; every other group keeps the Id from the JSON.
                                        var group = Groups?.FirstOrDefault(group => group.Id == purpose);

                                        if (group != null)
                                            disclosure.PurposesData.Add(group);
                                    }

                                }

                                this.DeviceStorageDisclosures.Add(disclosure);
                            }

                            // Set only after every disclosure has been added, so the view shows
                            // the section with the full list.
                            this.ShouldShowDeviceStorage = true;
                        }

                        // Domains are handled independently of disclosures, so either section can
                        // appear without the other.
                        if (responseJson?.Domains != null && responseJson?.Domains.Count > 0)
                        {
                            this.DomainsAndUses = new ObservableCollection<DomainModel>();

                            foreach (DomainModel domain in responseJson?.Domains)
                            {
                                this.DomainsAndUses.Add(domain);
                            }

                            this.ShouldShowDomainsAndUses = true;
                        }
                    }
                    else
                    {
                        // A failed or non-200 response hides both sections, even if an earlier
                        // response had shown them.
                        this.ShouldShowDeviceStorage = false;
                        this.ShouldShowDomainsAndUses = false;
                    }
                });
        }
    }
}
