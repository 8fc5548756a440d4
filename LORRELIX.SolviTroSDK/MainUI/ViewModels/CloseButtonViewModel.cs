/*
 * Derives close button display settings from banner JSON. The constructor reads the flags and
 * style values once and exposes them as change-notifying properties for a view to bind. Three
 * boolean keys select at most one of three display modes (icon, text button or link), and the
 * remaining values are copied from the JSON as strings. A null JObject leaves every property at
 * its default of false or null.
 */
using Newtonsoft.Json.Linq;

namespace LORRELIX.SolviTroSDK.MainUI.ViewModels
{
    public class CloseButtonViewModel : ViewModelBase
    {
        #region Private Members

        private string _backgroundColor;
        private string _bannerCloseButtonText;
        private string _closeButtonBorderRadius;
        private string _closeButtonColor;
        private string _closeButtonFontSize;
        private string _closeButtonShow;
        private bool _closeButtonShowAsIcon;
        private bool _closeButtonShowAsLink;
        private bool _closeButtonShowAsTextButton;
        private string _closeButtonText;
        private string _closeButtonTextColor;
        private string _descriptionTextColor;

        #endregion Private Members

        /// <summary>
        /// All properties are assigned here once, and nothing else in the class reads the JSON
        /// again.
        /// </summary>
        public CloseButtonViewModel(JObject bannerData)
        {
            if (bannerData != null)
                SetCloseButtonProps(bannerData);
        }

        #region Public Properties

        /// <summary>
        /// True only for the icon mode; it is set by SetCloseButtonProps and never true together
        /// with the text button or link flags.
        /// </summary>
        public bool CloseButtonShowAsIcon
        {
            get => _closeButtonShowAsIcon;
            set
            {
                _closeButtonShowAsIcon = value;
                OnPropertyChanged();
            }
        }

        public bool CloseButtonShowAsTextButton
        {
            get => _closeButtonShowAsTextButton;
            set
            {
                _closeButtonShowAsTextButton = value;
                OnPropertyChanged();
            }
        }

        public bool CloseButtonShowAsLink
        {
            get => _closeButtonShowAsLink;
            set
            {
                _closeButtonShowAsLink = value;
                OnPropertyChanged();
            }
        }

        public string CloseButtonBorderRadius
        {
            get => _closeButtonBorderRadius;
            set
            {
                _closeButtonBorderRadius = value;
                OnPropertyChanged();
            }
        }

        public string BannerCloseButtonText
        {
            get => _bannerCloseButtonText;
            set
            {
                _bannerCloseButtonText = value;
                OnPropertyChanged();
            }
        }

        public string CloseButtonText
        {
            get => _closeButtonText;
            set
            {
                _closeButtonText = value;
                OnPropertyChanged();
            }
        }

        public string CloseButtonTextColor
        {
            get => _closeButtonTextColor;
            set
            {
                _closeButtonTextColor = value;
                OnPropertyChanged();
            }
        }

        public string CloseButtonFontSize
        {
            get => _closeButtonFontSize;
            set
            {
                _closeButtonFontSize = value;
                OnPropertyChanged();
            }
        }

        public string CloseButtonShow
        {
            get => _closeButtonShow;
            set
            {
                _closeButtonShow = value;
                OnPropertyChanged();
            }
        }

        public string BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                OnPropertyChanged();
            }
        }

        public string CloseButtonColor
        {
            get => _closeButtonColor;
            set
            {
                _closeButtonColor = value;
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

        #endregion Public Properties

        #region private Methods

        private void SetCloseButtonProps(JObject data)
        {
            // A missing key counts as false because of the null-conditional access and ?? false.
            // The text button flag is read from the key closeButtonShowText.
            bool closeButtonShow = data["closeButtonShow"]?.ToObject<bool>() ?? false;
            bool closeButtonShowAsLink = data["closeButtonShowAsLink"]?.ToObject<bool>() ?? false;
            bool closeButtonShowAsTextButton = data["closeButtonShowText"]?.ToObject<bool>() ?? false;

            // The three modes exclude each other. Traced with show=true: link=false and text=false
            // gives icon; link=false and text=true gives text button; link=true and text=true
            // gives link; link=true and text=false gives none of the three. With show=false all
            // three are false.
            CloseButtonShowAsIcon = closeButtonShow && !closeButtonShowAsLink && !closeButtonShowAsTextButton;
            CloseButtonShowAsTextButton = closeButtonShow && !closeButtonShowAsLink && closeButtonShowAsTextButton;
            CloseButtonShowAsLink = closeButtonShow && closeButtonShowAsLink && closeButtonShowAsTextButton;

            // BackgroundColor falls back to an empty string when its key is missing, while the
            // other string properties below become null instead.
            this.BackgroundColor = data["backgroundColorCalculated"]?.ToString() ?? string.Empty;
            this.CloseButtonBorderRadius = data["closeButtonBorderRadius"]?.ToString();
            this.BannerCloseButtonText = data["bannerCloseButtonText"]?.ToString();
            this.CloseButtonText = data["closeButtonText"]?.ToString();
            this.CloseButtonTextColor = data["closeButtonTextColorCalculated"]?.ToString();
            this.CloseButtonFontSize = data["closeButtonFontSize"]?.ToString();
            // CloseButtonShow keeps the raw token text of the same key that fed the boolean above,
            // so it has a value whenever that key exists, even if no display mode was selected.
            this.CloseButtonShow = data["closeButtonShow"]?.ToString();
            this.CloseButtonColor = data["closeButtonColorCalculated"]?.ToString();
            // DescriptionTextColor is read from the title text color key, not from a description
            // key.
            this.DescriptionTextColor = data["titleTextColorCalculated"]?.ToString();
        }

        #endregion private Methods
    }
}
