/*
 * Turns a color string into a MAUI Color. Any string containing '#', such as "#FF0000", goes to
 * Color.FromArgb, and any other, such as "Red", goes through ColorTypeConverter.
 */
namespace cmp.SolviTroSDK.Helpers
{
    using Microsoft.Maui.Graphics.Converters;
    using Microsoft.Maui.Graphics;

    public class ColorHelper
    {
        public static Microsoft.Maui.Graphics.Color GetColorFromString(string colorName)
        {
            ColorTypeConverter converter = new ColorTypeConverter();

            // A null colorName throws here.
            if (colorName.Contains("#"))
            {
                return Microsoft.Maui.Graphics.Color.FromArgb(colorName);
            }
            else
            {
                return (Microsoft.Maui.Graphics.Color)converter.ConvertFromInvariantString(colorName);
            }
        }
    }
}
