using System.Text;
using Amazon.S3;
using App.Core;
using App.Storage;
using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Sas;
using S3Toolbox.Models;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Tests;

/// <summary>
/// The cloud providers against moto (S3) and Azurite (Azure Blob) on 127.0.0.1, started by
/// .ci/start-moto.sh and .ci/start-azurite.sh (ports in S3_TEST_PORT and AZURITE_BLOB_PORT). The
/// router cannot be used here: it reads the hidden local-profile name for every non-local profile.
/// </summary>
public class CloudStorageTests
{
    private const string AzuriteAccount = "devstoreaccount1";
    private const string AzuriteKey = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";
    private static readonly string S3Url = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("S3_TEST_PORT") ?? "15000");
    private static readonly string AzureUrl = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("AZURITE_BLOB_PORT") ?? "10000") + "/" + AzuriteAccount;
    private static readonly HttpClient Http = new();

    private static ConnectionProfile S3Profile() =>
        new() { Type = StorageType.CustomS3, AccessKey = "test", SecretKey = "test", ServiceUrl = S3Url };

    private static async Task<string> NewS3BucketAsync()
    {
        string bucket = "t" + Guid.NewGuid().ToString("N")[..12];
        using var client = new AmazonS3Client("test", "test", new AmazonS3Config { ServiceURL = S3Url, ForcePathStyle = true, AuthenticationRegion = "us-east-1" });
        await client.PutBucketAsync(bucket);
        return bucket;
    }

    private static async Task<BlobContainerClient> NewContainerAsync() =>
        (await new BlobServiceClient(new Uri(AzureUrl), new StorageSharedKeyCredential(AzuriteAccount, AzuriteKey))
            .CreateBlobContainerAsync("t" + Guid.NewGuid().ToString("N")[..12])).Value;

    private static Stream Text(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

    private static async Task<string> ReadAsync(Stream stream)
    {
        using var reader = new StreamReader(stream);
        return await reader.ReadToEndAsync();
    }

    private static async Task<string[]> NamesAsync(IStorageOperations storage, ConnectionProfile profile, string bucket, string? prefix = null) =>
        (await storage.ListObjectsAsync(profile, bucket, prefix)).Select(e => e.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray();

    [Fact]
    public async Task S3ProviderRoundTripsAgainstALocalS3Server() =>
        await RoundTripAsync(new S3StorageProvider(), S3Profile(), await NewS3BucketAsync());

    [Fact]
    public async Task AzureProviderRoundTripsAgainstAzurite() =>
        await RoundTripAsync(new AzureBlobStorageProvider(),
            new ConnectionProfile { Type = StorageType.AzureBlob, AccessKey = AzuriteAccount, SecretKey = AzuriteKey, ServiceUrl = AzureUrl },
            (await NewContainerAsync()).Name);

    /// <summary>
    /// Every job of a provider in one pass, in the order the panels use them.
    /// </summary>
    private static async Task RoundTripAsync(IStorageOperations storage, ConnectionProfile profile, string bucket)
    {
        Assert.Contains(bucket, (await storage.ListBucketsAsync(profile)).Select(b => b.Name));
        await storage.UploadAsync(profile, bucket, "docs/a.txt", Text("hello"), 5);
        await storage.UploadAsync(profile, bucket, "docs2/b.txt", Text("other"), 5);
        await storage.CreateFolderAsync(profile, bucket, "empty/");

        // Three folders in pages of two: the token leads to the rest, and the last page has none.
        var (first, token) = await storage.ListObjectsPageAsync(profile, bucket, "", 2, null!);
        Assert.NotNull(token);
        var (second, last) = await storage.ListObjectsPageAsync(profile, bucket, "", 2, token);
        Assert.Null(last);
        Assert.Equal(new[] { "docs", "docs2", "empty" }, first.Concat(second).Select(e => e.Name).OrderBy(n => n));
        Assert.All(first.Concat(second), e => Assert.True(e.IsDirectory));
        Assert.Empty(await storage.ListObjectsAsync(profile, bucket, "empty"));

        var info = await storage.GetObjectInfoAsync(profile, bucket, "docs/a.txt");
        Assert.Equal((5L, "a.txt"), (info.Size, info.Name));
        Assert.Equal("hello", await ReadAsync(await storage.DownloadAsync(profile, bucket, "docs/a.txt")));

        await storage.CopyObjectAsync(profile, bucket, "docs/a.txt", "docs/copy.txt");
        await storage.RenameObjectAsync(profile, bucket, "docs", "copy.txt", "renamed.txt");
        Assert.Equal(new[] { "a.txt", "renamed.txt" }, await NamesAsync(storage, profile, bucket, "docs"));

        // A link is handed out in its escaped form, the one that works when pasted; GetStringAsync
        // would escape it by itself.
        string odd = "docs/my file +\u00fc.txt";
        await storage.UploadAsync(profile, bucket, odd, Text("hello"), 5);
        string url = await storage.CreateSignedUrlAsync(profile, bucket, odd, TimeSpan.FromHours(1), null!);
        Assert.Equal(new Uri(url).AbsoluteUri, url);
        Assert.Equal("hello", await Http.GetStringAsync(url));
        string onDomain = await storage.CreateSignedUrlAsync(profile, bucket, odd, TimeSpan.FromHours(1), "cdn.example.com:8443");
        Assert.Equal(new Uri(onDomain).AbsoluteUri, onDomain);
        Assert.Equal(("cdn.example.com", 8443, new Uri(url).AbsolutePath), (new Uri(onDomain).Host, new Uri(onDomain).Port, new Uri(onDomain).AbsolutePath));

        // The bucket-size listing reaches every object under every folder from the root.
        var (all, end) = await storage.ListObjectsPageAsync(profile, bucket, 1000, null!, CancellationToken.None);
        Assert.Null(end);
        Assert.Equal(new[] { "docs/a.txt", odd, "docs/renamed.txt", "docs2/b.txt", "empty/" }, all.Select(e => e.Path).OrderBy(p => p, StringComparer.Ordinal));

        // A folder moves and deletes as a whole; "docs/" does not reach into "docs2/".
        await storage.MoveObjectAsync(profile, bucket, "docs2/", "moved/");
        Assert.Equal("other", await ReadAsync(await storage.DownloadAsync(profile, bucket, "moved/b.txt")));
        await storage.DeleteObjectAsync(profile, bucket, "docs/");
        Assert.Equal(new[] { "empty", "moved" }, await NamesAsync(storage, profile, bucket));
    }

    [Fact]
    public async Task S3UploadLargerThanTheChunkSizeGoesInPartsAndReadsBackWhole()
    {
        var storage = new S3StorageProvider();
        string bucket = await NewS3BucketAsync();
        var data = new byte[new AppSettings().ChunkSizeBytes + 1000];
        Random.Shared.NextBytes(data);

        string etag = await storage.UploadAsync(S3Profile(), bucket, "big.bin", new MemoryStream(data), data.Length);

        Assert.EndsWith("-2\"", etag);
        using var read = new MemoryStream();
        await (await storage.DownloadAsync(S3Profile(), bucket, "big.bin")).CopyToAsync(read);
        Assert.Equal(data, read.ToArray());
    }

    [Fact]
    public async Task AzureSasConnectionTakesItsContainerFromTheUrlAndHandsOnItsToken()
    {
        var container = await NewContainerAsync();
        await container.UploadBlobAsync("a.txt", BinaryData.FromString("hi"));
        var sas = container.GenerateSasUri(BlobContainerSasPermissions.Read | BlobContainerSasPermissions.List, DateTimeOffset.UtcNow.AddHours(1));
        var profile = new ConnectionProfile { Type = StorageType.AzureBlob, AzureAuthMethod = AzureAuthMethod.SasToken, ServiceUrl = container.Uri.ToString(), SecretKey = sas.Query };
        var storage = new AzureBlobStorageProvider();

        Assert.Equal(new[] { container.Name }, (await storage.ListBucketsAsync(profile)).Select(b => b.Name));
        Assert.Equal(new[] { "a.txt" }, await NamesAsync(storage, profile, container.Name));
        Assert.Equal("hi", await Http.GetStringAsync(await storage.CreateSignedUrlAsync(profile, container.Name, "a.txt", TimeSpan.FromHours(1), null!)));
    }

    [Fact]
    public void BucketPropertiesKeepTheCustomDomainPerConnectionAndBucket()
    {
        string folder = Directory.CreateTempSubdirectory("s3toolbox-").FullName;
        try
        {
            var properties = new BucketPropertiesViewModel(new BucketMetadataStore(folder), "connection-1", "photos");
            bool saved = false;
            properties.Saved += (_, _) => saved = true;
            properties.CustomDomain = "cdn.example.com";
            properties.SaveCommand.Execute(null);

            Assert.True(saved);
            Assert.Equal("cdn.example.com", new BucketPropertiesViewModel(new BucketMetadataStore(folder), "connection-1", "photos").CustomDomain);
            Assert.Null(new BucketPropertiesViewModel(new BucketMetadataStore(folder), "connection-2", "photos").CustomDomain);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
