/*
 * Represents which account to work with as a source key, tenant and subscription, plus a display
 * label. The shared Automatic instance has a null source key, which is what marks detection mode.
 * Two scopes are equal when their source keys match exactly and their tenant and subscription
 * match ignoring case; the label takes no part. BuildKey joins identity, source and tenant into
 * one display key.
 */
using System;

namespace App.Core;

public sealed class AccountScope : IEquatable<AccountScope>
{
    public static readonly AccountScope Automatic = new(null, null, null, "Automatic (detect)");

    public AccountScope(string? sourceKey, string? tenantId, string? subscriptionId, string label)
    {
        SourceKey = sourceKey;
        TenantId = tenantId;
        SubscriptionId = subscriptionId;
        Label = label;
    }

    public string? SourceKey { get; }

    public string? TenantId { get; }

    public string? SubscriptionId { get; }

    public string Label { get; }

    public bool IsAutomatic => SourceKey == null;

    public static string? BuildKey(string? sourceKey, string? identity, string? tenantId)
    {
        // With no identity the key is just the source, e.g. "src". With an identity it becomes "me
        // / src".
        var identityPart = identity == null ? sourceKey : identity + " / " + sourceKey;
        // The tenant follows in parentheses, e.g. "me / src (t1)".
        return tenantId == null ? identityPart : identityPart + " (" + tenantId + ")";
    }

    public bool Equals(AccountScope? other)
        => other is not null
           && SourceKey == other.SourceKey
           && string.Equals(TenantId, other.TenantId, StringComparison.OrdinalIgnoreCase)
           && string.Equals(SubscriptionId, other.SubscriptionId, StringComparison.OrdinalIgnoreCase);

    public override bool Equals(object? e) => Equals(e as AccountScope);
    /// <summary>
    /// Lowercasing tenant and subscription keeps the hash in step with the case-insensitive
    /// comparison in Equals.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(SourceKey, TenantId?.ToLowerInvariant(), SubscriptionId?.ToLowerInvariant());
    public override string ToString() => Label;
}
