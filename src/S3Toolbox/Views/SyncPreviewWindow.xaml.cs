/*
 * Dialog that shows a sync preview bound to a SyncPreviewViewModel, which closes the window
 * through CloseAction. The two mode radio handlers write the add or mirror choice back into the
 * view model.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using S3Toolbox.Models;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

public partial class SyncPreviewWindow : Window
{
    // ── Column sorting state ──────────────────────────────────────────────────
    private GridViewColumnHeader? _lastHeader;
    private ListSortDirection      _lastDirection = ListSortDirection.Ascending;

    public SyncPreviewWindow(SyncPreviewViewModel vm)
    {
        InitializeComponent();
        DataContext    = vm;
        // DialogResult is set from Confirmed before Close, so the caller of ShowDialog gets the
        // view model's decision.
        vm.CloseAction = () =>
        {
            DialogResult = vm.Confirmed;
            Close();
        };
    }

    // ── Mode radio buttons (keep ViewModel in sync) ───────────────────────────
    private void Add_Checked(object sender, RoutedEventArgs e)
    {
        // The pattern check does nothing if the DataContext is not the preview view model.
        if (DataContext is SyncPreviewViewModel vm) vm.IsMirrorMode = false;
    }

    private void Mirror_Checked(object sender, RoutedEventArgs e)
    {
        if (DataContext is SyncPreviewViewModel vm) vm.IsMirrorMode = true;
    }
}
