using System.Windows;

namespace S3Toolbox.Views;

public partial class SettingsWindow
{
    /// <summary>
    /// Listens for saves that need a restart while the window is open.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        _viewModel.RestartRequired += OnRestartRequired;
        Closed += OnClosed;
    }

    private void OnRestartRequired(object? sender, EventArgs e)
    {
        AlertDialog.Show(Title, "The chunk size and the retry count take effect when the program starts again.", AlertKind.Info, this, false, "OK", string.Empty);
    }
}
