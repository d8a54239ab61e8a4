/*
 * Colors a connection test status. Success, Warning and Error each get a brush parsed from a
 * resource color string; everything else is gray.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using App.Resources;
using S3Toolbox.Models;

namespace S3Toolbox.Converters;

public class TestStatusToBrushConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is ConnectionTestStatus status)
        {
            Color color;
            switch (status)
            {
                case ConnectionTestStatus.Success:
                    // Success shares its color string with the true case of
                    // BoolToSuccessErrorBrushConverter, and Error below shares its false case.
                    color = (Color)ColorConverter.ConvertFromString(StringTable.GetString269());
                    break;
                case ConnectionTestStatus.Warning:
                    color = (Color)ColorConverter.ConvertFromString(StringTable.GetString280());
                    break;
                case ConnectionTestStatus.Error:
                    color = (Color)ColorConverter.ConvertFromString(StringTable.GetString268());
                    break;
                default:
                    // Other enum values, including ones cast from unlisted integers, still get a
                    // new gray brush.
                    color = Colors.Gray;
                    break;
            }

            return new SolidColorBrush(color);
        }

        // Non-status values, null included, return the shared Brushes.Gray instance instead of a
        // new brush.
        return Brushes.Gray;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
