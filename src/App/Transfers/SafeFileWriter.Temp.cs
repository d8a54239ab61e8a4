namespace App.Transfers;

internal static partial class SafeFileWriter
{
    /// <summary>
    /// A side file in the same folder, so the final move stays on one volume.
    /// </summary>
    public static string GetTemporaryPath(string path)
    {
        return path + "." + Guid.NewGuid().ToString("N") + ".tmp";
    }
}
