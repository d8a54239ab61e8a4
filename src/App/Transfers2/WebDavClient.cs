/*
 * Carries out IStorageOperations calls against a WebDAV server, turning folder creation and moves
 * into HTTP requests on paths under the profile's service URL. Each HttpClient comes from
 * CreateClient, which sets a long timeout and a credential header built from the profile's keys.
 * ResponseStream ties a response body to its response and client, so disposing it releases all
 * three.
 */
using System.IO;
using System.Net.Http.Headers;
using System.Text;
using App.Core;
using App.Resources;
using App.Transfers;

namespace App.Transfers2;

public partial class WebDavClient : IStorageOperations
{
    /// <summary>
    /// These custom HTTP methods are built once from table strings and shared by every request,
    /// since HttpMethod accepts any method name, not just the standard verbs.
    /// </summary>
    private static readonly HttpMethod PropfindMethod = new HttpMethod(StringTable.GetString608());
    private static readonly HttpMethod SecondMethod = new HttpMethod(StringTable.GetString609());
    private static readonly HttpMethod ThirdMethod = new HttpMethod(StringTable.GetString610());
    private static readonly HttpMethod FourthMethod = new HttpMethod(StringTable.GetString611());

    private const string PropfindBody = """
        <?xml version="1.0" encoding="utf-8" ?>
        <D:propfind xmlns:D="DAV:">
          <D:prop>
            <D:resourcetype/>
            <D:getcontentlength/>
            <D:getlastmodified/>
            <D:getetag/>
          </D:prop>
        </D:propfind>
        """;

    public Task<string> CreateSignedUrlAsync(
        ConnectionProfile payload, string bucket, string key, TimeSpan expiry, string? customDomain
    ) => Task.FromResult<string>(null!);

    /// <summary>
    /// The bucket is not used. A key such as "docs/" passes through unchanged, while a key without
    /// a final slash is extended before the collections are made.
    /// </summary>
    public Task CreateFolderAsync(ConnectionProfile payload, string bucket, string folderKey) =>
        MakeCollectionsAsync(payload, EnsureTrailingSlash(folderKey));

    public Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(
        ConnectionProfile payload, string bucket, int maxKeys, string? continuationToken,
        CancellationToken cancellationToken = default
    ) => Task.FromResult<(IEnumerable<FileEntry> Objects, string ContinuationToken)>(
        (Array.Empty<FileEntry>(), null!));

    /// <summary>
    /// A MOVE on the server, so no source is left; files and collections alike.
    /// </summary>
    public Task MoveObjectAsync(ConnectionProfile payload, string bucket, string sourceKey, string destinationKey) =>
        SendAsync(payload, MoveMethod, sourceKey, destinationKey);

    /// <summary>
    /// Creates a new client and handler on every call. The caller owns the client and must dispose
    /// it, or hand it to ResponseStream, which disposes it along with the response.
    /// </summary>
    private static HttpClient CreateClient(ConnectionProfile payload)
    {
        HttpClientHandler handler = new HttpClientHandler();
        if (payload.SkipCertificateValidation)
            handler.ServerCertificateCustomValidationCallback = (_, _, _, _) => true;
        // Replaces HttpClient's 100-second default and applies to every request sent through this
        // client.
        HttpClient httpClient = new HttpClient(handler)
        {
            Timeout = TimeSpan.FromMinutes(10.0)
        };
        // The access key and secret key are joined with a separator from the table, UTF-8 encoded
        // and Base64 encoded, then set as the default Authorization value, so every request from
        // this client carries them.
        byte[] bytes = Encoding.UTF8.GetBytes(payload.AccessKey + StringTable.GetString103() + payload.SecretKey);
        httpClient.DefaultRequestHeaders.Authorization =
            new AuthenticationHeaderValue(StringTable.GetString604(), Convert.ToBase64String(bytes));
        return httpClient;
    }

    private static Task<HttpResponseMessage> SendPropfindAsync(
        HttpClient client, ConnectionProfile payload, string path, string headerValue)
    {
        // The body, its media type and the extra header's name come from the string table, while
        // the caller supplies the header's value. The task is returned unawaited, so the caller
        // owns and disposes the response.
        HttpRequestMessage message = new HttpRequestMessage(PropfindMethod, BuildUri(payload, path))
        {
            Content = new StringContent(StringTable.GetString605(), Encoding.UTF8, StringTable.GetString606())
        };
        message.Headers.Add(StringTable.GetString607(), headerValue);
        return client.SendAsync(message);
    }

    /// <summary>
    /// Gives the profile's service URL, with a trailing slash ensured by UriHelper.
    /// </summary>
    private static string GetServiceRoot(ConnectionProfile payload) => UriHelper.EnsureTrailingSlash(payload.ServiceUrl);

    private static Uri BuildUri(ConnectionProfile payload, string relativePath) => UriHelper.BuildUri(payload.ServiceUrl, relativePath);

    private static string GetParentPath(string path) => UriHelper.GetParentPath(path);

    private static string EnsureTrailingSlash(string path) => path.EndsWith('/') ? path : path + StringTable.GetString119();

    /// <summary>
    /// Wraps a response body so that one Dispose call releases the stream, the response and the
    /// client that sent it. Reads and seeks pass straight through to the inner stream, while
    /// SetLength and Write always throw.
    /// </summary>
    private sealed class ResponseStream : Stream
    {
        private Stream inner;
        private HttpResponseMessage response;
        private HttpClient client;
        private bool disposed;

        public ResponseStream(Stream source, HttpResponseMessage response, HttpClient client)
        {
            inner = source;
            this.response = response;
            this.client = client;
        }

        public override bool CanRead => inner.CanRead;
        public override bool CanSeek => inner.CanSeek;
        public override bool CanWrite => inner.CanWrite;
        public override long Length => inner.Length;

        public override long Position
        {
            get => inner.Position;
            set => inner.Position = value;
        }

        public override void Flush() => inner.Flush();
        public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => inner.Seek(offset, origin);
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct) =>
            inner.ReadAsync(buffer, offset, count, ct);

        public override ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken ct = default) =>
            inner.ReadAsync(buffer, ct);

        /// <summary>
        /// The disposed flag turns repeat calls into no-ops, and cleanup runs only when disposing
        /// is true. The inner stream is disposed first, then the response, then the client.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
                inner.Dispose();
                response.Dispose();
                client.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
