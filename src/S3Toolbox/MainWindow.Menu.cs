using System.Windows;
using System.Windows.Media;

namespace S3Toolbox
{
    public partial class MainWindow
    {
        private static T FindAncestor<T>(DependencyObject d) where T : DependencyObject
        {
            while (d != null)
            {
                if (d is T match)
                    return match;
                d = d is Visual or System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
            }
            return null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");

        private void Window_CheckForUpdates(object sender, RoutedEventArgs e) => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");

        private void Window_Help(object sender, RoutedEventArgs e) => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
    }
}
