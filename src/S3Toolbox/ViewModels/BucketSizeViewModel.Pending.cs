using System.Windows.Input;
using App.Core;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class BucketSizeViewModel
{
    public BucketSizeViewModel(IStorageOperations storage, ConnectionProfile profile, string bucketName) => throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
}
