using App.Core;

namespace App.Storage;

/// <summary>
/// Path behaviour for servers with forward-slash paths.
/// No pagination; folders show a modification date.
/// </summary>
public sealed partial class PosixPathBehavior : IPathCapabilities
{
    /// <summary>
    /// One shared instance, since the class holds no state.
    /// </summary>
    public static readonly PosixPathBehavior Instance = new();

    /// <summary>Forward slash is the directory separator.</summary>
    public char PathSeparator => '/';

    /// <summary>No continuation-marker pagination.</summary>
    public bool SupportsPagination => false;

    /// <summary>Paths do not use drive letters.</summary>
    public bool StripDrivePrefix => false;

    /// <summary>Folder modified dates are shown.</summary>
    public bool ShowFolderModifiedDate => true;

    public string EscapeName(string path)
    {
        // Directory names get a trailing '/', as S3 keys do.
        return path.EndsWith('/') ? path : path + '/';
    }

    public string? UnescapeName(string path)
    {
        // Turns backslashes into '/' so Windows-style input still resolves on the server.
        return path.Replace('\\', '/');
    }

    public string CombinePath(string bucket, string? currentPath, string name)
    {
        string prefix = string.IsNullOrEmpty(currentPath) ? string.Empty : currentPath;
        // Joins without a separator, so the current path must end in '/': "home/" plus "docs"
        // gives "home/docs/".
        return string.IsNullOrEmpty(prefix) ? name + '/' : prefix + name + '/';
    }
}
