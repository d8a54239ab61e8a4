using System;
using System.Globalization;
using System.Windows.Data;

namespace S3Toolbox.Converters;

public partial class FolderModifiedDateConverter
{
    /// <summary>
    /// Values: the entry's LastModified, its IsDirectory flag and the panel's
    /// ShowFolderModifiedDate. A folder's date is blank unless the panel shows folder dates, and
    /// an unknown date (DateTime.MinValue) is always blank.
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values.Length < 3 || values[0] is not DateTime modified || modified == DateTime.MinValue)
            return string.Empty;
        if (values[1] is true && values[2] is not true)
            return string.Empty;
        return modified.ToString("g", culture);
    }
}
