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

        private bool _locationsSaved;

        /// <summary>
        /// Loads the connections and reopens the panels' last locations; closing keeps them.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Closing += Window_Closing;
            await _viewModel.LoadAsync();
        }

        /// <summary>
        /// The first close waits for the locations to be saved, then closes again.
        /// </summary>
        private async void Window_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_locationsSaved) return;
            e.Cancel = true;
            _locationsSaved = true;
            try
            {
                await _viewModel.SaveLocationsAsync();
            }
            finally
            {
                Close();
            }
        }

        private void Window_CheckForUpdates(object sender, RoutedEventArgs e) => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");

        private void Window_Help(object sender, RoutedEventArgs e) => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
    }
}
