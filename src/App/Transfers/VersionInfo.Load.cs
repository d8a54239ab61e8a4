namespace App.Transfers;

public static partial class VersionInfo
{
    private static Version LoadCurrentVersion()
    {
        // An assembly without a version reads as 1.0.0.0.
        return typeof(VersionInfo).Assembly.GetName().Version ?? new Version(1, 0, 0, 0);
    }
}
