/*
 * Holds the shared API base address and two expiry spans: fourteen days and twenty-four hours.
 */
namespace App.Transfers;

public static class AppConstants
{
    public const string ApiBaseUrl = "https://api.service.example/V1";
    public static readonly TimeSpan LongExpiry = TimeSpan.FromDays(14);
    public static readonly TimeSpan DayExpiry = TimeSpan.FromHours(24);
}
