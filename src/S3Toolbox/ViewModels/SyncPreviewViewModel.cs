/*
 * Backs a sync dialog that moves through preview, running and done phases. In preview it shows how
 * many files will be copied, deleted or left unchanged, and lets the user switch between mirror
 * and update mode or turn on checksum comparison. Mode and checksum are stored on the Request
 * options object rather than in fields, so their setters raise notices for every dependent
 * property by hand. Once a transfer job is started, a status change to completed, failed or
 * cancelled moves the phase to done. Confirming or cancelling unsubscribes from the job and its
 * progress view before asking the host to close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;
using App.Core;
using App.Resources;
using App.Transfers;
using S3Toolbox.Models;

namespace S3Toolbox.ViewModels;

public partial class SyncPreviewViewModel : ObservableObject
{
    private readonly IObjectOperations _syncService;
    private readonly ITransferQueue _transferQueue;
    private CancellationTokenSource _cancellation = new();
    private int _stemTotal;
    private List<SyncItem> _deleteItems = new();
    private List<SyncItem> _copyItems = new();

    private bool _isScanning;
    private string? _scanError;

    public SyncOptions Request { get; }
    public string SrcDisplay { get; }
    public string DstDisplay { get; }
    public bool ChecksumSupported { get; }
    public string? ChecksumNote { get; }

    public bool UseChecksum
    {
        get => Request.UseChecksum;
        // Setting the same value returns before Rescan, so no scan runs. Any real change triggers
        // a new scan.
        set { if (Request.UseChecksum == value) return; Request.UseChecksum = value; OnPropertyChanged(nameof(UseChecksum)); Rescan(); }
    }

    public SyncMode Mode
    {
        get => Request.Mode;
        set
        {
            // Mode has no backing field of its own, so SetField cannot be used. Every property
            // derived from Mode must be notified here, or its bindings go stale.
            if (Request.Mode == value) return;
            Request.Mode = value;
            OnPropertyChanged(nameof(Mode));
            OnPropertyChanged(nameof(IsMirrorMode));
            OnPropertyChanged(nameof(ModeDisplay));
            OnPropertyChanged(nameof(ShowDeleteWarning));
            OnPropertyChanged(nameof(HasChanges));
            ReSummarize();
        }
    }

    public bool IsMirrorMode
    {
        get => Mode == SyncMode.Mirror;
        // Clearing the flag selects Update, so the view's check box toggles between exactly these
        // two modes.
        set { if (value) Mode = SyncMode.Mirror; else Mode = SyncMode.Update; }
    }

    public string ModeDisplay => Mode == SyncMode.Mirror ? "deletes removed" : "keep newer";

    public bool IsScanning
    {
        get => _isScanning;
        private set => SetField(ref _isScanning, value, nameof(IsScanning));
    }

    public string? ScanError
    {
        get => _scanError;
        private set { SetField(ref _scanError, value, nameof(ScanError)); OnPropertyChanged(nameof(HasError)); }
    }

    public bool HasError => _scanError != null;

    private int _copyCount;
    public int CopyCount
    {
        get => _copyCount;
        private set { SetField(ref _copyCount, value, nameof(CopyCount)); OnPropertyChanged(nameof(HasChanges)); }
    }

    private int _deleteCount;
    public int DeleteCount
    {
        get => _deleteCount;
        private set { SetField(ref _deleteCount, value, nameof(DeleteCount)); OnPropertyChanged(nameof(HasChanges)); OnPropertyChanged(nameof(ShowDeleteWarning)); }
    }

    private int _unchangedCount;
    public int UnchangedCount
    {
        get => _unchangedCount;
        private set => SetField(ref _unchangedCount, value, nameof(UnchangedCount));
    }

    /// <summary>
    /// Deletes count only in Mirror mode. With 0 copies and 3 deletes, HasChanges is false in
    /// Update mode and true in Mirror mode.
    /// </summary>
    public bool HasChanges => CopyCount > 0 || (DeleteCount > 0 && Mode == SyncMode.Mirror);
    public bool ShowDeleteWarning => DeleteCount > 0 && Mode == SyncMode.Mirror;

    private bool _confirmed;
    public bool Confirmed => _confirmed;

    public ObservableCollection<TransferItem> FileDetails { get; }

    public ICommand StartCommand { get; }
    public ICommand CancelCommand { get; }

    private SyncProgressViewModel? _progress;
    public SyncProgressViewModel? Progress => _progress;

    private SyncPhase _phase;
    public SyncPhase Phase
    {
        get => _phase;
        private set
        {
            // Dependent phase flags are raised only when the phase actually changed.
            if (!SetField(ref _phase, value, nameof(Phase))) return;
            OnPropertyChanged(nameof(IsPreview));
            OnPropertyChanged(nameof(IsRunning));
            OnPropertyChanged(nameof(IsDone));
        }
    }

    public bool IsPreview => _phase == SyncPhase.Preview;
    public bool IsRunning => _phase == SyncPhase.Running;
    public bool IsDone => _phase == SyncPhase.Done;

    private TransferJob? _startedTransfer;
    public TransferJob? StartedTransfer
    {
        get => _startedTransfer;
        private set => _startedTransfer = value;
    }

    public ICommand RunInBackgroundCommand { get; }
    public ICommand CancelSyncCommand { get; }
    public ICommand CopyErrorCommand { get; }

    private Action? _requestClose;

    private void OnTransferStatusChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only Status changes can end a run; the job raises that name from the string table.
        if (e.PropertyName != StringTable.GetString174()) return;
        var transfer = StartedTransfer;
        // Pending, in-progress or paused statuses leave the phase unchanged. This check also
        // covers events that arrive before any transfer has been started.
        if (transfer is null || transfer.Status is not (TransferStatus.Completed or TransferStatus.Failed or TransferStatus.Cancelled))
            return;

        Phase = SyncPhase.Done;
    }

    private void OnConfirm()
    {
        // The host reads Confirmed after close to tell confirmation apart from cancel.
        _confirmed = true;
        DetachProgress();
        _requestClose?.Invoke();
    }

    private void OnCancel()
    {
        // The token is cancelled before closing, so any work tied to it stops even though the
        // dialog goes away.
        _cancellation.Cancel();
        DetachProgress();
        _requestClose?.Invoke();
    }

    private void DetachProgress()
    {
        // Unhooking here keeps a closed dialog from reacting to later status changes. It also
        // stops the progress view from reacting to them.
        if (StartedTransfer is not null)
            StartedTransfer.PropertyChanged -= OnTransferStatusChanged;
        Progress?.DetachTransfer();
    }

    /// <summary>
    /// Confirm is allowed while a scan is still running, before any counts exist. After the scan it
    /// needs a change to apply and no error.
    /// </summary>
    private bool CanConfirm(object? _) => IsPreview && ScanError is null && (IsScanning || HasChanges);

    private void OnCancelSync(object? _)
    {
        // This stops the run without closing the dialog. The status handler then moves the phase
        // to done when the job reports cancelled.
        _cancellation.Cancel();
    }

    private bool CanCancelSync(object? _) => IsRunning;

    private void OnCopyError(object? _)
    {
        // A scan error takes precedence over the transfer's error. When neither has text, the
        // clipboard is left untouched.
        var text = ScanError ?? Progress?.Transfer.ErrorMessage;
        if (!string.IsNullOrEmpty(text)) System.Windows.Clipboard.SetText(text);
    }
}
