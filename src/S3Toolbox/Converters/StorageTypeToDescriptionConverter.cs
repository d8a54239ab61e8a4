/*
 * Binding converter that shows a StorageType as its description text; it converts one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using App.Transfers;
using S3Toolbox.Models;

namespace S3Toolbox.Converters;

public class StorageTypeToDescriptionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is StorageType type)
        {
            return StorageTypeDescriptions.GetDescription(type);
        }

        // Other values fall back to ToString, and null becomes an empty string.
        return value?.ToString() ?? string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A two-way binding fails here when it writes back.
        throw new NotSupportedException();
    }
}
