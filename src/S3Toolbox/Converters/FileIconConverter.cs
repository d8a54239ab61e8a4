/*
 * Picks an icon resource string for a listing row, telling files from folders and drives from
 * other buckets.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using App.Core;
using App.Resources;
using App.Transfers;

namespace S3Toolbox.Converters;

public class FileIconConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is FileEntry entry)
        {
            // Files take GetString272 and directories take GetString273.
            if (!entry.IsDirectory)
            {
                return StringTable.GetString272();
            }

            return StringTable.GetString273();
        }

        if (value is BucketInfo bucket)
        {
            // Non-drive buckets take GetString274 and drives take GetString275.
            if (!bucket.IsDrive)
            {
                return StringTable.GetString274();
            }

            return StringTable.GetString275();
        }

        // Unrecognized values, null included, get the same string as a plain file.
        return StringTable.GetString272();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
