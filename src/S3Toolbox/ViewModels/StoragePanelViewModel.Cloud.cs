namespace S3Toolbox.ViewModels;

public partial class StoragePanelViewModel
{
    private Task CopyPresignedUrlAsync() => throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
}
