using System.Windows;
using System.Windows.Controls;

namespace S3Toolbox.Helpers;

public static partial class GridViewColumnHelper
{
    /// <summary>
    /// Stretching starts once the list is loaded, when its columns have their widths; a list loaded
    /// again keeps the handlers it has.
    /// </summary>
    private static void OnStretchLastColumnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ListView listView || e.NewValue is not true)
            return;
        if (listView.IsLoaded)
            ApplyStretchLastColumn(listView);
        else
            listView.Loaded += OnLoaded;

        void OnLoaded(object sender, RoutedEventArgs args)
        {
            listView.Loaded -= OnLoaded;
            ApplyStretchLastColumn(listView);
        }
    }
}
