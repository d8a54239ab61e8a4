using App.Transfers;

namespace App.Storage;

/// <summary>
/// Key rules the object stores share: '/' separates folders, a folder is the key prefix that ends
/// in '/', and an empty folder is kept as a zero-byte object of that name.
/// </summary>
internal static class CloudKeys
{
    /// <summary>
    /// A null or empty prefix is the bucket root; any other prefix gets a trailing '/' when it
    /// lacks one, so "docs" does not also match "docs2/".
    /// </summary>
    public static string FolderPrefix(string? prefix) =>
        string.IsNullOrEmpty(prefix) ? string.Empty : prefix.EndsWith('/') ? prefix : prefix + "/";

    public static string NameOf(string key) => key.TrimEnd('/').Split('/').Last();

    /// <summary>
    /// Folders carry no size or timestamp; their path is the prefix without its trailing '/'.
    /// </summary>
    public static FileEntry FolderEntry(string prefix) => new FileEntry
    {
        Name = NameOf(prefix),
        Path = prefix.TrimEnd('/'),
        IsDirectory = true,
        LastModified = DateTime.MinValue
    };

    public static FileEntry ObjectEntry(string key, long size, DateTime lastModified) => new FileEntry
    {
        Name = NameOf(key),
        Path = key,
        IsDirectory = key.EndsWith('/'),
        Size = size,
        LastModified = lastModified
    };

    /// <summary>
    /// Where an object under a copied or moved folder lands: the same relative key under the
    /// destination folder.
    /// </summary>
    public static string Retarget(string key, string sourceFolder, string destinationFolder) =>
        FolderPrefix(destinationFolder) + key[sourceFolder.Length..];

    /// <summary>
    /// The keys of a rename inside one folder. A folder (old name ending in '/') keeps its
    /// trailing '/' under the new name, so its objects move as a whole.
    /// </summary>
    public static (string Source, string Target) Renamed(string? folder, string oldName, string newName)
    {
        string source = FolderPrefix(folder) + oldName;
        return (source, FolderPrefix(folder) + (source.EndsWith('/') ? FolderPrefix(newName) : newName));
    }
}
