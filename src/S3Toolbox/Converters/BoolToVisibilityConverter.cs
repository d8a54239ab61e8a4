/*
 * Maps a flag to Visible or Collapsed, and inverts the result when the parameter text equals a
 * resource string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using App.Resources;

namespace S3Toolbox.Converters;

public class BoolToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // null and non-bool values count as false.
        bool visible = value is bool flag && flag;
        if (parameter?.ToString() == StringTable.GetString270())
        {
            visible = !visible;
        }

        return visible ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The parameter is ignored here, so Visible maps back to true even when Convert inverted
        // the result.
        return value is Visibility visibility && visibility == Visibility.Visible;
    }
}
