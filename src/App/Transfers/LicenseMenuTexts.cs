/*
 * Supplies fixed license menu labels and a value type bundling license status for a menu.
 */
namespace App.Transfers;

public static partial class LicenseMenuTexts
{
    public const string EnterLicenseKeyText = "Enter License Key...";
    public const string RemoveLicenseText = "Remove License from This Device...";

    /// <summary>
    /// As a record struct, two states are equal when all four fields match.
    /// </summary>
    public readonly record struct LicenseState(
        string StatusText,
        bool IsUnlicensed,
        bool CanStartTrial,
        string MenuHeader);
}
