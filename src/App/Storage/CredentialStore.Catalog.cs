using System.Text.Json;
using App.Core;
using App.Transfers;
using S3Toolbox.Models;

namespace App.Storage;

public partial class CredentialStore
{
    private static readonly JsonSerializerOptions FileOptions = new() { WriteIndented = true };

    public Task<IEnumerable<ConnectionProfile>> GetConnectionsAsync() => Task.FromResult<IEnumerable<ConnectionProfile>>(Load().ToList());

    /// <summary>
    /// Null when no saved connection has that name.
    /// </summary>
    public Task<ConnectionProfile> GetConnectionAsync(string name) => Task.FromResult(Load().FirstOrDefault(c => c.Name == name));

    public Task AddConnectionAsync(ConnectionProfile profile)
    {
        Load().Add(profile);
        Save();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Removes every saved connection with that name; an unknown name leaves the file as it is.
    /// </summary>
    public Task RemoveConnectionAsync(string name)
    {
        if (Load().RemoveAll(c => c.Name == name) > 0)
        {
            Save();
        }
        return Task.CompletedTask;
    }

    public Task<IEnumerable<string>> GetConnectionNamesAsync() => Task.FromResult<IEnumerable<string>>(Load().Select(c => c.Name).ToList());

    /// <summary>
    /// Replaces the saved connection with the same Id, so a renamed connection keeps its place.
    /// A profile that is not saved yet is added.
    /// </summary>
    public Task UpdateConnectionAsync(ConnectionProfile profile)
    {
        var list = Load();
        int index = list.FindIndex(c => c.Id == profile.Id);
        if (index >= 0)
        {
            list[index] = profile;
        }
        else
        {
            list.Add(profile);
        }
        Save();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Reads the file once; later calls work on the list in memory. A missing file means no saved
    /// connections, and an entry without an Id gets one, which the next save keeps.
    /// </summary>
    private List<ConnectionProfile> Load()
    {
        if (connections == null)
        {
            var stored = File.Exists(credentialsPath)
                ? JsonSerializer.Deserialize<List<ConnectionSettings>>(File.ReadAllText(credentialsPath)) ?? []
                : [];
            connections = stored.Select(ToProfile).ToList();
        }
        return connections;
    }

    private void Save() =>
        SafeFileWriter.WriteAndReplace(credentialsPath, JsonSerializer.Serialize(connections.Select(ToSettings).ToList(), FileOptions));

    /// <summary>
    /// Enums are read by name (or number); an unknown value gives the enum's first member.
    /// </summary>
    private static T ParseEnum<T>(string? value) where T : struct, Enum =>
        Enum.TryParse(value, true, out T result) ? result : default;

    private ConnectionProfile ToProfile(ConnectionSettings s) => new()
    {
        Id = string.IsNullOrEmpty(s.Id) ? Guid.NewGuid().ToString() : s.Id,
        Name = s.Name,
        Type = ParseEnum<StorageType>(s.Type),
        AccessKey = s.AccessKey,
        SecretKey = Unprotect(s.SecretKey),
        ServiceUrl = s.ServiceUrl,
        Region = s.Region,
        AwsProfile = s.AwsProfile,
        AwsAuthMethod = ParseEnum<AwsAuthMethod>(s.AwsAuthMethod),
        FtpEncryptionMode = ParseEnum<FtpEncryptionMode>(s.FtpEncryptionMode),
        AzureAuthMethod = ParseEnum<AzureAuthMethod>(s.AzureAuthMethod),
        AzureCredentialSource = s.AzureCredentialSource,
        AzureTenantId = s.AzureTenantId,
        AzureSubscriptionId = s.AzureSubscriptionId,
        GcsAuthMethod = ParseEnum<GcsAuthMethod>(s.GcsAuthMethod),
        Port = s.Port,
        LimitParallelTransfers = s.LimitParallelTransfers,
        FtpMaxParallelTransfers = s.FtpMaxParallelTransfers,
        FtpStartingFolder = s.FtpStartingFolder,
        SshPrivateKeyPath = s.SshPrivateKeyPath,
        GcsServiceAccountKeyPath = s.GcsServiceAccountKeyPath,
        BucketName = s.DefaultBucketName,
        SkipCertificateValidation = s.SkipCertificateValidation,
        CreatedAt = s.CreatedAt,
        LastModifiedAt = s.LastModifiedAt,
    };

    private ConnectionSettings ToSettings(ConnectionProfile p) => new()
    {
        Id = p.Id,
        Name = p.Name,
        Type = p.Type.ToString(),
        AccessKey = p.AccessKey ?? string.Empty,
        SecretKey = Protect(p.SecretKey),
        ServiceUrl = p.ServiceUrl,
        Region = p.Region,
        AwsProfile = p.AwsProfile,
        AwsAuthMethod = p.AwsAuthMethod.ToString(),
        FtpEncryptionMode = p.FtpEncryptionMode.ToString(),
        AzureAuthMethod = p.AzureAuthMethod.ToString(),
        AzureCredentialSource = p.AzureCredentialSource,
        AzureTenantId = p.AzureTenantId,
        AzureSubscriptionId = p.AzureSubscriptionId,
        GcsAuthMethod = p.GcsAuthMethod.ToString(),
        Port = p.Port,
        LimitParallelTransfers = p.LimitParallelTransfers,
        FtpMaxParallelTransfers = p.FtpMaxParallelTransfers,
        FtpStartingFolder = p.FtpStartingFolder,
        SshPrivateKeyPath = p.SshPrivateKeyPath,
        GcsServiceAccountKeyPath = p.GcsServiceAccountKeyPath,
        DefaultBucketName = p.BucketName,
        SkipCertificateValidation = p.SkipCertificateValidation,
        CreatedAt = p.CreatedAt,
        LastModifiedAt = p.LastModifiedAt,
    };
}
