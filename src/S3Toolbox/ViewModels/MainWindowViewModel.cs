/*
 * Coordinates the dual-panel browser window: it holds the left and right storage panels, the
 * transfer panel and the saved credentials, and turns the panels' state into whether the copy,
 * move, zip, sync and delete commands are enabled. Each Execute and CanExecute method forwards to
 * a direction-specific operation or guard, and move and zip reuse the copy guards. The licence
 * status and transfer-limit texts are recomputed from the licence service when its change handlers
 * fire. A replaceable cancellation source gives queuing work a token that a reset cancels.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Threading;
using System.Windows.Data;
using App.Core;
using App.Transfers;
using S3Toolbox.Models;

namespace S3Toolbox.ViewModels;

/// <summary>
/// Main dual-panel file browser window ViewModel.
/// </summary>
public partial class MainWindowViewModel : ObservableObject
{
    private readonly IConnectionCatalog _connectionCatalog;
    private readonly ITransferQueue _transferQueue;
    private readonly IStorageOperations _storageOperations;
    private readonly IProfileStore _profileStore;
    private readonly ILicenseService _licenceService;
    private readonly IObjectOperations _objectOperations;
    private readonly IBookmarkStore _bookmarkStore;
    /// <summary>
    /// Replaced, not reused, by ResetQueuingCancellation, so a token taken before a reset stays
    /// cancelled while later callers get a live one.
    /// </summary>
    private CancellationTokenSource _queuingCancellation;

    /// <summary>
    /// Reads the current source on each access, so callers should capture the token when their work
    /// starts rather than expect it to follow later resets.
    /// </summary>
    internal CancellationToken QueuingToken => _queuingCancellation.Token;
    public string AppVersionText => VersionInfo.Display;

    private string _licenseStatusText = string.Empty;
    public string LicenseStatusText
    {
        get => _licenseStatusText;
        private set => SetField(ref _licenseStatusText, value, nameof(LicenseStatusText));
    }

    private bool _canStartTrial;
    public bool CanStartTrial
    {
        get => _canStartTrial;
        private set => SetField(ref _canStartTrial, value, nameof(CanStartTrial));
    }

    /// <summary>
    /// Top-level License menu header.
    /// </summary>
    private string _licenseMenuHeader = "License...";
    public string LicenseMenuHeader
    {
        get => _licenseMenuHeader;
        private set => SetField(ref _licenseMenuHeader, value, nameof(LicenseMenuHeader));
    }

    private bool _isUnlicensed;
    public bool IsUnlicensed
    {
        get => _isUnlicensed;
        private set => SetField(ref _isUnlicensed, value, nameof(IsUnlicensed));
    }

    private void RefreshLicenseStatus()
    {
        // Status and expiry are judged against the current UTC time, so the same status can give
        // different texts as the expiry passes; the four bound properties are then set from that
        // one result so they stay consistent.
        LicenseMenuTexts.LicenseState s = LicenseMenuTexts.ForStatus(_licenceService.Status, _licenceService.ExpiresAt, DateTimeOffset.UtcNow);
        LicenseStatusText = s.StatusText;
        IsUnlicensed = s.IsUnlicensed;
        CanStartTrial = s.CanStartTrial;
        LicenseMenuHeader = s.MenuHeader;
    }

    private string _transferLimitText = string.Empty;
    public string TransferLimitText
    {
        get => _transferLimitText;
        private set => SetField(ref _transferLimitText, value, nameof(TransferLimitText));
    }

    private void RefreshTransferLimitText()
    {
        // Depends on the licence status alone, so OnTransferLimitsChanged is what keeps this text
        // current.
        TransferLimitText = TransferLimits.Format(_licenceService.Status);
    }

    private readonly StoragePanelViewModel _leftPanel;
    private readonly StoragePanelViewModel _rightPanel;
    private readonly TransferPanelViewModel _transferPanel;
    private readonly ObservableCollection<ConnectionProfile> _availableCredentials = [];
    private readonly ListCollectionView _availableCredentialsView;
    /// <summary>
    /// Used by DeleteSelected to choose a side when both panels have a selection; the ActivePanel
    /// setter assigns it directly and raises no change notification.
    /// </summary>
    private StoragePanelViewModel _activePanel;

    /// <summary>The left file panel.</summary>
    public StoragePanelViewModel LeftPanelViewModel => _leftPanel;

    /// <summary>The right file panel.</summary>
    public StoragePanelViewModel RightPanelViewModel => _rightPanel;

    /// <summary>Transfer queue progress panel.</summary>
    public TransferPanelViewModel TransferPanelViewModel => _transferPanel;

    /// <summary>All saved credential sets (S3 accounts, local, FTP hosts).</summary>
    public ObservableCollection<ConnectionProfile> AvailableCredentials => _availableCredentials;

    /// <summary>Sorted view of available credentials for the credential ComboBox.</summary>
    public ListCollectionView AvailableCredentialsView => _availableCredentialsView;

    /// <summary>Gets the currently active (focused) panel.</summary>
    public StoragePanelViewModel ActivePanel { get => _activePanel; set => _activePanel = value; }

    /// <summary>Refresh both left and right panel directory listings.</summary>
    public RelayCommand RefreshBothCommand { get; }

    /// <summary>Refresh the saved credentials list.</summary>
    public RelayCommand RefreshCredentialsCommand { get; }

    /// <summary>Copy selected file(s) from left panel to right panel.</summary>
    public RelayCommand CopyLeftToRightCommand { get; }

    /// <summary>Copy selected file(s) from right panel to left panel.</summary>
    public RelayCommand CopyRightToLeftCommand { get; }

    /// <summary>Move (copy + delete source) selected file(s) from left to right.</summary>
    public RelayCommand MoveLeftToRightCommand { get; }

    /// <summary>Move (copy + delete source) selected file(s) from right to left.</summary>
    public RelayCommand MoveRightToLeftCommand { get; }

    /// <summary>Zip the Left panel's selected file(s) / folder(s) and copy the archive to the Right panel.</summary>
    public RelayCommand ZipLeftToRightCommand { get; }

    /// <summary>Zip the Right panel's selected file(s) / folder(s) and copy the archive to the Left panel.</summary>
    public RelayCommand ZipRightToLeftCommand { get; }

    /// <summary>Delete the selected file(s) or folder(s) from the active panel.</summary>
    public RelayCommand DeleteSelectedCommand { get; }

    /// <summary>Synchronise the Left panel's current folder INTO the Right panel's current folder.</summary>
    public RelayCommand SyncLeftToRightCommand { get; }

    /// <summary>Synchronise the Right panel's current folder INTO the Left panel's current folder.</summary>
    public RelayCommand SyncRightToLeftCommand { get; }

    /// <summary>Present the Sync Profiles dialog.</summary>
    public RelayCommand OpenSyncProfilesCommand { get; }

    /// <summary>
    /// Copies every listed setting field by field; Id is not among them, so the target keeps its
    /// own identity, and any setting added to ConnectionProfile is dropped here unless it is added
    /// to this list.
    /// </summary>
    internal static void CopyCredentialFields(ConnectionProfile target, ConnectionProfile source)
    {
        target.Name = source.Name;
        target.Type = source.Type;
        target.AccessKey = source.AccessKey;
        target.SecretKey = source.SecretKey;
        target.ServiceUrl = source.ServiceUrl;
        target.Region = source.Region;
        target.AwsProfile = source.AwsProfile;
        target.AwsAuthMethod = source.AwsAuthMethod;
        target.FtpEncryptionMode = source.FtpEncryptionMode;
        target.Port = source.Port;
        target.LimitParallelTransfers = source.LimitParallelTransfers;
        target.FtpMaxParallelTransfers = source.FtpMaxParallelTransfers;
        target.FtpStartingFolder = source.FtpStartingFolder;
        target.SshPrivateKeyPath = source.SshPrivateKeyPath;
        target.AzureAuthMethod = source.AzureAuthMethod;
        target.AzureCredentialSource = source.AzureCredentialSource;
        target.AzureTenantId = source.AzureTenantId;
        target.AzureSubscriptionId = source.AzureSubscriptionId;
        target.GcsAuthMethod = source.GcsAuthMethod;
        target.GcsServiceAccountKeyPath = source.GcsServiceAccountKeyPath;
        target.BucketName = source.BucketName;
        target.SkipCertificateValidation = source.SkipCertificateValidation;
        target.CreatedAt = source.CreatedAt;
        target.LastModifiedAt = source.LastModifiedAt;
    }

    /// <summary>
    /// The source needs a selected file and the destination needs credentials; a destination that
    /// pages its listings (S3) must also have a bucket open, while a non-paging one such as the
    /// local disk needs no bucket. For example, copying to an S3 panel with credentials but no
    /// bucket chosen stays disabled.
    /// </summary>
    private bool CanCopyLeftToRight() => LeftPanelViewModel.SelectedFile != null && RightPanelViewModel.CurrentCredentials != null && (!RightPanelViewModel.Behavior.SupportsPagination || (!string.IsNullOrEmpty(RightPanelViewModel.CurrentBucket)));
    private bool CanCopyRightToLeft() => RightPanelViewModel.SelectedFile != null && LeftPanelViewModel.CurrentCredentials != null && (!LeftPanelViewModel.Behavior.SupportsPagination || (!string.IsNullOrEmpty(LeftPanelViewModel.CurrentBucket)));

    /// <summary>
    /// Compares credential id, bucket and path of both panels through
    /// TransferHelpers.IsSameEndpoint; a panel without credentials is passed as a null id.
    /// </summary>
    private static bool BothPanelsLocalAtSameDirectory(StoragePanelViewModel source, StoragePanelViewModel dest)
    {
        return TransferHelpers.IsSameEndpoint(source.CurrentCredentials?.Id, source.CurrentBucket, source.CurrentPath, dest.CurrentCredentials?.Id, dest.CurrentBucket, dest.CurrentPath);
    }
    /// <summary>
    /// Unlike the copy guards, sync requires a non-empty bucket on both sides whatever their paging
    /// behaviour, plus the object-operations service.
    /// </summary>
    private bool CanSyncLeftToRight() =>
        _objectOperations != null && LeftPanelViewModel.CurrentCredentials != null && !string.IsNullOrEmpty(LeftPanelViewModel.CurrentBucket) && RightPanelViewModel.CurrentCredentials != null && !string.IsNullOrEmpty(RightPanelViewModel.CurrentBucket);
    private bool CanSyncRightToLeft() =>
        _objectOperations != null && RightPanelViewModel.CurrentCredentials != null && !string.IsNullOrEmpty(RightPanelViewModel.CurrentBucket) && LeftPanelViewModel.CurrentCredentials != null && !string.IsNullOrEmpty(LeftPanelViewModel.CurrentBucket);

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this reads (left has a selection and a bucket) or
    /// (right has a selection and a bucket); a left selection with no bucket still enables the
    /// command if the right side qualifies.
    /// </summary>
    private bool CanDeleteSelected() => (LeftPanelViewModel.SelectedFile != null || LeftPanelViewModel.SelectedFiles.Any()) && !string.IsNullOrEmpty(LeftPanelViewModel.CurrentBucket) || (RightPanelViewModel.SelectedFile != null || RightPanelViewModel.SelectedFiles.Any()) && !string.IsNullOrEmpty(RightPanelViewModel.CurrentBucket);

    private void DeleteSelected()
    {
        // A panel counts as having a selection if it has either a focused file or any
        // multi-selected files.
        bool hasLeft = (LeftPanelViewModel.SelectedFile != null || LeftPanelViewModel.SelectedFiles.Any());
        bool hasRight = (RightPanelViewModel.SelectedFile != null || RightPanelViewModel.SelectedFiles.Any());
        // With a selection on only one side, that side is deleted regardless of which panel is
        // active.
        if (hasLeft && !hasRight) { LeftPanelViewModel.DeleteSelectedCommand.Execute(default); return; }
        if (hasRight && !hasLeft) { RightPanelViewModel.DeleteSelectedCommand.Execute(default); return; }
        if (hasLeft && hasRight)
        {
            // With selections on both sides the active panel decides; if it is neither panel,
            // nothing is deleted.
            if (_activePanel == LeftPanelViewModel) LeftPanelViewModel.DeleteSelectedCommand.Execute(default);
            else if (_activePanel == RightPanelViewModel) RightPanelViewModel.DeleteSelectedCommand.Execute(default);
        }
    }

    private void OnLicenseChanged(object? sender, EventArgs e)
    {
        // Re-reads the licence state so status text, trial availability, unlicensed flag and menu
        // header all follow the change.
        RefreshLicenseStatus();
    }

    private void OnTransferLimitsChanged(object? sender, EventArgs e)
    {
        RefreshTransferLimitText();
    }

    private void ExecuteRefreshBoth(object? parameter)
    {
        RefreshBoth();
    }

    private void ExecuteRefreshCredentials(object? parameter)
    {
        // The task is discarded, so this returns at once and any exception stays in that task
        // instead of reaching the command.
        _ = RefreshCredentialsAsync();
    }

    private void ExecuteCopyLeftToRight(object? parameter)
    {
        CopyLeftToRight();
    }

    private bool CanExecuteCopyLeftToRight(object? parameter)
    {
        return CanCopyLeftToRight();
    }

    private void ExecuteCopyRightToLeft(object? parameter)
    {
        CopyRightToLeft();
    }

    private bool CanExecuteCopyRightToLeft(object? parameter)
    {
        return CanCopyRightToLeft();
    }

    private void ExecuteMoveLeftToRight(object? parameter)
    {
        MoveLeftToRight();
    }

    private bool CanExecuteMoveLeftToRight(object? parameter)
    {
        // Move shares the copy guard, since it needs the same source selection and destination
        // readiness.
        return CanCopyLeftToRight();
    }

    private void ExecuteMoveRightToLeft(object? parameter)
    {
        MoveRightToLeft();
    }

    private bool CanExecuteMoveRightToLeft(object? parameter)
    {
        return CanCopyRightToLeft();
    }

    private void ExecuteZipLeftToRight(object? parameter)
    {
        ZipLeftToRight();
    }

    private bool CanExecuteZipLeftToRight(object? parameter)
    {
        // Zip shares the copy guard as well, so an archive can only be sent where a plain copy
        // could go.
        return CanCopyLeftToRight();
    }

    private void ExecuteZipRightToLeft(object? parameter)
    {
        ZipRightToLeft();
    }

    private bool CanExecuteZipRightToLeft(object? parameter)
    {
        return CanCopyRightToLeft();
    }

    private void ExecuteDeleteSelected(object? parameter)
    {
        DeleteSelected();
    }

    private bool CanExecuteDeleteSelected(object? parameter)
    {
        return CanDeleteSelected();
    }

    private void ExecuteSyncLeftToRight(object? parameter)
    {
        SyncLeftToRight();
    }

    private bool CanExecuteSyncLeftToRight(object? parameter)
    {
        return CanSyncLeftToRight();
    }

    private void ExecuteSyncRightToLeft(object? parameter)
    {
        SyncRightToLeft();
    }

    private bool CanExecuteSyncRightToLeft(object? parameter)
    {
        return CanSyncRightToLeft();
    }

    private void ExecuteOpenSyncProfiles(object? parameter)
    {
        // Started without awaiting, like the credential refresh, so the dialog's work outlives
        // this call.
        _ = OpenSyncProfilesAsync();
    }

    /// <summary>
    /// The Unit parameter matches an Action&lt;Unit&gt;, letting this run as a handler for a
    /// reactive signal.
    /// </summary>
    private void ResetQueuingCancellation(Unit _)
    {
        // Cancelling before replacing makes any queuing work that holds the old token stop;
        // swapping first would leave that work running.
        _queuingCancellation.Cancel();
        _queuingCancellation = new CancellationTokenSource();
    }
}
