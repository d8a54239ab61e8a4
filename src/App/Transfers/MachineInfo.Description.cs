using System.Runtime.InteropServices;

namespace App.Transfers;

public static partial class MachineInfo
{
    /// <summary>
    /// The About text: program version, system, runtime and machine, one per line, ready to
    /// copy into a support request.
    /// </summary>
    public static string GetDescription()
    {
        return string.Join(Environment.NewLine,
            "Version: " + VersionInfo.Display,
            "OS: " + RuntimeInformation.OSDescription + " (" + RuntimeInformation.OSArchitecture + ")",
            "Runtime: " + RuntimeInformation.FrameworkDescription,
            "Machine: " + MachineLabel);
    }
}
