/*
 * Holds one license activation record, with its license ID, fingerprint and activation time, for
 * serialization with System.Text.Json.
 */
using System.Text.Json.Serialization;

namespace App.Core;

public class LicenseActivation
{
    private DateTimeOffset activatedAt;
    private string licenseId = string.Empty;
    private string fingerprint = string.Empty;

    [JsonPropertyName("license_id")]
    public string LicenseId
    {
        get => licenseId;
        set => licenseId = value;
    }

    [JsonPropertyName("fingerprint")]
    public string Fingerprint
    {
        get => fingerprint;
        set => fingerprint = value;
    }

    /// <summary>
    /// Unattributed, so the serializer's naming policy picks this JSON key.
    /// </summary>
    public DateTimeOffset ActivatedAt
    {
        get => activatedAt;
        set => activatedAt = value;
    }
}
