using System.Globalization;
using System.Resources;

namespace S3Toolbox
{
    /// <summary>
    /// Typed access to the texts in Strings.resx.
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager? resourceManager;

        internal static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager("S3Toolbox.Strings", typeof(Strings).Assembly);

        internal static CultureInfo? Culture { get; set; }

        internal static string Rename_Error_Empty => ResourceManager.GetString(nameof(Rename_Error_Empty), Culture)!;

        internal static string Rename_Error_InvalidChars => ResourceManager.GetString(nameof(Rename_Error_InvalidChars), Culture)!;

        internal static string Rename_Error_Exists => ResourceManager.GetString(nameof(Rename_Error_Exists), Culture)!;
    }
}
