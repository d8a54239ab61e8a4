/*
 * Keeps connection profiles and their credentials for the current user under the roaming
 * application-data folder, and creates that folder on construction. Secrets are sealed with
 * Windows DPAPI for the current user account and kept as base64 text; empty input maps to empty
 * output in both directions.
 */
using System.Security.Cryptography;
using System.Text;
using App.Core;
using App.Resources;

namespace App.Storage;

public partial class CredentialStore : IConnectionCatalog
{
    private const string CredentialsFileName = "credentials.json";
    private readonly string credentialsPath;
    private List<ConnectionProfile> connections;

    public CredentialStore()
    {
        string configDir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            StringTable.GetString538());
        credentialsPath = Path.Combine(configDir, StringTable.GetString541());

        // Creating the folder here means later writes of the credentials file do not fail on a
        // missing directory.
        if (!Directory.Exists(configDir))
        {
            Directory.CreateDirectory(configDir);
        }
    }

    #region Local credentials

    /// <summary>
    /// One flat record carries the fields for every connection type. Fields a type does not use
    /// keep their defaults, such as Port 21 and FtpMaxParallelTransfers 1.
    /// </summary>
    private class ConnectionSettings
    {
        public string Id { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;

        public string AccessKey { get; set; } = string.Empty;
        public string SecretKey { get; set; } = string.Empty;
        public string? ServiceUrl { get; set; }
        public string? Region { get; set; }
        public string? AwsProfile { get; set; }
        public string? AwsAuthMethod { get; set; } = StringTable.GetString314();

        public string? FtpEncryptionMode { get; set; } = StringTable.GetString718();

        public string? AzureAuthMethod { get; set; } = StringTable.GetString719();

        public string? AzureCredentialSource { get; set; }
        public string? AzureTenantId { get; set; }
        public string? AzureSubscriptionId { get; set; }

        public string? GcsAuthMethod { get; set; } = StringTable.GetString720();

        public int Port { get; set; } = 21;
        public bool LimitParallelTransfers { get; set; }

        public int FtpMaxParallelTransfers { get; set; } = 1;

        public string? FtpStartingFolder { get; set; }

        public string? SshPrivateKeyPath { get; set; }

        public string? GcsServiceAccountKeyPath { get; set; }

        public string? DefaultBucketName { get; set; }

        public bool SkipCertificateValidation { get; set; }

        public DateTime CreatedAt { get; set; }
        public DateTime LastModifiedAt { get; set; }
    }

    /// <summary>
    /// A null or empty secret becomes an empty string instead of being sealed, so a blank secret
    /// stays blank when read back. Any other value is UTF-8 encoded, sealed for the current user
    /// with no extra entropy, and returned as base64.
    /// </summary>
    private string Protect(string plaintext)
    {
        if (string.IsNullOrEmpty(plaintext))
        {
            return string.Empty;
        }

        return Convert.ToBase64String(ProtectedData.Protect(
            Encoding.UTF8.GetBytes(plaintext),
            null,
            DataProtectionScope.CurrentUser));
    }

    /// <summary>
    /// Undoes Protect in reverse order: base64 decode, DPAPI unseal for the current user, then
    /// UTF-8 decode.
    /// </summary>
    private string Unprotect(string encrypted)
    {
        if (string.IsNullOrEmpty(encrypted))
        {
            return string.Empty;
        }

        try
        {
            byte[] decrypted = ProtectedData.Unprotect(Convert.FromBase64String(encrypted), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(decrypted);
        }
        catch
        {
            return string.Empty;
        }
    }

    #endregion
}
