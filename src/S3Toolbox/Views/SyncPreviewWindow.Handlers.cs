using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

public partial class SyncPreviewWindow
{
    /// <summary>
    /// The radios only report clicks, so their checked state is set here from the request's mode.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is not SyncPreviewViewModel vm) return;
        MirrorRadio.IsChecked = vm.IsMirrorMode;
        AddRadio.IsChecked = !vm.IsMirrorMode;
    }

    /// <summary>
    /// Sorts the detail list by the clicked column; a second click on the same column reverses
    /// the order. Each column sorts by the property it shows (Size by the byte count).
    /// </summary>
    private void ColumnHeader_Click(object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource is not GridViewColumnHeader { Column.DisplayMemberBinding: Binding binding } header) return;
        var direction = header == _lastHeader && _lastDirection == ListSortDirection.Ascending
            ? ListSortDirection.Descending
            : ListSortDirection.Ascending;
        string property = binding.Path.Path == "SizeDisplay" ? "Size" : binding.Path.Path;

        var view = CollectionViewSource.GetDefaultView(DetailsList.ItemsSource);
        view.SortDescriptions.Clear();
        view.SortDescriptions.Add(new SortDescription(property, direction));
        _lastHeader = header;
        _lastDirection = direction;
    }
}
