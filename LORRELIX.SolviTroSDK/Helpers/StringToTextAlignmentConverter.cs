/*
 * Binding converter from a text string to a MAUI TextAlignment.
 */
namespace LORRELIX.SolviTroSDK.Helpers
{
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using System;
    using System.Globalization;

    public class StringToTextAlignmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var stringValue = value as string;

            if (stringValue != null)
            {
                // Matching ignores case, so "Center" and "CENTER" both give Center, and "right"
                // maps to End. Null or any other text falls through to Start.
                if (stringValue.ToLower() == "center") return TextAlignment.Center;
                if (stringValue.ToLower() == "right") return TextAlignment.End;

            }

            return Microsoft.Maui.TextAlignment.Start;


        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack returns true whatever the input.
            return true;
        }
    }
}
