namespace App.Core;

/// <summary>
/// Represents an item in the breadcrumb (file system path).
/// </summary>
public class PathEntry
{
    private string displayName = string.Empty;
    private string path = string.Empty;
    /// <summary>
    /// Unlike the other strings, bucket starts null, not empty, so readers must allow for null
    /// until it is assigned.
    /// </summary>
    private string bucket = null!;
    /// <summary>
    /// Both flags stay false until set.
    /// </summary>
    private bool isRoot;
    private bool isLast;

    /// <summary>
    /// The display name of the item.
    /// </summary>
    public string DisplayName
    {
        get => displayName;
        set => displayName = value;
    }

    /// <summary>
    /// The path
    /// </summary>
    public string Path
    {
        get => path;
        set => path = value;
    }

    /// <summary>
    /// Bucket in cloud services.
    /// </summary>
    public string Bucket
    {
        get => bucket;
        set => bucket = value;
    }

    /// <summary>
    /// Indicates if the path is a root.
    /// </summary>
    public bool IsRoot
    {
        get => isRoot;
        set => isRoot = value;
    }

    /// <summary>
    /// Indicates if the path is the last one in the breadcrumb.
    /// </summary>
    public bool IsLast
    {
        get => isLast;
        set => isLast = value;
    }
}
