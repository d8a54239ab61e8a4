using System.Windows;
using App.Core;
using App.Transfers;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

public partial class BucketPropertiesWindow : Window
{
    public BucketPropertiesWindow(BucketPropertiesViewModel viewModel) => throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
}

public partial class BucketSizeWindow : Window
{
    public BucketSizeWindow(BucketSizeViewModel viewModel) => throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
}

public partial class CredentialsWindow : Window
{
    public CredentialsWindow(CredentialsViewModel viewModel, IConnectionCatalog connectionCatalog, IStorageOperations storageOperations) => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
}

public partial class ErrorDetailWindow : Window
{
    public ErrorDetailWindow(FailureRecord failure) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
}
