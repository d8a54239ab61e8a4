using System.Windows;
using App.Core;
using App.Transfers;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

/// <summary>
/// Lists the saved connections. Add and Edit open the editor, which saves through the catalog;
/// the list reloads after a save and after a delete.
/// </summary>
public partial class CredentialsWindow : Window
{
    private readonly CredentialsViewModel _viewModel;

    public CredentialsWindow(CredentialsViewModel viewModel, IConnectionCatalog connectionCatalog, IStorageOperations storageOperations)
    {
        InitializeComponent();
        _viewModel = viewModel;
        DataContext = viewModel;
        viewModel.AddRequested += (_, _) => OpenEditor(new EditCredentialsViewModel(connectionCatalog, storageOperations));
        viewModel.EditRequested += (_, profile) => OpenEditor(new EditCredentialsViewModel(connectionCatalog, storageOperations, profile));
    }

    private void OpenEditor(EditCredentialsViewModel editor)
    {
        if (new EditCredentialsWindow(editor) { Owner = this }.ShowDialog() == true)
        {
            _viewModel.RefreshCommand.Execute(null);
        }
    }

    private void OnLoaded(object sender, RoutedEventArgs e) => _viewModel.RefreshCommand.Execute(null);

    private void Credentials_DoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        if (_viewModel.EditCommand.CanExecute(null))
        {
            _viewModel.EditCommand.Execute(null);
        }
    }

    private void Close_Click(object sender, RoutedEventArgs e) => Close();
}
