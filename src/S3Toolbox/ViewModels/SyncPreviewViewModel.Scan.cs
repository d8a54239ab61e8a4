using System.Collections.ObjectModel;
using System.Windows.Input;
using App.Core;
using App.Transfers;
using S3Toolbox.Models;

namespace S3Toolbox.ViewModels;

public partial class SyncPreviewViewModel
{
    /// <summary>
    /// Starts the first scan at once; the window shows its progress and result.
    /// </summary>
    public SyncPreviewViewModel(SyncOptions request, IObjectOperations syncService, ITransferQueue transferQueue)
    {
        Request = request;
        _syncService = syncService;
        _transferQueue = transferQueue;
        SrcDisplay = StoragePaths.ResolveLocation(request.SrcCredentials, request.SrcBucket, request.SrcPath);
        DstDisplay = StoragePaths.ResolveLocation(request.DstCredentials, request.DstBucket, request.DstPath);
        ChecksumSupported = OffersChecksums(request.SrcCredentials) && OffersChecksums(request.DstCredentials);
        ChecksumNote = ChecksumSupported
            ? "Checksums are compared where both sides report the same hash type; other files by size and time."
            : "Checksums are not available for this pair; files are compared by size and modification time.";
        if (!ChecksumSupported) request.UseChecksum = false;
        FileDetails = new ObservableCollection<TransferItem>();

        StartCommand = new RelayCommand(_ => OnStart(), CanConfirm);
        CancelCommand = new RelayCommand(_ => OnCancel());
        RunInBackgroundCommand = new RelayCommand(_ => OnConfirm());
        CancelSyncCommand = new RelayCommand(OnCancelSync, CanCancelSync);
        CopyErrorCommand = new RelayCommand(OnCopyError);
        Rescan();
    }

    public Action CloseAction { get => _requestClose; set => _requestClose = value; }

    /// <summary>
    /// Local files can be hashed by the emulator, and the object stores keep a content hash; FTP,
    /// SFTP, SCP and WebDAV servers report none.
    /// </summary>
    private static bool OffersChecksums(ConnectionProfile profile) =>
        profile.IsLocal || profile.IsS3 || profile.IsAzureBlob || profile.IsGoogleCloudStorage;

    /// <summary>
    /// A new scan replaces a running one: the old scan's token is cancelled and its result is
    /// dropped.
    /// </summary>
    private async void Rescan()
    {
        _cancellation.Cancel();
        _cancellation = new CancellationTokenSource();
        var token = _cancellation.Token;
        IsScanning = true;
        ScanError = null;
        try
        {
            var result = await _syncService.StartOperationAsync(Request, token);
            if (token.IsCancellationRequested) return;
            _copyItems = result.CopyItems;
            _deleteItems = result.DeleteItems;
            _stemTotal = result.CopyItems.Count + result.UnchangedCount;
            ReSummarize();
        }
        catch (Exception ex)
        {
            if (!token.IsCancellationRequested) ScanError = ex.Message;
        }
        finally
        {
            if (!token.IsCancellationRequested) IsScanning = false;
            // Start depends on the scan's state, which WPF does not watch by itself.
            CommandManager.InvalidateRequerySuggested();
        }
    }

    /// <summary>
    /// Counts and details for the current mode from the last scan: Update keeps newer destination
    /// files (they count as unchanged) and lists no deletions, though DeleteCount still tells how
    /// many files only the destination has.
    /// </summary>
    private void ReSummarize()
    {
        var copies = _copyItems.Where(i => i.IsCopiedIn(Mode)).ToList();
        CopyCount = copies.Count;
        DeleteCount = _deleteItems.Count;
        UnchangedCount = _stemTotal - copies.Count;

        FileDetails.Clear();
        foreach (var item in copies)
            FileDetails.Add(new TransferItem { Action = "Copy", RelativePath = item.RelativePath, Size = item.Size });
        if (Mode != SyncMode.Mirror) return;
        foreach (var item in _deleteItems)
            FileDetails.Add(new TransferItem { Action = "Delete", RelativePath = item.RelativePath, Size = item.Size });
    }

    /// <summary>
    /// Starts the run as one job in the transfer queue and follows it here until it ends or the
    /// window goes to the background.
    /// </summary>
    private async void OnStart()
    {
        if (!IsPreview) return;
        try
        {
            var transfer = await _syncService.StartTransferAsync(Request, _cancellation.Token);
            StartedTransfer = transfer;
            _progress = new SyncProgressViewModel(transfer);
            OnPropertyChanged(nameof(Progress));
            transfer.PropertyChanged += OnTransferStatusChanged;
            Phase = transfer.Status is TransferStatus.Completed or TransferStatus.Failed or TransferStatus.Cancelled
                ? SyncPhase.Done
                : SyncPhase.Running;
        }
        catch (Exception ex)
        {
            ScanError = ex.Message;
        }
    }
}
