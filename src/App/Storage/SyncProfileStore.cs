using System.Text.Json;
using System.Text.Json.Serialization;
using App.Core;
using App.Resources;
using App.Transfers;

namespace App.Storage;

/// <summary>
/// Saved sync profiles, kept on disk beside the other per-user files, as one JSON list.
/// </summary>
public class SyncProfileStore : IBookmarkStore
{
    private const string ProfilesFileName = "sync-profiles.json";
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() }
    };

    private readonly string profilesPath;
    private readonly SemaphoreSlim fileLock = new(1, 1);

    /// <summary>
    /// The per-user configuration folder under the roaming application data path, as the saved
    /// connections use.
    /// </summary>
    public SyncProfileStore()
        : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.GetString538()))
    {
    }

    public SyncProfileStore(string folder)
    {
        Directory.CreateDirectory(folder);
        profilesPath = Path.Combine(folder, ProfilesFileName);
    }

    /// <summary>
    /// No file yet means no profiles.
    /// </summary>
    public async Task<IReadOnlyList<SyncPairProfile>> LoadBookmarksAsync()
    {
        await fileLock.WaitAsync();
        try
        {
            return ReadAll();
        }
        finally
        {
            fileLock.Release();
        }
    }

    /// <summary>
    /// A profile with the Id of a saved one replaces it in place, so an edited profile is saved
    /// through here too.
    /// </summary>
    public async Task AddBookmarkAsync(SyncPairProfile bookmark)
    {
        await fileLock.WaitAsync();
        try
        {
            var profiles = ReadAll();
            int index = profiles.FindIndex(p => p.Id == bookmark.Id);
            if (index >= 0)
                profiles[index] = bookmark;
            else
                profiles.Add(bookmark);
            WriteAll(profiles);
        }
        finally
        {
            fileLock.Release();
        }
    }

    public async Task RemoveBookmarkAsync(string id)
    {
        await fileLock.WaitAsync();
        try
        {
            var profiles = ReadAll();
            if (profiles.RemoveAll(p => p.Id == id) > 0)
                WriteAll(profiles);
        }
        finally
        {
            fileLock.Release();
        }
    }

    private List<SyncPairProfile> ReadAll()
    {
        if (!File.Exists(profilesPath))
            return new List<SyncPairProfile>();
        return JsonSerializer.Deserialize<List<SyncPairProfile>>(File.ReadAllText(profilesPath), JsonOptions) ?? new List<SyncPairProfile>();
    }

    private void WriteAll(List<SyncPairProfile> profiles)
    {
        SafeFileWriter.WriteAndReplace(profilesPath, JsonSerializer.Serialize(profiles, JsonOptions));
    }
}
