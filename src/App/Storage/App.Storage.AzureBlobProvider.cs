/*
 * Path rules for a store without paged listing that shows folder modified dates. Backslashes
 * become '/', and folder names get the StringTable 119 suffix.
 */
using App.Core;
using App.Resources;

namespace App.Storage
{
    public sealed partial class LegacyProvider : IPathCapabilities
    {
        public static readonly LegacyProvider Instance = new();

        public char PathSeparator => '/';
        public bool SupportsPagination => false;
        public bool StripDrivePrefix => false;
        public bool ShowFolderModifiedDate => true;

        /// <summary>
        /// Only a trailing '/' counts as already ended; any other path, including an empty one,
        /// gets the suffix appended.
        /// </summary>
        public string EscapeName(string path)
        {
            return path.EndsWith('/') ? path : path + StringTable.GetString119();
        }

        public string UnescapeName(string path)
        {
            return path.Replace('\\', '/');
        }

        /// <summary>
        /// No separator is added between parent and name, so "a/" and "b" give "a/b" plus the
        /// suffix.
        /// </summary>
        public string CombinePath(string? destinationDirectory, string? relativeDirectory, string directoryName)
        {
            var parent = string.IsNullOrEmpty(relativeDirectory) ? string.Empty : relativeDirectory;
            return !string.IsNullOrEmpty(parent)
                ? parent + directoryName + StringTable.GetString119()
                : directoryName + StringTable.GetString119();
        }
    }
}
