/*
 * Formats progress as "transferred / total", or returns an empty string when both values are zero
 * or negative.
 */
namespace App.Transfers;

public static partial class SizeRangeFormatter
{
    public static string FormatSizeRange(long transferred,
        long total)
    {
        if (transferred <= 0 && total <= 0)
        {
            return string.Empty;
        }

        return $"{FormatSize(transferred)} / {FormatSize(total)}";
    }
}
