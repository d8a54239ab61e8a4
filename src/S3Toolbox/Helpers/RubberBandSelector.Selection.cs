using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using App.Transfers;

namespace S3Toolbox.Helpers;

internal sealed partial class RubberBandSelector
{
    /// <summary>
    /// The selector lives on through the handlers it hooks on the list.
    /// </summary>
    private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ListView view && e.NewValue is true)
            new RubberBandSelector(view);
    }

    /// <summary>
    /// Depth-first search of the visual tree below d for the first element of type T.
    /// </summary>
    private static T FindVisualChild<T>(DependencyObject d) where T : DependencyObject
    {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(d); i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(d, i);
            if (child is T match)
                return match;
            T found = FindVisualChild<T>(child);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// Scroll bars and rows are left to the list; column headers and anything else outside the
    /// area that shows the rows are margin; the rest of that area is background.
    /// </summary>
    private HitZone GetHitZone(Point p)
    {
        for (var d = VisualTreeHelper.HitTest(_scrollViewer, p)?.VisualHit; d != null && d != _scrollViewer; d = VisualTreeHelper.GetParent(d))
        {
            if (d is ScrollBar) return HitZone.ScrollBar;
            if (d is ListViewItem) return HitZone.Item;
            if (d is GridViewHeaderRowPresenter or GridViewColumnHeader) return HitZone.Margin;
        }
        return RowArea().Contains(p) ? HitZone.Background : HitZone.Margin;
    }

    /// <summary>
    /// Once a background press has moved past the system drag distance, draws the band and
    /// selects exactly the rows it touches, as it moves.
    /// </summary>
    private void OnMouseMove(object sender, MouseEventArgs e)
    {
        if (!_scrollViewer.IsMouseCaptured || e.LeftButton != MouseButtonState.Pressed)
            return;
        Point current = e.GetPosition(_scrollViewer);
        if (!_isSelecting)
        {
            if (Math.Abs(current.X - _startPoint.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(current.Y - _startPoint.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;
            _isSelecting = true;
            _adornerLayer = AdornerLayer.GetAdornerLayer(_scrollViewer);
            if (_adornerLayer != null)
            {
                _adorner = new SelectionAdorner(_scrollViewer);
                _adornerLayer.Add(_adorner);
            }
        }

        var band = new Rect(_startPoint, current);
        _adorner?.SetSelectionRect(band);
        foreach (object item in _view.Items)
        {
            // Rows scrolled out of a virtualised list have no container and keep their state.
            if (_view.ItemContainerGenerator.ContainerFromItem(item) is not ListViewItem row || !row.IsVisible)
                continue;
            Rect bounds = row.TransformToAncestor(_scrollViewer).TransformBounds(new Rect(row.RenderSize));
            bool touched = bounds.IntersectsWith(band);
            if (touched && !_view.SelectedItems.Contains(item))
                _view.SelectedItems.Add(item);
            else if (!touched && _view.SelectedItems.Contains(item))
                _view.SelectedItems.Remove(item);
        }
        e.Handled = true;
    }

    /// <summary>
    /// The bounds of the viewer's content presenter, where the rows are shown; the whole viewer
    /// when its template has none.
    /// </summary>
    private Rect RowArea()
    {
        if (_scrollViewer.Template?.FindName("PART_ScrollContentPresenter", _scrollViewer) is ScrollContentPresenter presenter)
            return presenter.TransformToAncestor(_scrollViewer).TransformBounds(new Rect(presenter.RenderSize));
        return new Rect(_scrollViewer.RenderSize);
    }
}
