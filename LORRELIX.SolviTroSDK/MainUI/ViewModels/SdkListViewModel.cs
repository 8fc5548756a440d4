/*
 * Drives the SDK list screen. It turns a JSON configuration into an SdkListDataModel and builds
 * filter options from the configuration's groups. It keeps a displayed list,
 * FilteredFirstPartyCookies, that is narrowed by both the selected filters and SearchText.
 * InitialSetup must run first, because every handler reads the SdkListData it creates. The toggle
 * commands flip UI states on one item or on all displayed items and pass the new values to
 * ZalsaLix, and ValidateAllToggleShouldChange then recomputes IsAllSelected and whether the
 * allow-all toggle is shown.
 */
using cmp.SolviTroSDK.Helpers;
using Newtonsoft.Json.Linq;
using LORRELIX.SolviTroSDK.MainUI.Models;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Input;

namespace LORRELIX.SolviTroSDK.MainUI.ViewModels
{
    public class SdkListViewModel : ViewModelBase
    {
        #region Properties

        private JObject _dataForSdkList;
        internal string RequestedOptanonGroupId;
        /// <summary>
        /// These defaults stand until SetFilterIconStyle replaces them with configured colours. The
        /// filter icon shows the active colour while any filter is selected.
        /// </summary>
        internal string FilterActiveColor = "#e6e6e6";
        internal string FilterInactiveColor = "#000000";
        /// <summary>
        /// The last search text is kept so that UpdateSdkListByFilters applies the same search
        /// after a filter change.
        /// </summary>
        internal string SearchText = "";
        private string _filterIconColor;
        private List<FilterOptionModel> _filtersApplied;
        private SdkListDataModel _SdkListData;
        private bool _showAllowAllConsent;

        public SdkListDataModel SdkListData
        {
            get => _SdkListData;
            set
            {
                _SdkListData = value;
                OnPropertyChanged(nameof(SdkListData));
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

        public bool ShowAllowAllConsent
        {
            get => _showAllowAllConsent;
            set
            {
                _showAllowAllConsent = value;
                OnPropertyChanged(nameof(ShowAllowAllConsent));
            }
        }

        public ICommand AllowAllToggleCommand => new Command(AllowAllOnToggle);

        public ICommand ToggleCommand => new Command(PurposeOnToggle);

        #endregion
        #region Constructor

        public SdkListViewModel(JObject dataForSdkList, string requestedOptanonGroupId)
        {
            _dataForSdkList = dataForSdkList;
            RequestedOptanonGroupId = requestedOptanonGroupId;
        }

        #endregion
        #region Methods

        /// <summary>
        /// The filter colours are read before SetFiltersListForSdk, because that method may call
        /// UpdateSdkListByFilters, which sets the icon colour. IsAllSelected is recomputed last so
        /// it reflects item states as they stand after UpdateCookiesUI.
        /// </summary>
        public void InitialSetup()
        {
            if (_dataForSdkList != null)
            {
                SdkListData = new SdkListDataModel(_dataForSdkList);
                SetFilterIconStyle();
                // Set from the configured inactive colour, as when the filters are cleared.
                FilterIconColor = FilterInactiveColor;
                SetFiltersListForSdk();
                SetShowAllowAllConsentToggle();
                UpdateCookiesUI();
                ValidateAllToggleShouldChange();
            }
        }

        private void UpdateCookiesUI()
        {
            // Stored SDK consents come from the shared CMPSDK instance, and SdkListData applies
            // them to the items.
            JObject storedGroups = SolviTro.CMPSDK.sharedInstance.getAllSDKConsents();
            SdkListData.UpdateCookiesUI(storedGroups);
        }

        #region Assign values

        internal void SetFilterIconStyle()
        {
            FilterActiveColor = _dataForSdkList["savePreferencesButtonColorCalculated"]?.ToString();
            FilterInactiveColor = _dataForSdkList["purposeListItemTitleTextColorCalculated"]?.ToString();
        }

        internal void SetShowAllowAllConsentToggle()
        {
            // A null model or list counts as empty, which hides the allow-all toggle; the toggle
            // is shown once any displayed item has ShowToggle set.
            IEnumerable<FirstPartyCookieModel> firstPartyCookieToggleItems = SdkListData?.FilteredFirstPartyCookies?.Where(f => f.ShowToggle) ??
                new List<FirstPartyCookieModel>();
            ShowAllowAllConsent = firstPartyCookieToggleItems.Count() > 0;
        }

        /// <summary>
        /// Rebuilds FiltersApplied from the configuration's "groups" array. When that key is
        /// missing, the list stays empty and nothing is filtered.
        /// </summary>
        internal void SetFiltersListForSdk()
        {
            FiltersApplied = new List<FilterOptionModel>();
            List<string> excludedItems = new List<string>();
            List<ConsentModel> groups = _dataForSdkList["groups"]?.ToObject<List<ConsentModel>>();
            if (groups != null)
            {
                bool requestedOptanonGroupExist = false;

                // The first pass records each COOKIE-type IAB purpose that another group names as
                // its Parent, so that its child groups are left out below.
                foreach (ConsentModel group in groups)
                {
                    ConsentModel parent = groups.FirstOrDefault(g => g.Parent == group.OptanonGroupId
                        && group.Type == "COOKIE" && group.IsIabPurpose);
                    if (parent != null)
                        excludedItems.Add(group.OptanonGroupId);
                }

                // The second pass skips groups that would give an empty or hidden option: IAB
                // purposes, parents with no SDKs of their own whose shown subgroups carry them,
                // childless parents without SDKs, children with no SDKs, and groups without an SDK
                // list link.
                foreach (ConsentModel group in groups)
                {
                    if (group.IsIabPurpose)
                    {
                        continue;
                    }
                    if(group.IsParent && group.FPCCount == 0 && group.ShowSubgroup && group.ChildernFPCCount > 0)
                    {
                        continue;
                    }
                    if (group.IsParent && group.ChildernCount == 0 && group.FPCCount == 0)
                    {
                        continue;
                    }
                    if (!group.IsParent && excludedItems.Contains(group.Parent))
                    {
                        continue;
                    }
                    if (!group.ShowSubgroup && !group.ParentShowSubgroup)
                    {
                        continue;
                    }
                    if (!group.IsParent && group.FPCCount == 0)
                    {
                        continue;
                    }
                    if (!group.ShowSDKListLink)
                    {
                        continue;
                    }
                    // A child of an IAB purpose is labelled with its parent's mobile name.
                    ConsentModel parent = groups.FirstOrDefault(g => g.OptanonGroupId == group.Parent && g.IsIabPurpose);
                    string groupName = group.GroupNameMobile;
                    if (parent != null) groupName = parent.GroupNameMobile;

                    // An option starts selected when it is the requested group or one of its
                    // children. For example, with requested id C2, a kept group C2 and a kept
                    // group C7 whose Parent is C2 are both selected, and the list is then narrowed
                    // at once.
                    bool isCurrentGroupSelected = group.OptanonGroupId == RequestedOptanonGroupId || group.Parent == RequestedOptanonGroupId;
                    if (isCurrentGroupSelected) requestedOptanonGroupExist = true;
                    FilterOptionModel filterItem = new FilterOptionModel { OptanonGroupId = group.OptanonGroupId, Parent = group.Parent, GroupNameMobile = groupName, IsSelected = isCurrentGroupSelected };
                    FiltersApplied.Add(filterItem);
                }

                if (requestedOptanonGroupExist)
                    UpdateSdkListByFilters(FiltersApplied);
            }
        }


        #endregion

        #region Event Handlers

        public void SearchSdkItem(string textToSearch)
        {
            // A null text becomes empty, which matches every item. Matching is case-insensitive
            // through ToLower on both sides, and it runs over the full FirstPartyCookies list
            // rather than the filter result.
            SearchText = textToSearch ?? "";
            SdkListData.FilteredFirstPartyCookies = new ObservableCollection<FirstPartyCookieModel>(SdkListData.FirstPartyCookies.Where(sdkItem => sdkItem.Name.ToLower().Contains(SearchText.ToLower())));
            ValidateAllToggleShouldChange();
        }

        private void AllowAllOnToggle(object parameter)
        {
            // Flips the aggregate flag, copies it to every displayed item and sends all their ids
            // in one call. For items "a" and "b" the builder holds "a,b,", and dropping the last
            // character gives "a,b"; an empty list sends an empty string.
            SdkListData.IsAllSelected = !SdkListData.IsAllSelected;
            StringBuilder groupsIds = new StringBuilder();
            foreach (FirstPartyCookieModel sdk in SdkListData.FilteredFirstPartyCookies)
            {
                sdk.UiControlState = SdkListData.IsAllSelected;
                groupsIds.Append(sdk.SdkId);
                groupsIds.Append(",");
            }
            if(groupsIds.Length > 0) groupsIds.Length--;
            ZalsaLix.UpdateConsentValueForSDKs(groupsIds.ToString(), SdkListData.IsAllSelected);
        }

        private void PurposeOnToggle(object parameter)
        {
            if (parameter is FirstPartyCookieModel SdkItemSelected)
            {
                // Only items in the displayed list can be toggled. An unmatched id changes nothing
                // but still triggers the aggregate recheck.
                FirstPartyCookieModel sdk = SdkListData.FilteredFirstPartyCookies.FirstOrDefault(vendor => vendor.SdkId == SdkItemSelected.SdkId);
                if (sdk != null)
                {
                    sdk.UiControlState = !sdk.UiControlState;
                    ZalsaLix.UpdateConsentValueForSDK(sdk.SdkId, sdk.UiControlState);
                }
                ValidateAllToggleShouldChange();
            }
        }

        internal void ValidateAllToggleShouldChange()
        {
            // The result is true when every displayed item is on or always active, and All returns
            // true on an empty list.
            SdkListData.IsAllSelected = SdkListData.FilteredFirstPartyCookies.All(sdkItem => sdkItem.UiControlState || sdkItem.ShowAlwaysActive);
            SetShowAllowAllConsentToggle();
        }


        internal void UpdateSdkListByFilters(List<FilterOptionModel> filtersApplied)
        {
            FiltersApplied = filtersApplied;
            bool noFiltersApplied = filtersApplied.All(f => !f.IsSelected);
            List<FirstPartyCookieModel> sdkFiltered = new List<FirstPartyCookieModel>();
            if (!noFiltersApplied)
            {
                List<string> groupIds = new();
                foreach (FilterOptionModel filter in filtersApplied)
                    if (filter.IsSelected)
                        groupIds.Add(filter.OptanonGroupId);

                // An SDK passes when its own group or its parent group is selected. For example,
                // with C2 selected, an SDK in group C5 whose Parent is C2 is kept.
                foreach (FirstPartyCookieModel sdk in SdkListData.FirstPartyCookies)
                    if (groupIds.Contains(sdk.OptanonGroupId) || groupIds.Contains(sdk.Parent))
                        sdkFiltered.Add(sdk);
                FilterIconColor = FilterActiveColor;
            }
            else
            {
                sdkFiltered = new List<FirstPartyCookieModel>(SdkListData.FirstPartyCookies);
                FilterIconColor = FilterInactiveColor;
            }

            // The current search text is applied on top of the filter result before the displayed
            // list is replaced.
            SdkListData.FilteredFirstPartyCookies = new ObservableCollection<FirstPartyCookieModel>(sdkFiltered.Where(sdkItem => sdkItem.Name.ToLower().Contains(SearchText?.ToLower())));
            ValidateAllToggleShouldChange();
        }
        #endregion

        #endregion
    }
}
