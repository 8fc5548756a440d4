/*
 * Builds the state for a purpose-details screen from a JSON settings object and the consent group
 * the user opened. The constructor copies style strings out of the JSON. It then walks the
 * "groups" array once to pick the opened parent group as CurrentPurpose, collect its qualifying
 * child groups into RequestedPurposes, and decide which bottom links to show. SetGeneralPDProps
 * must run first, because the group walk compares groups against RequestedOptanonGroupId, which it
 * sets. Later, UpdateConsentsUI copies fresh toggle states from a new groups array into the same
 * ConsentModel objects, matched by CustomGroupId.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using Newtonsoft.Json.Linq;
using Microsoft.Maui.Graphics;
using Microsoft.Maui;
using SolviTro;

namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    /// <summary>
    /// Only CurrentPurpose and RequestedPurposes raise change notifications, so changes to the
    /// plain auto-properties after construction are not announced to bindings.
    /// </summary>
    public class PurposeDetailsDataModel : ViewModelBase
    {
        /// <summary>
        /// Replaced on each SetRequestedPurposesProps call; it stays null when the constructor gets
        /// null data.
        /// </summary>
        private ObservableCollection<ConsentModel> _requestedPurposes;
        private ConsentModel _currentPurpose;

        /// <summary>
        /// With null dataForPD nothing is set: strings stay null, flags stay false, and
        /// CurrentPurpose and RequestedPurposes stay null. currentConsent is read only when data is
        /// present; a null one leaves RequestedOptanonGroupId null.
        /// </summary>
        public PurposeDetailsDataModel(JObject dataForPD, ConsentModel currentConsent)
        {
            if (dataForPD != null)
            {
                this.SetGeneralPDProps(dataForPD, currentConsent);
                this.SetRequestedPurposesProps(dataForPD);
                this.SetToggleProps(dataForPD);
                this.SetPurposeListItemProps(dataForPD);
                this.SetPurposeListItemLegIntProps(dataForPD);
                this.SetBottomLinksProps(dataForPD);
            }
        }

        public string BackgroundColor { get; set; }
        public string TitleTextColor { get; set; }
        public string TitleFontSize { get; set; }
        public string TitleTextAlign { get; set; }
        public string DescriptionTextColor { get; set; }
        public string DescriptionFontSize { get; set; }
        public string DescriptionTextAlign { get; set; }
        /// <summary>
        /// Optanon group id of the consent passed to the constructor; it is the key that selects
        /// CurrentPurpose and its children.
        /// </summary>
        public string RequestedOptanonGroupId { get; set; }

        /// <summary>
        /// Set only when a parent group's OptanonGroupId equals RequestedOptanonGroupId; if several
        /// parents match, the last one in the array wins.
        /// </summary>
        public ConsentModel CurrentPurpose
        {
            get => _currentPurpose;
            set
            {
                if (_currentPurpose != value)
                {
                    _currentPurpose = value;
                    this.OnPropertyChanged(nameof(CurrentPurpose));
                }
            }
        }

        /// <summary>
        /// Children of the requested group that pass the type and cookie filters in
        /// SetRequestedPurposesProps, kept in JSON order; the parent itself is never added.
        /// </summary>
        public ObservableCollection<ConsentModel> RequestedPurposes
        {
            get => _requestedPurposes;
            set
            {
                if (_requestedPurposes != value)
                {
                    _requestedPurposes = value;
                    this.OnPropertyChanged(nameof(RequestedPurposes));
                }
            }
        }

        /// <summary>
        /// Becomes true once any group has ShowSDKListLink while the global SDK-list setting is on;
        /// nothing here resets it to false.
        /// </summary>
        public bool ShowSDKListLink { get; set; }
        public bool ShouldShowLegitimateInterestToggleMaster { get; set; }
        public string ToggleActiveColor { get; set; }
        public string ToggleInactiveColor { get; set; }
        public string PurposeListItemConsentText { get; set; }
        public string PurposeListItemTitleFontSize { get; set; }
        public string PurposeListItemTitleTextColor { get; set; }
        public string PurposeListItemAlwaysActiveLabelColor { get; set; }
        public string PurposeListItemAlwaysActiveLabelFontSize { get; set; }
        public string PurposeListItemAlwaysActiveLabelText { get; set; }
        public string PurposeListItemLegitInterestText { get; set; }
        public string PolicyLinkTextColor { get; set; }
        public string PolicyLinkFontSize { get; set; }
        public string PolicyLinkTextAlign { get; set; }
        public string PurposeDetailsLinksSDKListText { get; set; }
        public string PurposeDetailsLinksVendorListText { get; set; }
        public string PurposeDetailsLinksFullLegalText { get; set; }
        /// <summary>
        /// True only when some group allows the SDK-list link and either the opened COOKIE or
        /// BRANCH purpose or one of its listed children has first-party cookies.
        /// </summary>
        public bool ShowSDKListLinkMaster { get; set; }
        public bool ShowIABVendorListLink { get; set; }
        public bool ShowLegalTextLink { get; set; }
        /// <summary>
        /// Narrower than ShowSDKListLinkMaster: it is also false when the opened group itself was
        /// recorded as lacking its own SDK-list link.
        /// </summary>
        public bool IsSdklistVisible { get; set; }
        public bool ShowPolicyLinkAtTop { get; set; }

        internal void SetGeneralPDProps(JObject data, ConsentModel currentConsent)
        {
            // Style keys fall back to an empty string here, while the other setters below leave
            // missing keys as null.
            this.BackgroundColor = data["backgroundColorCalculated"]?.ToString() ?? string.Empty;
            this.TitleTextColor = data["titleTextColorCalculated"]?.ToString() ?? string.Empty;
            this.TitleFontSize = data["titleFontSize"]?.ToString() ?? string.Empty;
            this.DescriptionTextColor = data["descriptionTextColorCalculated"]?.ToString() ?? string.Empty;
            this.DescriptionFontSize = data["descriptionFontSize"]?.ToString() ?? string.Empty;
            this.DescriptionTextAlign = data["descriptionTextAlign"]?.ToString() ?? string.Empty;
            this.TitleTextAlign = data["titleTextAlign"]?.ToString() ?? string.Empty;
            this.RequestedOptanonGroupId = currentConsent?.OptanonGroupId;
        }

        internal void SetRequestedPurposesProps(JObject data)
        {
            this.RequestedPurposes = new ObservableCollection<ConsentModel>();
            var hasIabPurpose = false;
            // Stays true unless a non-IAB group is the opened one. A later IAB group whose parent
            // is the opened one sets it back, so the last matching group in the array decides.
            // Example: requested G1 with groups [non-IAB G1, IAB child of G1] gives false, then
            // true, ending true.
            var ConsentDetailsLinksLegalPosition = true;
            var hasSdkCookies = false;
            // True only for the exact value "legal"; IAB purposes then show their legal
            // description instead of the plain one.
            var descriptionTextLegal = data["purposeDetailsDescriptionDetails"]?.ToString() == "legal";
            var showSdkListLinks = data["purposeDetailsLinksShowSDKList"]?.ToObject<bool>() ?? false;
            var groupsWithoutSdkListLink = new List<string>();
            // Defaults to true and is overridden only when LegIntSettings is present; it gates
            // every group's legitimate-interest toggle below.
            this.ShouldShowLegitimateInterestToggleMaster = true;
            var legIntSettings = data["LegIntSettings"]?.ToObject<LegIntSettings>();
            if (legIntSettings != null)
                this.ShouldShowLegitimateInterestToggleMaster = legIntSettings.PAllowLI;


// custom group id
            var iabV2CustomGroupIdPrefix =
                StringExtensions.getCustomGroupIdPrefix(TELDANIXEnums.IABTCFPrefix.IAB2V2_Prefix.ToString(),
                    TELDANIXEnums.IABTCFVersion.IAB2V2);
            // Group types are compared against these two suffixed forms to decide which groups may
            // show the legitimate-interest toggle; the two prefixes differ only in the version
            // argument.
            var iabV2CustomGroupIdPurposePrefix = $"{iabV2CustomGroupIdPrefix}_PURPOSE";

            var IAB1V2CustomGroupIdPrefix =
                StringExtensions.getCustomGroupIdPrefix(TELDANIXEnums.IABTCFPrefix.IAB2V2_Prefix.ToString(),
                    TELDANIXEnums.IABTCFVersion.IAB1V2);
            var IAB1V2CustomGroupIdPrefixPurposePrefix = $"{IAB1V2CustomGroupIdPrefix}_PURPOSE";

            // If "groups" is absent, RequestedPurposes stays empty and the link flags computed
            // after the loop keep their default of false.
            var groups = data["groups"]?.ToObject<List<ConsentModel>>();
            if (groups != null)
            {
                foreach (var group in groups)
                {
                    // A group gets the toggle only if it allows legitimate-interest opt-out, the
                    // master setting allows it, its type is one of the two purpose forms built
                    // above, and its CustomGroupId is neither of the two listed ids.
                    group.ShowLegIntToggle =
                        group.HasLegIntOptOut &&
                        this.ShouldShowLegitimateInterestToggleMaster &&
                        (group.Type == iabV2CustomGroupIdPurposePrefix || group.Type == IAB1V2CustomGroupIdPrefixPurposePrefix) &&
                        (group.CustomGroupId != "IABV2_1" &&
                         group.CustomGroupId !=
                         "IAB2V2_1"); //Dont show li toggle on stacks(create a model for showing that purpose is stack). IABV2_1 & IAB2V2_1 are hardcoded stack same in UX
                    // Count > 0 on a null list is false through the lifted comparison, so groups
                    // without illustrations hide the link.
                    group.ShowIabIllustrationLink = group?.IabIllustrations?.Count > 0;
                    group.ShowConsentLabel = group.ParentShowSubgroupToggle && group.HasConsentOptOut;
                    // The legal text replaces the description before the replacements below, so
                    // they apply to it as well.
                    if (group.IsIabPurpose && descriptionTextLegal)
                        group.GroupDescription = group.DescriptionLegal;

                    // A newline followed by a space becomes an HTML break, while a plain newline
                    // without the space is left unchanged.
                    group.GroupDescription = group.GroupDescription.Replace("\n ", "<br>");
                    group.GroupDescription =
                        group.GroupDescription.Replace(
                            "target=\"_blank\"", @"");
                    // Groups lacking the link are recorded only while the global setting is on;
                    // IsSdklistVisible later checks the opened group against this list.
                    if (showSdkListLinks) {
                        if(group.ShowSDKListLink) this.ShowSDKListLink = true;
                        else groupsWithoutSdkListLink.Add(group.OptanonGroupId);
                    }
                    if (group.IsIabPurpose)
                    {
                        hasIabPurpose = true;
                        if (group.Parent == this.RequestedOptanonGroupId)
                            ConsentDetailsLinksLegalPosition = true;
                    }
                    else
                    {
                        if (group.OptanonGroupId == this.RequestedOptanonGroupId)
                            ConsentDetailsLinksLegalPosition = false;
                    }

                    // Parent rows get a 10-unit bottom margin and child rows get none.
                    group.MarginBottomParentP = group.IsParent ? new Thickness(0,0,0,10) : new Thickness(0,0,0,0);

                    // Vendor counts appear only on child groups, and only when the settings'
                    // iabType equals the IAB1V2 prefix built above.
                    if (data["iabType"]?.ToString() == IAB1V2CustomGroupIdPrefix && !group.IsParent)
                    {
                        group.ShowVendorCount = true;
                    }

                    if (group.IsParent)
                    {
                        if (group.OptanonGroupId == this.RequestedOptanonGroupId)
                        {
                            // Only parent groups can become CurrentPurpose; a child whose id
                            // equals the requested id is not chosen.
                            this.CurrentPurpose = group;

                            // Only the opened parent's own cookies count here, and
                            // FirstPartyCookies must be non-null for this check.
                            if ((group.Type == "COOKIE" || group.Type == "BRANCH") && group.FirstPartyCookies.Count > 0)
                            {
                                hasSdkCookies = true;
                            }
                        }
                    }
                    else
                    {
                        // For children of the opened group with ParentShowSubgroup on, COOKIE and
                        // BRANCH children need first-party cookies to be listed. The IAB2 and
                        // IAB2V2 purpose and feature types are listed regardless, and count toward
                        // hasSdkCookies only when they have cookies. With ParentShowSubgroup off,
                        // only COOKIE and BRANCH children with cookies are listed.
                        if (group.Parent == this.RequestedOptanonGroupId)
                        {
                            if (group.ParentShowSubgroup)
                            {
                                if ((group.Type == "COOKIE" || group.Type == "BRANCH") &&
                                    group.FirstPartyCookies.Count > 0)
                                {
                                    hasSdkCookies = true;
                                    this.RequestedPurposes.Add(group);
                                }
                                else if (group.Type == "IAB2_PURPOSE" || group.Type == "IAB2_SPL_PURPOSE" ||
                                         group.Type == "IAB2_FEATURE" || group.Type == "IAB2_SPL_FEATURE")
                                {
                                    this.RequestedPurposes.Add(group);
                                    if (group.FirstPartyCookies.Count > 0)
                                    {
                                        hasSdkCookies = true;
                                    }
                                }
                                else if (group.Type == "IAB2V2_PURPOSE" || group.Type == "IAB2V2_SPL_PURPOSE" ||
                                         group.Type == "IAB2V2_FEATURE" || group.Type == "IAB2V2_SPL_FEATURE")
                                {
                                    this.RequestedPurposes.Add(group);
                                    if (group.FirstPartyCookies.Count > 0)
                                    {
                                        hasSdkCookies = true;
                                    }
                                }
                            }
                            else
                            {
                                if ((group.Type == "COOKIE" || group.Type == "BRANCH") &&
                                    group.FirstPartyCookies.Count > 0)
                                {
                                    hasSdkCookies = true;
                                    this.RequestedPurposes.Add(group);
                                }
                            }
                        }
                    }
                }
                // Computed after the loop because each flag depends on all groups. Example: with
                // ShowSDKListLink true but no cookies on the opened purpose or its listed
                // children, the master link stays hidden.
                this.ShowSDKListLinkMaster = this.ShowSDKListLink && hasSdkCookies;
                this.ShowIABVendorListLink = hasIabPurpose && ConsentDetailsLinksLegalPosition;
                // Uses the same IAB condition as the vendor link plus the "user_friendly"
                // description mode; in "legal" mode the IAB descriptions already carry the legal
                // text.
                this.ShowLegalTextLink = data["purposeDetailsDescriptionDetails"]?.ToString() == "user_friendly" &&
                                        hasIabPurpose && ConsentDetailsLinksLegalPosition;
                // Example: with the master flag on and groupsWithoutSdkListLink = [G2], requesting
                // G2 gives false and requesting G1 gives true.
                this.IsSdklistVisible = this.ShowSDKListLinkMaster &&
                                        !groupsWithoutSdkListLink.Contains(this.RequestedOptanonGroupId);
            }
        }


        internal void SetToggleProps(JObject data)
        {
            this.ToggleActiveColor = data["toggleActiveColorCalculated"]?.ToString();
            this.ToggleInactiveColor = data["toggleInactiveColorCalculated"]?.ToString();
        }

        internal void SetPurposeListItemProps(JObject data)
        {
            this.PurposeListItemConsentText = data["purposeListItemConsentText"]?.ToString();
            this.PurposeListItemTitleFontSize = data["purposeListItemTitleFontSize"]?.ToString();
            this.PurposeListItemTitleTextColor = data["purposeListItemTitleTextColorCalculated"]?.ToString();
            this.PurposeListItemAlwaysActiveLabelColor = data["purposeListItemAlwaysActiveLabelColorCalculated"]?.ToString();
            this.PurposeListItemAlwaysActiveLabelFontSize = data["purposeListItemAlwaysActiveLabelFontSize"]?.ToString();
            this.PurposeListItemAlwaysActiveLabelText = data["purposeListItemAlwaysActiveLabelText"]?.ToString();
        }

        internal void SetPurposeListItemLegIntProps(JObject data)
        {
            this.PurposeListItemLegitInterestText = data["purposeListItemLegitInterestText"]?.ToString();
        }

        internal void SetBottomLinksProps(JObject data)
        {
            this.PolicyLinkTextColor = data["policyLinkTextColorCalculated"]?.ToString();
            this.PolicyLinkFontSize = data["policyLinkFontSize"]?.ToString();
            this.PolicyLinkTextAlign = data["policyLinkTextAlign"]?.ToString();
            this.PurposeDetailsLinksSDKListText = data["purposeDetailsLinksSDKListText"]?.ToString();
            this.PurposeDetailsLinksVendorListText = data["purposeDetailsLinksVendorListText"]?.ToString();
            this.PurposeDetailsLinksFullLegalText = data["purposeDetailsLinksFullLegalText"]?.ToString();
            // Any value other than "top", including a missing key, gives false.
            this.ShowPolicyLinkAtTop = data["purposeDetailsLinksPosition"]?.ToString() == "top";
        }

        /// <summary>
        /// Matches groups by CustomGroupId, not OptanonGroupId. It changes the existing
        /// ConsentModel objects in place without replacing CurrentPurpose or the collection, so
        /// neither property raises a change notification here.
        /// </summary>
        public void UpdateConsentsUI(JArray newGroups)
        {
            var updatedGroups = newGroups?.ToObject<List<ConsentModel>>();

            // Each updated group may touch both CurrentPurpose and one requested purpose; groups
            // matching neither are ignored.
            foreach (var updatedGroup in updatedGroups)
            {
                if (updatedGroup.CustomGroupId == this.CurrentPurpose?.CustomGroupId)
                {
                    this.CurrentPurpose.UiControlState = updatedGroup.UiControlState;
                    this.CurrentPurpose.UiControlState_LI = updatedGroup.UiControlState_LI;
                }

                foreach (var purpose in this.RequestedPurposes)
                {
                    if (purpose.CustomGroupId == updatedGroup.CustomGroupId)
                    {
                        purpose.UiControlState = updatedGroup.UiControlState;
                        purpose.UiControlState_LI = updatedGroup.UiControlState_LI;
                        // Stops at the first requested purpose with that id, so a duplicated id
                        // updates only the first one.
                        break;
                    }
                }
            }
        }
    }
}
