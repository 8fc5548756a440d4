/*
 * Holds the styling and the filter options for a filter screen over SDK items. The constructor
 * takes a JSON configuration, an origin marker and the current filter options. InitialSetup must
 * then be called to copy colours, texts and sizes out of the JSON into bindable properties, and it
 * reads one set of keys for the vendor-list origin and another for the PC origin. Each property
 * setter raises a change notification, so the view refreshes as InitialSetup assigns values. Taps
 * arrive through the SdkTapped command, which flips the IsSelected flag of the matching entry in
 * FilterOptions.
 */
using Newtonsoft.Json.Linq;
using LORRELIX.SolviTroSDK.MainUI.Models;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace LORRELIX.SolviTroSDK.MainUI.ViewModels
{
    public class SdkFiltersViewModel : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// These are the two values InitialSetup compares the origin string against; any other
        /// origin leaves every styling property unset.
        /// </summary>
        private const string _fromVendorList = "fromVendorList";
        private const string _fromPC = "fromPC";

        #endregion

        #region Properties

        /// <summary>
        /// Only InitialSetup reads this configuration; when it is null, no property is assigned.
        /// </summary>
        private JObject _data;
        private string _from;
        private string _applyChangesBackgroundColor;
        private string _applyChangesCornerRadius;
        private string _applyChangesFontSize;
        private string _applyChangesTextColor;
        private string _applyFiltersText;
        private string _backgroundColor;
        private string _cancelButtonText;
        private string _descriptionTextColor;
        private string _lineBreakColor;
        private string _textFontSize;
        private string _textsFontColor;

        public string BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        public string CancelButtonText
        {
            get => _cancelButtonText;
            set
            {
                _cancelButtonText = value;
                OnPropertyChanged(nameof(CancelButtonText));
            }
        }

        public string TextsFontSize
        {
            get => _textFontSize;
            set
            {
                _textFontSize = value;
                OnPropertyChanged(nameof(TextsFontSize));
            }
        }

        public string ApplyFiltersText
        {
            get => _applyFiltersText;
            set
            {
                _applyFiltersText = value;
                OnPropertyChanged(nameof(ApplyFiltersText));
            }
        }

        public string TextsFontColor
        {
            get => _textsFontColor;
            set
            {
                _textsFontColor = value;
                OnPropertyChanged(nameof(TextsFontColor));
            }
        }

        /// <summary>
        /// Entries here are toggled in place by PurposeOnToggle rather than replaced, and
        /// reassigning the collection itself raises no property notification.
        /// </summary>
        public ObservableCollection<FilterOptionModel> FilterOptions { get; set; }

        public string ApplyChangesTextColor
        {
            get => _applyChangesTextColor;
            set
            {
                _applyChangesTextColor = value;
                OnPropertyChanged(nameof(ApplyChangesTextColor));
            }
        }

        public string ApplyChangesBackgroundColor
        {
            get => _applyChangesBackgroundColor;
            set
            {
                _applyChangesBackgroundColor = value;
                OnPropertyChanged(nameof(ApplyChangesBackgroundColor));
            }
        }

        public string ApplyChangesFontSize
        {
            get => _applyChangesFontSize;
            set
            {
                _applyChangesFontSize = value;
                OnPropertyChanged(nameof(ApplyChangesFontSize));
            }
        }

        public string ApplyChangesCornerRadius
        {
            get => _applyChangesCornerRadius;
            set
            {
                _applyChangesCornerRadius = value;
                OnPropertyChanged(nameof(ApplyChangesCornerRadius));
            }
        }

        public string LineBreakColor
        {
            get => _lineBreakColor;
            set
            {
                _lineBreakColor = value;
                OnPropertyChanged(nameof(LineBreakColor));
            }
        }

        public string DescriptionTextColor
        {
            get => _descriptionTextColor;
            set
            {
                _descriptionTextColor = value;
                OnPropertyChanged(nameof(DescriptionTextColor));
            }
        }

        /// <summary>
        /// A new Command wrapping PurposeOnToggle is created on every read of this property, and
        /// the tapped item arrives as the command parameter.
        /// </summary>
        public ICommand SdkTapped => new Command(parameter => PurposeOnToggle(parameter));

        #endregion
        #region Constructor
        /// <summary>
        /// filtersApplied is copied into a new ObservableCollection, so later adds or removes on
        /// the caller's list do not reach FilterOptions, and a null list makes that constructor
        /// throw. Nothing is styled until InitialSetup runs.
        /// </summary>
        public SdkFiltersViewModel(JObject data, List<FilterOptionModel> filtersApplied, string from)
        {
            _data = data;
            _from = from;
            FilterOptions = new ObservableCollection<FilterOptionModel>(filtersApplied);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Each key is read with a null-conditional ToString and falls back to an empty string, so
        /// a missing key yields "" rather than null. For example, data without "lineBreakColor"
        /// sets LineBreakColor to "".
        /// </summary>
        public void InitialSetup()
        {
            // The vendor-list branch reads the vendor-list background and list-item title keys.
            // The PC branch below reads the general background, the sdklist-prefixed texts and the
            // purpose-list keys. The save-button, line-break and description keys are the same in
            // both branches.
            if (_data != null && _from == _fromVendorList)
            {
                BackgroundColor = _data["vendorListBackgroundColorCalculated"]?.ToString() ?? string.Empty;
                CancelButtonText = _data["cancelFiltersText"]?.ToString() ?? string.Empty;
                ApplyFiltersText = _data["applyFiltersText"]?.ToString() ?? string.Empty;
                TextsFontColor = _data["listItemTitleTextColorCalculated"]?.ToString() ?? string.Empty;
                ApplyChangesTextColor = _data["savePreferencesButtonTextColorCalculated"]?.ToString() ?? string.Empty;
                ApplyChangesBackgroundColor = _data["savePreferencesButtonColorCalculated"]?.ToString() ?? string.Empty;
                ApplyChangesFontSize = _data["savePreferencesButtonFontSize"]?.ToString() ?? string.Empty;
                ApplyChangesCornerRadius = _data["savePreferencesButtonBorderRadius"]?.ToString() ?? string.Empty;
                TextsFontSize = _data["listItemTitleFontSize"]?.ToString() ?? string.Empty;
                LineBreakColor = _data["lineBreakColor"]?.ToString() ?? string.Empty;
                DescriptionTextColor = _data["descriptionTextColorCalculated"]?.ToString() ?? string.Empty;
            }
            else if (_data != null && _from == _fromPC)
            {
                BackgroundColor = _data["backgroundColorCalculated"]?.ToString() ?? string.Empty;
                CancelButtonText = _data["sdklistCancelFiltersText"]?.ToString() ?? string.Empty;
                ApplyFiltersText = _data["sdklistApplyFiltersText"]?.ToString() ?? string.Empty;
                TextsFontColor = _data["purposeListItemTitleTextColorCalculated"]?.ToString() ?? string.Empty;
                ApplyChangesTextColor = _data["savePreferencesButtonTextColorCalculated"]?.ToString() ?? string.Empty;
                ApplyChangesBackgroundColor = _data["savePreferencesButtonColorCalculated"]?.ToString() ?? string.Empty;
                ApplyChangesFontSize = _data["savePreferencesButtonFontSize"]?.ToString() ?? string.Empty;
                ApplyChangesCornerRadius = _data["savePreferencesButtonBorderRadius"]?.ToString() ?? string.Empty;
                TextsFontSize = _data["purposeListTitleFontSize"]?.ToString() ?? string.Empty;
                LineBreakColor = _data["lineBreakColor"]?.ToString() ?? string.Empty;
                DescriptionTextColor = _data["descriptionTextColorCalculated"]?.ToString() ?? string.Empty;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Finds the option in FilterOptions with the same OptanonGroupId as the tapped item and
        /// sets its IsSelected to the opposite of the tapped item's state. A parameter of any other
        /// type is ignored.
        /// </summary>
        internal void PurposeOnToggle(object parameter)
        {
            if (parameter is FilterOptionModel sdkSelected)
            {
                FilterOptionModel sdk = FilterOptions.FirstOrDefault(sdk => sdk.OptanonGroupId == sdkSelected.OptanonGroupId);
                sdk.IsSelected = !sdkSelected.IsSelected;
            }
        }

        #endregion

        #endregion
    }
}
