using System.Windows;
using System.Windows.Controls;

namespace S3Toolbox.Helpers;

public static partial class GridViewColumnHelper
{
    /// <summary>
    /// Stretching starts once the list is loaded, when its columns have their widths.
    /// </summary>
    private static void OnStretchLastColumnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ListView listView || e.NewValue is not true)
            return;
        if (listView.IsLoaded)
            ApplyStretchLastColumn(listView);
        else
            listView.Loaded += (_, _) => ApplyStretchLastColumn(listView);
    }
}
