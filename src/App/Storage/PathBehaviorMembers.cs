/*
 * Gives each listed path behaviour the members for combining paths under a root, making folders
 * and, for the unpaged ones, listing a page. Every member forwards either to the behaviour's own
 * CombinePath and EscapeName or to the IStorageOperations passed in. None of them keeps state: the
 * storage, the profile and the bucket come with every call.
 */
using App.Core;
using App.Transfers;

namespace App.Storage;

// The '/' behaviours are rooted at a bucket, so the extra root of CombinePathWithRoot adds nothing
// for them; a folder is made as a zero-length "name/" entry through the storage itself.

public sealed partial class PaginatedProvider
{
    /// <summary>
    /// The root argument is dropped, and the result is whatever CombinePath gives for basePath,
    /// folder and name.
    /// </summary>
    public string CombinePathWithRoot(string root, string basePath, string folder, string name) => CombinePath(basePath, folder, name);

    /// <summary>
    /// The path goes through this behaviour's EscapeName first, so the storage receives the escaped
    /// form rather than the raw path and decides itself how the folder is stored.
    /// </summary>
    public Task EnsureFolderAsync(IStorageOperations storage, ConnectionProfile profile, string bucket, string path) =>
        storage.CreateFolderAsync(profile, bucket, EscapeName(path));
}

public sealed partial class ForwardSlashProvider
{
    public string CombinePathWithRoot(string root, string basePath, string folder, string name) => CombinePath(basePath, folder, name);

    public Task EnsureFolderAsync(IStorageOperations storage, ConnectionProfile profile, string bucket, string path) =>
        storage.CreateFolderAsync(profile, bucket, EscapeName(path));
}

public sealed partial class S3PathBehavior
{
    public string CombinePathWithRoot(string root, string basePath, string folder, string name) => CombinePath(basePath, folder, name);

    public Task EnsureFolderAsync(IStorageOperations storage, ConnectionProfile profile, string bucket, string path) =>
        storage.CreateFolderAsync(profile, bucket, EscapeName(path));
}

// The unpaged behaviours list a whole folder in one call and hand back no continuation token.

public sealed partial class LegacyProvider
{
    public string CombinePathWithRoot(string root, string basePath, string folder, string name) => CombinePath(basePath, folder, name);

    public Task EnsureFolderAsync(IStorageOperations storage, ConnectionProfile profile, string bucket, string path) =>
        storage.CreateFolderAsync(profile, bucket, EscapeName(path));

    /// <summary>
    /// pageSize and token are ignored, so every call returns the whole listing of prefix. The null
    /// token tells the caller there is no further page; asking again would return the same entries.
    /// </summary>
    public async Task<(IEnumerable<FileEntry>, string)> ListPageAsync(IStorageOperations storage, ConnectionProfile profile, string bucket, string prefix, int pageSize, string token) =>
        (await storage.ListObjectsAsync(profile, bucket, prefix), null);
}

public sealed partial class BasicProvider
{
    public string CombinePathWithRoot(string root, string basePath, string folder, string name) => CombinePath(basePath, folder, name);

    public Task EnsureFolderAsync(IStorageOperations storage, ConnectionProfile profile, string bucket, string path) =>
        storage.CreateFolderAsync(profile, bucket, EscapeName(path));

    /// <summary>
    /// This is the same whole-folder listing as LegacyProvider's: one ListObjectsAsync call for the
    /// prefix.
    /// </summary>
    public async Task<(IEnumerable<FileEntry>, string)> ListPageAsync(IStorageOperations storage, ConnectionProfile profile, string bucket, string prefix, int pageSize, string token) =>
        (await storage.ListObjectsAsync(profile, bucket, prefix), null);
}

public sealed partial class PosixPathBehavior
{
    public string CombinePathWithRoot(string root, string basePath, string folder, string name) => CombinePath(basePath, folder, name);

    public Task EnsureFolderAsync(IStorageOperations storage, ConnectionProfile profile, string bucket, string path) =>
        storage.CreateFolderAsync(profile, bucket, EscapeName(path));

    /// <summary>
    /// The prefix is handed to the storage unchanged, with no EscapeName, unlike the path given to
    /// EnsureFolderAsync.
    /// </summary>
    public async Task<(IEnumerable<FileEntry>, string)> ListPageAsync(IStorageOperations storage, ConnectionProfile profile, string bucket, string prefix, int pageSize, string token) =>
        (await storage.ListObjectsAsync(profile, bucket, prefix), null);
}

public sealed partial class WindowsPathBehavior
{
    /// <summary>
    /// Only the listing member of WindowsPathBehavior is given here. It returns the full listing of
    /// the folder from ListObjectsAsync in one piece, and no token.
    /// </summary>
    public async Task<(IEnumerable<FileEntry>, string)> ListPageAsync(IStorageOperations storage, ConnectionProfile profile, string bucket, string prefix, int pageSize, string token) =>
        (await storage.ListObjectsAsync(profile, bucket, prefix), null);
}
