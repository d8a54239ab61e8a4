using App.Core;

namespace App.Storage;

/// <summary>
/// Per-bucket settings (the custom domain of shared links), kept on disk per connection.
/// </summary>
public class BucketMetadataStore : IObjectMetadataStore
{
    public Task<CustomDomainSettings> GetMetadataAsync(string bucket, string key) => throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    public Task SetMetadataAsync(string bucket, string key, CustomDomainSettings settings) => throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
}
