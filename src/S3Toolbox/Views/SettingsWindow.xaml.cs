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
    /// Closing from a Closed handler would act on a window that is already closed.
    /// </summary>
    private void OnClosed(object? _, EventArgs __) => Close();
}
