/*
 * Lazily lists the files under a path, pairing each file with a forward-slash folder path that
 * starts with the scanned folder's own name. A single file yields one entry with an empty
 * subfolder, a missing path yields nothing, and a directory yields every file at any depth.
 */
namespace App.Transfers;

internal static class FileEntryScanner
{
    internal static IEnumerable<FileEntry> ScanFiles(string path)
    {
        if (File.Exists(path))
        {
            yield return new FileEntry(path, string.Empty);

            yield break;
        }

        if (!Directory.Exists(path))
        {
            yield break;
        }

        var folderName = Path.GetFileName(path);

        foreach (var file in Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories))
        {
            var relativeDirectory = Path.GetDirectoryName(Path.GetRelativePath(path, file)) ?? string.Empty;
            // Scanning C:\data\photos, the file C:\data\photos\trip\a.jpg gets "photos/trip" and
            // C:\data\photos\b.jpg gets "photos". A path ending in a separator gives an empty
            // folder name.
            var subfolder = string.IsNullOrEmpty(relativeDirectory)
                ? folderName
                : $"{folderName}/{relativeDirectory.Replace('\\', '/')}";

            yield return new FileEntry(file, subfolder);
        }
    }

    internal readonly record struct FileEntry(string FilePath,
        string SubfolderPath);
}
