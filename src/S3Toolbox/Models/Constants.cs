namespace S3Toolbox.Models;

public static class Constants
{
    /// <summary>
    /// The major version of the running program.
    /// </summary>
    public static int VersionMajor => global::App.Transfers.VersionInfo.Current.Major;
}
