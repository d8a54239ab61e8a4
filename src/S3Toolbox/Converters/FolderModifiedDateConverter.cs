/*
 * Multi-value converter whose reverse conversion always throws NotSupportedException, so its
 * bindings flow only from source to target.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace S3Toolbox.Converters;

public partial class FolderModifiedDateConverter : IMultiValueConverter
{
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
