/*
 * Turns one text line of a directory listing into a FileEntry. The line is matched against one
 * compiled pattern, whose groups give the directory flag, the size, the date and the name, and the
 * entry path is made by joining the name onto the parent path. Blank lines, lines with a skipped
 * prefix, lines that fail the pattern and two reserved names all yield null, so callers must
 * filter out null entries.
 */
using System.Text.RegularExpressions;
using App.Resources;

namespace App.Core;

public static partial class ListingParser2
{
    public static global::App.Transfers.FileEntry ParseEntry(string line, string parentPath)
    {
        // Strips a trailing carriage return so that lines split from CRLF text still match the
        // pattern and their names carry no stray '\r'.
        line = line.TrimEnd('\r');
        if (string.IsNullOrWhiteSpace(line) || line.StartsWith(StringTable.GetString115()))
            return null;
        Match match = entryPattern.Match(line);
        if (!match.Success)
            return null;
        string name = match.Groups[4].Value.Trim();
        if (name == StringTable.GetString116() || name == StringTable.GetString117())
            return null;
        bool isDirectory = match.Groups[1].Value == StringTable.GetString118();
        long result;
        // A size group that is not a valid long (empty, non-numeric or overflowing) becomes 0
        // rather than rejecting the line.
        long size = long.TryParse(match.Groups[2].Value, out result) ? result : 0L;
        DateTime modified = ParseDate(match.Groups[3].Value.Trim());
        // Trailing '/' characters are trimmed from the parent before the separator is added, so a
        // parent given with or without a trailing slash yields the same path. An empty or null
        // parent uses its own prefix instead.
        string path = (string.IsNullOrEmpty(parentPath) ? StringTable.GetString120() : parentPath.TrimEnd('/') + StringTable.GetString119()) + name;
        // Directories always get size 0, whatever the size column held.
        return new global::App.Transfers.FileEntry()
        {
            Name = name,
            Path = path,
            IsDirectory = isDirectory,
            Size = isDirectory ? 0L : size,
            LastModified = modified
        };
    }

    private static readonly Regex entryPattern = new Regex(StringTable.GetString123(), RegexOptions.Compiled);
    private static readonly string[] dateFormats = new string[4]
    {
        StringTable.GetString124(), StringTable.GetString125(), StringTable.GetString126(), StringTable.GetString127()
    };

    /// <summary>
    /// Tries each listing date format in turn; a date in none of them gives DateTime.MinValue.
    /// </summary>
    private static DateTime ParseDate(string text)
    {
        return DateTime.TryParseExact(text, dateFormats, System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.AllowWhiteSpaces, out DateTime date) ? date : DateTime.MinValue;
    }
}
