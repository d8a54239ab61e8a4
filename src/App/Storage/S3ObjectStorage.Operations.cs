using FluentFTP;
using App.Core;
using App.Transfers;

namespace App.Storage;

/// <summary>
/// Each call connects its own client and holds one slot of the login's semaphore while it runs,
/// so at most MaxConnections calls reach one server at once. The server is one pseudo bucket, its
/// root, and keys are paths from that root.
/// </summary>
public partial class S3ObjectStorage
{
    /// <summary>
    /// Connecting checks the login before the one bucket is shown.
    /// </summary>
    public async Task<IEnumerable<BucketInfo>> ListBucketsAsync(ConnectionProfile profile)
    {
        await RunAsync(profile, _ => Task.FromResult(true));
        return new SingleItemReadOnlyList<BucketInfo>(new BucketInfo { Name = ToRemotePath(string.Empty), CreationDate = DateTime.MinValue });
    }

    /// <summary>
    /// Lists one folder, folders first.
    /// </summary>
    public Task<IEnumerable<FileEntry>> ListObjectsAsync(ConnectionProfile profile, string bucket, string? prefix = null)
    {
        string folder = ToRemotePath(prefix ?? string.Empty);
        return RunAsync<IEnumerable<FileEntry>>(profile, async client =>
            (await client.GetListing(folder)).Select(ToFileEntry).OrderByDescending(e => e.IsDirectory).ThenBy(e => e.Name, StringComparer.Ordinal).ToList());
    }

    /// <summary>
    /// Pages the whole folder listing in memory; the token is the offset of the next page.
    /// </summary>
    public async Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, string prefix, int pageSize, string continuationToken)
    {
        List<FileEntry> entries = (await ListObjectsAsync(profile, bucket, prefix)).ToList();
        int skip = int.TryParse(continuationToken, out int offset) ? offset : 0;
        List<FileEntry> page = entries.Skip(skip).Take(pageSize).ToList();
        return (page, skip + page.Count < entries.Count ? (skip + page.Count).ToString() : null);
    }

    /// <summary>
    /// Asks for the object itself where the server has machine listings, otherwise finds it in
    /// its folder's listing; null when nothing exists at the key.
    /// </summary>
    public Task<FileEntry> GetObjectInfoAsync(ConnectionProfile profile, string bucket, string key)
    {
        string remotePath = ToRemotePath(key.TrimEnd('/'));
        return RunAsync(profile, async client =>
        {
            FtpListItem? item = client.HasFeature(FtpCapability.MLST)
                ? await client.GetObjectInfo(remotePath)
                : (await client.GetListing(UriHelper.GetParentPath(remotePath))).FirstOrDefault(i => i.FullName.TrimEnd('/') == remotePath);
            return item == null ? null : ToFileEntry(item);
        });
    }

    /// <summary>
    /// The returned stream reads from the server as it goes and holds its client and semaphore
    /// slot until it is disposed.
    /// </summary>
    public async Task<Stream> DownloadAsync(ConnectionProfile profile, string bucket, string key)
    {
        SemaphoreSlim semaphore = GetSemaphore(profile);
        await semaphore.WaitAsync();
        AsyncFtpClient? client = null;
        try
        {
            client = await ConnectAsync(profile, CancellationToken.None);
            return new ProgressStream(await client.OpenRead(ToRemotePath(key), FtpDataType.Binary, 0L, true), client, semaphore);
        }
        catch
        {
            client?.Dispose();
            semaphore.Release();
            throw;
        }
    }

    /// <summary>
    /// Creates the missing folders above the key and overwrites an existing file; returns the
    /// remote path written.
    /// </summary>
    public Task<string> UploadAsync(ConnectionProfile profile, string bucket, string key, Stream content, long length, CancellationToken cancellationToken = default)
    {
        string remotePath = ToRemotePath(key);
        return RunAsync(profile, async client =>
        {
            if (await client.UploadStream(content, remotePath, FtpRemoteExists.Overwrite, true, null, cancellationToken) == FtpStatus.Failed)
            {
                throw new IOException(remotePath);
            }
            return remotePath;
        }, cancellationToken);
    }

    /// <summary>
    /// Deletes a file, or a folder with everything in it; a missing key is ignored.
    /// </summary>
    public Task DeleteObjectAsync(ConnectionProfile profile, string bucket, string key)
    {
        string remotePath = ToRemotePath(key);
        return RunAsync(profile, async client =>
        {
            if (await client.DirectoryExists(remotePath))
            {
                await client.DeleteDirectory(remotePath);
            }
            else if (await client.FileExists(remotePath))
            {
                await client.DeleteFile(remotePath);
            }
            return true;
        });
    }

    public Task CreateFolderAsync(ConnectionProfile profile, string bucket, string path)
    {
        return RunAsync(profile, async client =>
        {
            await client.CreateDirectory(ToRemotePath(path), true);
            return true;
        });
    }

    /// <summary>
    /// FTP has no copy on the server, so each file passes through a local temporary file; a folder
    /// is copied with everything in it.
    /// </summary>
    public Task CopyObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey)
    {
        return RunAsync(profile, async client =>
        {
            await CopyAsync(client, ToRemotePath(sourceKey), ToRemotePath(destinationKey));
            return true;
        });
    }

    private static async Task CopyAsync(AsyncFtpClient client, string sourcePath, string destinationPath)
    {
        if (await client.DirectoryExists(sourcePath))
        {
            await client.CreateDirectory(destinationPath, true);
            foreach (FtpListItem item in await client.GetListing(sourcePath))
            {
                await CopyAsync(client, item.FullName, destinationPath.TrimEnd('/') + "/" + item.Name);
            }
            return;
        }
        using FileStream buffer = new FileStream(Path.GetTempFileName(), FileMode.Open, FileAccess.ReadWrite, FileShare.None, 81920, FileOptions.DeleteOnClose);
        if (!await client.DownloadStream(buffer, sourcePath))
        {
            throw new FileNotFoundException(null, sourcePath);
        }
        buffer.Position = 0;
        await client.UploadStream(buffer, destinationPath, FtpRemoteExists.Overwrite, true);
    }

    /// <summary>
    /// Host, port (21 when unset), login, encryption and certificate check of the profile.
    /// </summary>
    private static async Task<AsyncFtpClient> ConnectAsync(ConnectionProfile profile, CancellationToken cancellationToken)
    {
        AsyncFtpClient client = new AsyncFtpClient(profile.ServiceUrl, profile.AccessKey, profile.SecretKey, profile.Port > 0 ? profile.Port : 21);
        client.Config.EncryptionMode = profile.FtpEncryptionMode switch
        {
            S3Toolbox.Models.FtpEncryptionMode.Explicit => FluentFTP.FtpEncryptionMode.Explicit,
            S3Toolbox.Models.FtpEncryptionMode.Implicit => FluentFTP.FtpEncryptionMode.Implicit,
            _ => FluentFTP.FtpEncryptionMode.None
        };
        client.Config.ValidateAnyCertificate = profile.SkipCertificateValidation;
        try
        {
            await client.Connect(cancellationToken);
        }
        catch
        {
            client.Dispose();
            throw;
        }
        return client;
    }

    /// <summary>
    /// The login's semaphore, made anew when its limit changed; leases taken from the old one
    /// still release into it.
    /// </summary>
    private static SemaphoreSlim GetSemaphore(ConnectionProfile profile)
    {
        int max = profile.MaxConnections;
        return semaphores.AddOrUpdate(profile.Owner ?? string.Empty,
            _ => (new SemaphoreSlim(max, max), max),
            (_, existing) => existing.maxConcurrent == max ? existing : (new SemaphoreSlim(max, max), max)).sem;
    }

    private static async Task<T> RunAsync<T>(ConnectionProfile profile, Func<AsyncFtpClient, Task<T>> work, CancellationToken cancellationToken = default)
    {
        SemaphoreSlim semaphore = GetSemaphore(profile);
        await semaphore.WaitAsync(cancellationToken);
        try
        {
            using AsyncFtpClient client = await ConnectAsync(profile, cancellationToken);
            return await work(client);
        }
        finally
        {
            semaphore.Release();
        }
    }
}
