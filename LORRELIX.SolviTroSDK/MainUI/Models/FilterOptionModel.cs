using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using System.ComponentModel;

namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    /// <summary>
    /// One entry in the vendor filter list. IsSelected raises a change notification so the filter
    /// screen's checkboxes stay in sync.
    /// </summary>
    public class FilterOptionModel : ViewModelBase
    {
        private bool _isSelected;

        public string Type { get; set; }

        /// <summary>
        /// Category Key, defined in $IABGroupsPrefixData and $filterData objects
        /// </summary>
        public int KeyId { get; set; }

        /// <summary>
        /// Category OptanonGroupId
        /// Examples: O2O takes Features (ie, F1, F2, etc.), Purpose (ie, P1, P2, etc) 
        /// </summary>
        public string OptanonGroupId { get; set; }

        /// <summary>
        /// Parent category OptanonGroupId
        /// For O2O, parent categories are: Features, SpecialFeatures(SF), Purpose(P), SpecialPurpose (SP)
        /// </summary>
        public string Parent { get; set; }

        public bool IsParent { get; set; }

        public string GroupNameMobile { get; set; }

        public bool IsSelected
        {
            get 
            {
                return _isSelected;
            }

            set 
            {
                // Only a real change raises the notification, so setting the same value many times
                // does not redraw the list.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }
    }
}
