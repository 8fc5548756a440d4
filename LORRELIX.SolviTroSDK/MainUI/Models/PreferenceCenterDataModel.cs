/*
 * Turns two JSON objects into a bindable model for a preference center screen. One object holds
 * display settings and consent groups, and the other holds the data-subject ID details. The
 * constructor runs a fixed chain of setters that copy keys into properties, where a missing key
 * gives false for a flag and null for most text. The order is needed: the consent setter feeds the
 * always-active flag that the groups setter reads, the groups setter sets IsIAB for the
 * preferences-text setter, and the reject setter recomputes the accept button height.
 * UpdateConsentsUI later copies toggle states into the existing groups, matched by CustomGroupId.
 */
using Newtonsoft.Json.Linq;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    /// <summary>
    /// Inherits OnPropertyChanged from ViewModelBase. Of its own properties, only ParentGroups
    /// raises a change notification, so the other properties are meant to be read once after
    /// construction.
    /// </summary>
    public class PreferenceCenterDataModel : ViewModelBase
    {
        #region CONSTANTS
        /// <summary>
        /// Character counts above which button text is treated as wrapping to two lines. The
        /// larger limit of 30 is for a full-width button and the smaller limit of 18 is for
        /// half-width buttons.
        /// </summary>
        const int _textLengthFullWidth = 30;
        const int _textLengthHalfWidth = 18;
        /// <summary>
        /// Button heights picked by the text-length checks below: 42 when the text fits on one line
        /// and 70 when it is expected to wrap.
        /// </summary>
        const int _oneLineTextHeight = 42;
        const int _twoLineTextHeight = 70;
        #endregion
        #region PROPERTIES
        public string BackgroundColor { get; set; }
        public bool ShouldShowHeader { get; set; }
        public bool ShowDividerBar { get; set; }
        public string LineBreakColor { get; set; }
        public bool IsIAB { get; set; }
        public string IabType { get; set; }
        public string PCLogoScreenReader { get; set; }
        public bool LogoShow { get; set; }
        public string LogoURL { get; set; }
        public bool TitleShow { get; set; }
        public string TitleText { get; set; }
        public string TitleTextColor { get; set; }
        public string TitleFontSize { get; set; }
        public string TitleTextAlign { get; set; }
        public bool DescriptionShow { get; set; }
        public string DescriptionText { get; set; }
        public string DescriptionTextColor { get; set; }
        public string DescriptionFontSize { get; set; }
        public string DescriptionTextAlign { get; set; }
        public bool PolicyLinkShow { get; set; }
        public string PolicyLinkText { get; set; }
        public string PolicyLinkUrl { get; set; }
        public string PolicyLinkTextColor { get; set; }
        public string PolicyLinkFontSize { get; set; }
        public string PolicyLinkTextAlign { get; set; }
        public string PolicyLinkAriaLabel { get; set; }
        public bool ShowManageServicesLabel { get; set; }
        public string SdkListManageServicesLabel { get; set; }
        public bool PurposeListTitleShow { get; set; }
        public string PurposeListTitleText { get; set; }
        public string PurposeListTitleTextColor { get; set; }
        public string PurposeListTitleFontSize { get; set; }
        public string PurposeListTitleAlign { get; set; }
        public bool SdkListShow { get; set; }
        public string SdkListLabel { get; set; }
        public string GeneralVendorListTitle { get; set; }
        public string GeneralVendorListTextColor { get; set; }
        public string GeneralVendorListTitleFontSize { get; set; }
        public bool AcceptAllButtonShow { get; set; }
        public string AcceptAllButtonText { get; set; }
        public string AcceptAllButtonTextColor { get; set; }
        public string AcceptAllButtonColor { get; set; }
        public string AcceptAllButtonBorderRadius { get; set; }
        public int AcceptAllButtonCustomHeight { get; set; }
        public Microsoft.Maui.GridLength AcceptButtonGridSize { get; set; }
        public bool RejectAllButtonShow { get; set; }
        public string RejectAllButtonText { get; set; }
        public string RejectAllButtonTextColor { get; set; }
        public string RejectAllButtonColor { get; set; }
        public string RejectAllButtonBorderRadius { get; set; }
        public int RejectAllButtonCustomHeight { get; set; }
        public Microsoft.Maui.GridLength RejectButtonGridSize { get; set; }
        public string SavePreferencesButtonText { get; set; }
        public string SavePreferencesButtonTextColor { get; set; }
        public string SavePreferencesButtonColor { get; set; }
        public string SavePreferencesButtonFontSize { get; set; }
        public string SavePreferencesButtonBorderRadius { get; set; }
        public int ConfirmMyChoicesButtonCustomHeight { get; set; }
        public string PurposeListItemTitleTextColor { get; set; }
        public string PurposeListItemTitleFontSize { get; set; }
        public bool PurposeListItemAlwaysActiveLabelTextShow { get; set; }
        public string PurposeListItemAlwaysActiveLabelText { get; set; }
        public string PurposeListItemAlwaysActiveLabelColor { get; set; }
        public string PurposeListItemAlwaysActiveLabelFontSize { get; set; }
        public string ToggleActiveColor { get; set; }
        public string ToggleInactiveColor { get; set; }

        /// <summary>
        /// Stays null until SetGroupsProps runs, which happens only when the constructor gets a
        /// non-null display object.
        /// </summary>
        ObservableCollection<ConsentModel> _parentGroups;
        public ObservableCollection<ConsentModel> ParentGroups
        {
            get
            {
                return _parentGroups;
            }
            set
            {
                // Compares references, so assigning the same collection again raises no
                // notification, while a new collection always does.
                if (_parentGroups != value)
                {
                    _parentGroups = value;
                    OnPropertyChanged(nameof(ParentGroups));
                }
            }
        }

        #region DSID INFO PROPERTIES
        public bool DsIdDetailsShow { get; set; }
        public bool DsIdDetailsShowDividerBar { get; set; }
        public bool DsIdDetailsShowDescription { get; set; }
        public bool DsIdDetailsShowTimestamp { get; set; }
        public bool DsIdDetailsShowNonConsent { get; set; }
        public string DsIdDetailsTitleText { get; set; }
        public string DsIdDetailsNotYetConsentedText { get; set; }
        public string DsIdDetailsTimestampTitleText { get; set; }
        public string DsIdDetailsDescriptionText { get; set; }
        public string DsIdDetailsTimestampValue { get; set; }
        public string DsIdDetailsDsIdValue { get; set; }
        #endregion

        #endregion
        #region CONSTRUCTOR
        /// <summary>
        /// Either argument may be null, and that part of the model is then left unset.
        /// </summary>
        public PreferenceCenterDataModel(JObject dataForPC, JObject dsIdInfo)
        {
            // When this is null, every display flag stays false, the strings stay null and
            // ParentGroups stays null, so UpdateConsentsUI will return at once.
            if (dataForPC != null) //Set PC props
            {
                SetGeneralPCProps(dataForPC);
                SetLogoProps(dataForPC);
                SetTitleProps(dataForPC);
                SetDescriptionTextProps(dataForPC);
                SetPolicyLinkProps(dataForPC);
                SetSDKListProps(dataForPC);
                // Must run before SetGroupsProps, because the groups setter reads
                // PurposeListItemAlwaysActiveLabelTextShow to decide each group's always-active
                // label.
                SetConsentsProps(dataForPC);
                // A missing "groups" key gives a null array, which SetGroupsProps turns into an
                // empty collection rather than null.
                SetGroupsProps(dataForPC?["groups"]?.ToObject<JArray>());
                // Must follow SetGroupsProps, because IsIAB is set only while the groups are being
                // read.
                SetConsentPreferencesTextProps(dataForPC);
                SetVendorListProps(dataForPC);
                SetAcceptAllButtonProps(dataForPC);
                // Must follow SetAcceptAllButtonProps, because it reads AcceptAllButtonShow and
                // overwrites the accept height with one that allows for a shared row.
                SetRejectAllButtonProps(dataForPC);
                SetConfirmChoicesProps(dataForPC);
            }
            if (dsIdInfo != null) //Set DS ID props
                SetDsIdInfoProps(dsIdInfo);
        }

        #endregion

        #region METHODS

        internal void SetGeneralPCProps(JObject data)
        {
            // Unlike the other text values, the background color falls back to an empty string
            // instead of null when the key is missing.
            BackgroundColor = data["backgroundColorCalculated"]?.ToString() ?? string.Empty;
            ShowDividerBar = (data["showDividerBar"]?.ToObject<bool>() ?? false);
            LineBreakColor = data["lineBreakColor"]?.ToString();
            // Read here so that SetGroupsProps can compare it with "IAB2V2" when it decides
            // whether to show vendor counts.
            IabType = data["iabType"]?.ToString();
        }

        internal void SetLogoProps(JObject data)
        {
            PCLogoScreenReader = data["pcLogoScreenReader"]?.ToString();
            LogoShow = (data["logoShow"]?.ToObject<bool>() ?? false);
            LogoURL = data["logoURL"]?.ToString();
        }

        internal void SetTitleProps(JObject data)
        {
            TitleShow = (data["titleShow"]?.ToObject<bool>() ?? false);
            TitleText = data["titleText"]?.ToString();
            // Only an empty title turns the title off. A missing title compares false against the
            // length, so TitleShow keeps the flag from the data.
            if (TitleText?.Length <= 0) TitleShow = false;
            TitleTextColor = data["titleTextColorCalculated"]?.ToString();
            TitleFontSize = data["titleFontSize"]?.ToString();
            TitleTextAlign = data["titleTextAlign"]?.ToString();
        }

        internal void SetDescriptionTextProps(JObject data)
        {
            // The null-conditional chain skips Replace when the key is missing. Otherwise every
            // target="_blank" attribute text is taken out of the description markup.
            DescriptionText = data["descriptionText"]?.ToString()
                                                 .Replace("target=\"_blank\"", "");
            DescriptionShow = (data["descriptionShow"]?.ToObject<bool>() ?? false);
            DescriptionTextColor = data["descriptionTextColorCalculated"]?.ToString();
            DescriptionFontSize = data["descriptionFontSize"]?.ToString();
            DescriptionTextAlign = data["descriptionTextAlign"]?.ToString();
        }

        internal void SetPolicyLinkProps(JObject data)
        {
            string urlString = data["policyLinkURL"]?.ToString();
            if (urlString != null && !urlString.ToLower().StartsWith("http"))
                PolicyLinkUrl = "https://" + data["policyLinkURL"]?.ToString();
            else
                PolicyLinkUrl = data["policyLinkURL"]?.ToString();
            PolicyLinkShow = (data["policyLinkShow"]?.ToObject<bool>() ?? false);
            PolicyLinkText = data["policyLinkText"]?.ToString();
            PolicyLinkTextColor = data["policyLinkTextColorCalculated"]?.ToString();
            PolicyLinkFontSize = data["policyLinkFontSize"]?.ToString();
            PolicyLinkTextAlign = data["policyLinkTextAlign"]?.ToString();
            PolicyLinkAriaLabel = data["policyLinkAriaLabel"]?.ToString();
        }

        internal void SetSDKListProps(JObject data)
        {
            SdkListShow = (data["sdkListShow"]?.ToObject<bool>() ?? false);
            SdkListLabel = data["sdkListLabel"]?.ToString();
        }

        internal void SetConsentPreferencesTextProps(JObject data)
        {
            // This only ever sets the label to true and never resets it. It depends on IsIAB,
            // which SetGroupsProps sets, and on SdkListShow, which SetSDKListProps sets earlier in
            // the constructor.
            if (IsIAB || SdkListShow)
                ShowManageServicesLabel = true;
            SdkListManageServicesLabel = data["sdkListManageServicesLabel"]?.ToString();
            PurposeListTitleShow = (data["purposeListTitleShow"]?.ToObject<bool>() ?? false);
            PurposeListTitleText = data["purposeListTitleText"]?.ToString();
            PurposeListTitleTextColor = data["purposeListTitleTextColorCalculated"]?.ToString();
            PurposeListTitleFontSize = data["purposeListTitleFontSize"]?.ToString();
            PurposeListTitleAlign = data["purposeListTitleAlign"]?.ToString();
        }

        internal void SetVendorListProps(JObject data)
        {
            GeneralVendorListTitle = data["generalVendorListTitle"]?.ToString();
            GeneralVendorListTextColor = data["generalVendorListTextColorCalculated"]?.ToString();
            GeneralVendorListTitleFontSize = data["generalVendorListTitleFontSize"]?.ToString();
        }

        /// <summary>
        /// Always replaces ParentGroups with a new collection, which raises a change notification.
        /// Only top-level groups that pass the type checks below are kept, and they stay in the
        /// order of the input array.
        /// </summary>
        internal void SetGroupsProps(JArray data)
        {
            ParentGroups = new ObservableCollection<ConsentModel>();
            var parentListData = data?.ToObject<List<ConsentModel>>();
            if (parentListData != null)
            {
                // Only items whose IsParent is true are looked at. Child items in the array are
                // not added as separate entries.
                foreach (ConsentModel model in parentListData.Where(item => (item.IsParent == true)))
                {
                    bool shouldShowGroupInList = false;
                    // The rules work like this. A BRANCH is shown only if it has children, so a
                    // BRANCH with a child count of 0 is hidden. A type other than COOKIE and
                    // BRANCH is always shown. A COOKIE is shown if it has first-party cookies or a
                    // child count above 0.
                    if (model.Type == "BRANCH" && model.ChildernCount > 0)
                        shouldShowGroupInList = true; //Show groups with sub groups or groups with cookies (with different UI)
                    else if (model.Type != "COOKIE" && model.Type != "BRANCH")
                        shouldShowGroupInList = true;
                    else if (model.Type == "COOKIE" && model.FirstPartyCookies.Count > 0) //Don't show cookie categories without cookies
                        shouldShowGroupInList = true;
                    else if (model.Type == "COOKIE" && model.ChildernCount > 0) //Consent category with sub cookies list (IAB cookies)
                        shouldShowGroupInList = true;

                    if (shouldShowGroupInList)
                    {
                        #region SET DEFAULT CONTROL STATE FOR CHILD GROUPS (COOKIES)
                        model.UiControlState = model.UiControlState;
                        model.UiControlState_LI = model.UiControlState_LI;
                        #endregion
                        // The label needs both a read-only group and the setting read in
                        // SetConsentsProps. If either is false, the group gets the wider 75/25
                        // split.
                        model.ShowAlwaysActiveLabel = (model.IsReadOnly && PurposeListItemAlwaysActiveLabelTextShow);
                        if (model.ShowAlwaysActiveLabel) //set custom sizes if needed
                        {
                            // A 0.60/0.40 star split gives the second column more room for the
                            // always-active label than the usual 0.75/0.25.
                            model.GridFirstHalf = new Microsoft.Maui.GridLength(0.60, Microsoft.Maui.GridUnitType.Star);
                            model.GridSecondHalf = new Microsoft.Maui.GridLength(.40, Microsoft.Maui.GridUnitType.Star);
                        }
                        else
                        {
                            model.GridFirstHalf = new Microsoft.Maui.GridLength(0.75, Microsoft.Maui.GridUnitType.Star);
                            model.GridSecondHalf = new Microsoft.Maui.GridLength(.25, Microsoft.Maui.GridUnitType.Star);
                        }
                        // A single IAB purpose among the shown groups is enough to set IsIAB for
                        // the whole model. Groups that were filtered out do not count.
                        if (model.IsIabPurpose) IsIAB = true;
                        // The check needs an exact, case-sensitive match on IabType and a
                        // non-empty VendorsCount string. An empty or null count leaves
                        // ShowVendorCount as it was.
                        if (IabType == "IAB2V2" && !string.IsNullOrEmpty(model.VendorsCount))
                            model.ShowVendorCount = true;
                        ParentGroups.Add(model);
                    }
                }
            }
        }

        internal void SetAcceptAllButtonProps(JObject data)
        {
            AcceptAllButtonShow = (data["acceptAllButtonShow"]?.ToObject<bool>() ?? false);
            AcceptAllButtonText = data["acceptAllButtonText"]?.ToString();
            AcceptAllButtonTextColor = data["acceptAllButtonTextColorCalculated"]?.ToString();
            AcceptAllButtonColor = data["acceptAllButtonColorCalculated"]?.ToString();
            AcceptAllButtonBorderRadius = data["acceptAllButtonBorderRadius"]?.ToString();
            // A star size of 0 gives a hidden button no column width, so the reject button can
            // take the whole row.
            AcceptButtonGridSize = AcceptAllButtonShow ? new Microsoft.Maui.GridLength(1, Microsoft.Maui.GridUnitType.Star) : new Microsoft.Maui.GridLength(0, Microsoft.Maui.GridUnitType.Star);
            // Provisional height that assumes full width. For example, a 31-character text gives
            // 70 and a 30-character text gives 42. A null text compares false, so it gets 42.
            AcceptAllButtonCustomHeight = (AcceptAllButtonText?.Length > _textLengthFullWidth) ? _twoLineTextHeight : _oneLineTextHeight;
        }

        internal void SetRejectAllButtonProps(JObject data)
        {
            RejectAllButtonShow = (data["rejectAllButtonShow"]?.ToObject<bool>() ?? false);
            RejectAllButtonText = data["rejectAllButtonText"]?.ToString();
            RejectAllButtonTextColor = data["rejectAllButtonTextColorCalculated"]?.ToString();
            RejectAllButtonColor = data["rejectAllButtonColorCalculated"]?.ToString();
            RejectAllButtonBorderRadius = data["rejectAllButtonBorderRadius"]?.ToString();

            //Handle if accept all button is visible
            if (RejectAllButtonShow && AcceptAllButtonShow) //Both buttons are visible update their sizes
            {
                // Both buttons sit side by side here, so the shorter 18-character limit applies
                // before wrapping. For example, a 25-character text gets 70 here but 42 when shown
                // alone, where the limit is 30.
                RejectAllButtonCustomHeight = (RejectAllButtonText?.Length > _textLengthHalfWidth) ? _twoLineTextHeight : _oneLineTextHeight;
                AcceptAllButtonCustomHeight = (AcceptAllButtonText?.Length > _textLengthHalfWidth) ? _twoLineTextHeight : _oneLineTextHeight;
            }
            else
            {
                // At least one of the two buttons is hidden here, so each keeps the full-width
                // limit of 30. This also sets the accept height again to the value it already got
                // in SetAcceptAllButtonProps.
                RejectAllButtonCustomHeight = (RejectAllButtonText?.Length > _textLengthFullWidth) ? _twoLineTextHeight : _oneLineTextHeight;
                AcceptAllButtonCustomHeight = (AcceptAllButtonText?.Length > _textLengthFullWidth) ? _twoLineTextHeight : _oneLineTextHeight;
            }
            // Works the same way as AcceptButtonGridSize: a star size of 1 when shown and 0 when
            // hidden.
            RejectButtonGridSize = RejectAllButtonShow ? new Microsoft.Maui.GridLength(1, Microsoft.Maui.GridUnitType.Star) : new Microsoft.Maui.GridLength(0, Microsoft.Maui.GridUnitType.Star);
        }

        internal void SetConfirmChoicesProps(JObject data)
        {
            SavePreferencesButtonText = data["savePreferencesButtonText"]?.ToString();
            SavePreferencesButtonTextColor = data["savePreferencesButtonTextColorCalculated"]?.ToString();
            SavePreferencesButtonColor = data["savePreferencesButtonColorCalculated"]?.ToString();
            SavePreferencesButtonFontSize = data["savePreferencesButtonFontSize"]?.ToString();
            SavePreferencesButtonBorderRadius = data["savePreferencesButtonBorderRadius"]?.ToString();
            // Uses the full-width limit, so any text over 30 characters gets the two-line height
            // of 70.
            ConfirmMyChoicesButtonCustomHeight = (SavePreferencesButtonText?.Length > _textLengthFullWidth) ? _twoLineTextHeight : _oneLineTextHeight;
        }

        internal void SetConsentsProps(JObject data)
        {
            PurposeListItemTitleFontSize = data["purposeListItemTitleFontSize"]?.ToString();
            PurposeListItemTitleTextColor = data["purposeListItemTitleTextColorCalculated"]?.ToString();
            PurposeListItemAlwaysActiveLabelTextShow = (data["purposeListItemAlwaysActiveLabelTextShow"]?.ToObject<bool>() ?? false);
            PurposeListItemAlwaysActiveLabelText = data["purposeListItemAlwaysActiveLabelText"]?.ToString();
            PurposeListItemAlwaysActiveLabelColor = data["purposeListItemAlwaysActiveLabelColorCalculated"]?.ToString();
            PurposeListItemAlwaysActiveLabelFontSize = data["purposeListItemAlwaysActiveLabelFontSize"]?.ToString();
            ToggleActiveColor = data["toggleActiveColorCalculated"]?.ToString();
            ToggleInactiveColor = data["toggleInactiveColorCalculated"]?.ToString();
        }

        internal void SetDsIdInfoProps(JObject data)
        {
            // These keys come from the separate data-subject ID object. Names such as "titleText"
            // and "showDividerBar" match keys in the display object but are stored in their own
            // DsIdDetails properties.
            DsIdDetailsShow = (data["show"]?.ToObject<bool>() ?? false);
            DsIdDetailsShowDividerBar = (data["showDividerBar"]?.ToObject<bool>() ?? false);
            DsIdDetailsShowDescription = (data["showDescription"]?.ToObject<bool>() ?? false);
            DsIdDetailsShowTimestamp = (data["showTimestamp"]?.ToObject<bool>() ?? false);
            DsIdDetailsShowNonConsent = (data["showNonConsent"]?.ToObject<bool>() ?? false);
            DsIdDetailsTitleText = data["titleText"]?.ToString();
            DsIdDetailsNotYetConsentedText = data["notYetConsentedText"]?.ToString();
            DsIdDetailsTimestampTitleText = data["timestampTitleText"]?.ToString();
            DsIdDetailsDescriptionText = data["descriptionText"]?.ToString();
            DsIdDetailsTimestampValue = data["timestampValue"]?.ToString();
            DsIdDetailsDsIdValue = data["dsidValue"]?.ToString();
        }

        /// <summary>
        /// Refreshes the toggle states in place on the ConsentModel objects already bound to the
        /// UI, instead of building a new ParentGroups collection.
        /// </summary>
        public void UpdateConsentsUI(JArray newGroups)
        {
            var parentListData = newGroups?.ToObject<List<ConsentModel>>();
            // Does nothing when the new array is null or when ParentGroups was never built because
            // the constructor got no display object.
            if (parentListData == null || ParentGroups == null) return;

            foreach (ConsentModel model in parentListData)
            {
                foreach (ConsentModel existingModel in ParentGroups)
                {
                    // Only the first group with a matching CustomGroupId is updated. Incoming
                    // groups with no match, including those the constructor filtered out, are
                    // ignored, and no group is added or removed.
                    if (existingModel.CustomGroupId == model.CustomGroupId)
                    {
                        // Only the two control-state values are copied. Text, type and layout
                        // fields of the existing group stay as they were.
                        existingModel.UiControlState = model.UiControlState;
                        existingModel.UiControlState_LI = model.UiControlState_LI;
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
