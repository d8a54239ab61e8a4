/*
 * Binding converter that shows a GcsAuthMethod as its description text; it converts one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using App.Core;
using S3Toolbox.Models;

namespace S3Toolbox.Converters;

public class GcsAuthMethodToDescriptionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is GcsAuthMethod method)
        {
            return GcsAuthMethodDescriptions.GetDescription(method);
        }

        // Other values fall back to ToString, and null becomes an empty string.
        return value?.ToString() ?? string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Reverse conversion is refused, so only source-to-target bindings work.
        throw new NotSupportedException();
    }
}
