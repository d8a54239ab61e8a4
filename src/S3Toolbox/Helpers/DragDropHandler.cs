/*
 * Adds drag and drop to a storage ListView; Attach creates a handler for a list whose Tag is the
 * main view model, and the handler hooks that list's mouse and drag events. Mouse-down and
 * mouse-up track the pressed row and, for a plain click inside a multi-selection, hold the
 * selection change back until release. While something is dragged over the list, the directory row
 * under the pointer is marked through IsDropTarget. A drop hands either an in-app payload or
 * dropped files to the main view model to queue, aimed at the hovered directory or at a null
 * target path.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using App.Resources;
using App.Transfers;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Helpers;

internal sealed partial class DragDropHandler
{
    public static readonly DependencyProperty IsDragEnabledProperty = DependencyProperty.RegisterAttached(
        StringTable.GetString189(),
        typeof(bool),
        typeof(DragDropHandler),
        new PropertyMetadata(false, OnAttachChanged));

    /// <summary>
    /// Set true only on the one row currently highlighted and cleared by ClearHighlight, so row
    /// styles can key off it.
    /// </summary>
    public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
        StringTable.GetString190(),
        typeof(bool),
        typeof(DragDropHandler),
        new PropertyMetadata(false));

    private readonly ListView _listView;
    private readonly MainWindowViewModel _mainViewModel;
    private StoragePanelViewModel _panel;
    private Point _dragStartPoint;
    private ListViewItem _dragItem;
    private bool _canStartDrag;
    private bool _wasSelected;
    private ListViewItem _highlightedItem;
    private bool _deferSelection;
    private object _deferredSelectionItem;

    public static bool GetIsDragEnabled(DependencyObject element)
    {
        return (bool)element.GetValue(IsDragEnabledProperty);
    }

    public static void SetIsDragEnabled(DependencyObject element, bool value)
    {
        element.SetValue(IsDragEnabledProperty, value);
    }

    private static void Attach(ListView listView)
    {
        // Lists without the main view model in Tag get no handler. The new instance is not stored;
        // the list's event subscriptions keep it reachable.
        if (listView.Tag is MainWindowViewModel mainViewModel)
            new DragDropHandler(listView, mainViewModel);
    }

    public static bool GetIsDropTarget(DependencyObject element)
    {
        return (bool)element.GetValue(IsDropTargetProperty);
    }

    public static void SetIsDropTarget(DependencyObject element, bool value)
    {
        element.SetValue(IsDropTargetProperty, value);
    }

    private DragDropHandler(ListView listView, MainWindowViewModel mainViewModel)
    {
        _listView = listView;
        _mainViewModel = mainViewModel;
        _panel = listView.DataContext as StoragePanelViewModel;
        listView.DataContextChanged += (sender, e) => _panel = listView.DataContext as StoragePanelViewModel;
        listView.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        listView.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
        listView.PreviewMouseMove += OnPreviewMouseMove;
        listView.DragOver += OnDragOver;
        listView.DragLeave += OnDragLeave;
        listView.Drop += OnDrop;
    }

    private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Reset first so a press on empty space leaves no state from the previous press.
        _deferSelection = false;
        _deferredSelectionItem = null;
        _canStartDrag = false;
        _wasSelected = false;
        _dragItem = GetItemAt(e.GetPosition(_listView));
        if (_dragItem == null)
            return;

        _dragStartPoint = e.GetPosition(_listView);
        _canStartDrag = CanStartDragAt(e.GetPosition(_listView));
        _wasSelected = _listView.SelectedItems.Contains(_dragItem.DataContext);
        // A plain click on a row already in a multi-selection is marked handled, so the ListView
        // does not collapse the selection on press; mouse-up applies the single selection later.
        if (_listView.SelectedItems.Count > 1
            && _listView.SelectedItems.Contains(_dragItem.DataContext)
            && Keyboard.Modifiers == ModifierKeys.None)
        {
            e.Handled = true;
            _deferSelection = true;
            _deferredSelectionItem = _dragItem.DataContext;
        }
    }

    private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        // Completes a deferred click by making the pressed row the only selection; the press state
        // is cleared either way.
        if (_deferSelection && _dragItem != null && _deferredSelectionItem != null)
        {
            _listView.SelectedItems.Clear();
            _listView.SelectedItem = _deferredSelectionItem;
        }

        _deferSelection = false;
        _deferredSelectionItem = null;
        _dragItem = null;
    }

    private void OnDragOver(object sender, DragEventArgs e)
    {
        if (!HasSupportedData(e))
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            ClearHighlight();
            return;
        }

        // No drop is offered while the panel has no bucket open.
        if (_panel == null || string.IsNullOrEmpty(_panel.CurrentBucket))
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            ClearHighlight();
            return;
        }

        // Only directory rows are highlighted; over files or blank space the highlight is removed
        // but Copy is still allowed.
        var targetItem = GetDirectoryItemAt(e.GetPosition(_listView));
        if (targetItem != null)
        {
            if (targetItem != _highlightedItem)
            {
                ClearHighlight();
                _highlightedItem = targetItem;
                SetIsDropTarget(targetItem, true);
            }
        }
        else
        {
            ClearHighlight();
        }

        e.Effects = DragDropEffects.Copy;
        e.Handled = true;
    }

    private void OnDrop(object sender, DragEventArgs e)
    {
        ClearHighlight();
        if (_panel == null)
            return;

        string targetPath = null;
        // Dropping on a directory row targets its normalized path; anywhere else targetPath stays
        // null.
        if (GetDirectoryItemAt(e.GetPosition(_listView))?.DataContext is FileEntry entry && entry.IsDirectory)
            targetPath = ((global::App.Core.IPathContext)_panel).NormalizePath(entry.Path);

        // The in-app payload format is checked before FileDrop, so data carrying both is treated
        // as a panel transfer.
        if (e.Data.GetDataPresent(StringTable.GetString188()))
        {
            var payload = (DragPayload)e.Data.GetData(StringTable.GetString188());
            if (payload.SourcePanel is StoragePanelViewModel sourcePanel)
                _mainViewModel.EnqueuePanelTransfer(payload.Items, sourcePanel, _panel, targetPath, _mainViewModel.QueuingToken);
        }
        else if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
            var files = (string[])e.Data.GetData(DataFormats.FileDrop);
            _mainViewModel.EnqueueLocalUpload(files, _panel, targetPath, _mainViewModel.QueuingToken);
        }

        e.Handled = true;
    }

    private void ClearHighlight()
    {
        if (_highlightedItem != null)
        {
            SetIsDropTarget(_highlightedItem, false);
            _highlightedItem = null;
        }
    }

    private ListViewItem GetItemAt(Point point)
    {
        // Hit-tests the visual under the point and uses FindAncestor to reach the ListViewItem
        // that contains it.
        return FindAncestor<ListViewItem>(VisualTreeHelper.HitTest(_listView, point)?.VisualHit);
    }

    private ListViewItem GetDirectoryItemAt(Point point)
    {
        var item = GetItemAt(point);
        if (item?.DataContext is FileEntry entry && entry.IsDirectory)
            return item;
        return null;
    }

    private static bool HasSupportedData(DragEventArgs e)
    {
        // Accepts the app's own payload format or a FileDrop list; anything else gets
        // DragDropEffects.None in OnDragOver.
        return e.Data.GetDataPresent(StringTable.GetString188()) || e.Data.GetDataPresent(DataFormats.FileDrop);
    }
}
