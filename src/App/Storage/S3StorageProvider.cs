using Amazon;
using Amazon.Runtime;
using Amazon.Runtime.CredentialManagement;
using Amazon.S3;
using Amazon.S3.Model;
using BucketInfo = App.Core.BucketInfo;
using App.Core;
using App.Transfers;
using S3Toolbox.Models;

namespace App.Storage;

/// <summary>
/// Amazon S3 and S3-compatible storage over the AWS SDK.
/// </summary>
public class S3StorageProvider : IStorageOperations
{
    /// <summary>
    /// S3 takes at most 10,000 parts per upload, each but the last at least 5 MiB.
    /// </summary>
    private const int MaxParts = 10000;
    private const long MinPartSize = 5 * 1024 * 1024;

    /// <summary>
    /// A region is needed to sign requests; S3 answers bucket listings from this one for every
    /// region.
    /// </summary>
    private const string DefaultRegion = "us-east-1";

    private readonly IProfileStore? settings;

    /// <summary>
    /// Uploads are cut into parts of the chunk size from the saved settings, or from the default
    /// settings when no store is given.
    /// </summary>
    public S3StorageProvider(IProfileStore? settings = null)
    {
        this.settings = settings;
    }

    /// <summary>
    /// A service URL makes a custom S3 endpoint, addressed path-style (host/bucket/key) as
    /// S3-compatible servers expect. The key pair, a named profile of the shared AWS config or
    /// the SDK's default chain signs the requests, as the connection's AWS method says.
    /// </summary>
    private static AmazonS3Client CreateClient(ConnectionProfile profile)
    {
        string? region = profile.Region;
        AWSCredentials? credentials = null;
        if (profile.AwsAuthMethod == AwsAuthMethod.AwsProfile)
        {
            var chain = new CredentialProfileStoreChain();
            if (!chain.TryGetProfile(profile.AwsProfile, out var named))
                throw new AmazonClientException($"The AWS profile '{profile.AwsProfile}' is not in the shared AWS config.");
            credentials = named.GetAWSCredentials(chain);
            if (string.IsNullOrWhiteSpace(region)) region = named.Region?.SystemName;
        }
        else if (profile.AwsAuthMethod == AwsAuthMethod.AccessKey)
        {
            credentials = new BasicAWSCredentials(profile.AccessKey, profile.SecretKey);
        }
        if (string.IsNullOrWhiteSpace(region)) region = DefaultRegion;

        var config = new AmazonS3Config();
        if (!string.IsNullOrWhiteSpace(profile.ServiceUrl))
        {
            config.ServiceURL = profile.ServiceUrl;
            config.ForcePathStyle = true;
            config.AuthenticationRegion = region;
        }
        else
        {
            config.RegionEndpoint = RegionEndpoint.GetBySystemName(region);
        }
        return credentials == null ? new AmazonS3Client(config) : new AmazonS3Client(credentials, config);
    }

    /// <summary>
    /// A connection scoped to one bucket shows only that bucket, since its keys may not be allowed
    /// to list the others.
    /// </summary>
    public async Task<IEnumerable<BucketInfo>> ListBucketsAsync(ConnectionProfile profile)
    {
        if (!string.IsNullOrWhiteSpace(profile.BucketName))
            return new[] { new BucketInfo { Name = profile.BucketName, Region = profile.Region ?? string.Empty } };
        using var client = CreateClient(profile);
        var response = await client.ListBucketsAsync();
        return (response.Buckets ?? new List<S3Bucket>()).Select(b => new BucketInfo
        {
            Name = b.BucketName,
            Region = b.BucketRegion ?? profile.Region ?? string.Empty,
            CreationDate = b.CreationDate ?? DateTime.MinValue
        }).ToList();
    }

    public Task<IEnumerable<FileEntry>> ListObjectsAsync(ConnectionProfile profile, string bucket, string? prefix = null) =>
        profile.ListAllKeysAsync(this, prefix, bucket, null, false, CancellationToken.None);

    /// <summary>
    /// One folder level: sub-folders come from the '/' delimiter's common prefixes, and the
    /// folder's own "name/" marker is not listed inside it. The token is null on the last page.
    /// </summary>
    public async Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, string prefix, int pageSize, string continuationToken)
    {
        string folder = CloudKeys.FolderPrefix(prefix);
        using var client = CreateClient(profile);
        var response = await client.ListObjectsV2Async(new ListObjectsV2Request
        {
            BucketName = bucket,
            Prefix = folder,
            Delimiter = "/",
            MaxKeys = pageSize,
            ContinuationToken = string.IsNullOrEmpty(continuationToken) ? null : continuationToken
        });
        var entries = (response.CommonPrefixes ?? new List<string>()).Select(CloudKeys.FolderEntry).ToList();
        entries.AddRange((response.S3Objects ?? new List<S3Object>()).Where(o => o.Key != folder).Select(ToFileEntry));
        return (entries, response.IsTruncated == true ? response.NextContinuationToken : null);
    }

    public async Task<FileEntry> GetObjectInfoAsync(ConnectionProfile profile, string bucket, string key)
    {
        using var client = CreateClient(profile);
        var head = await client.GetObjectMetadataAsync(bucket, key);
        return CloudKeys.ObjectEntry(key, head.ContentLength, head.LastModified ?? DateTime.MinValue);
    }

    /// <summary>
    /// The client is left to the response stream, which reads through it until the caller closes
    /// the stream.
    /// </summary>
    public async Task<Stream> DownloadAsync(ConnectionProfile profile, string bucket, string key)
    {
        var response = await CreateClient(profile).GetObjectAsync(bucket, key);
        return response.ResponseStream;
    }

    /// <summary>
    /// Up to one part size goes in a single request; larger content goes as a multipart upload
    /// in parts of the settings' chunk size, raised to what S3 accepts. A failed multipart upload
    /// is aborted so its parts are not kept (and billed). Returns the stored object's ETag.
    /// </summary>
    public async Task<string> UploadAsync(ConnectionProfile profile, string bucket, string key, Stream content, long length, CancellationToken cancellationToken = default)
    {
        long chunkSize = settings == null ? new AppSettings().ChunkSizeBytes : (await settings.LoadProfileAsync()).ChunkSizeBytes;
        long partSize = Math.Max(Math.Max(chunkSize, MinPartSize), (length + MaxParts - 1) / MaxParts);
        using var client = CreateClient(profile);
        if (length <= partSize)
        {
            var put = await client.PutObjectAsync(new PutObjectRequest
            {
                BucketName = bucket,
                Key = key,
                InputStream = await ReadPartAsync(content, length, cancellationToken)
            }, cancellationToken);
            return put.ETag;
        }

        var upload = await client.InitiateMultipartUploadAsync(new InitiateMultipartUploadRequest { BucketName = bucket, Key = key }, cancellationToken);
        try
        {
            var parts = new List<PartETag>();
            foreach (var part in PartRanges.Partition(length, partSize))
            {
                var response = await client.UploadPartAsync(new UploadPartRequest
                {
                    BucketName = bucket,
                    Key = key,
                    UploadId = upload.UploadId,
                    PartNumber = part.PartNumber,
                    InputStream = await ReadPartAsync(content, part.Size, cancellationToken)
                }, cancellationToken);
                parts.Add(new PartETag(part.PartNumber, response.ETag));
            }
            var done = await client.CompleteMultipartUploadAsync(new CompleteMultipartUploadRequest
            {
                BucketName = bucket,
                Key = key,
                UploadId = upload.UploadId,
                PartETags = parts
            }, cancellationToken);
            return done.ETag;
        }
        catch
        {
            await client.AbortMultipartUploadAsync(bucket, key, upload.UploadId);
            throw;
        }
    }

    /// <summary>
    /// Each request gets a buffered body of known length, whatever kind of stream the content is.
    /// </summary>
    private static async Task<MemoryStream> ReadPartAsync(Stream content, long size, CancellationToken cancellationToken)
    {
        var buffer = new byte[size];
        await content.ReadExactlyAsync(buffer, cancellationToken);
        return new MemoryStream(buffer);
    }

    /// <summary>
    /// A key ending in '/' is a folder: every object under it goes, its marker included.
    /// </summary>
    public async Task DeleteObjectAsync(ConnectionProfile profile, string bucket, string key)
    {
        using var client = CreateClient(profile);
        if (!key.EndsWith('/'))
        {
            await client.DeleteObjectAsync(bucket, key);
            return;
        }
        foreach (var batch in (await ListKeysAsync(client, bucket, key)).Chunk(1000))
        {
            await client.DeleteObjectsAsync(new DeleteObjectsRequest
            {
                BucketName = bucket,
                Objects = batch.Select(k => new KeyVersion { Key = k }).ToList()
            });
        }
    }

    public async Task CreateFolderAsync(ConnectionProfile profile, string bucket, string path)
    {
        using var client = CreateClient(profile);
        await client.PutObjectAsync(new PutObjectRequest { BucketName = bucket, Key = CloudKeys.FolderPrefix(path), ContentBody = string.Empty });
    }

    /// <summary>
    /// A key ending in '/' copies the whole folder to the same relative keys under the
    /// destination.
    /// </summary>
    public async Task CopyObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey)
    {
        using var client = CreateClient(profile);
        if (!sourceKey.EndsWith('/'))
        {
            await client.CopyObjectAsync(bucket, sourceKey, bucket, destinationKey);
            return;
        }
        foreach (var key in await ListKeysAsync(client, bucket, sourceKey))
            await client.CopyObjectAsync(bucket, key, bucket, CloudKeys.Retarget(key, sourceKey, destinationKey));
    }

    public async Task MoveObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey)
    {
        await CopyObjectAsync(profile, bucket, sourceKey, destinationKey);
        await DeleteObjectAsync(profile, bucket, sourceKey);
    }

    public Task RenameObjectAsync(ConnectionProfile profile, string bucket, string path, string oldName, string newName)
    {
        var (source, target) = CloudKeys.Renamed(path, oldName, newName);
        return MoveObjectAsync(profile, bucket, source, target);
    }

    /// <summary>
    /// A presigned GET that keeps the endpoint's scheme (a plain-http endpoint answers no https
    /// link). A custom domain replaces the host and port of the signed link.
    /// </summary>
    public async Task<string> CreateSignedUrlAsync(ConnectionProfile profile, string bucket, string key, TimeSpan expiry, string customDomain)
    {
        using var client = CreateClient(profile);
        string url = await client.GetPreSignedURLAsync(new GetPreSignedUrlRequest
        {
            BucketName = bucket,
            Key = key,
            Verb = HttpVerb.GET,
            Expires = DateTime.UtcNow.Add(expiry),
            Protocol = profile.ServiceUrl?.StartsWith("http://", StringComparison.OrdinalIgnoreCase) == true ? Protocol.HTTP : Protocol.HTTPS
        });
        return string.IsNullOrWhiteSpace(customDomain) ? url : UriHelper.WithHostAndPort(url, customDomain);
    }

    /// <summary>
    /// Every object of the bucket, from its root and through every folder, a page at a time.
    /// </summary>
    public async Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, int pageSize, string continuationToken, CancellationToken cancellationToken = default)
    {
        using var client = CreateClient(profile);
        var response = await client.ListObjectsV2Async(new ListObjectsV2Request
        {
            BucketName = bucket,
            MaxKeys = pageSize,
            ContinuationToken = string.IsNullOrEmpty(continuationToken) ? null : continuationToken
        }, cancellationToken);
        var entries = (response.S3Objects ?? new List<S3Object>()).Select(ToFileEntry).ToList();
        return (entries, response.IsTruncated == true ? response.NextContinuationToken : null);
    }

    private static FileEntry ToFileEntry(S3Object o) => CloudKeys.ObjectEntry(o.Key, o.Size ?? 0L, o.LastModified ?? DateTime.MinValue);

    private static async Task<List<string>> ListKeysAsync(AmazonS3Client client, string bucket, string prefix)
    {
        var keys = new List<string>();
        var request = new ListObjectsV2Request { BucketName = bucket, Prefix = prefix };
        ListObjectsV2Response response;
        do
        {
            response = await client.ListObjectsV2Async(request);
            keys.AddRange((response.S3Objects ?? new List<S3Object>()).Select(o => o.Key));
            request.ContinuationToken = response.NextContinuationToken;
        }
        while (response.IsTruncated == true);
        return keys;
    }
}
