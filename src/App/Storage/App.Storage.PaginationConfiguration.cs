/*
 * Holds the page size for paged listings and raises a change notification through SetField when it
 * is set.
 */
using App.Core;
using App.Resources;

namespace App.Storage
{
    public class PaginationConfiguration : ObservableObject
    {
        public const int DefaultPageSize = 300;

        private int _pageSize;

        public int PageSize
        {
            get => _pageSize;
            set => SetField(ref _pageSize, value, StringTable.GetString428());
        }
    }
}
