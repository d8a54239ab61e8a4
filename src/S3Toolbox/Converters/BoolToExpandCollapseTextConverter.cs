/*
 * Picks one of two resource strings for an expanded flag; it converts one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using App.Resources;

namespace S3Toolbox.Converters;

public class BoolToExpandCollapseTextConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only a boxed true selects GetString267. False, null and non-bool values all fall back to
        // GetString266.
        if (value is bool expanded && expanded)
        {
            return StringTable.GetString267();
        }

        return StringTable.GetString266();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
