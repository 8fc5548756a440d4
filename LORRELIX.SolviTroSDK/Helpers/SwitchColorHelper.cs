/*
 * Android-only helper that tints the track of a switch by applying a color filter to the native
 * view's track drawable, with the color resolved from a string by ColorHelper.
 */
namespace LORRELIX.SolviTroSDK.Helpers
{
    using Android.Graphics;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Compatibility.Platform.Android;
    using Microsoft.Maui.Graphics;
    using Microsoft.Maui.Handlers;

    public class SwitchColorHelper
    {

        public static void ModifySwitchColors(ISwitchHandler handler, string color)
        {

            // The color is resolved before the null checks, so an unparsable color string throws
            // even when the handler is null.
            Microsoft.Maui.Graphics.Color nativeColor = cmp.SolviTroSDK.Helpers.ColorHelper.GetColorFromString(color);

            if (handler != null)
            {
                if (handler.PlatformView != null)
                {
                    // From API 29 (Q) the BlendModeColorFilter is used. Older versions take the
                    // PorterDuff overload with the same SrcAtop mode.
                    if ((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.Q)
                    {
                        handler.PlatformView.TrackDrawable!.SetColorFilter(new BlendModeColorFilter(nativeColor.ToAndroid(), Android.Graphics.BlendMode.SrcAtop));
                    }
                    else
                    {
                        handler.PlatformView.TrackDrawable!.SetColorFilter(nativeColor.ToAndroid(), PorterDuff.Mode.SrcAtop);
                    }
                }
            }
        }

        public static void ModifySwitchColors(ISwitchHandler handler, string onColor, string offColor)
        {

        }


    }
}
