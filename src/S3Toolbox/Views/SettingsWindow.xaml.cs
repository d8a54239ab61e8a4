using System.Windows;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

public partial class SettingsWindow : Window
{
    private readonly SettingsViewModel _viewModel;

    public SettingsWindow(SettingsViewModel viewModel)
    {
        InitializeComponent();
        _viewModel  = viewModel;
        DataContext = _viewModel;
    }

    /// <summary>
    /// The window is already closed here, so it only lets go of the view model's event.
    /// </summary>
    private void OnClosed(object? _, EventArgs __) => _viewModel.RestartRequired -= OnRestartRequired;
}
