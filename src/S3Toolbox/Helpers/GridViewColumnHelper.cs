/*
 * Provides attached properties for GridView layouts. MinWidth keeps a column from staying below a
 * floor, and ApplyStretchLastColumn sizes the final column to fill the list's remaining width.
 * Both react to PropertyChanged notifications for a column's Width, so each limit is applied after
 * a width change rather than blocking it. The stretch calculation also reads the last column's
 * MinWidth, so the two combine on the same view.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace S3Toolbox.Helpers;

public static partial class GridViewColumnHelper
{
    /// <summary>
    /// Defaults to 0, and the floor is enforced only on later Width changes, not when MinWidth is
    /// set.
    /// </summary>
    public static readonly DependencyProperty MinWidthProperty =
        DependencyProperty.RegisterAttached("MinWidth", typeof(double), typeof(GridViewColumnHelper),
            new PropertyMetadata(0.0, OnMinWidthChanged));

    public static double GetMinWidth(DependencyObject obj) => (double)obj.GetValue(MinWidthProperty);

    public static void SetMinWidth(DependencyObject obj, double value) => obj.SetValue(MinWidthProperty, value);

    public static readonly DependencyProperty StretchLastColumnProperty =
        DependencyProperty.RegisterAttached("StretchLastColumn", typeof(bool), typeof(GridViewColumnHelper),
            new PropertyMetadata(false, OnStretchLastColumnChanged));


    public static bool GetStretchLastColumn(DependencyObject obj) => (bool)obj.GetValue(StretchLastColumnProperty);

    public static void SetStretchLastColumn(DependencyObject obj, bool value) =>
        obj.SetValue(StretchLastColumnProperty, value);

    /// <summary>
    /// Only GridViewColumn targets get the Width handler; on any other element the value is stored
    /// but has no effect.
    /// </summary>
    private static void OnMinWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is GridViewColumn column)
        {
            // Subscribe to Width changes to enforce minimum width
            ((INotifyPropertyChanged)column).PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(GridViewColumn.Width))
                {
                    var col = sender as GridViewColumn;
                    if (col == null) return;

                    // The floor is read when the event fires, so a later MinWidth change applies
                    // to the next resize. An auto (NaN) width is never clamped.
                    var minWidth = GetMinWidth(col);

                    // Enforce constraints
                    if (!double.IsNaN(col.Width) && col.Width < minWidth)
                        col.Width = minWidth;
                }
            };
        }
    }

    /// <summary>
    /// Does nothing when the list's View is not a GridView. Columns added after this call are not
    /// watched.
    /// </summary>
    private static void ApplyStretchLastColumn(ListView listView)
    {
        if (listView.View is GridView gridView)
        {
            // Each resize of the list recomputes the last column.
            listView.SizeChanged += (s, _) => ApplyStretchLastColumn(listView, gridView);
            // The last column is not watched, so setting its Width below does not run the
            // recomputation again.
            for (int i = 0; i < gridView.Columns.Count - 1; i++) // Skip the last one
            {
                var column = gridView.Columns[i];
                ((INotifyPropertyChanged)column).PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == nameof(GridViewColumn.Width))
                    {
                        ApplyStretchLastColumn(listView, gridView);
                    }
                };
            }

            // Applied once right away so the column fits before any size or width change happens.
            ApplyStretchLastColumn(listView, gridView);
        }
    }

    private static void ApplyStretchLastColumn(ListView listView, GridView gridView)
    {
        if (gridView.Columns.Count == 0) return;

        // Find the last column
        var lastColumn = gridView.Columns[gridView.Columns.Count - 1];

        // Calculate the total width of all columns except the last one
        double totalWidth = 0;
        // Example: a list 600 wide, other columns 150 and 200 wide, and a scrollbar width of 17
        // leave 233 for the last column.
        for (int i = 0; i < gridView.Columns.Count - 1; i++)
        {
            totalWidth += gridView.Columns[i].ActualWidth;
        }

        // Account for vertical scrollbar if it's visible (roughly)
        // ListView usually doesn't show scrollbar unless content overflows, but we guess width.

        var availableWidth = listView.ActualWidth - totalWidth - System.Windows.SystemParameters.VerticalScrollBarWidth;

        // Enforce minimum width for the last column itself
        var lastMinWidth = GetMinWidth(lastColumn);
        // With a floor of 250, the 233 from that example is raised to 250, even though the columns
        // then overrun the list.
        if (lastMinWidth > 0 && availableWidth < lastMinWidth)
        {
            availableWidth = lastMinWidth;
        }

        // Update last column width; an auto (NaN) width is always replaced.
        if (availableWidth > 0 && (double.IsNaN(lastColumn.Width) || Math.Abs(lastColumn.Width - availableWidth) > 0.5))
        {
            // Differences under half a unit are skipped, so repeated size events do not keep
            // rewriting Width with nearly equal values. A non-positive result leaves the column
            // unchanged.
            lastColumn.Width = availableWidth;
        }
    }
}
