/*
 * Sets up the main window's state. The constructor keeps the injected services, builds two storage
 * panels that share one storage-operations instance, transfer queue and metadata store, and starts
 * with the left panel active. It wraps the connection list in a view sorted by name and creates
 * the panel-to-panel commands. It then subscribes to the queue's cancel-all and to licence
 * changes, and computes the licence status and transfer-limit text once so they are right before
 * any change event arrives.
 */
using System.ComponentModel;
using System.Windows.Data;
using App.Core;

namespace S3Toolbox.ViewModels;

public partial class MainWindowViewModel
{
    public MainWindowViewModel(IConnectionCatalog connectionCatalog, ITransferQueue transferQueue, IStorageOperations storageOperations, IProfileStore profileStore, ILicenseService licenseService, IObjectOperations objectOperations, IBookmarkStore bookmarkStore, IObjectMetadataStore metadataStore)
    {
        _connectionCatalog = connectionCatalog;
        _transferQueue = transferQueue;
        _storageOperations = storageOperations;
        _profileStore = profileStore;
        _licenceService = licenseService;
        _objectOperations = objectOperations;
        _bookmarkStore = bookmarkStore;
        // Replaced through ResetQueuingCancellation whenever the queue reports that all transfers
        // were cancelled, so later batches can queue with a live token.
        _queuingCancellation = new CancellationTokenSource();

        _leftPanel = new StoragePanelViewModel(storageOperations, transferQueue, metadataStore);
        _rightPanel = new StoragePanelViewModel(storageOperations, transferQueue, metadataStore);
        // The left panel is active until the user picks the other one.
        _activePanel = _leftPanel;
        _transferPanel = new TransferPanelViewModel(transferQueue);
        // The pickers bind to this sorted view, not to the raw list; RefreshCredentialsAsync
        // refreshes it after names change, because renames do not re-sort it.
        _availableCredentialsView = new ListCollectionView(_availableCredentials);
        _availableCredentialsView.SortDescriptions.Add(new SortDescription(nameof(ConnectionProfile.Name), ListSortDirection.Ascending));

        RefreshBothCommand = new RelayCommand(ExecuteRefreshBoth);
        RefreshCredentialsCommand = new RelayCommand(ExecuteRefreshCredentials);
        CopyLeftToRightCommand = new RelayCommand(ExecuteCopyLeftToRight, CanExecuteCopyLeftToRight);
        CopyRightToLeftCommand = new RelayCommand(ExecuteCopyRightToLeft, CanExecuteCopyRightToLeft);
        MoveLeftToRightCommand = new RelayCommand(ExecuteMoveLeftToRight, CanExecuteMoveLeftToRight);
        MoveRightToLeftCommand = new RelayCommand(ExecuteMoveRightToLeft, CanExecuteMoveRightToLeft);
        ZipLeftToRightCommand = new RelayCommand(ExecuteZipLeftToRight, CanExecuteZipLeftToRight);
        ZipRightToLeftCommand = new RelayCommand(ExecuteZipRightToLeft, CanExecuteZipRightToLeft);
        DeleteSelectedCommand = new RelayCommand(ExecuteDeleteSelected, CanExecuteDeleteSelected);
        SyncLeftToRightCommand = new RelayCommand(ExecuteSyncLeftToRight, CanExecuteSyncLeftToRight);
        SyncRightToLeftCommand = new RelayCommand(ExecuteSyncRightToLeft, CanExecuteSyncRightToLeft);
        OpenSyncProfilesCommand = new RelayCommand(ExecuteOpenSyncProfiles);

        // A cancel-all from the transfer panel also stops batches that are still being queued.
        _transferQueue.AllCancelled.Subscribe(ResetQueuingCancellation);
        // Both handlers run on each licence change: one for the status and one for the
        // transfer-limit text.
        _licenceService.LicenseChanged += OnLicenseChanged;
        _licenceService.LicenseChanged += OnTransferLimitsChanged;
        RefreshLicenseStatus();
        RefreshTransferLimitText();
    }
}
