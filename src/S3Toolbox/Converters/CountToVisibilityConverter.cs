/*
 * Shows an element only when a bound int count is positive.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace S3Toolbox.Converters;

public class CountToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only a boxed int qualifies. Zero, negatives and other numeric types such as long
        // collapse the element.
        if (value is int count)
        {
            return count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        return Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
