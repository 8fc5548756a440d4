/*
 * Builds the SDK list screen's state: a flat list of first-party cookies gathered from every group
 * that allows an SDK-list link, plus style strings read from the same JSON. The cookie collections
 * are static, so every instance shares them. They are rebuilt from "groups" only when no list
 * exists yet or RestartSdkListValues is true, and that flag is cleared after each rebuild.
 * Otherwise a new instance reuses the earlier cookie objects along with their toggle states.
 * UpdateCookiesUI later writes consent values into those shared cookie objects by SDK id.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using Newtonsoft.Json.Linq;

namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    public class SdkListDataModel : ViewModelBase
    {
        /// <summary>
        /// Static and public so other code can force the next instance to rebuild the cookie list;
        /// it starts true, so the first instance that receives groups builds the list.
        /// </summary>
        public static bool RestartSdkListValues = true;
        private bool _isAllSelected;
        
        // we should initialize the list as a static in order to have the same one as the before page 
        private static ObservableCollection<FirstPartyCookieModel> _firstPartyCookies;
        /// <summary>
        /// After SetGeneralSdkListProps runs, this field and _firstPartyCookies refer to the same
        /// collection object.
        /// </summary>
        private static ObservableCollection<FirstPartyCookieModel> _filteredFirstPartyCookies;

        /// <summary>
        /// Accepts null data: every style string stays null except BackgroundColor, which becomes
        /// empty, and the static lists are left as they were.
        /// </summary>
        public SdkListDataModel(JObject dataForSdkList)
        {
            this.SetGeneralSdkListProps(dataForSdkList);
            this.SetSdkListElementsProps(dataForSdkList);
            this.SetAlwaysActiveLabelProps(dataForSdkList);
            this.SetConsentToggleProps(dataForSdkList);
        }

        public string BackgroundColor { get; set; }
        public string PCenterCookieListSearch { get; set; }
        public string LineBreakColor { get; set; }
        public string TitleTextColor { get; set; }
        public string PurposeListItemTitleTextColor { get; set; }
        public string PurposeListTitleFontSize { get; set; }
        public bool PurposeDetailsShowCookieDescription { get; set; }
        public string PurposeListTitleTextColor { get; set; }
        public string DescriptionFontSize { get; set; }
        public bool PurposeListItemAlwaysActiveLabelTextShow { get; set; }
        public string PurposeListItemAlwaysActiveLabelText { get; set; }
        public string PurposeListItemAlwaysActiveLabelColor { get; set; }
        public string PurposeListItemAlwaysActiveLabelFontSize { get; set; }
        public string SdkListAllowAllConsentText { get; set; }
        public string ToggleActiveColor { get; set; }
        public string ToggleInactiveColor { get; set; }
        
        public bool IsAllSelected
        {
            get => _isAllSelected;
            set
            {
                if (_isAllSelected != value)
                {
                    _isAllSelected = value;
                    this.OnPropertyChanged(nameof(IsAllSelected));
                }
            }
        }

        /// <summary>
        /// The setter notifies only this instance's listeners, even though the backing field is
        /// shared by all instances.
        /// </summary>
        public ObservableCollection<FirstPartyCookieModel> FirstPartyCookies
        {
            get => _firstPartyCookies;
            set
            {
                if (_firstPartyCookies != value)
                {
                    _firstPartyCookies = value;
                    this.OnPropertyChanged(nameof(FirstPartyCookies));
                }
            }
        }

        public ObservableCollection<FirstPartyCookieModel> FilteredFirstPartyCookies
        {
            get => _filteredFirstPartyCookies;
            set
            {
                if (_filteredFirstPartyCookies != value)
                {
                    _filteredFirstPartyCookies = value;
                    this.OnPropertyChanged(nameof(FilteredFirstPartyCookies));
                }
            }
        }

        /// <summary>
        /// Each property of sdkConsents maps an SDK id to a boolean. Ids with no matching cookie
        /// are ignored, and only the first cookie with a given SdkId is updated. Example: {"sdk1":
        /// true} sets UiControlState to true on the first cookie whose SdkId is "sdk1".
        /// </summary>
        public void UpdateCookiesUI(JObject sdkConsents)
        {
            foreach (var sdkConsent in sdkConsents)
            {
                var firstPartyCookie = FirstPartyCookies.FirstOrDefault(c => c.SdkId == sdkConsent.Key);
                if (firstPartyCookie != null)
                {
                    firstPartyCookie.UiControlState = sdkConsent.Value.ToObject<bool>();
                }
            }
        }

        internal void SetGeneralSdkListProps(JObject data)
        {
            this.BackgroundColor = data?["backgroundColorCalculated"]?.ToString() ?? string.Empty;
            this.LineBreakColor = data?["lineBreakColor"]?.ToString();
            this.TitleTextColor = data?["titleTextColorCalculated"]?.ToString();
            this.PCenterCookieListSearch = data?["pCenterCookieListSearch"]?.ToString();

            var groups = data?["groups"]?.ToObject<List<ConsentModel>>();
            // The rebuild is skipped when a list already exists and no restart was requested,
            // which keeps toggle states changed on an earlier screen.
            if (groups != null && (FirstPartyCookies == null || RestartSdkListValues))
            {
                FirstPartyCookies = new ObservableCollection<FirstPartyCookieModel>();

                foreach (var group in groups)
                {
                    if (group.ShowSDKListLink)
                    {
                        // Each cookie is tagged with its group's id, parent and mobile name, so
                        // the flat list still carries its group context.
                        foreach (var cookie in group.FirstPartyCookies)
                        {
                            cookie.OptanonGroupId = group.OptanonGroupId;
                            cookie.Parent = group.Parent;
                            cookie.GroupNameMobile = group.GroupNameMobile;
                            FirstPartyCookies.Add(cookie);
                        }
                    }
                }
                // Cleared only after a rebuild, so a null or group-less payload leaves the flag
                // set for the next instance.
                RestartSdkListValues = false;
            }
            // Runs even without a rebuild, pointing any filtered list back at the full shared one.
            FilteredFirstPartyCookies = FirstPartyCookies;
        }

        internal void SetSdkListElementsProps(JObject data)
        {
            this.PurposeListItemTitleTextColor = data?["purposeListItemTitleTextColorCalculated"]?.ToString();
            this.PurposeListTitleFontSize = data?["purposeListTitleFontSize"]?.ToString();
            // A missing boolean key defaults to false here and in SetAlwaysActiveLabelProps.
            this.PurposeDetailsShowCookieDescription = data?["purposeDetailsShowCookieDescription"]?.ToObject<bool>() ?? false;
            this.PurposeListTitleTextColor = data?["purposeListTitleTextColorCalculated"]?.ToString();
            this.DescriptionFontSize = data?["descriptionFontSize"]?.ToString();
        }

        internal void SetAlwaysActiveLabelProps(JObject data)
        {
            this.PurposeListItemAlwaysActiveLabelTextShow = data?["purposeListItemAlwaysActiveLabelTextShow"]?.ToObject<bool>() ?? false;
            this.PurposeListItemAlwaysActiveLabelText = data?["purposeListItemAlwaysActiveLabelText"]?.ToString();
            this.PurposeListItemAlwaysActiveLabelColor = data?["purposeListItemAlwaysActiveLabelColorCalculated"]?.ToString();
            this.PurposeListItemAlwaysActiveLabelFontSize = data?["purposeListItemAlwaysActiveLabelFontSize"]?.ToString();
        }

        internal void SetConsentToggleProps(JObject data)
        {
            this.SdkListAllowAllConsentText = data?["sdkListAllowAllConsentText"]?.ToString();
            this.ToggleActiveColor = data?["toggleActiveColorCalculated"]?.ToString();
            this.ToggleInactiveColor = data?["toggleInactiveColorCalculated"]?.ToString();
        }
    }
}
