using System.IO;
using System.Threading.Tasks;
using App.Core;

namespace App.Storage;

/// <summary>
/// Path behaviour for the local Windows file system.
/// </summary>
public sealed partial class WindowsPathBehavior : IPathCapabilities
{
    /// <summary>Singleton instance.</summary>
    public static readonly WindowsPathBehavior Instance = new();

    /// <summary>Directory separator on Windows.</summary>
    public char PathSeparator => '\\';

    /// <summary>Local filesystem does not support pagination.</summary>
    public bool SupportsPagination => false;

    /// <summary>Drive letter prefix (e.g. "C:") should be stripped from Name column.</summary>
    public bool StripDrivePrefix => true;

    /// <summary>Local directories show a modification timestamp.</summary>
    public bool ShowFolderModifiedDate => true;

    /// <summary>
    /// Local names are returned as given, with no trailing separator added.
    /// </summary>
    public string EscapeName(string path)
    {
        return path;
    }

    public string? UnescapeName(string path)
    {
        // Forward slashes become backslashes, so "a/b" becomes "a\b".
        return path.Replace('/', '\\');
    }

    /// <summary>
    /// The computer name is the base only when no folder is open. With "C:\Data" and "x.txt" the
    /// result is "C:\Data\x.txt".
    /// </summary>
    public string CombinePath(string computerName, string? currentPath, string name)
    {
        return !string.IsNullOrEmpty(currentPath)
            ? Path.Combine(currentPath, name)
            : Path.Combine(computerName, name);
    }

    /// <summary>
    /// The current file replaces the computer name as the base when it is set, and the current
    /// path, if any, goes between base and name.
    /// </summary>
    public string CombinePathWithRoot(string computerName, string? currentFile, string? currentPath, string name)
    {
        string basePath = string.IsNullOrEmpty(currentFile) ? computerName : currentFile;
        return !string.IsNullOrEmpty(currentPath)
            ? Path.Combine(basePath, currentPath, name)
            : Path.Combine(basePath, name);
    }

    /// <summary>
    /// Ensures the directory exists on the local filesystem.
    /// </summary>
    public Task EnsureFolderAsync(IStorageOperations storage, ConnectionProfile credentials, string bucket, string directory)
    {
        // This also succeeds when the directory already exists. The storage, credentials and
        // bucket are not used.
        Directory.CreateDirectory(directory);
        return Task.CompletedTask;
    }
}
