/*
 * Presents one transfer job's progress as display text and flags, with every property read live
 * from the job. Any property change on the job re-raises notices for all of them, whichever job
 * property changed. DetachTransfer removes that handler, after which the view no longer updates.
 */
using System.ComponentModel;
using App.Core;
using App.Transfers;
using S3Toolbox.Models;

namespace S3Toolbox.ViewModels;

public partial class SyncProgressViewModel : ObservableObject
{
    private readonly TransferJob _transfer;
    public TransferJob Transfer => _transfer;

    private void OnTransferChanged(object? sender, PropertyChangedEventArgs e)
    {
        OnPropertyChanged(nameof(ProgressPercent));
        OnPropertyChanged(nameof(TransferredText));
        OnPropertyChanged(nameof(SpeedText));
        OnPropertyChanged(nameof(CurrentFileText));
        OnPropertyChanged(nameof(StatusText));
        OnPropertyChanged(nameof(Remaining));
        OnPropertyChanged(nameof(Elapsed));
        OnPropertyChanged(nameof(IsRunning));
        OnPropertyChanged(nameof(IsDone));
        OnPropertyChanged(nameof(RunFailed));
    }

    public void DetachTransfer() => _transfer.PropertyChanged -= OnTransferChanged;

    public int ProgressPercent => Transfer.ProgressPercentage;
    public string TransferredText => $"{SizeFormatter.Format(Transfer.TransferredSize, false)} of {SizeFormatter.Format(Transfer.TotalSize, false)}";
    /// <summary>
    /// The pattern is false for a null speed, so an unknown speed and a zero speed both show
    /// nothing.
    /// </summary>
    public string SpeedText =>
        Transfer.SpeedBytesPerSecond is > 0 ? SizeFormatter.Format(Transfer.SpeedBytesPerSecond.Value, true) : string.Empty;
    public string CurrentFileText =>
        string.IsNullOrEmpty(Transfer.CurrentFile) ? string.Empty : $"Current file: {Transfer.CurrentFile}";
    /// <summary>
    /// Any status not listed, such as Pending or Paused, falls through to "Queued...".
    /// </summary>
    public string StatusText => Transfer.Status switch
    {
        TransferStatus.Completed => "Sync complete.",
        TransferStatus.Failed => $"Sync failed: {Transfer.ErrorMessage}",
        TransferStatus.Cancelled => "Sync cancelled.",
        TransferStatus.InProgress => "Syncing...",
        _ => "Queued...",
    };
    /// <summary>
    /// Paused counts as neither running nor done.
    /// </summary>
    public bool IsRunning => Transfer.Status is TransferStatus.Pending or TransferStatus.InProgress;
    public bool IsDone => Transfer.Status is TransferStatus.Completed or TransferStatus.Failed or TransferStatus.Cancelled;
    public bool RunFailed => Transfer.Status == TransferStatus.Failed;
}
