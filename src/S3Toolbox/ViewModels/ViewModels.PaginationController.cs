/*
 * Drives page navigation for a paged listing. Four commands move to the first, previous, next or
 * last page through LoadPageAsync. Their enable checks use CurrentPage, TotalPages, the count of
 * stored continuation tokens and the view's IsLoading flag. PageSize lives in
 * PaginationConfiguration, and a page-size change there is re-raised here and triggers a refresh.
 * A cancellation source lets a running load be stopped.
 */
using System.ComponentModel;
using System.Windows.Input;
using App.Core;
using App.Resources;
using App.Storage;

namespace S3Toolbox.ViewModels
{
    public partial class PaginationController : ObservableObject
    {
        private readonly IExplorerView _viewModel;
        private readonly PaginationConfiguration _config;
        private int _currentPage;
        private int? _totalPages;
        private readonly List<string> _continuationTokens;
        private CancellationTokenSource? _paginationCancellation;

        public static readonly IReadOnlyList<int> AvailablePageSizes;

        public int CurrentPage
        {
            get => _currentPage;
            private set
            {
                // A second notification (StringTable 423) is raised only when the value actually
                // changes; TotalPages does the same.
                if (SetField(ref _currentPage, value, StringTable.GetString422()))
                    OnPropertyChanged(StringTable.GetString423());
            }
        }

        public int? TotalPages
        {
            get => _totalPages;
            private set
            {
                if (SetField(ref _totalPages, value, StringTable.GetString424()))
                    OnPropertyChanged(StringTable.GetString423());
            }
        }

        public int PageSize
        {
            get => _config.PageSize;
            set => _config.PageSize = value;
        }

        public ICommand FirstPageCommand { get; }
        public ICommand PreviousPageCommand { get; }
        public ICommand NextPageCommand { get; }
        public ICommand LastPageCommand { get; }

        public Task LoadPageAsync(int targetPage, string? path = null, string? prefix = null)
        {
            return LoadPageCoreAsync(targetPage, path, prefix);
        }

        /// <summary>
        /// The source is dropped after cancelling, so a second call before the next load does
        /// nothing.
        /// </summary>
        public void CancelLoading()
        {
            _paginationCancellation?.Cancel();
            _paginationCancellation = null;
        }

        /// <summary>
        /// True only when the total is known, at least that many tokens are held, and the current
        /// page is not the last. For example, with 5 pages and 5 tokens, page 3 gives true and page
        /// 5 gives false.
        /// </summary>
        private bool CanNavigateNext()
        {
            return _totalPages.HasValue
                && _continuationTokens.Count >= _totalPages.Value
                && _currentPage < _totalPages.Value
                && !_viewModel.IsLoading;
        }

        private void OnConfigurationPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == StringTable.GetString428())
            {
                OnPropertyChanged(StringTable.GetString428());
                _ = RefreshPageDataAsync();
            }
        }

        private void ExecuteFirstPage(object? p) => LoadPageAsync(1);
        private bool CanExecuteFirstPage(object? p) => CurrentPage > 1 && !_viewModel.IsLoading;

        private void ExecutePreviousPage(object? p) => LoadPageAsync(CurrentPage - 1);
        private bool CanExecutePreviousPage(object? p) => CurrentPage > 1 && !_viewModel.IsLoading;

        private void ExecuteNextPage(object? p) => LoadPageAsync(CurrentPage + 1);
        /// <summary>
        /// Next is allowed while more tokens are held than the page number, for example on page 2
        /// with 3 tokens.
        /// </summary>
        private bool CanExecuteNextPage(object? p) => _continuationTokens.Count > CurrentPage && !_viewModel.IsLoading;

        private void ExecuteLastPage(object? p) => ExecuteLoadLastPage();
        private bool CanExecuteLastPage(object? p) => CanNavigateNext();
    }
}
