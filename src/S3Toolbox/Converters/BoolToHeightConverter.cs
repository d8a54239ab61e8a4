/*
 * Maps an expanded flag to a height: the parsed parameter when true, otherwise 40.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace S3Toolbox.Converters;

public class BoolToHeightConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // TryParse uses the current culture. True with "200" gives 200, while a missing or
        // unparsable parameter gives 40 even when the flag is true.
        if (value is bool expanded && parameter is string text && double.TryParse(text, out double height))
        {
            return expanded ? height : 40d;
        }

        return 40d;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
