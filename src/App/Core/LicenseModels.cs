using System.Text.Json.Serialization;

namespace App.Core;

/// <summary>
/// Outcome of an activation or validation request; a failure carries the server's message.
/// </summary>
public class ActivationResult
{
    public bool Success { get; init; }
    public string? ErrorMessage { get; init; }

    public static ActivationResult Succeeded() => new() { Success = true };
    public static ActivationResult Failed(string? message) => new() { Success = false, ErrorMessage = message };
}

/// <summary>
/// What the licence file holds, protected for the current user.
/// </summary>
public class LicenseRecord
{
    public string LicenseKey { get; set; }
    public string ActivationToken { get; set; }
    public DateTimeOffset? LastValidatedAt { get; set; }
}

/// <summary>
/// The claims carried in a signed licence key. Whether it is a trial is read from the tier;
/// revocation is the server's answer, not a claim.
/// </summary>
public class LicenseData
{
    [JsonPropertyName("license_id")]
    public string LicenseId { get; set; } = string.Empty;

    [JsonPropertyName("tier")]
    public string Tier { get; set; } = string.Empty;

    [JsonPropertyName("expires_at")]
    public DateTimeOffset? ExpiresAt { get; set; }
}

/// <summary>
/// The newest published version, as the update check reports it.
/// </summary>
public class UpdateInfo
{
    [JsonPropertyName("version")]
    public string LatestVersion { get; set; } = string.Empty;

    [JsonPropertyName("download_url")]
    public string? DownloadUrl { get; set; }
}
