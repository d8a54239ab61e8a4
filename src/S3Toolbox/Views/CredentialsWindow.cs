using System.Windows;
using App.Core;
using App.Transfers;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

public partial class CredentialsWindow : Window
{
    public CredentialsWindow(CredentialsViewModel viewModel, IConnectionCatalog connectionCatalog, IStorageOperations storageOperations) => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
}
