/*
 * Writes the contents to the path from GetTemporaryPath, then moves that file over the target,
 * overwriting any existing file.
 */
using System.IO;

namespace App.Transfers;

internal static partial class SafeFileWriter
{
    public static void WriteAndReplace(string path, string contents)
    {
        var temporaryPath = GetTemporaryPath(path);
        File.WriteAllText(temporaryPath, contents);
        File.Move(temporaryPath, path, true);
    }
}
