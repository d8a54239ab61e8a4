/*
 * Shows a sort-direction marker for a column only while it is the current sort column.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using App.Resources;

namespace S3Toolbox.Converters;

public class SortIndicatorConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Fewer than three bound values show nothing.
        if (values.Length < 3)
        {
            return string.Empty;
        }

        string? column = values[0] as string;
        string? sortColumn = values[1] as string;
        bool ascending = values[2] is bool flag && flag;
        // Values that are not strings become null, so two non-string values count as a match and
        // still show a marker.
        if (column != sortColumn)
        {
            return string.Empty;
        }

        // A non-bool direction counts as descending and takes GetString278.
        if (!ascending)
        {
            return StringTable.GetString278();
        }

        return StringTable.GetString279();
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
