using System.Security.Cryptography;
using System.Text;

namespace App.Transfers;

public static partial class MachineInfo
{
    /// <summary>
    /// Identifies this machine to the licence server: a hash of the machine GUID and the system
    /// volume serial, so neither is sent as it is.
    /// </summary>
    public static string GetFingerprint()
    {
        var raw = GetMachineGuid() + "|" + GetSystemVolumeSerial().ToString("X8");
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(raw)));
    }
}
