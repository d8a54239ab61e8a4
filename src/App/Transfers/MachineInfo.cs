/*
 * Reads identifiers of the local machine: its name, the machine GUID stored in the registry, and
 * the serial number of the volume that holds the system directory. The serial is read through the
 * Win32 GetVolumeInformation call. The GUID and serial readers return a fixed fallback when the
 * key or the call gives nothing.
 */
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace App.Transfers;

public static partial class MachineInfo
{
    [DllImport("kernel32.dll", EntryPoint = "GetVolumeInformation", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern bool GetVolumeInformation(

      string rootPathName,

      StringBuilder volumeNameBuffer,

      int volumeNameSize,


      out uint volumeSerialNumber,

      out uint maximumComponentLength,

      out uint fileSystemFlags,

      StringBuilder fileSystemNameBuffer, int fileSystemNameSize);

    public static string MachineLabel => Environment.MachineName;

    private static string GetMachineGuid()
    {
        using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");

        // A missing key, a missing value or a non-string value all give the fixed fallback string.
        return key?.GetValue("MachineGuid") as string ?? "0000-0000-0000-0000";
    }

    private static uint GetSystemVolumeSerial()
    {
        string rootPath = Path.GetPathRoot(System.Environment.SystemDirectory) ?? "C:\\";

        StringBuilder volumeName = new StringBuilder(260 + 1);

        StringBuilder fileSystemName = new StringBuilder(260 + 1);

        // Only the serial is kept. A failed call returns 0, which cannot be told apart from a real
        // serial of 0.
        if (GetVolumeInformation(rootPath, volumeName, volumeName.Capacity, out uint serialNumber, out _, out _,
                fileSystemName, fileSystemName.Capacity))
        {
            return serialNumber;
        }
        
        return 0;
    }
}
