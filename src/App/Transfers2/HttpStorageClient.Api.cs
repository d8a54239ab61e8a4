/*
 * Every public call takes the same path: CreateRequestAsync waits for the emulator's address and
 * builds the request, then SendAsync sends it and turns a failed status into an exception. Reading
 * calls parse the body as one JSON node, and ReadNumber turns a node into a whole number, 0 for
 * anything else. Each answer is disposed before its call returns.
 */
using System.Globalization;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Nodes;
using App.Core;

namespace App.Transfers2
{
    /// <summary>
    /// Each member is one HTTP request to the emulator that EmulatorHost starts. Paths are relative
    /// to its address; a query is appended as given, and a recursive call adds recursive=true.
    /// Bodies are JSON. A status other than success throws HttpRequestException carrying the
    /// server's "error" text, or its body, or the reason phrase.
    /// </summary>
    public partial class HttpStorageClient
    {
        /// <summary>
        /// The dictionary goes as request headers, each value percent-encoded so that any text
        /// (connection strings, paths) fits a header.
        /// </summary>
        public async Task SendRequestAsync(string method, string path, Dictionary<string, string> headers, CancellationToken cancellationToken = default)
        {
            // No query and no body: only the method, path and headers carry this request.
            using var request = await CreateRequestAsync(new HttpMethod(method), path, string.Empty, false, cancellationToken);
            foreach (var (name, value) in headers)
            {
                // Percent-encoding turns "a b/c" into "a%20b%2Fc". A name the request header
                // collection does not take, such as Content-Type, is skipped silently, since the
                // result is not checked.
                request.Headers.TryAddWithoutValidation(name, Uri.EscapeDataString(value ?? string.Empty));
            }
            // Only the status matters; SendAsync has already thrown on failure, and the answer is
            // disposed unread.
            using var response = await SendAsync(request, cancellationToken);
        }

        public async Task DeleteAsync(string path, CancellationToken cancellationToken = default)
        {
            using var request = await CreateRequestAsync(HttpMethod.Delete, path, string.Empty, false, cancellationToken);
            using var response = await SendAsync(request, cancellationToken);
        }

        public async Task<JsonNode> GetJsonAsync(string path, string query, bool recursive, CancellationToken cancellationToken = default)
        {
            using var request = await CreateRequestAsync(HttpMethod.Get, path, query, recursive, cancellationToken);
            using var response = await SendAsync(request, cancellationToken);
            string body = await response.Content.ReadAsStringAsync(cancellationToken);
            // A body of JSON null gives a null node and lands in this throw; an empty or malformed
            // body makes Parse throw JsonException instead.
            return JsonNode.Parse(body) ?? throw new InvalidDataException($"The emulator answered {path} with no data.");
        }

        /// <summary>
        /// A HEAD request; the answer's Content-Length, or 0 when it sends none.
        /// </summary>
        public async Task<long> GetContentLengthAsync(string path, string query, bool recursive, CancellationToken cancellationToken = default)
        {
            using var request = await CreateRequestAsync(HttpMethod.Head, path, query, recursive, cancellationToken);
            using var response = await SendAsync(request, cancellationToken);
            // Read from the content headers, where a HEAD answer carries the length without a
            // body.
            return response.Content.Headers.ContentLength ?? 0;
        }

        /// <summary>
        /// The answer is a single JSON number of bytes.
        /// </summary>
        public async Task<long> GetTotalSizeAsync(string path, string query, bool recursive, CancellationToken cancellationToken = default)
        {
            return ReadNumber(await GetJsonAsync(path, query, recursive, cancellationToken));
        }

        public async Task UploadPartAsync(int partNumber, long offset, long length, CancellationToken cancellationToken = default)
        {
            // Invariant culture keeps the numbers plain digits; part 3 at offset 1048576 of length
            // 524288 asks for parts/3?offset=1048576&length=524288.
            string query = string.Create(CultureInfo.InvariantCulture, $"offset={offset}&length={length}");
            using var request = await CreateRequestAsync(HttpMethod.Put, $"parts/{partNumber}", query, false, cancellationToken);
            using var response = await SendAsync(request, cancellationToken);
        }

        /// <summary>
        /// The state of one emulator job.
        /// </summary>
        public Task<JsonNode> GetJsonByIdAsync(long id, CancellationToken cancellationToken = default)
        {
            return GetJsonAsync($"jobs/{id}", string.Empty, false, cancellationToken);
        }

        /// <summary>
        /// The answer is a JSON object of numbers, read as name to value.
        /// </summary>
        public async Task<Dictionary<string, long>> GetCountsAsync(string path, CancellationToken cancellationToken = default)
        {
            JsonNode node = await GetJsonAsync(path, string.Empty, false, cancellationToken);
            // AsObject throws InvalidOperationException when the answer is not an object; a member
            // whose value is not a number is read as 0.
            return node.AsObject().ToDictionary(pair => pair.Key, pair => ReadNumber(pair.Value));
        }

        public async Task<long> GetCountAsync(string path, CancellationToken cancellationToken = default)
        {
            return ReadNumber(await GetJsonAsync(path, string.Empty, false, cancellationToken));
        }

        public Task<JsonNode> GetResourceAsync(long id, CancellationToken cancellationToken = default)
        {
            return GetJsonAsync($"resources/{id}", string.Empty, false, cancellationToken);
        }

        /// <summary>
        /// Stops and forgets one emulator job.
        /// </summary>
        public Task DeleteByIdAsync(long id, CancellationToken cancellationToken = default)
        {
            return DeleteAsync($"jobs/{id}", cancellationToken);
        }

        private async Task<HttpRequestMessage> CreateRequestAsync(HttpMethod method, string path, string? query, bool recursive, CancellationToken cancellationToken)
        {
            // Awaited before each request is built, so no request goes out until the emulator's
            // address is known.
            Uri address = await emulatorHost.EnsureStartedAsync(cancellationToken);
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(query))
            {
                parts.Add(query);
            }
            if (recursive)
            {
                parts.Add("recursive=true");
            }
            // The leading '/' is trimmed so the path resolves below the emulator's address, not
            // from the host root; "/jobs/7" with recursive set gives "jobs/7?recursive=true".
            string relative = path.TrimStart('/') + (parts.Count > 0 ? "?" + string.Join("&", parts) : string.Empty);
            var request = new HttpRequestMessage(method, new Uri(address, relative));
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return request;
        }

        private async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpResponseMessage response = await httpClient.SendAsync(request, cancellationToken);
            if (response.IsSuccessStatusCode)
            {
                return response;
            }

            // Only a failed answer is disposed here; a successful one goes back to the caller, who
            // disposes it.
            using (response)
            {
                string body = await response.Content.ReadAsStringAsync(cancellationToken);
                // The server's own message first, then the reason phrase, then the bare status
                // code when the answer has neither.
                string message = ReadErrorMessage(body) ?? response.ReasonPhrase ?? response.StatusCode.ToString();
                throw new HttpRequestException(message, null, response.StatusCode);
            }
        }

        private static string? ReadErrorMessage(string body)
        {
            if (string.IsNullOrWhiteSpace(body))
            {
                return null;
            }
            try
            {
                // A JSON body without an "error" member falls back to the trimmed body; an "error"
                // that is not a string, or a body that is not an object, throws
                // InvalidOperationException, and plain text throws JsonException, both caught
                // below.
                return JsonNode.Parse(body)?["error"]?.GetValue<string>() ?? body.Trim();
            }
            catch (Exception ex) when (ex is JsonException or InvalidOperationException)
            {
                return body.Trim();
            }
        }

        private static long ReadNumber(JsonNode? node)
        {
            // The cast drops any fraction, so 3.7 gives 3; a string, object, array or missing node
            // gives 0.
            return node is JsonValue value && value.TryGetValue(out double number) ? (long)number : 0;
        }
    }
}
