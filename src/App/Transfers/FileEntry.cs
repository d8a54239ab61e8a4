namespace App.Transfers;

/// <summary>
/// One row of a listing, a file or a folder.
/// </summary>
public class FileEntry
{
    public string Name { get; set; } = string.Empty;
    public string Path { get; set; } = string.Empty;
    public bool IsDirectory { get; set; }
    public long Size { get; set; }
    public DateTime LastModified { get; set; }
}
