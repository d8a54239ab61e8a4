namespace App.Transfers;

public static partial class LicenseMenuTexts
{
    /// <summary>
    /// Texts and menu flags for a licence status. Only an unlicensed copy may start a trial; a
    /// trial counts its days down from <paramref name="now" /> to <paramref name="expiresAt" />.
    /// </summary>
    public static LicenseState ForStatus(SlotKind status, DateTimeOffset? expiresAt, DateTimeOffset now)
    {
        switch (status)
        {
            case SlotKind.Secondary:
                if (expiresAt is { } trialEnd)
                {
                    // Part of a day counts as a whole one, so a trial ending later today shows 1.
                    var days = Math.Max(0, (int)Math.Ceiling((trialEnd - now).TotalDays));
                    var left = days == 1 ? "1 day left" : days + " days left";
                    return new LicenseState("Trial: " + left, false, false, "Trial (" + left + ")");
                }
                return new LicenseState("Trial", false, false, "Trial");
            case SlotKind.Tertiary:
                return new LicenseState(expiresAt is { } end ? "Licensed until " + end.ToLocalTime().ToString("d") : "Licensed", false, false, "License");
            case SlotKind.Quaternary:
                return new LicenseState("License expired", true, false, "License Expired");
            case SlotKind.Quinary:
                return new LicenseState("License revoked", true, false, "License Revoked");
            case SlotKind.Senary:
                return new LicenseState("Trial not checked for too long: connect to the internet", true, false, "License Check Needed");
            default:
                return new LicenseState("Unlicensed", true, true, "Unlicensed");
        }
    }
}
