/*
 * Carries out storage operations against an FTP server through FluentFTP's asynchronous client,
 * passing the server work as callbacks to RunAsync. Keys become absolute remote paths, and listing
 * items become FileEntry values. ProgressStream hands a transfer stream to the caller, and
 * disposing it also closes the client and frees one concurrency slot.
 */
using System.Collections.Concurrent;
using System.IO;
using FluentFTP;
using FluentFTP.Client.BaseClient;
using App.Core;
using App.Resources;
using App.Transfers;

namespace App.Storage;

/// <summary>
/// FTP provider over FluentFTP.
/// </summary>
public partial class S3ObjectStorage : IStorageOperations
{
    /// <summary>
    /// A rename on the server, for files and folders, replacing what is at the destination.
    /// </summary>
    public Task MoveObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey)
    {
        string source = ToRemotePath(sourceKey), destination = ToRemotePath(destinationKey);
        // The source is first probed as a directory; otherwise it is moved as a file, and either
        // move overwrites the destination. A false result turns into FileNotFoundException naming
        // the source, so the task faults instead of reporting failure silently.
        return RunAsync(profile, async client =>
            (await client.DirectoryExists(source)
                ? await client.MoveDirectory(source, destination, FtpRemoteExists.Overwrite)
                : await client.MoveFile(source, destination, FtpRemoteExists.Overwrite))
            ? true : throw new FileNotFoundException(null, source));
    }

    public Task RenameObjectAsync(ConnectionProfile profile, string sourcePath, string objectKey, string newName, string mimeType)
    {
        // Always throws, whatever the arguments.
        throw new NotSupportedException(StringTable.GetString542());
    }

    public Task<string?> CreateSignedUrlAsync(ConnectionProfile profile, string bucketName, string objectKey, TimeSpan expiration, string? customDomain)
    {
        return Task.FromResult<string?>(null);
    }

    public Task<(IEnumerable<FileEntry>, string?)> ListObjectsPageAsync(ConnectionProfile profile, string prefix, int pageSize, string? continuationToken, CancellationToken cancellationToken = default)
    {
        // An empty page with a null continuation token, so a caller paging until the token is null
        // stops after one call.
        return Task.FromResult<(IEnumerable<FileEntry>, string?)>((Array.Empty<FileEntry>(), null));
    }

    private static string ToRemotePath(string key)
    {
        // Leading slashes are stripped before the prefix is added, so "a/b" and "//a/b" map to the
        // same remote path.
        return StringTable.GetString119() + key.TrimStart('/');
    }

    private static FileEntry ToFileEntry(FtpListItem item)
    {
        var entry = new FileEntry
        {
            Name = item.Name,
            Path = item.FullName.TrimStart('/'),
            IsDirectory = item.Type == FtpObjectType.Directory
        };
        // A negative size is clamped, so -1 becomes 0.
        entry.Size = item.Size < 0L ? 0L : item.Size;
        // DateTime.MinValue marks an unknown time, and such entries get the current UTC time
        // instead.
        entry.LastModified = item.Modified != DateTime.MinValue
            ? item.Modified
            : DateTime.UtcNow;
        return entry;
    }

    /// <summary>
    /// Static, so all instances share one table that pairs each semaphore with its limit.
    /// </summary>
    private static readonly ConcurrentDictionary<string, (SemaphoreSlim sem, int maxConcurrent)> semaphores = new();

    /// <summary>
    /// Every read, write and seek goes straight to the inner stream; only Dispose adds behaviour.
    /// Whoever builds it must already hold one slot of the semaphore, since disposal releases one.
    /// </summary>
    private sealed class ProgressStream : System.IO.Stream
    {
        private readonly Stream inner;
        private readonly AsyncFtpClient client;
        private readonly SemaphoreSlim semaphore;
        private bool disposed;

        public ProgressStream(Stream inner, AsyncFtpClient client, SemaphoreSlim semaphore)
        {
            this.inner = inner;
            this.client = client;
            this.semaphore = semaphore;
        }

        public override bool CanRead => inner.CanRead;

        public override bool CanSeek => inner.CanSeek;

        public override bool CanWrite => inner.CanWrite;

        public override long Length => inner.Length;

        public override long Position
        {
            get => inner.Position;
            set => inner.Position = value;
        }

        public override void Flush()
        {
            inner.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return inner.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return inner.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            inner.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            inner.Write(buffer, offset, count);
        }

        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            return inner.ReadAsync(buffer, offset, count, ct);
        }

        public override ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken ct = default)
        {
            return inner.ReadAsync(buffer, ct);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                // Setting the flag first stops a second Dispose from releasing an extra slot or
                // disposing the client twice.
                disposed = true;
                inner.Dispose();
                // The slot is released last, so a transfer waiting on the semaphore starts only
                // after this stream and its connection are closed.
                client.Dispose();
                semaphore.Release();
            }

            base.Dispose(disposing);
        }
    }
}
