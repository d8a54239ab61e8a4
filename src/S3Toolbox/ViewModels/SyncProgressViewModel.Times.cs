using App.Transfers;
using S3Toolbox.Models;

namespace S3Toolbox.ViewModels;

public partial class SyncProgressViewModel
{
    /// <summary>
    /// Follows the job's changes until DetachTransfer.
    /// </summary>
    public SyncProgressViewModel(TransferJob transfer)
    {
        _transfer = transfer;
        _transfer.PropertyChanged += OnTransferChanged;
    }

    /// <summary>
    /// The job's estimate while it runs; empty when there is none or the job has ended.
    /// </summary>
    public string Remaining => IsRunning && Transfer.EstimatedTimeRemaining is { } remaining ? FormatDuration(remaining) : string.Empty;

    /// <summary>
    /// Time since the start, less time spent paused, up to the end once the job has ended.
    /// </summary>
    public string Elapsed => Transfer.StartedAt is { } started
        ? FormatDuration((Transfer.CompletedAt ?? DateTime.Now) - started - Transfer.PausedDuration)
        : string.Empty;

    private static string FormatDuration(TimeSpan time) =>
        time <= TimeSpan.Zero ? "0:00:00" : $"{(int)time.TotalHours}:{time.Minutes:00}:{time.Seconds:00}";
}
