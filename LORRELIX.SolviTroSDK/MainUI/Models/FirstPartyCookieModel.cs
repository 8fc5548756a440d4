/*
 * Holds one first-party cookie entry for display, with its texts, group links and toggle flags.
 * Only UiControlState raises change notifications, and only when its value actually changes.
 * Unsaved_UiControlState is a separate plain property that bound views are not notified about.
 */
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using System.ComponentModel;

namespace LORRELIX.SolviTroSDK.MainUI.Models
{
	public class FirstPartyCookieModel : ViewModelBase
	{
		#region PrivateVariables

		private bool _UiControlState;
		#endregion

		public string Name { get; set; }

        public string GroupNameMobile { get; set; }

		public string OptanonGroupId { get; set; }

		public string Parent { get; set; }

		public string SdkId { get; set; }

		public string Description { get; set; }

		public bool ShowToggle { get; set; }

        public bool ShowAlwaysActive { get; set; }

        public bool Unsaved_UiControlState { get; set; }

        public bool UiControlState
        {
            get
            {
				return _UiControlState;

			}
			set
			{
				if (_UiControlState != value)
				{
                    _UiControlState = value;
					OnPropertyChanged(nameof(UiControlState));
				}
            }
		}
	}
}
