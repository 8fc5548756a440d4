/*
 * Inverts a boolean for MAUI bindings in both directions, since negation undoes itself; any
 * non-bool value, including null, is returned unchanged.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace LORRELIX.SolviTroSDK.Helpers;

public class BoolNegationConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is bool original ? !original : value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is bool original ? !original : value;
    }
}
