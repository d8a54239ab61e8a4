/*
 * Describes path handling for a store whose listings come in pages. It provides a shared Instance,
 * uses '/' as the separator, ends folder names with the StringTable 119 suffix and hands page
 * listing to the storage operations.
 */
using App.Core;
using App.Resources;
using App.Transfers;

namespace App.Storage
{
    public sealed partial class PaginatedProvider : IPathCapabilities
    {
        public static readonly PaginatedProvider Instance = new();

        public char PathSeparator => '/';
        public bool SupportsPagination => true;
        public bool StripDrivePrefix => false;
        public bool ShowFolderModifiedDate => false;

        /// <summary>
        /// A path that already ends with the StringTable 119 string is returned as is; any other
        /// path gets it appended once, so calling twice adds nothing more.
        /// </summary>
        public string EscapeName(string path)
        {
            return path.EndsWith(StringTable.GetString119()) ? path : path + StringTable.GetString119();
        }

        public string UnescapeName(string path)
        {
            return path.Replace('\\', '/');
        }

        public string CombinePath(string? destinationDirectory, string? relativeDirectory, string directoryName)
        {
            var parent = string.IsNullOrEmpty(relativeDirectory) ? string.Empty : relativeDirectory;
            return !string.IsNullOrEmpty(parent)
                ? parent + directoryName + StringTable.GetString119()
                : directoryName + StringTable.GetString119();
        }

        /// <summary>
        /// Every argument, the token included, is forwarded unchanged, so the returned tuple comes
        /// straight from ListObjectsPageAsync.
        /// </summary>
        public Task<(IEnumerable<FileEntry>, string?)> ListPageAsync(
            IStorageOperations operations, ConnectionProfile profile, string bucket,
            string prefix, int pageSize, string? token)
        {
            return operations.ListObjectsPageAsync(profile, bucket, prefix, pageSize, token);
        }
    }
}
