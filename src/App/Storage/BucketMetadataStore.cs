using System.Text.Json;
using App.Core;
using App.Resources;

namespace App.Storage;

/// <summary>
/// Per-bucket settings (the custom domain of shared links), kept on disk per connection.
/// </summary>
public class BucketMetadataStore : IObjectMetadataStore
{
    private const string FileName = "bucket-properties.json";
    private readonly string path;
    private readonly object gate = new();

    /// <summary>
    /// The file sits in the per-user configuration folder beside the saved connections, unless
    /// another folder is given.
    /// </summary>
    public BucketMetadataStore(string? folder = null)
    {
        folder ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.GetString538());
        Directory.CreateDirectory(folder);
        path = Path.Combine(folder, FileName);
    }

    /// <summary>
    /// A bucket with nothing saved has empty settings.
    /// </summary>
    public Task<CustomDomainSettings> GetMetadataAsync(string connectionId, string bucketName)
    {
        lock (gate)
        {
            return Task.FromResult(Load().TryGetValue(connectionId, out var buckets) && buckets.TryGetValue(bucketName, out var settings)
                ? settings
                : new CustomDomainSettings());
        }
    }

    public Task SetMetadataAsync(string connectionId, string bucketName, CustomDomainSettings settings)
    {
        lock (gate)
        {
            var all = Load();
            if (!all.TryGetValue(connectionId, out var buckets))
                all[connectionId] = buckets = new Dictionary<string, CustomDomainSettings>();
            buckets[bucketName] = settings;
            File.WriteAllText(path, JsonSerializer.Serialize(all));
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Connection id, then bucket name, to that bucket's settings.
    /// </summary>
    private Dictionary<string, Dictionary<string, CustomDomainSettings>> Load() =>
        File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, CustomDomainSettings>>>(File.ReadAllText(path)) ?? new()
            : new();
}
