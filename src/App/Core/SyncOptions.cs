using App.Transfers;
using S3Toolbox.Models;

namespace App.Core;

/// <summary>
/// One sync request: the source and destination locations, the mode and the comparison rule.
/// </summary>
public class SyncOptions
{
    public ConnectionProfile SrcCredentials { get; set; }
    public string SrcBucket { get; set; }
    public string SrcPath { get; set; }
    public ConnectionProfile DstCredentials { get; set; }
    public string DstBucket { get; set; }
    public string DstPath { get; set; }
    public SyncMode Mode { get; set; } = SyncMode.Update;
    public bool UseChecksum { get; set; }
}

/// <summary>
/// One file of a sync plan, by its path relative to the synced folders.
/// </summary>
public class SyncItem
{
    public string RelativePath { get; set; } = string.Empty;
    public long Size { get; set; }
    public DateTime LastModified { get; set; }

    /// <summary>
    /// The file differs at the destination and the destination's copy is the newer one.
    /// </summary>
    public bool NewerAtDestination { get; set; }

    /// <summary>
    /// Mirror copies every differing file; Update keeps a destination file that is newer.
    /// </summary>
    public bool IsCopiedIn(SyncMode mode) => mode == SyncMode.Mirror || !NewerAtDestination;
}

/// <summary>
/// The preview scan of a sync: what would be copied, what Mirror mode would delete, and how many
/// files already match.
/// </summary>
public class SyncResult
{
    /// <summary>
    /// Source files missing or different at the destination; SyncItem.IsCopiedIn tells which of
    /// them a mode copies.
    /// </summary>
    public List<SyncItem> CopyItems { get; set; } = new();
    public List<SyncItem> DeleteItems { get; set; } = new();
    public int UnchangedCount { get; set; }
    public bool ChecksumUsed { get; set; }
}

/// <summary>
/// Queue-wide summary of the transfer queue.
/// </summary>
public class SyncProgress
{
    public int ActiveCount { get; set; }
    public int PendingCount { get; set; }
    public int PausedCount { get; set; }
    public int CompletedCount { get; set; }
    public int FailedCount { get; set; }
    public long TotalBytes { get; set; }
    public long TransferredBytes { get; set; }
    public double SpeedBytesPerSecond { get; set; }
}
