using System.Globalization;

namespace App.Transfers;

/// <summary>
/// Human-readable sizes in binary units; the per-second form appends "/s".
/// </summary>
public static class SizeFormatter
{
    private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB", "PB" };

    /// <summary>
    /// A negative size, which the converters use for a value that is not a number, gives an
    /// empty string.
    /// </summary>
    public static string Format(double bytes, bool perSecond = false)
    {
        if (bytes < 0 || double.IsNaN(bytes))
            return string.Empty;

        int unit = 0;
        while (bytes >= 1024 && unit < Units.Length - 1)
        {
            bytes /= 1024;
            unit++;
        }

        string text = unit == 0
            ? bytes.ToString("0", CultureInfo.CurrentCulture) + " " + Units[unit]
            : bytes.ToString("0.##", CultureInfo.CurrentCulture) + " " + Units[unit];
        return perSecond ? text + "/s" : text;
    }
}
