using System.Windows;
using App.Transfers;

namespace S3Toolbox.Views;

/// <summary>
/// Shows one recorded transfer failure with its full details.
/// </summary>
public partial class ErrorDetailWindow : Window
{
    private readonly FailureRecord _failure;

    public ErrorDetailWindow(FailureRecord failure)
    {
        InitializeComponent();
        _failure = failure;
        DataContext = failure;
    }

    private void CopyButton_Click(object sender, RoutedEventArgs e) => Clipboard.SetText(_failure.Details ?? _failure.Error ?? string.Empty);

    private void CloseButton_Click(object sender, RoutedEventArgs e) => Close();
}
