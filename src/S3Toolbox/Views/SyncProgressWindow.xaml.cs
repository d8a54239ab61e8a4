/*
 * Shows a TransferJob's progress through a SyncProgressViewModel the window creates, and detaches
 * that view model from the job whenever the window closes.
 */
using System.Windows;
using App.Transfers;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

public partial class SyncProgressWindow : Window
{
    private readonly SyncProgressViewModel _viewModel;

    public SyncProgressWindow(TransferJob engine)
    {
        InitializeComponent();
        _viewModel  = new SyncProgressViewModel(engine);
        DataContext = _viewModel;
        Closed += OnWindowClosed;
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e) => Close();

    /// <summary>
    /// Hooked to Closed, so detaching happens on every close path, not only through
    /// CloseButton_Click.
    /// </summary>
    private void OnWindowClosed(object? sender, EventArgs e)
        => _viewModel.DetachTransfer();
}
