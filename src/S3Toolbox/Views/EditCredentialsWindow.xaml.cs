using System.Windows;
using Microsoft.Win32;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

/// <summary>
/// Editor for one connection. It closes with a true result once the view model has saved it.
/// </summary>
public partial class EditCredentialsWindow : Window
{
    private readonly EditCredentialsViewModel _viewModel;

    public EditCredentialsWindow(EditCredentialsViewModel viewModel)
    {
        InitializeComponent();
        _viewModel = viewModel;
        DataContext = viewModel;
        // A PasswordBox cannot be bound, so the secret is copied in here and out on each change.
        SecretKeyBox.Password = viewModel.SecretKey;
        viewModel.OnSaved += (_, _) => DialogResult = true;
    }

    /// <summary>
    /// From now on the Azure identities are probed whenever the identity section is shown.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e) => _viewModel.RequestAzureIdentities();

    private void SecretKeyBox_PasswordChanged(object sender, RoutedEventArgs e) => _viewModel.SecretKey = SecretKeyBox.Password;

    private void BrowseGcsKey_Click(object sender, RoutedEventArgs e)
    {
        var path = PickFile("JSON key files (*.json)|*.json|All files (*.*)|*.*");
        if (path != null)
            _viewModel.GcsServiceAccountKeyPath = path;
    }

    private void BrowseSshKey_Click(object sender, RoutedEventArgs e)
    {
        var path = PickFile("All files (*.*)|*.*");
        if (path != null)
            _viewModel.SshPrivateKeyPath = path;
    }

    private static string? PickFile(string filter)
    {
        var dialog = new OpenFileDialog { Filter = filter };
        return dialog.ShowDialog() == true ? dialog.FileName : null;
    }
}
