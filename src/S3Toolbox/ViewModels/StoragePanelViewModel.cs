/*
 * Backs one browsing panel: it holds the open connection, bucket and path, the listed entries and
 * the selection, and exposes commands and visibility flags to the view. Storage-specific behavior
 * comes from the Behavior provider, which supplies page listing, the path separator, name escaping
 * and the capability flags behind the Show, Supports and Is properties. Navigation requests page 1
 * of a bucket and path from Pagination. The IExplorerView members fetch pages through Behavior,
 * apply the current sort and replace Files. Changes to CurrentBucket, IsLoading and the Files and
 * Buckets collections re-raise dependent flags and ask WPF to requery command availability.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using App.Core;
using App.Resources;
using App.Storage;
using App.Transfers;
using S3Toolbox.Helpers;
using S3Toolbox.Models;
using S3Toolbox.Views;
using TransferStatus = S3Toolbox.Models.TransferStatus;

namespace S3Toolbox.ViewModels;

public partial class StoragePanelViewModel : ObservableObject, IExplorerView, IPathContext, IObjectListing
{
    private readonly IStorageOperations _s3;
    /// <summary>
    /// Optional, so UploadAndWatchAsync reports false at once when no transfer queue is present.
    /// </summary>
    private readonly ITransferQueue? _transfer;
    private readonly IObjectMetadataStore? _storageService;
    /// <summary>
    /// Keeps every created watcher referenced for the life of the panel, so none is dropped while
    /// its Changed handler is still needed.
    /// </summary>
    private readonly HashSet<FileSystemWatcher> _watchers = [];
    private ConnectionProfile? _currentCredentials;
    private string? _currentBucket;
    private string _currentPath = string.Empty;
    private bool _isLoading;
    private string _panelTitle = "Storage";
    private FileEntry? _selectedFile;
    private bool _isEditingPath;
    private string _editablePath = string.Empty;
    /// <summary>
    /// Starts as a null-forgiven placeholder, and every capability property dereferences it, so it
    /// must be assigned before the view reads any of them.
    /// </summary>
    private IPathCapabilities _behavior = null!;

    public IPathCapabilities Behavior
    {
        get => _behavior;
        private set => _behavior = value;
    }

    public ObservableCollection<BucketInfo> Buckets { get; } = [];
    public ObservableCollection<FileEntry> Files { get; } = [];
    public ObservableCollection<FileEntry> SelectedFiles { get; } = [];
    public PaginationController Pagination { get; }
    public FolderNavigator Breadcrumbs { get; }
    public SortableFileList Sort { get; }

    public FileEntry? SelectedFile
    {
        get => _selectedFile;
        set => SetField(ref _selectedFile, value);
    }

    /// <summary>
    /// Picking a connection in the panel's list opens it through SwitchAccountAsync, which stores
    /// it; a cleared selection leaves the panel as it is.
    /// </summary>
    public ConnectionProfile? CurrentCredentials
    {
        get => _currentCredentials;
        set { if (value != null && value != _currentCredentials) _ = SwitchAccountAsync(value, awaitNavigation: false); }
    }

    /// <summary>
    /// Both list flags need at least one entry in Buckets; the paginating provider shows the bucket
    /// list and every other provider shows the drive list.
    /// </summary>
    public bool ShowLocalDriveList => !Behavior.SupportsPagination && Buckets.Count > 0;
    public bool ShowS3BucketList => Behavior.SupportsPagination && Buckets.Count > 0;
    public bool ShowFileList => !string.IsNullOrEmpty(CurrentBucket);
    public bool ShowPagination => Behavior.SupportsPagination && !string.IsNullOrEmpty(CurrentBucket);
    public bool IsS3Panel => Behavior is PaginatedProvider;
    public bool SupportsPresignedUrl => Behavior is PaginatedProvider or ForwardSlashProvider;
    public bool SupportsBucketFeatures => Behavior is PaginatedProvider or ForwardSlashProvider;
    /// <summary>
    /// True only at the top level, with no bucket open, so bucket properties are offered from the
    /// bucket list rather than inside a bucket.
    /// </summary>
    public bool StoragePropertiesAvailable => SupportsBucketFeatures && string.IsNullOrEmpty(CurrentBucket);
    public bool ShowFolderModifiedDate => Behavior.ShowFolderModifiedDate;

    /// <summary>
    /// A multi-selection takes precedence; otherwise the single SelectedFile is wrapped in a
    /// one-element array, and with neither set the result is empty. For example, with SelectedFiles
    /// empty and SelectedFile set to a.txt, this returns [a.txt].
    /// </summary>
    internal IReadOnlyList<FileEntry> GetSelectedFilesIfAny()
    {
        if (SelectedFiles.Any() == false)
        {
            if (SelectedFile == null)
            {
                return Array.Empty<FileEntry>();
            }
            return new[] { SelectedFile };
        }

        return SelectedFiles.ToArray();
    }

    private void NotifyCanExecuteChanged()
    {
        // Raises change notification for a property name taken from the string table instead of a
        // nameof expression.
        OnPropertyChanged(StringTable.GetString458());
    }
    
    public string? CurrentBucket
    {
        get => _currentBucket;
        set
        {
            // The notifications below fire only when the bucket really changes, because SetField
            // reports whether the value differed.
            if (SetField(ref _currentBucket, value))
            {
                CommandManager.InvalidateRequerySuggested();
                OnPropertyChanged(nameof(ShowFileList));
                OnPropertyChanged(nameof(ShowPagination));
                OnPropertyChanged(nameof(StoragePropertiesAvailable));
                OnPropertyChanged(nameof(SupportsBucketFeatures));
            }
        }
    }

    public string CurrentPath
    {
        get => _currentPath;
        set => SetField(ref _currentPath, value);
    }

    public bool IsEditingPath
    {
        get => _isEditingPath;
        set => SetField(ref _isEditingPath, value);
    }
    
    public string EditablePath
    {
        get => _editablePath;
        set => SetField(ref _editablePath, value);
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (SetField(ref _isLoading, value))
            {
                // Loading state feeds command predicates, so WPF is asked to re-evaluate
                // CanExecute whenever it flips.
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }

    public string PanelTitle
    {
        get => _panelTitle;
        set => SetField(ref _panelTitle, value);
    }

    public ICommand NavigateUpCommand { get; }
    public ICommand NavigateToItemCommand { get; }
    public ICommand NavigateToBucketCommand { get; }
    public ICommand DeleteSelectedCommand { get; }
    public ICommand RefreshCommand { get; }
    public ICommand SortCommand { get; }
    public ICommand CreateFolderCommand { get; }
    public ICommand RenameCommand { get; }
    public ICommand EditCommand { get; }
    public ICommand BucketPropertiesCommand { get; }
    public ICommand CopyPresignedUrlCommand { get; }
    public ICommand CalculateBucketSizeCommand { get; }
    public ICommand CommitPathCommand { get; }
    public ICommand CancelEditPathCommand { get; }

    private LocationStyle PathStyle
    {
        get
        {
            // A provider that strips drive prefixes always uses drive paths. Otherwise FTP, SFTP,
            // SCP and WebDAV connections, which have no buckets, use a single root, and anything
            // else uses named buckets.
            if (!Behavior.StripDrivePrefix)
                return CurrentCredentials is { IsFtp: true } or { IsSftp: true } or { IsScp: true } or { IsWebDav: true } ? LocationStyle.SingleRoot : LocationStyle.NamedBucket;
            return LocationStyle.DrivePath;
        }
    }

    public void BeginEditPath()
    {
        // The text is built from the current bucket and path before the editor opens, so the
        // editor never shows text left over from an earlier edit.
        EditablePath = PathHelper.ComposePath(CurrentBucket, CurrentPath, Behavior.PathSeparator, PathStyle);
        IsEditingPath = true;
    }
    
    // IExplorerView
    bool IExplorerView.SupportsPagination => Behavior.SupportsPagination;
    ITransferQueue? IExplorerView.TransferService => _transfer;
    Task<(IEnumerable<FileEntry>, string?)> IExplorerView.LoadPageAsync(string? parentPath, int pageSize, string? continuationToken)
    {
        // Listing is delegated to the provider with the panel's current credentials and bucket. A
        // null continuation token asks for the first page.
        return Behavior.ListPageAsync(_s3, CurrentCredentials, CurrentBucket, parentPath, pageSize, continuationToken);
    }
    void IExplorerView.ShowItems(IEnumerable<FileEntry> items) { Files.Clear(); foreach (var item in items) Files.Add(item); }
    int IExplorerView.GetItemCount() => Files.Count;
    /// <summary>
    /// Clears files, buckets and breadcrumbs and closes the path editor, leaving an empty panel for
    /// the next load to fill.
    /// </summary>
    void IExplorerView.Refresh() { IsEditingPath = false; Files.Clear(); Buckets.Clear(); Breadcrumbs.Clear(); }
    void IExplorerView.NavigateUp() => CommandManager.InvalidateRequerySuggested();
    IEnumerable<FileEntry> IExplorerView.FilterItems(IEnumerable<FileEntry> items) => Sort.SortItems(items);

    // IObjectListing
    bool IObjectListing.SupportsPagination => Behavior.SupportsPagination;
    /// <summary>
    /// Returns a copy, so callers can enumerate it while Files is being replaced.
    /// </summary>
    IEnumerable<FileEntry> IObjectListing.GetItems() => Files.ToList();
    void IObjectListing.ShowItems(IEnumerable<FileEntry> items) { Files.Clear(); foreach (var item in items) Files.Add(item); }
    /// <summary>
    /// Cancels any load in progress and empties the pagination stack before asking for page 1, so
    /// the reload starts over. RefreshAsync instead reloads the current page.
    /// </summary>
    Task IObjectListing.ReloadAsync() { Pagination.CancelLoading(); Pagination.ClearStack(); return Pagination.LoadPageAsync(1, null, null); }

    // IPathContext
    char IPathContext.PathSeparator => Behavior.PathSeparator;
    bool IPathContext.StripDrivePrefix => Behavior.StripDrivePrefix;
    string IPathContext.NormalizePath(string? objectPath)
    {
        // Path normalization here is only the provider's name escaping.
        return Behavior.EscapeName(objectPath);
    }
    Task IPathContext.NavigateAsync(string? name, string? path) => Pagination.LoadPageAsync(1, name, path);

    /// <summary>
    /// Awaits the navigation, unlike the CurrentCredentials setter, which passes false and discards
    /// the task.
    /// </summary>
    public Task SwitchAccountAsync(ConnectionProfile credentials)
    {
        return SwitchAccountAsync(credentials, awaitNavigation: true);
    }

    public Task OpenPathAsync(string? bucket, string? path = null)
    {
        return Pagination.LoadPageAsync(1, bucket, path);
    }

    public Task RefreshAsync()
    {
        return Pagination.ReloadCurrentPageAsync();
    }
    
    // Command Predicates
    private bool CanConnect()           => CurrentCredentials != null;
    /// <summary>
    /// Going up is possible from inside any bucket or subpath, and only the bare root disables it.
    /// </summary>
    private bool CanNavigateUp()        => !string.IsNullOrEmpty(CurrentBucket) || !string.IsNullOrEmpty(CurrentPath);
    private bool CanDeleteSelected()    => (SelectedFile != null || SelectedFiles.Any()) && !string.IsNullOrEmpty(CurrentBucket);
    private bool CanCreateFolder()      => !string.IsNullOrEmpty(CurrentBucket);
    private bool CanRename()            => GetSelectedFilesIfAny().Count == 1 && !string.IsNullOrEmpty(CurrentBucket);
    /// <summary>
    /// A null bucketName falls back to CurrentBucket, so the command also works for the bucket that
    /// is open. The provider check is a pattern, so `or` binds before `&amp;&amp;`.
    /// </summary>
    private bool CanShowBucketProperties(string? bucketName) => _storageService != null && Behavior is PaginatedProvider or ForwardSlashProvider && !string.IsNullOrEmpty(bucketName ?? CurrentBucket);
    private void ShowBucketProperties(string? bucketName)
    {
        // Returns without a dialog when there is no metadata store, no connection or no bucket
        // name to show.
        if (_storageService == null || CurrentCredentials == null) return;
        var ct = bucketName ?? CurrentBucket;
        if (string.IsNullOrEmpty(ct)) return;
        var vm = new BucketPropertiesViewModel(_storageService, CurrentCredentials.Id, ct);
        new BucketPropertiesWindow(vm) { Owner = Application.Current.MainWindow }.ShowDialog();
    }
    /// <summary>
    /// Unlike bucket properties, there is no fallback to CurrentBucket, so the command needs an
    /// explicit bucket name parameter.
    /// </summary>
    private bool CanCalcBucketSize(string? bucketName) => Behavior is PaginatedProvider or ForwardSlashProvider && !string.IsNullOrEmpty(bucketName);

    private void ShowBucketSize(string? bucketName)
    {
        if (CurrentCredentials == null || string.IsNullOrEmpty(bucketName)) return;
        var capturedName = bucketName;
        var vm = new BucketSizeViewModel(_s3, CurrentCredentials, capturedName);
        new BucketSizeWindow(vm) { Owner = Application.Current.MainWindow }.ShowDialog();
    }
    /// <summary>
    /// Enabled when the selection holds at least one file, because folders are skipped for
    /// presigned URLs.
    /// </summary>
    private bool CanCopyPresignedUrl()  => Behavior is PaginatedProvider or ForwardSlashProvider && GetSelectedFilesIfAny().Any(f => !f.IsDirectory);
    private bool CanEdit()
    {
        var selected = GetSelectedFilesIfAny();
        // Editing needs exactly one selected entry, it must be a file and not a folder, and a
        // bucket must be open.
        return selected.Count == 1 && !selected[0].IsDirectory && !string.IsNullOrEmpty(CurrentBucket);
    }

    /// <summary>
    /// Enqueues nothing and only listens. The task completes true when the transfer with this id
    /// reaches Completed and false on Failed or Cancelled. Updates published before this call are
    /// not seen.
    /// </summary>
    private Task<bool> UploadAndWatchAsync(string transferId)
    {
        if (_transfer == null) return Task.FromResult(false);
        var tcs = new TaskCompletionSource<bool>();
        IDisposable? sub = null;
        sub = _transfer.TransferUpdated.Subscribe(transfer =>
        {
            if (transfer.Id != transferId) return;
            if (transfer.Status is TransferStatus.Completed or TransferStatus.Failed or TransferStatus.Cancelled)
            {
                // The subscription removes itself on the first terminal status. TrySetResult
                // ignores any later terminal update for the same id.
                sub?.Dispose();
                tcs.TrySetResult(transfer.Status == TransferStatus.Completed);
            }
        });
        return tcs.Task;
    }

    private void WatchFileForChanges(FileEntry s3Obj, string localPath, ConnectionProfile creds)
    {
        // Watches the file's folder, filtered to its file name and to last-write changes only.
        // Path.GetDirectoryName is null-forgiven, so localPath must include a directory.
        var watcher = new FileSystemWatcher(Path.GetDirectoryName(localPath)!)
        {
            Filter = Path.GetFileName(localPath),
            NotifyFilter = NotifyFilters.LastWrite,
            EnableRaisingEvents = true
        };
        _watchers.Add(watcher);

        // The handler passes its own watcher along with the entry, local path and credentials that
        // were captured when the file was opened.
        watcher.Changed += (_, _) => OnWatchedFileChanged(watcher, s3Obj, localPath, creds);
    }

    private void OnFilesCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Files changes re-raise list visibility for the view, though neither flag reads Files
        // directly.
        OnPropertyChanged(nameof(ShowS3BucketList));
        OnPropertyChanged(nameof(ShowFileList));
    }

    private void OnBucketsCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged(nameof(ShowS3BucketList));
        OnPropertyChanged(nameof(ShowLocalDriveList));
        // A bucket list change can alter command availability, so CanExecute-related notification
        // is raised too.
        NotifyCanExecuteChanged();
    }

    /// <summary>
    /// The adapters below let ICommand bindings with an unused or string parameter call the
    /// parameterless actions and predicates.
    /// </summary>
    private void NavigateUp(object? _)                     => GoUp();
    private bool CanNavigateUp(object? _)                  => CanNavigateUp();
    private void NavigateToItem(FileEntry? item)           => OpenItem(item);
    /// <summary>
    /// A null bucket from the binding is ignored, and the open is fire-and-forget.
    /// </summary>
    private void NavigateToBucket(BucketInfo? bucket)      { if (bucket != null) _ = OpenPathAsync(bucket.Name); }
    private void DeleteSel(object? _)                      => DeleteSelected();
    private bool CanDeleteSelected(object? _)              => CanDeleteSelected();
    private void Refresh(object? _)                        => RefreshPanel();
    private bool CanRefresh(object? _)                     => CanConnect();
    /// <summary>
    /// The column name is null-forgiven, so the binding must always supply a parameter.
    /// </summary>
    private void Sort_Execute(string? col)                 => Sort.ToggleSort(col!);
    private void CreateFolder(object? _)                   => CreateFolder();
    private bool CanCreateFolder(object? _)                => CanCreateFolder();
    private void Rename(object? _)                         => Rename();
    private bool CanRename(object? _)                      => CanRename();
    private void Edit(object? _)                           => _ = EditSelectedAsync();
    private bool CanEdit(object? _)                        => CanEdit();
    private void OpenBucketProperties(string? bucketName)  => ShowBucketProperties(bucketName);
    private bool CanOpenBucketProperties(string? bucketName) => CanShowBucketProperties(bucketName);
    private void CopyPo(object? _)                         => _ = CopyPresignedUrlAsync();
    private bool CanCopyPo(object? _)                      => CanCopyPresignedUrl();
    private void CalculateBucketSize(string? bucketName)   => ShowBucketSize(bucketName);
    private bool CanCalculateBucketSize(string? bucketName) => CanCalcBucketSize(bucketName);
    private void CommitPath(object? _)                     => _ = CommitPathAsync();
    /// <summary>
    /// Only hides the editor. EditablePath keeps its text until BeginEditPath rebuilds it from the
    /// current location.
    /// </summary>
    private void CancelEditPath(object? _)                 => IsEditingPath = false;
}
