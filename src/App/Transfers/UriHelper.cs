namespace App.Transfers;

public static partial class UriHelper
{
    public static string WithHostAndPort(string url,
        string hostAndPort) => new UriBuilder(url)
    {
        Host = (hostAndPort.Contains("://")
                ? hostAndPort[(hostAndPort.IndexOf("://", StringComparison.Ordinal) + 3)..]
                : hostAndPort).Split(':', 2,
                StringSplitOptions.None)[0],
        Port = (hostAndPort.Contains("://")
                ? hostAndPort[(hostAndPort.IndexOf("://", StringComparison.Ordinal) + 3)..]
                : hostAndPort).Split(':', 2,
                StringSplitOptions.None) is { Length: > 1 } parts &&
            int.TryParse(parts[1],
                out var port)
            ? port
            : -1
    }.ToString();
}
