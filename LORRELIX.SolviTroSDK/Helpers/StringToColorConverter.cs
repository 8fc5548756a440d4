/*
 * Binding converter from a color string to a MAUI Color through ColorHelper. Null passes through
 * as null, and converting back returns the value's ToString().
 */
namespace LORRELIX.SolviTroSDK.Helpers
{
    using Microsoft.Maui.Controls;
    using System;
    using System.Globalization;

    public class StringToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;

            // A non-null value that is not a string makes this cast throw.
            var colorName = (string)value;
            return cmp.SolviTroSDK.Helpers.ColorHelper.GetColorFromString(colorName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }
}
