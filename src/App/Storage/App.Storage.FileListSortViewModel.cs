/*
 * Keeps the current sort column and direction for a file listing and applies them. Toggling a
 * column either asks a paginated listing to reload or re-sorts the items already held and shows
 * them. SortItems builds the ordering and keeps folders and files in separate groups ahead of the
 * chosen key.
 */
using App.Core;
using App.Resources;
using App.Transfers;

namespace App.Storage
{
    public class SortableFileList : ObservableObject
    {
        private readonly IObjectListing _fileList;
        /// <summary>
        /// Starts null, which matches no named column, so SortItems falls back to name order.
        /// </summary>
        private string _sortColumn;
        private bool _sortAscending;

        /// <summary>
        /// Until a column is picked, listings show by name, ascending, folders first.
        /// </summary>
        public SortableFileList(IObjectListing fileList)
        {
            _fileList = fileList;
            _sortAscending = true;
        }

        public string SortColumn
        {
            get => _sortColumn;
            private set => SetField(ref _sortColumn, value, StringTable.GetString435());
        }

        public bool SortAscending
        {
            get => _sortAscending;
            private set => SetField(ref _sortAscending, value, StringTable.GetString436());
        }

        /// <summary>
        /// Picking the same column flips the direction, and a different column starts ascending, so
        /// X, X, Y gives ascending, descending, ascending. A null or empty column is ignored. Paged
        /// listings reload instead of sorting in memory, and ReloadAsync is not awaited.
        /// </summary>
        public void ToggleSort(string column)
        {
            if (string.IsNullOrEmpty(column)) return;

            if (SortColumn == column)
            {
                SortAscending = !SortAscending;
            }
            else
            {
                SortColumn = column;
                SortAscending = true;
            }

            if (_fileList.SupportsPagination)
            {
                _fileList.ReloadAsync();
            }
            else
            {
                _fileList.ShowItems(SortItems(_fileList.GetItems()));
            }
        }

        public IEnumerable<FileEntry> SortItems(IEnumerable<FileEntry> items)
        {
            var column = SortColumn;

            // Sorts only by the folder-first key; OrderBy is stable, so the order within each
            // group is kept. Descending puts files before folders.
            if (column == StringTable.GetString437())
            {
                return SortAscending
                    ? items.OrderBy(i => i.IsDirectory ? 0 : 1)
                    : items.OrderByDescending(i => i.IsDirectory ? 0 : 1);
            }

            if (column == StringTable.GetString438())
            {
                return SortAscending
                    ? items.OrderBy(i => i.IsDirectory ? 0 : 1).ThenBy(i => i.Size)
                    : items.OrderByDescending(i => i.IsDirectory ? 0 : 1).ThenByDescending(i => i.Size);
            }

            if (column == StringTable.GetString439())
            {
                return SortAscending
                    ? items.OrderBy(i => i.IsDirectory ? 0 : 1).ThenBy(i => i.LastModified)
                    : items.OrderByDescending(i => i.IsDirectory ? 0 : 1).ThenByDescending(i => i.LastModified);
            }

            // Names compare ordinally ignoring case, so "b" and "B" tie; the query is lazy and
            // runs when the caller enumerates it.
            return SortAscending
                ? items.OrderBy(i => i.IsDirectory ? 0 : 1).ThenBy(i => i.Name, StringComparer.OrdinalIgnoreCase)
                : items.OrderByDescending(i => i.IsDirectory ? 0 : 1).ThenByDescending(i => i.Name, StringComparer.OrdinalIgnoreCase);
        }
    }
}
