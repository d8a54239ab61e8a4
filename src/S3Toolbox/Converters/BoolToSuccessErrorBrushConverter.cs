/*
 * Turns a success flag into a brush whose color is parsed from a resource string; non-bool values
 * get gray.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using App.Resources;

namespace S3Toolbox.Converters;

public class BoolToSuccessErrorBrushConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool success)
        {
            if (!success)
            {
                // A new brush is built on every call, and ConvertFromString throws if the resource
                // text is not a valid color.
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString(StringTable.GetString268()));
            }

            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(StringTable.GetString269()));
        }

        return Brushes.Gray;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
