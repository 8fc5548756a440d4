/*
 * Prepares the detail view for one consent purpose. The constructor takes the preference center
 * JSON and the selected ConsentModel, stores the purpose, and copies text, color, font size and
 * alignment values from the JSON into bindable string properties. It then wraps the purpose's
 * IabIllustrations in IndexedItem records that carry each entry's position and whether it is the
 * last one, so a list view can style items by their place. When the purpose is null, nothing is
 * set and every property stays null.
 */
using Newtonsoft.Json.Linq;
using LORRELIX.SolviTroSDK.MainUI.Models;
using System.Collections.Generic;

namespace LORRELIX.SolviTroSDK.MainUI.ViewModels
{
    public class PCDetailsLegalViewModel : ViewModelBase
    {
        #region Private Members

        private string _backgroundColor;
        private string _descriptionFontSize;
        private string _descriptionTextAlign;
        private string _descriptionTextColor;
        /// <summary>
        /// Built by InitializeIabIllustrationsWithIndex; once setup has run it is an empty list
        /// rather than null, even when the purpose has no illustrations.
        /// </summary>
        private List<IndexedItem<string>> _iabIllustrationsWithIndex;
        private string _pcIllusText;
        private ConsentModel _purposeDetails;
        private string _purposeListItemTitleFontSize;
        private string _purposeListItemTitleTextColor;
        private string _titleFontSize;
        private string _titleTextAlign;
        private string _titleTextColor;

        #endregion Private Members

        /// <summary>
        /// Only the purpose is null-checked. dataForPC is indexed directly afterwards, so it has to
        /// be non-null whenever a purpose is passed.
        /// </summary>
        public PCDetailsLegalViewModel(JObject dataForPC, ConsentModel PCDetailsLegalData)
        {
            if (PCDetailsLegalData != null)
                SetPCDetailsLegalData(dataForPC, PCDetailsLegalData);
        }

        #region Public Properties

        public ConsentModel PurposeDetails
        {
            get => _purposeDetails;
            set
            {
                _purposeDetails = value;
                OnPropertyChanged();
            }
        }

        public List<IndexedItem<string>> IabIllustrationsWithIndex
        {
            get => _iabIllustrationsWithIndex;
            set
            {
                _iabIllustrationsWithIndex = value;
                OnPropertyChanged();
            }
        }

        #region UI Props

        public string BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                OnPropertyChanged();
            }
        }

        public string TitleTextColor
        {
            get => _titleTextColor;
            set
            {
                _titleTextColor = value;
                OnPropertyChanged();
            }
        }

        public string TitleFontSize
        {
            get => _titleFontSize;
            set
            {
                _titleFontSize = value;
                OnPropertyChanged();
            }
        }

        public string TitleTextAlign
        {
            get => _titleTextAlign;
            set
            {
                _titleTextAlign = value;
                OnPropertyChanged();
            }
        }

        public string DescriptionTextColor
        {
            get => _descriptionTextColor;
            set
            {
                _descriptionTextColor = value;
                OnPropertyChanged();
            }
        }

        public string DescriptionFontSize
        {
            get => _descriptionFontSize;
            set
            {
                _descriptionFontSize = value;
                OnPropertyChanged();
            }
        }

        public string DescriptionTextAlign
        {
            get => _descriptionTextAlign;
            set
            {
                _descriptionTextAlign = value;
                OnPropertyChanged();
            }
        }

        public string PurposeListItemTitleTextColor
        {
            get => _purposeListItemTitleTextColor;
            set
            {
                _purposeListItemTitleTextColor = value;
                OnPropertyChanged();
            }
        }

        public string PurposeListItemTitleFontSize
        {
            get => _purposeListItemTitleFontSize;
            set
            {
                _purposeListItemTitleFontSize = value;
                OnPropertyChanged();
            }
        }

        public string PCIllusText
        {
            get => _pcIllusText;
            set
            {
                _pcIllusText = value;
                OnPropertyChanged();
            }
        }

        #endregion UI Props

        #endregion Public Properties

        #region Private Methods

        private void SetPCDetailsLegalData(JObject dataForPC, ConsentModel purposeSelected)
        {
            // Initialize the PurposeDetails with the selected purpose data
            PurposeDetails = purposeSelected;
            // PCIllusText and every UI value below fall back to an empty string when the key is
            // absent, so after setup no string property is null.
            PCIllusText = dataForPC["PCIllusText"]?.ToString() ?? string.Empty;

            // Set UI properties from dataForPC
            BackgroundColor = dataForPC["backgroundColorCalculated"]?.ToString() ?? string.Empty;
            TitleTextColor = dataForPC["titleTextColorCalculated"]?.ToString() ?? string.Empty;
            TitleTextAlign = dataForPC["titleTextAlign"]?.ToString() ?? string.Empty;
            TitleFontSize = dataForPC["titleFontSize"]?.ToString() ?? string.Empty;
            DescriptionTextColor = dataForPC["descriptionTextColorCalculated"]?.ToString() ?? string.Empty;
            DescriptionFontSize = dataForPC["descriptionFontSize"]?.ToString() ?? string.Empty;
            DescriptionTextAlign = dataForPC["descriptionTextAlign"]?.ToString() ?? string.Empty;
            PurposeListItemTitleTextColor = dataForPC["purposeListItemTitleTextColorCalculated"]?.ToString() ?? string.Empty;
            PurposeListItemTitleFontSize = dataForPC["purposeListItemTitleFontSize"]?.ToString() ?? string.Empty;

            // Initialize IabIllustrationsWithIndex
            InitializeIabIllustrationsWithIndex();
        }

        /// <summary>
        /// Must run after PurposeDetails is set, because it reads the illustrations from that
        /// property; the call order in SetPCDetailsLegalData keeps this.
        /// </summary>
        private void InitializeIabIllustrationsWithIndex()
        {
            // The new list is assigned before it is filled, so the setter's single PropertyChanged
            // fires while the list is still empty. The Add calls that follow raise no notification
            // of their own.
            IabIllustrationsWithIndex = new List<IndexedItem<string>>();
            // A null purpose or a null illustration list gives a count of zero and leaves the list
            // empty.
            int count = PurposeDetails?.IabIllustrations?.Count ?? 0;

            for (int i = 0; i < count; i++)
            {
                // Example with three illustrations: indexes 0, 1 and 2 are produced, and
                // IsLastItem is true only for index 2 because count - 1 is 2. With one item, index
                // 0 is both the first and the last.
                IabIllustrationsWithIndex.Add(new IndexedItem<string>
                {
                    Index = i,
                    Item = PurposeDetails.IabIllustrations[i],
                    IsLastItem = (i == count - 1)
                });
            }
        }

        #endregion Private Methods
    }
}
