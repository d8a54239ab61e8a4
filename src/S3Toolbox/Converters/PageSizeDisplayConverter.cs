/*
 * Displays a page size, replacing an int zero with a resource string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using App.Resources;

namespace S3Toolbox.Converters;

public class PageSizeDisplayConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only a boxed int 0 is replaced. Other values show their ToString text, and null shows an
        // empty string.
        if (value is int pageSize && pageSize == 0)
        {
            return StringTable.GetString277();
        }

        return value?.ToString() ?? string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
