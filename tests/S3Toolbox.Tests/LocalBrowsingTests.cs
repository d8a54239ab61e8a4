using App.Core;
using App.Storage;

namespace S3Toolbox.Tests;

public class LocalBrowsingTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("s3toolbox-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task RouterListsALocalFolderForTheLocalProfile()
    {
        Directory.CreateDirectory(Path.Combine(_root, "docs"));
        File.WriteAllText(Path.Combine(_root, "a.txt"), "hello");
        var router = new StorageRouter();
        var local = new ConnectionProfile { IsLocal = true };

        var entries = (await router.ListObjectsAsync(local, _root)).ToList();

        Assert.Equal(new[] { "docs", "a.txt" }, entries.Select(e => e.Name));
        Assert.True(entries[0].IsDirectory);
        Assert.Equal(5, entries[1].Size);
        Assert.Equal(Path.Combine(_root, "a.txt"), entries[1].Path);
    }
}
