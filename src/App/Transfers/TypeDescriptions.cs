/*
 * Display names for the FTP encryption modes and storage types shown in the connection settings. A
 * value not listed falls back to the enum's own name.
 */
using S3Toolbox.Models;

namespace App.Transfers;

public static class FtpEncryptionModeDescriptions
{
    /// <summary>
    /// "Explicit" upgrades a plain connection with AUTH TLS; "Implicit" starts encrypted.
    /// </summary>
    public static string GetDescription(FtpEncryptionMode mode) => mode switch
    {
        FtpEncryptionMode.None => "None (plain FTP)",
        FtpEncryptionMode.Explicit => "Explicit FTPS (AUTH TLS)",
        FtpEncryptionMode.Implicit => "Implicit FTPS",
        _ => mode.ToString(),
    };
}

public static class StorageTypeDescriptions
{
    /// <summary>
    /// The two S3 kinds differ only here: AWS itself versus any compatible endpoint.
    /// </summary>
    public static string GetDescription(StorageType type) => type switch
    {
        StorageType.AWSS3 => "Amazon S3",
        StorageType.CustomS3 => "S3-compatible storage",
        StorageType.FTP => "FTP / FTPS",
        StorageType.SFTP => "SFTP",
        StorageType.SCP => "SCP",
        StorageType.AzureBlob => "Azure Blob Storage",
        StorageType.GoogleCloudStorage => "Google Cloud Storage",
        StorageType.WebDav => "WebDAV",
        _ => type.ToString(),
    };
}
