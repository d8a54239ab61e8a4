namespace App.Transfers;

public static partial class LicenseMenuTexts
{
    public static LicenseState ForStatus(SlotKind status, DateTimeOffset? expiresAt, DateTimeOffset now) => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
}
