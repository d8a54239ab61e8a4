/*
 * Lists, reads, uploads, copies, moves, renames and deletes Google Cloud Storage objects, calling
 * CreateClient with the profile for each operation. A name ending in '/' is a folder. Delete and
 * copy check for that suffix and then walk every object under the prefix through EnumerateObjects,
 * making one request per object. Move is a copy followed by a delete, and rename builds its two
 * keys with CloudKeys.Renamed and then moves. The two paging methods read only the first raw
 * response of a listing and return its NextPageToken, so the caller pages by passing that token
 * back.
 */
using App.Core;
using App.Transfers;
using Google.Cloud.Storage.V1;
using Object = Google.Apis.Storage.v1.Data.Object;

namespace App.Storage;

public partial class GcsStorageProvider
{
    /// <summary>
    /// A null size counts as 0 bytes and a missing update time as DateTime.MinValue. The time is
    /// converted to local time, and a name ending in '/' marks a folder.
    /// </summary>
    private static FileEntry ToFileEntry(Object o)
    {
        return new FileEntry
        {
            Name = GetName(o.Name),
            Path = o.Name,
            IsDirectory = o.Name.EndsWith('/'),
            Size = (long)(o.Size ?? 0UL),
            LastModified = o.UpdatedDateTimeOffset?.LocalDateTime ?? DateTime.MinValue
        };
    }

    /// <summary>
    /// The buckets of the project in AccessKey. A connection scoped to one bucket shows only that
    /// bucket.
    /// </summary>
    public async Task<IEnumerable<BucketInfo>> ListBucketsAsync(ConnectionProfile profile)
    {
        // When the profile names a bucket, nothing is asked of the server, so the entry carries
        // only a name, with no region or creation date.
        if (!string.IsNullOrWhiteSpace(profile.BucketName))
        {
            return new[] { new BucketInfo { Name = profile.BucketName } };
        }
        List<BucketInfo> buckets = new List<BucketInfo>();
        await foreach (var bucket in CreateClient(profile).ListBucketsAsync(profile.AccessKey))
        {
            buckets.Add(new BucketInfo
            {
                Name = bucket.Name,
                Region = bucket.Location ?? string.Empty,
                CreationDate = bucket.TimeCreatedDateTimeOffset?.LocalDateTime ?? DateTime.MinValue
            });
        }
        return buckets;
    }

    public Task<IEnumerable<FileEntry>> ListObjectsAsync(ConnectionProfile profile, string bucket, string? prefix = null) =>
        profile.ListAllKeysAsync(this, prefix, bucket, null, false, CancellationToken.None);

    /// <summary>
    /// One folder level: the '/' delimiter turns sub-folders into prefixes. The token is null on
    /// the last page.
    /// </summary>
    public async Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, string prefix, int pageSize, string continuationToken)
    {
        // A null folder lists from the bucket root; "docs" becomes "docs/" so that only objects
        // inside that folder match.
        string folder = string.IsNullOrEmpty(prefix) ? null : EnsureTrailingSlash(prefix);
        ListObjectsOptions options = new ListObjectsOptions
        {
            Delimiter = "/",
            PageSize = pageSize,
            PageToken = string.IsNullOrEmpty(continuationToken) ? null : continuationToken
        };
        List<FileEntry> entries = new List<FileEntry>();
        await using var pages = CreateClient(profile).ListObjectsAsync(bucket, folder, options).AsRawResponses().GetAsyncEnumerator();
        // Only one raw response is read per call. An empty sequence gives no entries and a null
        // token, which ends paging.
        if (!await pages.MoveNextAsync())
        {
            return (entries, null);
        }
        AppendEntries(entries, pages.Current, folder);
        return (entries, pages.Current.NextPageToken);
    }

    public async Task<FileEntry> GetObjectInfoAsync(ConnectionProfile profile, string bucket, string key)
    {
        return ToFileEntry(await CreateClient(profile).GetObjectAsync(bucket, key));
    }

    /// <summary>
    /// A resumable upload in chunks of TransferChunkSize. Returns the stored object's ETag.
    /// </summary>
    public async Task<string> UploadAsync(ConnectionProfile profile, string bucket, string key, Stream content, long length, CancellationToken cancellationToken = default)
    {
        UploadObjectOptions options = new UploadObjectOptions { ChunkSize = TransferChunkSize };
        Object stored = await CreateClient(profile).UploadObjectAsync(bucket, key, null, content, options, cancellationToken);
        return stored.ETag;
    }

    /// <summary>
    /// A key ending in '/' is a folder: every object under it goes, its marker included.
    /// </summary>
    public async Task DeleteObjectAsync(ConnectionProfile profile, string bucket, string key)
    {
        StorageClient client = CreateClient(profile);
        if (!key.EndsWith('/'))
        {
            await client.DeleteObjectAsync(bucket, key);
            return;
        }
        // Each object under the prefix is deleted by its own request. If one request throws, the
        // loop stops and the objects not yet reached remain.
        await foreach (var item in EnumerateObjects(client, bucket, key))
        {
            await client.DeleteObjectAsync(bucket, item.Name);
        }
    }

    public async Task CreateFolderAsync(ConnectionProfile profile, string bucket, string path)
    {
        // The empty stream makes a zero-byte object named path plus '/', which keeps an empty
        // folder visible.
        await CreateClient(profile).UploadObjectAsync(bucket, EnsureTrailingSlash(path), null, new MemoryStream());
    }

    /// <summary>
    /// A key ending in '/' copies the whole folder to the same relative names under the
    /// destination.
    /// </summary>
    public async Task CopyObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey)
    {
        StorageClient client = CreateClient(profile);
        if (!sourceKey.EndsWith('/'))
        {
            await client.CopyObjectAsync(bucket, sourceKey, bucket, destinationKey);
            return;
        }
        await foreach (var item in EnumerateObjects(client, bucket, sourceKey))
        {
            // Example: with sourceKey "a/" and destinationKey "b", "a/x.txt" goes to "b/x.txt",
            // since Retarget drops the first sourceKey.Length characters and prefixes "b/".
            await client.CopyObjectAsync(bucket, item.Name, bucket, CloudKeys.Retarget(item.Name, sourceKey, destinationKey));
        }
    }

    public async Task MoveObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey)
    {
        // The copy completes before anything is deleted, so a failed copy leaves the source whole,
        // while a failed delete leaves both.
        await CopyObjectAsync(profile, bucket, sourceKey, destinationKey);
        await DeleteObjectAsync(profile, bucket, sourceKey);
    }

    public Task RenameObjectAsync(ConnectionProfile profile, string bucket, string path, string oldName, string newName)
    {
        // Example: path "docs", oldName "img/" and newName "pics" move "docs/img/" to "docs/pics/"
        // as a whole folder.
        var (source, target) = CloudKeys.Renamed(path, oldName, newName);
        return MoveObjectAsync(profile, bucket, source, target);
    }

    /// <summary>
    /// Every object of the bucket, from its root and through every folder, a page at a time.
    /// </summary>
    public async Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, int pageSize, string continuationToken, CancellationToken cancellationToken = default)
    {
        // With no delimiter and no prefix the listing is flat, so folder markers and nested
        // objects come back beside the root objects.
        ListObjectsOptions options = new ListObjectsOptions
        {
            PageSize = pageSize,
            PageToken = string.IsNullOrEmpty(continuationToken) ? null : continuationToken
        };
        await using var pages = CreateClient(profile).ListObjectsAsync(bucket, null, options).AsRawResponses().GetAsyncEnumerator(cancellationToken);
        if (!await pages.MoveNextAsync())
        {
            return (new List<FileEntry>(), null);
        }
        // A page without Items gives an empty list rather than null.
        return ((pages.Current.Items ?? new List<Object>()).Select(ToFileEntry).ToList(), pages.Current.NextPageToken);
    }
}
