using System.Globalization;
using System.Net;
using System.Xml.Linq;
using App.Core;
using App.Transfers;

namespace App.Transfers2;

/// <summary>
/// The server is one pseudo bucket named by its service root, and keys are '/'-paths under that
/// root. Each call sends its own requests with a client of its own.
/// </summary>
public partial class WebDavClient
{
    private static readonly HttpMethod MkcolMethod = new HttpMethod("MKCOL");
    private static readonly HttpMethod CopyMethod = new HttpMethod("COPY");
    private static readonly HttpMethod MoveMethod = new HttpMethod("MOVE");
    private static readonly XNamespace Dav = "DAV:";

    /// <summary>
    /// Reading the root first checks the login and the URL.
    /// </summary>
    public async Task<IEnumerable<BucketInfo>> ListBucketsAsync(ConnectionProfile profile)
    {
        _ = await PropfindAsync(profile, string.Empty, "0") ?? throw new DirectoryNotFoundException(GetServiceRoot(profile));
        return new SingleItemReadOnlyList<BucketInfo>(new BucketInfo { Name = GetServiceRoot(profile), CreationDate = DateTime.MinValue });
    }

    /// <summary>
    /// Lists one collection, folders first; the collection itself is left out.
    /// </summary>
    public async Task<IEnumerable<FileEntry>> ListObjectsAsync(ConnectionProfile profile, string bucket, string? prefix = null)
    {
        string folder = string.IsNullOrEmpty(prefix?.Trim('/')) ? string.Empty : EnsureTrailingSlash(prefix.TrimStart('/'));
        List<FileEntry> entries = await PropfindAsync(profile, folder, "1") ?? throw new DirectoryNotFoundException(folder);
        return entries.Where(e => e.Path.Length > 0 && GetParentPath(e.Path) == folder)
            .OrderByDescending(e => e.IsDirectory).ThenBy(e => e.Name, StringComparer.Ordinal).ToList();
    }

    /// <summary>
    /// Pages the whole folder listing in memory; the token is the offset of the next page.
    /// </summary>
    public async Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, string prefix, int pageSize, string continuationToken)
    {
        List<FileEntry> entries = (await ListObjectsAsync(profile, bucket, prefix)).ToList();
        int skip = int.TryParse(continuationToken, out int offset) ? offset : 0;
        List<FileEntry> page = entries.Skip(skip).Take(pageSize).ToList();
        return (page, skip + page.Count < entries.Count ? (skip + page.Count).ToString() : null);
    }

    /// <summary>
    /// Null when nothing exists at the key.
    /// </summary>
    public async Task<FileEntry> GetObjectInfoAsync(ConnectionProfile profile, string bucket, string key)
    {
        return (await PropfindAsync(profile, key, "0"))?.FirstOrDefault();
    }

    /// <summary>
    /// The returned stream reads the response body as it arrives and disposes the response and
    /// client with itself.
    /// </summary>
    public async Task<Stream> DownloadAsync(ConnectionProfile profile, string bucket, string key)
    {
        HttpClient client = CreateClient(profile);
        HttpResponseMessage? response = null;
        try
        {
            response = await client.GetAsync(BuildUri(profile, key), HttpCompletionOption.ResponseHeadersRead);
            response.EnsureSuccessStatusCode();
            return new ResponseStream(await response.Content.ReadAsStreamAsync(), response, client);
        }
        catch
        {
            response?.Dispose();
            client.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Makes the missing collections above the key, then writes the file with PUT, replacing an
    /// existing one; returns the server's ETag, if any.
    /// </summary>
    public async Task<string> UploadAsync(ConnectionProfile profile, string bucket, string key, Stream content, long length, CancellationToken cancellationToken = default)
    {
        await MakeCollectionsAsync(profile, GetParentPath(key));
        using HttpClient client = CreateClient(profile);
        using StreamContent body = new StreamContent(content);
        if (length >= 0)
        {
            body.Headers.ContentLength = length;
        }
        using HttpResponseMessage response = await client.PutAsync(BuildUri(profile, key), body, cancellationToken);
        response.EnsureSuccessStatusCode();
        return response.Headers.ETag?.Tag;
    }

    /// <summary>
    /// Deletes a file, or a collection with everything in it; a missing key is ignored.
    /// </summary>
    public Task DeleteObjectAsync(ConnectionProfile profile, string bucket, string key)
    {
        return SendAsync(profile, HttpMethod.Delete, key, null, HttpStatusCode.NotFound);
    }

    /// <summary>
    /// Copies on the server, replacing what is at the destination; a collection is copied with
    /// everything in it.
    /// </summary>
    public Task CopyObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey)
    {
        return SendAsync(profile, CopyMethod, sourceKey, destinationKey);
    }

    /// <summary>
    /// Renames oldName to newName inside the folder at path.
    /// </summary>
    public Task RenameObjectAsync(ConnectionProfile profile, string bucket, string path, string oldName, string newName)
    {
        string folder = string.IsNullOrEmpty(path) ? string.Empty : EnsureTrailingSlash(path);
        return SendAsync(profile, MoveMethod, folder + oldName, folder + newName);
    }

    /// <summary>
    /// Makes each missing collection along the path; one that exists answers 405 and is kept.
    /// </summary>
    private static async Task MakeCollectionsAsync(ConnectionProfile payload, string folderKey)
    {
        string folder = string.Empty;
        foreach (string part in folderKey.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            folder += part + "/";
            await SendAsync(payload, MkcolMethod, folder, null, HttpStatusCode.MethodNotAllowed);
        }
    }

    /// <summary>
    /// Sends one request on the key, with the destination headers of COPY and MOVE when a
    /// destination is given; fails on an error status other than alsoDone.
    /// </summary>
    private static async Task SendAsync(ConnectionProfile payload, HttpMethod method, string key, string? destinationKey, HttpStatusCode? alsoDone = null)
    {
        using HttpClient client = CreateClient(payload);
        using HttpRequestMessage message = new HttpRequestMessage(method, BuildUri(payload, key));
        if (destinationKey != null)
        {
            message.Headers.Add("Destination", BuildUri(payload, destinationKey).AbsoluteUri);
            message.Headers.Add("Overwrite", "T");
        }
        using HttpResponseMessage response = await client.SendAsync(message);
        if (response.StatusCode != alsoDone)
        {
            response.EnsureSuccessStatusCode();
        }
    }

    /// <summary>
    /// PROPFIND at the given depth, read from the multistatus body into entries whose paths are
    /// relative to the service root, without a trailing '/'; null when the key does not exist.
    /// </summary>
    private static async Task<List<FileEntry>?> PropfindAsync(ConnectionProfile payload, string key, string depth)
    {
        using HttpClient client = CreateClient(payload);
        using HttpResponseMessage response = await SendPropfindAsync(client, payload, key, depth);
        if (response.StatusCode == HttpStatusCode.NotFound)
        {
            return null;
        }
        response.EnsureSuccessStatusCode();
        XDocument document = XDocument.Parse(await response.Content.ReadAsStringAsync());
        Uri root = new Uri(GetServiceRoot(payload));
        string rootPath = Uri.UnescapeDataString(root.AbsolutePath);
        List<FileEntry> entries = new List<FileEntry>();
        foreach (XElement item in document.Descendants(Dav + "response"))
        {
            string href = Uri.UnescapeDataString(new Uri(root, (string)item.Element(Dav + "href")).AbsolutePath);
            if (!href.StartsWith(rootPath, StringComparison.Ordinal) && href + "/" != rootPath)
            {
                continue;
            }
            string path = href.Length > rootPath.Length ? href[rootPath.Length..].TrimEnd('/') : string.Empty;
            bool isDirectory = item.Descendants(Dav + "collection").Any();
            entries.Add(new FileEntry
            {
                Name = path[GetParentPath(path).Length..],
                Path = path,
                IsDirectory = isDirectory,
                Size = !isDirectory && long.TryParse(Prop(item, "getcontentlength"), out long size) ? size : 0L,
                LastModified = DateTimeOffset.TryParse(Prop(item, "getlastmodified"), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset modified)
                    ? modified.LocalDateTime
                    : DateTime.MinValue
            });
        }
        return entries;
    }

    /// <summary>
    /// The first non-empty value of a property; servers list the properties they lack in a
    /// propstat of their own, with empty elements.
    /// </summary>
    private static string? Prop(XElement response, string name)
    {
        return response.Descendants(Dav + name).Select(e => e.Value).FirstOrDefault(v => v.Length > 0);
    }
}
