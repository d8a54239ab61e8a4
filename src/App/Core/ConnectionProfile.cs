using System.Security.Cryptography;
using System.Text;
using App.Transfers;
using S3Toolbox.Models;

namespace App.Core;

/// <summary>
/// One saved connection: an account, host or the local computer. The kind flags are derived from
/// Type, except IsLocal, which only the built-in local-computer entry sets.
/// </summary>
public class ConnectionProfile
{
    public string Id { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public StorageType Type { get; set; }

    public string AccessKey { get; set; } = string.Empty;
    public string SecretKey { get; set; } = string.Empty;
    public string ServiceUrl { get; set; }
    public string Region { get; set; }
    public string AwsProfile { get; set; }
    public AwsAuthMethod AwsAuthMethod { get; set; }
    public FtpEncryptionMode FtpEncryptionMode { get; set; }
    public int Port { get; set; }
    public bool LimitParallelTransfers { get; set; }
    public int FtpMaxParallelTransfers { get; set; } = 1;
    public string FtpStartingFolder { get; set; }
    public string SshPrivateKeyPath { get; set; }
    public AzureAuthMethod AzureAuthMethod { get; set; }
    public string AzureCredentialSource { get; set; }
    public string AzureTenantId { get; set; }
    public string AzureSubscriptionId { get; set; }
    public GcsAuthMethod GcsAuthMethod { get; set; }
    public string GcsServiceAccountKeyPath { get; set; }

    /// <summary>
    /// The bucket or container the connection is scoped to, if any.
    /// </summary>
    public string BucketName { get; set; }
    public bool SkipCertificateValidation { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime LastModifiedAt { get; set; }

    /// <summary>
    /// SCP uploads go to a temporary name and are renamed into place afterwards when this is set,
    /// staged locally in UploadTempDirectory.
    /// </summary>
    public bool SkipFileFinalization { get; init; }
    public string UploadTempDirectory { get; init; } = Path.GetTempPath();

    /// <summary>
    /// The built-in entry for the local computer; no saved connection has it.
    /// </summary>
    public bool IsLocal { get; init; }
    public bool IsS3 => !IsLocal && (Type == StorageType.AWSS3 || Type == StorageType.CustomS3);
    public bool IsFtp => !IsLocal && Type == StorageType.FTP;
    public bool IsSftp => !IsLocal && Type == StorageType.SFTP;
    public bool IsScp => !IsLocal && Type == StorageType.SCP;
    public bool IsAzureBlob => !IsLocal && Type == StorageType.AzureBlob;
    public bool IsGoogleCloudStorage => !IsLocal && Type == StorageType.GoogleCloudStorage;
    public bool IsWebDav => !IsLocal && Type == StorageType.WebDav;

    public char DirectorySeparatorChar => IsLocal ? '\\' : '/';

    /// <summary>
    /// Connections open at once to this host: the per-connection limit when it is switched on,
    /// otherwise no cap.
    /// </summary>
    public int MaxConnections => LimitParallelTransfers && FtpMaxParallelTransfers > 0 ? FtpMaxParallelTransfers : int.MaxValue;

    /// <summary>
    /// Clients are pooled under this key, so one key stands for one login on one endpoint: the
    /// secret (as its hash), the key file and the host-key check take part with the user.
    /// </summary>
    public string Owner => string.IsNullOrEmpty(ServiceUrl) ? null
        : $"{Type}:{AccessKey}@{ServiceUrl}:{Port}:{Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(SecretKey ?? string.Empty)))}:{SshPrivateKeyPath}:{SkipCertificateValidation}";

    /// <summary>
    /// Lists every entry under a prefix, page after page, and descends into folders when recursive
    /// is set.
    /// </summary>
    public async Task<IEnumerable<FileEntry>> ListAllKeysAsync(IStorageOperations storage, string prefix, string? bucket, string? continuationToken, bool recursive, CancellationToken cancellationToken)
    {
        var entries = new List<FileEntry>();
        string? token = continuationToken;
        do
        {
            cancellationToken.ThrowIfCancellationRequested();
            var (page, next) = await storage.ListObjectsPageAsync(this, bucket ?? BucketName ?? string.Empty, prefix, 1000, token).ConfigureAwait(false);
            entries.AddRange(page);
            token = next;
        }
        while (!string.IsNullOrEmpty(token));

        if (recursive)
        {
            foreach (var folder in entries.Where(e => e.IsDirectory).ToList())
            {
                string subPrefix = folder.Path.TrimEnd('/', '\\') + DirectorySeparatorChar;
                entries.AddRange(await ListAllKeysAsync(storage, subPrefix, bucket, null, true, cancellationToken).ConfigureAwait(false));
            }
        }
        return entries;
    }
}
