using S3Toolbox.Models;

namespace App.Transfers;

/// <summary>
/// A saved sync pair: two panel locations, each a connection id with a root and a path, and how
/// to sync them.
/// </summary>
public class SyncPairProfile
{
    public string Id { get; set; } = Guid.NewGuid().ToString("N");
    public string Name { get; set; } = string.Empty;
    public string SourceConnectionId { get; set; } = string.Empty;
    public string SourceRoot { get; set; } = string.Empty;
    public string SourcePath { get; set; } = string.Empty;
    public string DestConnectionId { get; set; } = string.Empty;
    public string DestRoot { get; set; } = string.Empty;
    public string DestPath { get; set; } = string.Empty;
    public SyncMode Mode { get; set; } = SyncMode.Update;
    public bool UseChecksum { get; set; }
}
