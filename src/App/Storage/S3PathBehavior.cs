/*
 * Supplies the S3 form of the path rules: forward slashes, folder keys that end in a slash, and
 * listing in pages where each call returns a continuation token for the next one. Folder entries
 * carry no modification date.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Core;
using App.Transfers;

namespace App.Storage;

/// <summary>
/// Path behaviour for S3-compatible object storage.
/// Uses forward-slash paths, supports continuation-token pagination,
/// and has no modification date for synthetic folder entries.
/// </summary>
public sealed partial class S3PathBehavior : IPathCapabilities
{
    public static readonly S3PathBehavior Instance = new();

    public char PathSeparator => '/';

    public bool SupportsPagination => true;

    public bool StripDrivePrefix => false;

    public bool ShowFolderModifiedDate => false;

    public string EscapeName(string path)
    {
        // Adds the trailing slash only once, so "img" and "img/" both become "img/".
        return path.EndsWith('/') ? path : path + '/';
    }

    public string? UnescapeName(string path)
    {
        return path.Replace('\\', '/');
    }

    public string CombinePath(string bucket, string? currentPath, string name)
    {
        // currentPath is joined without adding a separator, so it must already end in '/':
        // currentPath "docs/" and name "img" give "docs/img/", and a null or empty currentPath
        // gives "img/".
        string prefix = string.IsNullOrEmpty(currentPath) ? string.Empty : currentPath;
        return string.IsNullOrEmpty(prefix) ? name + '/' : prefix + name + '/';
    }

    public Task<(IEnumerable<FileEntry>, string?)> ListPageAsync(
        IStorageOperations listing, ConnectionProfile credentials, string bucket, string prefix, int maxEntries, string? token)
    {
        // Passes the caller's token through unchanged, and the second tuple item is the token for
        // the next page.
        return listing.ListObjectsPageAsync(credentials, bucket, prefix, maxEntries, token);
    }
}
