using App.Core;
using App.Transfers;

namespace App.Storage;

/// <summary>
/// Amazon S3 and S3-compatible storage over the AWS SDK.
/// </summary>
public class S3StorageProvider : IStorageOperations
{
    public Task<IEnumerable<BucketInfo>> ListBucketsAsync(ConnectionProfile profile)
    {
        throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    }

    public Task<IEnumerable<FileEntry>> ListObjectsAsync(ConnectionProfile profile, string bucket, string? prefix = null)
    {
        throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    }

    public Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, string prefix, int pageSize, string continuationToken)
    {
        throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    }

    public Task<FileEntry> GetObjectInfoAsync(ConnectionProfile profile, string bucket, string key)
    {
        throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    }

    public Task<Stream> DownloadAsync(ConnectionProfile profile, string bucket, string key)
    {
        throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    }

    public Task<string> UploadAsync(ConnectionProfile profile, string bucket, string key, Stream content, long length, CancellationToken cancellationToken = default)
    {
        throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    }

    public Task DeleteObjectAsync(ConnectionProfile profile, string bucket, string key)
    {
        throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    }

    public Task CreateFolderAsync(ConnectionProfile profile, string bucket, string path)
    {
        throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    }

    public Task CopyObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey)
    {
        throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    }

    public Task MoveObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey)
    {
        throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    }

    public Task RenameObjectAsync(ConnectionProfile profile, string bucket, string path, string oldName, string newName)
    {
        throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    }

    public Task<string> CreateSignedUrlAsync(ConnectionProfile profile, string bucket, string key, TimeSpan expiry, string customDomain)
    {
        throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    }

    public Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, int pageSize, string continuationToken, CancellationToken cancellationToken = default)
    {
        throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    }
}
