namespace App.Transfers;

public static partial class TransferLimits
{
    /// <summary>
    /// Status-bar text for the caps; empty when the settings' own limits apply.
    /// </summary>
    public static string Format(SlotKind status)
    {
        return IsUnlimitedMode(status)
            ? $"Transfers limited to {DefaultConcurrency} at a time, {DefaultBytesPerSecond / 1024} KB/s each way"
            : string.Empty;
    }

    /// <summary>
    /// Why the transfer settings are locked; empty when they are not.
    /// </summary>
    public static string GetLockedMessage(SlotKind status)
    {
        var reason = status switch
        {
            SlotKind.Primary => "until a license key is entered.",
            SlotKind.Quaternary => "because the license has expired.",
            SlotKind.Quinary => "because the license was revoked.",
            _ => null,
        };
        return reason is null
            ? string.Empty
            : $"Transfer settings are locked to {DefaultConcurrency} transfer at a time and {DefaultBytesPerSecond / 1024} KB/s each way {reason}";
    }
}
