using App.Core;
using App.Storage;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class StoragePanelViewModel
{
    public StoragePanelViewModel(IStorageOperations storage, ITransferQueue? transfer = null, IObjectMetadataStore? metadataStore = null)
    {
        _s3 = storage;
        _transfer = transfer;
        _storageService = metadataStore;
        Pagination = new PaginationController(this, new PaginationConfiguration { PageSize = PaginationConfiguration.DefaultPageSize });
        Breadcrumbs = new FolderNavigator(this);
        Sort = new SortableFileList(this);
        Pagination.Navigated += (_, _) => Breadcrumbs.Update();

        NavigateUpCommand = new RelayCommand(NavigateUp, CanNavigateUp);
        NavigateToItemCommand = new TypedRelayCommand<FileEntry?>(NavigateToItem);
        NavigateToBucketCommand = new TypedRelayCommand<BucketInfo?>(NavigateToBucket);
        DeleteSelectedCommand = new RelayCommand(DeleteSel, CanDeleteSelected);
        RefreshCommand = new RelayCommand(Refresh, CanRefresh);
        SortCommand = new TypedRelayCommand<string?>(Sort_Execute);
        CreateFolderCommand = new RelayCommand(CreateFolder, CanCreateFolder);
        RenameCommand = new RelayCommand(Rename, CanRename);
        EditCommand = new RelayCommand(Edit, CanEdit);
        BucketPropertiesCommand = new TypedRelayCommand<string?>(OpenBucketProperties, CanOpenBucketProperties);
        CopyPresignedUrlCommand = new RelayCommand(CopyPo, CanCopyPo);
        CalculateBucketSizeCommand = new TypedRelayCommand<string?>(CalculateBucketSize, CanCalculateBucketSize);
        CommitPathCommand = new RelayCommand(CommitPath);
        CancelEditPathCommand = new RelayCommand(CancelEditPath);

        Files.CollectionChanged += OnFilesCollectionChanged;
        Buckets.CollectionChanged += OnBucketsCollectionChanged;
    }
}
