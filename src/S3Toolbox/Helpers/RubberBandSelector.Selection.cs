using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace S3Toolbox.Helpers;

internal sealed partial class RubberBandSelector
{
    private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");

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

    private HitZone GetHitZone(Point p) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");

    private void OnMouseMove(object sender, MouseEventArgs e) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
}
