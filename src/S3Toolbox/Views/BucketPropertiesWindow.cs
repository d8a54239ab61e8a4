using System.Windows;
using App.Core;
using App.Transfers;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

public partial class BucketPropertiesWindow : Window
{
    public BucketPropertiesWindow(BucketPropertiesViewModel viewModel) => throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
}
