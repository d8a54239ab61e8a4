using App.Core;
using App.Storage;

namespace S3Toolbox.ViewModels
{
    public partial class PaginationController
    {
        public PaginationController(IExplorerView viewModel, PaginationConfiguration config)
        {
            _viewModel = viewModel;
            _config = config;
            _continuationTokens = new List<string>();
            _config.PropertyChanged += OnConfigurationPropertyChanged;
            FirstPageCommand = new RelayCommand(ExecuteFirstPage, CanExecuteFirstPage);
            PreviousPageCommand = new RelayCommand(ExecutePreviousPage, CanExecutePreviousPage);
            NextPageCommand = new RelayCommand(ExecuteNextPage, CanExecuteNextPage);
            LastPageCommand = new RelayCommand(ExecuteLastPage, CanExecuteLastPage);
        }

        public void ClearStack() => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");
        public Task ReloadCurrentPageAsync() => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");
        private Task LoadPageCoreAsync(int targetPage, string? path, string? prefix) => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");
        private Task RefreshPageDataAsync() => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");
        private void ExecuteLoadLastPage() => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");
    }
}
