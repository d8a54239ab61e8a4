/*
 * Draws the translucent rectangle of a drag selection over an element. The owner moves it by
 * passing each new rectangle to SetSelectionRect, which triggers a redraw.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace App.Transfers;

internal sealed class SelectionAdorner : Adorner
{
    private static readonly Pen FramePen;
    private static readonly Brush FillBrush;
    private Rect _rect;

    static SelectionAdorner()
    {
        FramePen = new Pen(
            new SolidColorBrush(Color.FromRgb(0, 120, 215)),
            1.0);
        FillBrush = new SolidColorBrush(Color.FromArgb(40, 0, 120, 215));

        // Once frozen, the shared pen and brush can be used by every instance and cannot be
        // changed.
        FramePen.Freeze();
        FillBrush.Freeze();
    }

    public SelectionAdorner(UIElement owner) : base(owner)
    {
        // Leaves mouse input to the element underneath rather than to the overlay.
        IsHitTestVisible = false;
    }

    public void SetSelectionRect(Rect rect)
    {
        _rect = rect;
        InvalidateVisual();
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        drawingContext.DrawRectangle(FillBrush, FramePen, _rect);
    }
}
