/*
 * Holds the data for one consent group as shown on the preference screens: texts, identifiers,
 * parent and child links, cookie and vendor lists, display flags and layout values. Only the two
 * toggle states, UiControlState and UiControlState_LI, raise property change notifications through
 * ViewModelBase. So after the first binding, only they push new values to bound views. Every other
 * member is a plain auto-property that the view reads once when it binds.
 */
using System.Collections.Generic;
using Microsoft.Maui.Graphics;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using System.ComponentModel;
using Thickness = Microsoft.Maui.Thickness;
using GridLength = Microsoft.Maui.GridLength;

namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    public class ConsentModel : ViewModelBase
    {
        #region Private Variables
        /// <summary>
        /// Backing field for UiControlState; it starts false, so a new group shows its toggle off
        /// until the state is set.
        /// </summary>
        private bool _uiControlState;
        /// <summary>
        /// Backing field for UiControlState_LI, the legitimate interest toggle, which also starts
        /// false.
        /// </summary>
        private bool _uiControlState_LI;
        #endregion

        public ConsentModel() { }

        public string GroupNameMobile { get; set; }

        public string GroupDescription { get; set; }

        public string DescriptionLegal { get; set; }

        public string VendorsCount { get; set; }

        // Is the group a read only categoy (like Sensitive data)
        public bool IsReadOnly { get; set; }

        // Is the group a Always Active categoy
        public bool ShowAlwaysActiveLabel { get; set; }
        
        // Controls Toggle On/Off state
        public bool UiControlState
        {
            get { return _uiControlState; }
            set
            {
                // Notifies only on a real change, so assigning the value it already holds raises
                // no event and causes no extra view refresh.
                if (_uiControlState != value)
                {
                    _uiControlState = value;
                    OnPropertyChanged(nameof(UiControlState));
                }
            }
        }

        // Controls Legitimate Interest Toggle On/Off state
        public bool UiControlState_LI
        {
            get { return _uiControlState_LI; }
            set
            {
                // Uses the same change check as UiControlState, so the two toggles notify
                // independently of each other.
                if (_uiControlState_LI != value)
                {
                    _uiControlState_LI = value;
                    OnPropertyChanged(nameof(UiControlState_LI));
                }
            }
        }

        public string CustomGroupId { get; set; }

        public string OptanonGroupId { get; set; }

        public string Type { get; set; }

        public string Parent { get; set; }

        public int ChildernCount { get; set; }

        public bool IsParent { get; set; }

        /// <summary>
        /// Like the other list properties here, this stays null until assigned, so readers must
        /// expect null as well as an empty list.
        /// </summary>
        public List<FirstPartyCookieModel> FirstPartyCookies { get; set; }

        public bool IsIabPurpose { get; set; }

        public bool ShowSDKListLink { get; set; }

        public bool ParentShowSubgroup { get; set; }

        public bool ParentShowSubgroupDescription { get; set; }

        public bool HasConsentOptOut { get; set; }

        public bool ShowConsentLabel { get; set; }

        /// <summary>
        /// Thickness is a struct, so an unset margin is zero on every side.
        /// </summary>
        public Thickness MarginBottomParentP { get; set; }

        public bool ShowVendorCount { get; set; }

        public bool ParentShowSubgroupToggle { get; set; }

        public bool HasLegIntOptOut { get; set; }

        public bool ShowLegIntToggle { get; set; }

        public List<string> IabIllustrations { get; set; }

        public bool ShowIabIllustrationLink { get; set; }

        public bool ShowInPopup { get; set; }

        public bool ShowInPopupNonIAB { get; set; }

        public string Order { get; set; }

        // To determine whether to show subgroups.
        public bool ShowSubgroup { get; set; }

        // To determine whether to show subgroup description.
        public bool ShowSubgroupDescription { get; set; }

        // To determine whether to show subgroup toggle for parent.
        public bool ShowSubgroupToggle { get; set; }

        public string GroupDescriptionOTT { get; set; }

        public string GroupNameOTT { get; set; }

        public string GroupName { get; set; }

        public List<string> GeneralVendorsIds { get; set; }

        public List<string> Hosts { get; set; }

        public string PurposeId { get; set; }

        public string GroupId { get; set; }

        public string Status { get; set; }

        public bool IsDntEnabled { get; set; }

        public bool IsGpcEnabled { get; set; }

        public int SortOrder
        {
            get;
            set;
        }
		
		
		public int ChildernFPCCount { get; set; }

		public int FPCCount { get; set; }
		
		public int Id { get; set; }

		public GridLength GridFirstHalf { get; set; }

		public GridLength GridSecondHalf { get; set; }


	}
}
