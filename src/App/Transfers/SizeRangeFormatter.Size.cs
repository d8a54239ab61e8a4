/*
 * Formats a byte count through SizeFormatter.Format for the size range texts.
 */
namespace App.Transfers;

public static partial class SizeRangeFormatter
{
    private static string FormatSize(long bytes) => SizeFormatter.Format(bytes);
}
