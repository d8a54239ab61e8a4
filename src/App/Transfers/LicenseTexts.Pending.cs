namespace App.Transfers;

public static partial class LicenseMenuTexts
{
    public static LicenseState ForStatus(SlotKind status, DateTimeOffset? expiresAt, DateTimeOffset now) => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
}

public static partial class TransferLimits
{
    public static string Format(SlotKind status) => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
    public static string GetLockedMessage(SlotKind status) => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
}

public static partial class MachineInfo
{
    public static string GetDescription() => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
}
