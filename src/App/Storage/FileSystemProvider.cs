/*
 * Carries out storage-provider operations on the local file system. Ready drives take the place of
 * containers, and keys are full paths. Every method runs synchronously and returns a task that has
 * already completed, so a file system error is thrown from the call itself and does not come back
 * as a faulted task. Listings hold only the immediate subfolders and then the files of one folder.
 * The paged listing reads the whole folder and slices it in memory, using the numeric offset as
 * its token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Core;
using App.Transfers;

namespace App.Storage
{
    /// <summary>
    /// Implementation of storage provider for local file system navigation.
    /// </summary>
    public class FileSystemProvider : IStorageOperations
    {
        /// <summary>
        /// Drives that are not ready, such as an empty removable drive, are left out; each drive
        /// gets DateTime.MinValue because no creation date is read for it.
        /// </summary>
        public Task<IEnumerable<BucketInfo>> ListBucketsAsync(ConnectionProfile connection)
        {
            // Local file system "containers" are drives
            return Task.FromResult(DriveInfo.GetDrives()
                .Where(d => d.IsReady)
                .Select(d => new BucketInfo { Name = d.Name, CreationDate = System.DateTime.MinValue, IsDrive = true }));
        }

        /// <summary>
        /// Path.Combine returns the prefix alone when the prefix is a rooted path, so a full path
        /// works here as well as a relative one.
        /// </summary>
        public Task<IEnumerable<FileEntry>> ListObjectsAsync(ConnectionProfile connection, string containerName, string? prefix = null)
        {
            // For local, containerName is the base directory
            string currentDir = string.IsNullOrEmpty(prefix) ? containerName : Path.Combine(containerName, prefix);
            
            var items = new List<FileEntry>();
            // A folder that cannot be read fails the listing; it is not shown as empty.
            {
                // A missing or unreadable folder throws here, and the exception reaches the caller
                // directly.
                foreach (var dir in Directory.GetDirectories(currentDir))
                {
                    var di = new DirectoryInfo(dir);
                    items.Add(new FileEntry
                    {
                        Name = di.Name,
                        Path = di.FullName,
                        IsDirectory = true,
                        Size = 0,
                        LastModified = di.LastWriteTime
                    });
                }

                // Files come after all folders, and each file's size is its length in bytes;
                // folders always report size 0.
                foreach (var file in Directory.GetFiles(currentDir))
                {
                    var fi = new FileInfo(file);
                    items.Add(new FileEntry
                    {
                        Name = fi.Name,
                        Path = fi.FullName,
                        IsDirectory = false,
                        Size = fi.Length,
                        LastModified = fi.LastWriteTime
                    });
                }
            }

            return Task.FromResult<IEnumerable<FileEntry>>(items);
        }

        /// <summary>
        /// Builds the same entry list as ListObjectsAsync, with folders first, and then returns one
        /// page of it.
        /// </summary>
        public Task<(IEnumerable<FileEntry>, string?)> ListObjectsPageAsync(ConnectionProfile connection, string containerName, string? prefix, int pageSize, string? continuationToken)
        {
            string currentDir = string.IsNullOrEmpty(prefix) ? containerName : Path.Combine(containerName, prefix);
            
            var items = new List<FileEntry>();
            // A folder that cannot be read fails the listing; it is not shown as empty.
            {
                foreach (var dir in Directory.GetDirectories(currentDir))
                {
                    var di = new DirectoryInfo(dir);
                    items.Add(new FileEntry
                    {
                        Name = di.Name,
                        Path = di.FullName,
                        IsDirectory = true,
                        Size = 0,
                        LastModified = di.LastWriteTime
                    });
                }

                foreach (var file in Directory.GetFiles(currentDir))
                {
                    var fi = new FileInfo(file);
                    items.Add(new FileEntry
                    {
                        Name = fi.Name,
                        Path = fi.FullName,
                        IsDirectory = false,
                        Size = fi.Length,
                        LastModified = fi.LastWriteTime
                    });
                }
            }

            // Paginate in memory
            int skip = int.TryParse(continuationToken, out var parsedOffset) ? parsedOffset : 0;
            
            // A missing or non-numeric token starts the page at offset 0.
            var page = items.Skip(skip).Take(pageSize).ToList();
            // With 250 items, a page size of 100 and token "100", the page holds items 100 to 199
            // and the next token is "200". The following call returns 50 items, and because 200 +
            // 50 reaches 250 the token becomes null.
            string? nextToken = (skip + page.Count >= items.Count) ? null : (skip + page.Count).ToString();

            return Task.FromResult<(IEnumerable<FileEntry> Items, string? ContinuationToken)>((page, nextToken));
        }

        /// <summary>
        /// The key is treated as a full path and the container name is ignored; any exception
        /// returns null, the same as a path that does not exist.
        /// </summary>
        public Task<FileEntry?> GetObjectInfoAsync(ConnectionProfile connection, string containerName, string key)
        {
            try
            {
                // A file is checked before a folder, so a path is reported as a folder only when
                // no file has that path.
                if (File.Exists(key))
                {
                    var fi = new FileInfo(key);
                    return Task.FromResult<FileEntry?>(new FileEntry
                    {
                        Name = fi.Name,
                        Path = fi.FullName,
                        IsDirectory = false,
                        Size = fi.Length,
                        LastModified = fi.LastWriteTime
                    });
                }
                else if (Directory.Exists(key))
                {
                    var di = new DirectoryInfo(key);
                    return Task.FromResult<FileEntry?>(new FileEntry
                    {
                        Name = di.Name,
                        Path = di.FullName,
                        IsDirectory = true,
                        Size = 0,
                        LastModified = di.LastWriteTime
                    });
                }
            }
            catch (System.Exception) { }
            return Task.FromResult<FileEntry?>(null);
        }

        public Task<Stream> DownloadAsync(ConnectionProfile connection, string containerName, string key)
        {
            // Return a FileStream (caller must dispose)
            return Task.FromResult<Stream>(File.OpenRead(key));
        }

        public async Task<string?> UploadAsync(ConnectionProfile connection, string containerName, string key, Stream stream, long contentLength, CancellationToken ct = default)
        {
            // FileMode.Create replaces an existing file at the key, and FileShare.None keeps other
            // handles out until the copy ends.
            using (var fs = new FileStream(key, FileMode.Create, FileAccess.Write, FileShare.None, 81920, useAsync: true))
            {
                await stream.CopyToAsync(fs, 81920, ct);
            }
            // The method always returns null after a copy completes.
            return null;
        }

        public Task DeleteObjectAsync(ConnectionProfile connection, string containerName, string key)
        {
            // A folder goes with everything in it; a missing file or folder is silently ignored.
            if (File.Exists(key)) File.Delete(key);
            else if (Directory.Exists(key)) Directory.Delete(key, true);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The key is the full path of the new folder; an existing folder is left as it is.
        /// </summary>
        public Task CreateFolderAsync(ConnectionProfile connection, string containerName, string key)
        {
            // Any missing parent folders are created as well.
            Directory.CreateDirectory(key);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Copies a file, or a folder with everything in it, leaving the source in place; an
        /// existing target file is overwritten.
        /// </summary>
        public Task CopyObjectAsync(ConnectionProfile connection, string containerName, string oldKey, string newKey)
        {
            // File.Copy is called with overwrite set to true, so an existing file at newKey is
            // replaced.
            if (File.Exists(oldKey)) File.Copy(oldKey, newKey, true);
            else if (Directory.Exists(oldKey)) CopyDirectory(oldKey, newKey);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Copies all files and then recurses into each subfolder. Because the target is created
        /// only when missing, copying into an existing folder merges the two: files with the same
        /// name are overwritten and other files in the target stay.
        /// </summary>
        private static void CopyDirectory(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source)) File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            foreach (var dir in Directory.GetDirectories(source)) CopyDirectory(dir, Path.Combine(target, Path.GetFileName(dir)));
        }

        public Task MoveObjectAsync(ConnectionProfile connection, string containerName, string oldKey, string newKey)
        {
            // Neither move overwrites, so an existing target throws; when oldKey is neither a file
            // nor a folder, nothing happens.
            if (File.Exists(oldKey)) File.Move(oldKey, newKey);
            else if (Directory.Exists(oldKey)) Directory.Move(oldKey, newKey);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Renames the file or folder oldName inside the folder path (a full path, or empty for the
        /// drive root given as containerName) to newName, in place.
        /// </summary>
        public Task RenameObjectAsync(ConnectionProfile connection, string containerName, string path, string oldName, string newName)
        {
            // A null path becomes empty, which leaves the drive root. For example, container
            // "D:\", path "D:\docs" and oldName "a.txt" give "D:\docs\a.txt", because the rooted
            // path replaces the container.
            var folder = Path.Combine(containerName, path ?? string.Empty);
            return MoveObjectAsync(connection, containerName, Path.Combine(folder, oldName), Path.Combine(folder, newName));
        }

        public Task<string?> CreateSignedUrlAsync(ConnectionProfile connection, string containerName, string key, TimeSpan expiration, string? customDomain)
        {
            // Local files have no signed URL, so this returns null whatever the arguments are.
            return Task.FromResult<string?>(null);
        }

        public Task<(IEnumerable<FileEntry>, string?)> ListObjectsPageAsync(ConnectionProfile connection, string containerName, int pageSize, string? continuationToken, CancellationToken cancellationToken = default)
        {
            // This overload has no prefix and always returns an empty page with a null token.
            return Task.FromResult<(IEnumerable<FileEntry> Items, string? ContinuationToken)>((Array.Empty<FileEntry>(), null));
        }
    }
}
