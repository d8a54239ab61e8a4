/*
 * Negates a flag in both directions, for binding to the opposite of a bool.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace S3Toolbox.Converters;

public class InverseBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool flag)
        {
            return !flag;
        }

        // Non-bool input converts to true here but to false in ConvertBack.
        return true;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool flag)
        {
            return !flag;
        }

        return false;
    }
}
