/*
 * Binding converter that yields true for a string with at least one character and false for null,
 * empty or non-string values. Converting back always yields false.
 */
namespace LORRELIX.SolviTroSDK.Helpers
{
    using System;
    using System.Globalization;
    using Microsoft.Maui.Controls;

    public class StringToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var stringValue = value as string;
            // A whitespace-only string such as " " counts as true.
            return !string.IsNullOrEmpty(stringValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is not needed for one-way binding.
            return false;
        }
    }


}
