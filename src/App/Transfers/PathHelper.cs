/*
 * Converts between a location's root-and-path pair and a single path string for three location
 * styles. ComposePath joins a root and a path, and SplitLocation does the reverse on entered text,
 * returning the root part and the remainder, or null when there is no remainder. Both use the
 * caller's separator. Drive-path locations carry the full path in the remainder rather than only
 * the part after the root, matching ComposePath letting that path replace the root.
 */
namespace App.Transfers;

internal static class PathHelper
{
    internal static string ComposePath(string root, string path, char separator, S3Toolbox.Helpers.LocationStyle style)
    {
        // An empty root gives an empty result for every style, even when path is set.
        if (string.IsNullOrEmpty(root))
        {
            return string.Empty;
        }

        switch (style)
        {
            case S3Toolbox.Helpers.LocationStyle.NamedBucket:
            {
                var separatorText = separator.ToString();
                // Root "bucket" with path "a/b" gives "bucket/a/b". A root that already ends in
                // the separator does not get a second one.
                var prefix = root.EndsWith(separatorText) ? root : root + separatorText;
                return string.IsNullOrEmpty(path) ? prefix : prefix + path;
            }
            case S3Toolbox.Helpers.LocationStyle.DrivePath:
            {
                // Drive paths are absolute, so a non-empty path replaces the root outright.
                return string.IsNullOrEmpty(path) ? root : path;
            }
            default:
            {
                // Other styles ignore a non-empty root: path "x" gives "/x" with '/', and an empty
                // path gives the bare separator.
                var separatorText = separator.ToString();
                return string.IsNullOrEmpty(path) ? separatorText : separatorText + path;
            }
        }
    }

    internal static (string DriveLetter, string? DrivePath) SplitLocation(string location, char separator,
        S3Toolbox.Helpers.LocationStyle style,
        string defaultRoot)
    {
        var trimmed = (location ?? string.Empty).Trim();
        if (trimmed.Length == 0)
        {
            return (string.Empty, null);
        }

        if (style == S3Toolbox.Helpers.LocationStyle.DrivePath)
        {
            // One pair of surrounding double quotes is stripped before the root is read.
            if (trimmed.Length >= 2 && trimmed[0] == '"' && trimmed[^1] == '"')
            {
                trimmed = trimmed[1..^1].Trim();
            }

            trimmed = trimmed.Replace('/', '\\');

            var pathRoot = Path.GetPathRoot(trimmed) ?? string.Empty;
            // Example with '\\' as the separator: D:/Data/ becomes D:\Data\, with root D:\ and
            // rest D:\Data. D:\ alone gives a null rest, because both sides trim to D:.
            var rest = string.Equals(trimmed.TrimEnd(separator), pathRoot.TrimEnd(separator),
                StringComparison.OrdinalIgnoreCase)
                ? null
                : trimmed.TrimEnd(separator);
            return (pathRoot, rest);
        }

        var normalized = trimmed.Replace('/', separator).Replace('\\', separator);

        // With a default root, the whole input is the rest, kept with a trailing separator. A
        // named-bucket location names its bucket first, so it never takes the default root.
        if (style != S3Toolbox.Helpers.LocationStyle.NamedBucket && !string.IsNullOrEmpty(defaultRoot))
        {
            // Input /logs/app gives (defaultRoot, "logs/app/"), and input made only of separators
            // gives (defaultRoot, null).
            var remainder = normalized.TrimStart(separator).Trim();

            if (remainder.Length == 0)
            {
                return (defaultRoot, null);
            }

            return remainder.EndsWith(separator) ? (defaultRoot, remainder) : (defaultRoot, remainder + separator);
        }

        // "bucket/dir/sub" gives ("bucket", "dir/sub/"), while "bucket" or "bucket/" gives
        // ("bucket", null).
        normalized = normalized.TrimStart(separator);
        var index = normalized.IndexOf(separator);
        if (index < 0)
        {
            return (normalized, null);
        }

        var head = normalized[..index];
        var tail = normalized[(index + 1)..].Trim();

        if (tail.Length == 0)
        {
            return (head, null);
        }

        return tail.EndsWith(separator) ? (head, tail) : (head, tail + separator);
    }
}
