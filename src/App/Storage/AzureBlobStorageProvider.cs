using System.Collections.Concurrent;
using Azure;
using Azure.Identity;
using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Sas;
using App.Core;
using App.Transfers;
using S3Toolbox.Models;

namespace App.Storage;

/// <summary>
/// Azure Blob Storage: containers are the buckets.
/// </summary>
public class AzureBlobStorageProvider : IStorageOperations
{
    /// <summary>
    /// One connection's account: its service client, the container it is scoped to (named in the
    /// URL's path, else in BucketName), the token of a SAS connection, and a maker of blob clients
    /// by address under the same credential.
    /// </summary>
    private sealed record Account(BlobServiceClient Service, string? Container, string? Sas, Func<Uri, BlobClient> ClientAt)
    {
        /// <summary>
        /// The SDK drops a trailing '/' from a blob name, so a folder marker ("name/") is reached
        /// through its address instead.
        /// </summary>
        public BlobClient Blob(string bucket, string name)
        {
            BlobClient blob = Service.GetBlobContainerClient(bucket).GetBlobClient(name);
            return name.EndsWith('/') ? ClientAt(new Uri(blob.Uri + "/")) : blob;
        }
    }

    /// <summary>
    /// The account URL is the service URL, or the public endpoint of the account named in
    /// AccessKey. The secret field holds the account key or the SAS token.
    /// </summary>
    private static Account Connect(ConnectionProfile profile)
    {
        var url = new Uri(string.IsNullOrWhiteSpace(profile.ServiceUrl) ? $"https://{profile.AccessKey}.blob.core.windows.net" : profile.ServiceUrl.Trim());
        var address = new BlobUriBuilder(new Uri(url.GetLeftPart(UriPartial.Path)));
        string? container = string.IsNullOrEmpty(address.BlobContainerName) ? profile.BucketName : address.BlobContainerName;
        address.BlobContainerName = string.Empty;
        address.BlobName = string.Empty;
        Uri serviceUri = address.ToUri();

        switch (profile.AzureAuthMethod)
        {
            case AzureAuthMethod.SasToken:
                string sas = profile.SecretKey.Trim().TrimStart('?');
                var token = new AzureSasCredential(sas);
                return new Account(new BlobServiceClient(serviceUri, token), container, sas, uri => new BlobClient(uri, token));
            case AzureAuthMethod.DefaultAzureCredential:
                var identity = CreateIdentity(profile);
                return new Account(new BlobServiceClient(serviceUri, identity), container, null, uri => new BlobClient(uri, identity));
            default:
                string name = string.IsNullOrWhiteSpace(profile.AccessKey) ? address.AccountName : profile.AccessKey;
                var key = new StorageSharedKeyCredential(name, profile.SecretKey);
                return new Account(new BlobServiceClient(serviceUri, key), container, null, uri => new BlobClient(uri, key));
        }
    }

    /// <summary>
    /// One credential per identity and tenant, so its tokens are reused from call to call instead
    /// of being asked for again (from the Azure CLI, say) by every request.
    /// </summary>
    private static readonly ConcurrentDictionary<string, DefaultAzureCredential> Identities = new();

    /// <summary>
    /// The identity picked in the connection dialog (a CredentialProviders key) is the only one
    /// tried, in the chosen tenant; with none picked the whole default chain runs.
    /// </summary>
    private static DefaultAzureCredential CreateIdentity(ConnectionProfile profile) =>
        Identities.GetOrAdd(profile.AzureCredentialSource + "|" + profile.AzureTenantId, _ => NewIdentity(profile));

    private static DefaultAzureCredential NewIdentity(ConnectionProfile profile)
    {
        var options = new DefaultAzureCredentialOptions();
        if (!string.IsNullOrWhiteSpace(profile.AzureTenantId))
            options.TenantId = profile.AzureTenantId;
        string? source = profile.AzureCredentialSource;
        if (source != null)
        {
            options.ExcludeEnvironmentCredential = source != "Environment";
            options.ExcludeWorkloadIdentityCredential = source != "WorkloadIdentity";
            options.ExcludeManagedIdentityCredential = source != "ManagedIdentity";
            options.ExcludeVisualStudioCredential = source != "VisualStudio";
            options.ExcludeAzureCliCredential = source != "AzureCli";
            options.ExcludeAzurePowerShellCredential = source != "AzurePowerShell";
            options.ExcludeAzureDeveloperCliCredential = source != "AzureDeveloperCli";
            options.ExcludeVisualStudioCodeCredential = true;
            options.ExcludeBrokerCredential = true;
        }
        return new DefaultAzureCredential(options);
    }

    private static BlobContainerClient Container(ConnectionProfile profile, string bucket) =>
        Connect(profile).Service.GetBlobContainerClient(bucket);

    private static BlobClient Blob(ConnectionProfile profile, string bucket, string name) =>
        Connect(profile).Blob(bucket, name);

    /// <summary>
    /// A connection scoped to one container shows only that container; a container SAS could not
    /// list the others.
    /// </summary>
    public async Task<IEnumerable<BucketInfo>> ListBucketsAsync(ConnectionProfile profile)
    {
        var account = Connect(profile);
        if (!string.IsNullOrWhiteSpace(account.Container))
            return new[] { new BucketInfo { Name = account.Container } };
        var buckets = new List<BucketInfo>();
        await foreach (var item in account.Service.GetBlobContainersAsync(BlobContainerTraits.None, BlobContainerStates.None, null, default))
            buckets.Add(new BucketInfo { Name = item.Name, CreationDate = item.Properties.LastModified.LocalDateTime });
        return buckets;
    }

    public Task<IEnumerable<FileEntry>> ListObjectsAsync(ConnectionProfile profile, string bucket, string? prefix = null) =>
        profile.ListAllKeysAsync(this, prefix, bucket, null, false, CancellationToken.None);

    /// <summary>
    /// One folder level through the '/' hierarchy; the folder's own "name/" marker is not listed
    /// inside it. The token is null on the last page.
    /// </summary>
    public async Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, string prefix, int pageSize, string continuationToken)
    {
        string folder = CloudKeys.FolderPrefix(prefix);
        var pages = Container(profile, bucket)
            .GetBlobsByHierarchyAsync(BlobTraits.None, BlobStates.None, "/", folder.Length == 0 ? null : folder, default)
            .AsPages(string.IsNullOrEmpty(continuationToken) ? null : continuationToken, pageSize);
        await foreach (var page in pages)
        {
            var entries = page.Values
                .Where(item => item.IsPrefix || item.Blob.Name != folder)
                .Select(item => item.IsPrefix ? CloudKeys.FolderEntry(item.Prefix) : ToFileEntry(item.Blob))
                .ToList();
            return (entries, string.IsNullOrEmpty(page.ContinuationToken) ? null : page.ContinuationToken);
        }
        return (new List<FileEntry>(), null);
    }

    public async Task<FileEntry> GetObjectInfoAsync(ConnectionProfile profile, string bucket, string key)
    {
        BlobProperties properties = await Blob(profile, bucket, key).GetPropertiesAsync();
        return CloudKeys.ObjectEntry(key, properties.ContentLength, properties.LastModified.LocalDateTime);
    }

    public async Task<Stream> DownloadAsync(ConnectionProfile profile, string bucket, string key)
    {
        BlobDownloadStreamingResult download = await Blob(profile, bucket, key).DownloadStreamingAsync();
        return download.Content;
    }

    /// <summary>
    /// The SDK cuts large content into blocks itself. An existing blob is overwritten. Returns
    /// the stored blob's ETag.
    /// </summary>
    public async Task<string> UploadAsync(ConnectionProfile profile, string bucket, string key, Stream content, long length, CancellationToken cancellationToken = default)
    {
        BlobContentInfo info = await Blob(profile, bucket, key).UploadAsync(content, overwrite: true, cancellationToken);
        return info.ETag.ToString();
    }

    /// <summary>
    /// A key ending in '/' is a folder: every blob under it goes, its marker included.
    /// </summary>
    public async Task DeleteObjectAsync(ConnectionProfile profile, string bucket, string key)
    {
        var account = Connect(profile);
        foreach (var name in key.EndsWith('/') ? await ListNamesAsync(account.Service.GetBlobContainerClient(bucket), key) : new List<string> { key })
            await account.Blob(bucket, name).DeleteIfExistsAsync();
    }

    public async Task CreateFolderAsync(ConnectionProfile profile, string bucket, string path)
    {
        await Blob(profile, bucket, CloudKeys.FolderPrefix(path)).UploadAsync(BinaryData.Empty, overwrite: true);
    }

    /// <summary>
    /// A server-side copy, waited for until it ends. A key ending in '/' copies the whole folder
    /// to the same relative names under the destination. Under a SAS the copy source has to carry
    /// the token itself.
    /// </summary>
    public async Task CopyObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey)
    {
        var account = Connect(profile);
        bool folder = sourceKey.EndsWith('/');
        foreach (var name in folder ? await ListNamesAsync(account.Service.GetBlobContainerClient(bucket), sourceKey) : new List<string> { sourceKey })
        {
            Uri source = account.Blob(bucket, name).Uri;
            if (account.Sas != null) source = new UriBuilder(source) { Query = account.Sas }.Uri;
            var target = account.Blob(bucket, folder ? CloudKeys.Retarget(name, sourceKey, destinationKey) : destinationKey);
            var copy = await target.StartCopyFromUriAsync(source);
            await copy.WaitForCompletionAsync();
        }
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
    /// A read-only SAS link to the blob. An account key signs it directly; an Azure identity signs
    /// it with a user delegation key valid as long as the link; a SAS connection can sign nothing
    /// new, so it hands on its own token. A custom domain replaces the link's host and port.
    /// </summary>
    public async Task<string> CreateSignedUrlAsync(ConnectionProfile profile, string bucket, string key, TimeSpan expiry, string customDomain)
    {
        var account = Connect(profile);
        var blob = account.Blob(bucket, key);
        DateTimeOffset expiresOn = DateTimeOffset.UtcNow.Add(expiry);
        Uri url;
        if (account.Sas != null)
        {
            url = new UriBuilder(blob.Uri) { Query = account.Sas }.Uri;
        }
        else if (blob.CanGenerateSasUri)
        {
            url = blob.GenerateSasUri(BlobSasPermissions.Read, expiresOn);
        }
        else
        {
            UserDelegationKey delegationKey = await account.Service.GetUserDelegationKeyAsync(null, expiresOn, default);
            var builder = new BlobSasBuilder(BlobSasPermissions.Read, expiresOn) { BlobContainerName = bucket, BlobName = key, Resource = "b" };
            url = new BlobUriBuilder(blob.Uri) { Sas = builder.ToSasQueryParameters(delegationKey, account.Service.AccountName) }.ToUri();
        }
        return string.IsNullOrWhiteSpace(customDomain) ? url.AbsoluteUri : UriHelper.WithHostAndPort(url.AbsoluteUri, customDomain);
    }

    /// <summary>
    /// Every blob of the container, from its root and through every folder, a page at a time.
    /// </summary>
    public async Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, int pageSize, string continuationToken, CancellationToken cancellationToken = default)
    {
        var pages = Container(profile, bucket)
            .GetBlobsAsync(BlobTraits.None, BlobStates.None, null, cancellationToken)
            .AsPages(string.IsNullOrEmpty(continuationToken) ? null : continuationToken, pageSize);
        await foreach (var page in pages)
            return (page.Values.Select(ToFileEntry).ToList(), string.IsNullOrEmpty(page.ContinuationToken) ? null : page.ContinuationToken);
        return (new List<FileEntry>(), null);
    }

    private static FileEntry ToFileEntry(BlobItem blob) =>
        CloudKeys.ObjectEntry(blob.Name, blob.Properties.ContentLength ?? 0L, blob.Properties.LastModified?.LocalDateTime ?? DateTime.MinValue);

    private static async Task<List<string>> ListNamesAsync(BlobContainerClient container, string prefix)
    {
        var names = new List<string>();
        await foreach (var item in container.GetBlobsAsync(BlobTraits.None, BlobStates.None, prefix, default))
            names.Add(item.Name);
        return names;
    }
}
