using App.Core;
using App.Storage;

namespace S3Toolbox.ViewModels
{
    public partial class PaginationController
    {
        static PaginationController()
        {
            AvailablePageSizes = new[] { 100, PaginationConfiguration.DefaultPageSize, 500, 1000 };
        }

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

        /// <summary>
        /// Raised once the view shows a new bucket or path, before its first page is listed.
        /// </summary>
        public event EventHandler? Navigated;

        /// <summary>
        /// Forgets the pages seen so far; the next load starts again at page 1.
        /// </summary>
        public void ClearStack()
        {
            _continuationTokens.Clear();
            CurrentPage = 0;
            TotalPages = null;
        }

        public Task ReloadCurrentPageAsync() => LoadPageCoreAsync(Math.Max(CurrentPage, 1), null, null);

        /// <summary>
        /// A non-null path opens that bucket (path) at the folder prefix, or at its root for a null
        /// prefix; with a null path the page is taken from the location already shown. Token i of
        /// the stack asks for page i + 1, so a page can be loaded only once the one before it was.
        /// Unpaged behaviours answer with the whole listing and no token: one page in all.
        /// </summary>
        private async Task LoadPageCoreAsync(int targetPage, string? path, string? prefix)
        {
            if (path != null)
            {
                CancelLoading();
                ClearStack();
                _viewModel.CurrentBucket = path;
                _viewModel.CurrentPath = prefix ?? string.Empty;
                _viewModel.Refresh();
                Navigated?.Invoke(this, EventArgs.Empty);
            }
            if (string.IsNullOrEmpty(_viewModel.CurrentBucket)) return;
            if (_continuationTokens.Count == 0) _continuationTokens.Add(null!);
            if (targetPage < 1 || targetPage > _continuationTokens.Count) return;

            CancelLoading();
            var cancellation = new CancellationTokenSource();
            _paginationCancellation = cancellation;
            _viewModel.IsLoading = true;
            try
            {
                var (items, nextToken) = await _viewModel.LoadPageAsync(_viewModel.CurrentPath, _config.PageSize, _continuationTokens[targetPage - 1]);
                // A load that was cancelled or overtaken by a newer one shows nothing.
                if (cancellation.IsCancellationRequested) return;

                _viewModel.ShowItems(_viewModel.FilterItems(items));
                if (string.IsNullOrEmpty(nextToken))
                {
                    _continuationTokens.RemoveRange(targetPage, _continuationTokens.Count - targetPage);
                    TotalPages = targetPage;
                }
                else if (_continuationTokens.Count > targetPage)
                    _continuationTokens[targetPage] = nextToken;
                else
                    _continuationTokens.Add(nextToken);
                CurrentPage = targetPage;
            }
            finally
            {
                if (_paginationCancellation == cancellation) _paginationCancellation = null;
                if (_paginationCancellation == null) _viewModel.IsLoading = false;
                _viewModel.NavigateUp();
            }
        }

        /// <summary>
        /// A new page size makes the stored tokens useless, so paging starts again at page 1.
        /// </summary>
        private Task RefreshPageDataAsync()
        {
            CancelLoading();
            ClearStack();
            return LoadPageCoreAsync(1, null, null);
        }

        private void ExecuteLoadLastPage()
        {
            if (TotalPages is int last) _ = LoadPageAsync(last);
        }
    }
}
