/*
 * Turns stored authentication settings into readable text. Credential-source keys map to display
 * names through a fixed dictionary, and each auth-method enum has a switch that gives one sentence
 * per known member. CloudAccount records one identity with its tenant and subscription. None of
 * these lookups throws on an unknown value: ToDisplayName returns null for a null or unlisted key,
 * and the switches fall back to the member's name.
 */
using S3Toolbox.Models;

namespace App.Core;

/// <summary>
/// An identity found by probing the Azure credential sources of this host.
/// </summary>
public class CloudAccount
{
    /// <summary>
    /// Defaults to empty, while Identity, TenantId and SubscriptionId default to null.
    /// </summary>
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
    /// <summary>
    /// Keys are matched case-sensitively because the dictionary uses the default string comparer,
    /// so "azurecli" finds no entry and ToDisplayName returns null.
    /// </summary>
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
    /// <summary>
    /// Any member without its own arm reaches the discard arm and yields its enum name through
    /// ToString.
    /// </summary>
    public static string GetDescription(AwsAuthMethod method) => method switch
    {
        AwsAuthMethod.AccessKey => "Uses a stored Access Key ID and Secret Access Key.",
        AwsAuthMethod.AwsProfile => "Uses a named profile from your local AWS shared config. No stored secrets in this credential.",
        AwsAuthMethod.DefaultCredentials => "Uses AWS IAM Identity Center / SSO. Access is granted through your SSO session, no long-lived keys needed.",
        _ => method.ToString(),
    };
}

public static class AzureAuthMethodDescriptions
{
    /// <summary>
    /// The SasToken text matches Connect in AzureBlobStorageProvider, which takes the container
    /// from the service URL's path.
    /// </summary>
    public static string GetDescription(AzureAuthMethod method) => method switch
    {
        AzureAuthMethod.AccountKey => "Uses account name and storage key. This method gives account-wide access and is the default.",
        AzureAuthMethod.SasToken => "Uses the service URL and a blob/container SAS token. Sync scope is derived from the URL path.",
        AzureAuthMethod.DefaultAzureCredential => "Uses the signed-in Azure identity from your current host. Access is still limited by Azure RBAC on the storage account or container.",
        _ => method.ToString(),
    };
}

public static class GcsAuthMethodDescriptions
{
    /// <summary>
    /// Only these three GCS methods have text; any other value shows its name.
    /// </summary>
    public static string GetDescription(GcsAuthMethod method) => method switch
    {
        GcsAuthMethod.AccessToken => "Uses an OAuth 2.0 access token (bearer). Select a project and optionally scope the sync to a specific bucket.",
        GcsAuthMethod.ApplicationDefault => "Opens a browser for Google sign-in. You grant access to all GCS buckets and projects your account can read.",
        GcsAuthMethod.ServiceAccountJsonKey => "Uses a service account JSON key file. The key's project_id is also used as the target project.",
        _ => method.ToString(),
    };
}
