namespace App.Transfers;

public static partial class UriHelper
{
    public static string EnsureTrailingSlash(string url) => url.EndsWith('/') ? url : url + "/";

    /// <summary>
    /// Resolves a '/'-separated path under the base URL, escaping each segment, so "a b/c" under
    /// "https://h/dav" gives "https://h/dav/a%20b/c".
    /// </summary>
    public static Uri BuildUri(string baseUrl, string relativePath)
    {
        string escaped = string.Join("/", (relativePath ?? string.Empty).TrimStart('/').Split('/').Select(Uri.EscapeDataString));
        return new Uri(new Uri(EnsureTrailingSlash(baseUrl)), escaped);
    }

    /// <summary>
    /// The folder that holds a path, with its trailing '/': "a/b/c" and "a/b/c/" both give "a/b/";
    /// a top-level path gives "".
    /// </summary>
    public static string GetParentPath(string path)
    {
        string trimmed = (path ?? string.Empty).TrimEnd('/');
        int index = trimmed.LastIndexOf('/');
        return index < 0 ? string.Empty : trimmed[..(index + 1)];
    }
}
