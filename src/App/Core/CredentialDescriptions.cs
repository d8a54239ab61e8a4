using S3Toolbox.Models;

namespace App.Core;

/// <summary>
/// An identity found by probing the Azure credential sources of this host.
/// </summary>
public class CloudAccount
{
    public string SourceKey { get; set; } = string.Empty;
    public string? Identity { get; set; }
    public string? TenantId { get; set; }
    public string? SubscriptionId { get; set; }
}

/// <summary>
/// The Azure credential sources a connection can be tied to, by the key stored with it.
/// </summary>
public static class CredentialProviders
{
    public static readonly IReadOnlyDictionary<string, string> DisplayNames = new Dictionary<string, string>
    {
        ["Environment"] = "Environment variables",
        ["WorkloadIdentity"] = "Workload identity",
        ["ManagedIdentity"] = "Managed identity",
        ["VisualStudio"] = "Visual Studio",
        ["AzureCli"] = "Azure CLI",
        ["AzurePowerShell"] = "Azure PowerShell",
        ["AzureDeveloperCli"] = "Azure Developer CLI",
    };

    /// <summary>
    /// Null for a missing or unknown key.
    /// </summary>
    public static string? ToDisplayName(string? source) =>
        source != null && DisplayNames.TryGetValue(source, out var name) ? name : null;
}

public static class AwsAuthMethodDescriptions
{
    public static string GetDescription(AwsAuthMethod method) => method switch
    {
        AwsAuthMethod.AccessKey => "Access key",
        AwsAuthMethod.AwsProfile => "Named profile (AWS shared config)",
        AwsAuthMethod.DefaultCredentials => "Default credentials (SSO, environment, instance role)",
        _ => method.ToString(),
    };
}

public static class AzureAuthMethodDescriptions
{
    public static string GetDescription(AzureAuthMethod method) => method switch
    {
        AzureAuthMethod.AccountKey => "Storage account key",
        AzureAuthMethod.SasToken => "SAS token",
        AzureAuthMethod.DefaultAzureCredential => "Azure identity",
        _ => method.ToString(),
    };
}

public static class GcsAuthMethodDescriptions
{
    public static string GetDescription(GcsAuthMethod method) => method switch
    {
        GcsAuthMethod.AccessToken => "OAuth access token",
        GcsAuthMethod.ApplicationDefault => "Application default credentials (Google sign-in)",
        GcsAuthMethod.ServiceAccountJsonKey => "Service account JSON key file",
        _ => method.ToString(),
    };
}
