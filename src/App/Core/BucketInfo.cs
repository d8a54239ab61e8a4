namespace App.Core;

/// <summary>
/// Represents a storage bucket.
/// </summary>
public class BucketInfo
{
    /// <summary>
    /// Name and Region start empty rather than null. CreationDate stays at DateTime.MinValue until
    /// assigned.
    /// </summary>
    private string name = string.Empty;
    private string region = string.Empty;
    private DateTime creationDate;

    /// <summary>
    /// Bucket name.
    /// </summary>
    public string Name
    {
        get => name;
        set => name = value;
    }

    /// <summary>
    /// Region where the bucket exists.
    /// </summary>
    public string Region
    {
        get => region;
        set => region = value;
    }

    /// <summary>
    /// Creation date of the bucket.
    /// </summary>
    public DateTime CreationDate
    {
        get => creationDate;
        set => creationDate = value;
    }

    /// <summary>
    /// False by default, so an entry counts as a real bucket unless marked.
    /// </summary>
    private bool isDrive;

    /// <summary>
    /// Indicates whether the bucket is a drive (vs actual bucket).
    /// </summary>
    public bool IsDrive
    {
        get => isDrive;
        set => isDrive = value;
    }
}
