/*
 * Reports the loaded version and compares or formats versions, treating missing parts as zero.
 */
using System;

namespace App.Transfers;

public static partial class VersionInfo
{
    public static Version Current => CurrentVersion;

    public static string Display => FormatVersion(Current);

    internal static bool IsNewer(Version candidate, Version baseline)
    {
        return Normalize(candidate).CompareTo(Normalize(baseline)) > 0;
    }

    internal static string FormatVersion(Version version)
    {
        if (version.Revision <= 0)
            return Normalize(version).ToString(3);
        return version.ToString(4);
    }

    private static Version Normalize(Version version)
    {
        return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
    }

    private static readonly Version CurrentVersion = LoadCurrentVersion();
}
