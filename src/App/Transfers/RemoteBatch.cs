/*
 * Normalizes remote directory paths and recursively counts the file entries under a directory
 * through the profile's listing call.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using App.Core;

namespace App.Transfers;

internal static class RemoteBatch
{
    internal static string NormalizeRemotePath(ConnectionProfile type, string path)
    {
        // Local and FTP paths stay as given. Every other kind ends in exactly one slash, so
        // "a/b//" becomes "a/b/" and an empty path becomes "/".
        if (type.IsLocal || type.IsFtp)
        {
            return path;
        }

        return path.TrimEnd('/') + "/";
    }

    internal static async Task<int> TransferBatchAsync(IStorageOperations source, ConnectionProfile sourceType, string dirPath, IEnumerable<FileEntry>? knownItems, CancellationToken ct)
    {
        // Items passed in by the caller cover only the top level; each subdirectory is always
        // listed again.
        IEnumerable<FileEntry> items = knownItems ?? await sourceType.ListAllKeysAsync(source, dirPath, null, null, false, ct).ConfigureAwait(false);
        int count = 0;

        foreach (FileEntry item in items)
        {
            if (item.IsDirectory)
            {
                // Any trailing '/', '\' or profile separator is replaced by a single profile
                // separator before recursing.
                string subPath = item.Path.TrimEnd('/', '\\', sourceType.DirectorySeparatorChar) + sourceType.DirectorySeparatorChar;
                count += await TransferBatchAsync(source, sourceType, subPath, null, ct).ConfigureAwait(false);
            }
            else
            {
                count++;
            }
        }

        return count;
    }
}
