/*
 * Formats a numeric byte count as size text through SizeFormatter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using App.Resources;
using App.Transfers;

namespace S3Toolbox.Converters;

public class BytesToReadableSizeConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only long, double, float and int are read. Null, decimal, strings and other types become
        // -1 before formatting.
        double size = value switch
        {
            long longValue => longValue,
            double doubleValue => doubleValue,
            float floatValue => floatValue,
            int intValue => intValue,
            _ => -1d
        };

        // The flag passed on is true only when the parameter text equals a resource string.
        return SizeFormatter.Format(size, parameter?.ToString() == StringTable.GetString271());
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
