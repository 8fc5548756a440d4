/*
 * Tints a switch's track through SwitchColorHelper, passing the switch's handler and its OnColor
 * as ARGB hex. The platform effect tints when it attaches and again whenever IsToggled changes.
 * Only a switch that is on and has an OnColor is tinted.
 */
using System.ComponentModel;
using LORRELIX.SolviTroSDK.Helpers;
using Microsoft.Maui.Controls.Platform;
using Microsoft.Maui.Handlers;

namespace LORRELIX.SolviTroSDK.Effects
{
    /// <summary>Colours a switch's track with its OnColor while it is on.</summary>
    public class ChangeColorSwitchEffect : RoutingEffect
    {
    }

    public class ChangeColorSwitchPlatformEffect : PlatformEffect
    {
        protected override void OnAttached() => Tint();

        /// <summary>
        /// Detaching changes no colours.
        /// </summary>
        protected override void OnDetached()
        {
        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);
            // Other property changes, OnColor included, do not re-tint.
            if (args.PropertyName == Switch.IsToggledProperty.PropertyName) Tint();
        }

        private void Tint()
        {
            if (Element is Switch { IsToggled: true, OnColor: not null } toggle)
                SwitchColorHelper.ModifySwitchColors(toggle.Handler as ISwitchHandler, toggle.OnColor.ToArgbHex());
        }
    }
}
