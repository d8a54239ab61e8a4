using App.Core;
using App.Transfers;

namespace App.Storage;

/// <summary>
/// Saved sync profiles, kept on disk beside the other per-user files.
/// </summary>
public class SyncProfileStore : IBookmarkStore
{
    public Task<IReadOnlyList<SyncPairProfile>> LoadBookmarksAsync() => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
    public Task AddBookmarkAsync(SyncPairProfile bookmark) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
    public Task RemoveBookmarkAsync(string id) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
}
