/*
 * Adds drag-to-select to a ListView by watching mouse events on its inner ScrollViewer. A press on
 * the background starts a possible selection and captures the mouse. A press in the margin only
 * arms the next release to be ignored, and presses on items or scroll bars are left to the list.
 * On release, a captured press that never became a drag clears the selection. Ending goes through
 * EndSelection, which removes the adorner, resets the flags and releases capture.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using App.Transfers;

namespace S3Toolbox.Helpers;

internal sealed partial class RubberBandSelector
{
    private readonly ListView _view;

    /// <summary>
    /// Stays unset until Hook finds the ScrollViewer; if none is found, no mouse handlers are
    /// attached.
    /// </summary>
    private ScrollViewer _scrollViewer = null!;
    private SelectionAdorner? _adorner;
    private AdornerLayer? _adornerLayer;
    private Point _startPoint;
    private bool _isSelecting;
    /// <summary>
    /// Set by a margin press so that the following release is ignored instead of clearing the
    /// selection.
    /// </summary>
    private bool _swallowNextMouseUp;

    public static readonly DependencyProperty RubberBandEnabledProperty =
        DependencyProperty.RegisterAttached(
            "RubberBand",
            typeof(bool),
            typeof(RubberBandSelector),
            new PropertyMetadata(false, OnAttachChanged));

    public static bool GetRubberBandEnabled(DependencyObject obj) =>
        (bool)obj.GetValue(RubberBandEnabledProperty);

    public static void SetRubberBandEnabled(DependencyObject obj, bool value) =>
        obj.SetValue(RubberBandEnabledProperty, value);

    internal RubberBandSelector(ListView view)
    {
        _view = view;

        // A view that is not yet loaded has no visual tree to search, so hooking waits for Loaded.
        if (_view.IsLoaded)
        {
            Hook();
        }
        else
        {
            _view.Loaded += (_, _) => Hook();
        }
    }


    private void Hook()
    {
        _scrollViewer = FindVisualChild<ScrollViewer>(_view);
        
        if (_scrollViewer == null) return;

        // Loaded fires again when the list is reloaded; handlers already attached are taken off
        // first so each event is handled once.
        _scrollViewer.PreviewMouseLeftButtonDown -= OnMouseDown;
        _scrollViewer.PreviewMouseMove -= OnMouseMove;
        _scrollViewer.PreviewMouseLeftButtonUp -= OnMouseUp;
        _scrollViewer.MouseLeave -= OnMouseLeave;
        _scrollViewer.PreviewMouseLeftButtonDown += OnMouseDown;
        _scrollViewer.PreviewMouseMove += OnMouseMove;
        _scrollViewer.PreviewMouseLeftButtonUp += OnMouseUp;
        _scrollViewer.MouseLeave += OnMouseLeave;
    }

    private void OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Get mouse position
        HandlePointerPress(e.GetPosition(_scrollViewer));
        // Left unhandled so the ListView still processes the press in its usual way.
        e.Handled = false;
    }

    internal void HandlePointerPress(Point mousePos)
    {
        // Both flags are reset on every press, so state from an earlier gesture cannot carry into
        // this one.
        _swallowNextMouseUp = false;
        _isSelecting        = false;

        switch (GetHitZone(mousePos))
        {
            case HitZone.ScrollBar:
            case HitZone.Item:
                // Don't intervene with scroll bars or items
                return;
            // A margin press takes no capture, so its release is caught by the swallow flag, not
            // by the capture check in OnMouseUp.
            case HitZone.Margin:
                _startPoint = mousePos;
                _swallowNextMouseUp = true;
                break;
            case HitZone.Background:
                _startPoint = mousePos;
                if (!_view.IsKeyboardFocusWithin) _view.Focus();

                // Capture sends the later moves and the release to the ScrollViewer even when the
                // pointer leaves it.
                _scrollViewer.CaptureMouse();
                break;
            default:
                return;
        }
    }

    private void OnMouseUp(object sender, MouseButtonEventArgs e)
    {
        if (_swallowNextMouseUp)
        {
            _swallowNextMouseUp = false;
            _isSelecting = false;
            return;
        }
  
        // Only a background press captures the mouse, so releases after item or scroll-bar presses
        // stop here and leave the list's own handling alone.
        if (!_scrollViewer.IsMouseCaptured
        ) return;

        // If we didn't drag, we want to clear the selection on single click
        // (this replicates the common file-manager behaviour).
        if (!_isSelecting)
        {
            // When the press never became a drag, the release counts as a plain click on empty
            // space.
            _view.SelectedItems.Clear();
        }

        // Nothing further needed here because the selection is live.
        EndSelection();
    }

    private void OnMouseLeave(object sender, MouseEventArgs e)
    {
        // Leaving mid-drag ends the selection. The swallow flag is cleared either way, so an armed
        // margin press cannot swallow a later, unrelated release.
        if (_isSelecting)
        {
            EndSelection();
        }
        
        _swallowNextMouseUp = false;
    }

    private void EndSelection()
    {
        // Both adorner references are cleared together, so the adorner is removed from its layer
        // only once.
        if (_adorner != null && _adornerLayer != null)
        {
            _adornerLayer.Remove(_adorner);
            _adorner = null;
            _adornerLayer = null;
        }

        _isSelecting = false;
        _swallowNextMouseUp = false;
        _scrollViewer?.ReleaseMouseCapture();
    }

    private enum HitZone
    {
        Background,
        Margin,
        ScrollBar,
        Item
    }
}
