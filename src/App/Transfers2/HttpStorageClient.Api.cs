using System.Text.Json.Nodes;
using App.Core;

namespace App.Transfers2
{
    public partial class HttpStorageClient
    {
        public Task SendRequestAsync(string method, string path, Dictionary<string, string> headers, CancellationToken cancellationToken = default) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
        public Task DeleteAsync(string path, CancellationToken cancellationToken = default) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
        public Task<JsonNode> GetJsonAsync(string path, string query, bool recursive, CancellationToken cancellationToken = default) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
        public Task<long> GetContentLengthAsync(string path, string query, bool recursive, CancellationToken cancellationToken = default) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
        public Task<long> GetTotalSizeAsync(string path, string query, bool recursive, CancellationToken cancellationToken = default) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
        public Task UploadPartAsync(int partNumber, long offset, long length, CancellationToken cancellationToken = default) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
        public Task<JsonNode> GetJsonByIdAsync(long id, CancellationToken cancellationToken = default) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
        public Task<Dictionary<string, long>> GetCountsAsync(string path, CancellationToken cancellationToken = default) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
        public Task<long> GetCountAsync(string path, CancellationToken cancellationToken = default) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
        public Task<JsonNode> GetResourceAsync(long id, CancellationToken cancellationToken = default) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
        public Task DeleteByIdAsync(long id, CancellationToken cancellationToken = default) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
    }
}
