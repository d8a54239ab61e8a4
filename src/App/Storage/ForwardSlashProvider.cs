/*
 * Describes paths in stores that use '/' as the separator. These stores support paging, keep any
 * drive prefix and hide folder modified dates. Listing a page is handed straight to the
 * operations' ListObjectsPageAsync. Names are marked with a suffix taken from the string table.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Core;
using App.Resources;
using App.Transfers;

namespace App.Storage;

public sealed partial class ForwardSlashProvider : IPathCapabilities
{
    public static readonly ForwardSlashProvider Instance = new();
    public char PathSeparator => '/';

    public bool SupportsPagination => true;

    public bool StripDrivePrefix => false;

    public bool ShowFolderModifiedDate => false;

    public string EscapeName(string name)
    {
        // The suffix is appended only when it is missing, so escaping a name twice does not double
        // it.
        if (!name.EndsWith(StringTable.GetString119()))
            return name + StringTable.GetString119();
        return name;
    }

    /// <summary>
    /// Turns backslashes into forward slashes, e.g. "a\b" becomes "a/b".
    /// </summary>
    public string UnescapeName(string name) => name.Replace('\\', '/');

    public string CombinePath(string basePath, string prefix, string name)
    {
        // A null prefix counts as empty, so the result is then just the name plus the suffix.
        var parent = string.IsNullOrEmpty(prefix) ? string.Empty : prefix;
        if (!string.IsNullOrEmpty(parent))
            return parent + name + StringTable.GetString119();
        return name + StringTable.GetString119();
    }

    public Task<(IEnumerable<FileEntry>, string)> ListPageAsync(IStorageOperations operations, ConnectionProfile profile, string bucket, string prefix, int pageSize, string token)
        => operations.ListObjectsPageAsync(profile, bucket, prefix, pageSize, token);
}
