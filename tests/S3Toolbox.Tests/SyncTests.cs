/*
 * Runs TransferService.StartOperationAsync with local-to-local SyncOptions against FakeEmulator.
 * FakeEmulator answers hash-type and listing queries from per-location tables that each test
 * fills. The tests check how the sync preview sorts files into copies, deletes and unchanged, and
 * when checksums replace the size-and-time comparison. They also read the emulator's call log to
 * see which queries were sent. A last test covers SyncProfileStore saving, replacing and removing
 * bookmarks in the test's temporary folder.
 */
using System.Text.Json.Nodes;
using App.Core;
using App.Storage;
using App.Transfers;
using App.Transfers2;
using S3Toolbox.Models;

namespace S3Toolbox.Tests;

public class SyncTests : IDisposable
{
    /// <summary>
    /// Fixed base time. Listing entries give their modification times as seconds after it.
    /// </summary>
    private static readonly DateTime T0 = new(2025, 3, 1, 12, 0, 0, DateTimeKind.Utc);
    private readonly string _root = Directory.CreateTempSubdirectory("s3toolbox-sync-").FullName;
    private readonly FakeEmulator _emulator = new();

    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>
    /// Shorthand for a file entry: path, size, seconds after T0, optional hash, and not a folder.
    /// </summary>
    private static (string, long, double, string?, bool) F(string path, long size, double seconds = 0, string? hash = null) => (path, size, seconds, hash, false);

    private Task<SyncResult> ScanAsync(bool useChecksum)
    {
        var local = new ConnectionProfile { IsLocal = true };
        var options = new SyncOptions { SrcCredentials = local, SrcBucket = "/src", SrcPath = "", DstCredentials = local, DstBucket = "/dst", DstPath = "", UseChecksum = useChecksum };
        // The scan runs against the emulator fake, with the other three dependencies passed as
        // null.
        return new TransferService(_emulator, null!, null!, null!).StartOperationAsync(options);
    }

    [Fact]
    public async Task PreviewBySizeAndTimeSortsCopiesDeletesAndUnchanged()
    {
        // new.txt is only at the source. close.txt is half a second off, which still counts as
        // unchanged. bigger.txt differs in size, and older-here.txt is newer at the destination.
        // sub is a folder, and only its file is expected among the copies.
        _emulator.Lists["/src"] = [F("new.txt", 5), F("same.txt", 5), F("close.txt", 5, 0.5), F("bigger.txt", 9, 10), F("older-here.txt", 5), ("sub", 0, 0, null, true), F("sub/deep.txt", 1)];
        // extra.txt is only at the destination, so it is offered for deletion.
        _emulator.Lists["/dst"] = [F("same.txt", 5), F("close.txt", 5), F("bigger.txt", 5), F("older-here.txt", 5, 60), F("extra.txt", 1)];

        var result = await ScanAsync(useChecksum: false);

        // Copies keep the source listing order, and the folder entry itself never becomes a copy
        // item.
        Assert.Equal(new[] { "new.txt", "bigger.txt", "older-here.txt", "sub/deep.txt" }, result.CopyItems.Select(i => i.RelativePath));
        // The two unchanged files are same.txt and close.txt.
        Assert.Equal(2, result.UnchangedCount);
        Assert.Equal("extra.txt", Assert.Single(result.DeleteItems).RelativePath);
        Assert.False(result.ChecksumUsed);
        // Without the checksum option, no hash-type query is sent.
        Assert.DoesNotContain(_emulator.Calls, c => c.StartsWith("hashes"));
        // Update keeps the newer destination copy; Mirror overwrites it.
        Assert.Equal(new[] { "new.txt", "bigger.txt", "sub/deep.txt" }, result.CopyItems.Where(i => i.IsCopiedIn(SyncMode.Update)).Select(i => i.RelativePath));
        // Mirror copies all four, older-here.txt included.
        Assert.Equal(4, result.CopyItems.Count(i => i.IsCopiedIn(SyncMode.Mirror)));
        // The copy item carries the source size, 9, not the destination's 5.
        Assert.Equal(9, result.CopyItems[1].Size);
    }

    [Fact]
    public async Task PreviewByChecksumUsesTheCommonHashTypeAndFallsBackPerFile()
    {
        // Blank and null hash types are skipped. md5 matches MD5 regardless of case, so MD5 is the
        // shared type, spelled as the source gives it in the list queries below.
        _emulator.Hashes["/src"] = new JsonArray("sha1", "", null, "MD5");
        _emulator.Hashes["/dst"] = new JsonArray("md5");
        _emulator.Lists["/src"] = [F("a.txt", 5, 0, "aa"), F("b.txt", 5, 0, "bb"), F("c.txt", 5, 0, "cc")];
        // a.txt hashes differ, so it is copied. b.txt hashes match apart from case, so it is
        // unchanged despite its other size and time. c.txt has no destination hash, so that file
        // alone falls back to size and time and is unchanged.
        _emulator.Lists["/dst"] = [F("a.txt", 5, 0, "xx"), F("b.txt", 7, 90, "BB"), F("c.txt", 5)];

        var result = await ScanAsync(useChecksum: true);

        Assert.True(result.ChecksumUsed);
        Assert.Equal("a.txt", Assert.Single(result.CopyItems).RelativePath);
        Assert.Equal(2, result.UnchangedCount);
        // Every list query is recursive and asks for MD5 hashes.
        Assert.All(_emulator.Calls.Where(c => c.StartsWith("list")), c => Assert.EndsWith("&hash=MD5 recursive", c));
    }

    [Fact]
    public async Task PreviewWithoutACommonHashTypeComparesBySizeAndTime()
    {
        // sha1 and md5 share no type, so checksum mode is dropped for the whole scan.
        _emulator.Hashes["/src"] = new JsonArray("sha1");
        _emulator.Hashes["/dst"] = new JsonArray("md5");
        _emulator.Lists["/src"] = [F("a.txt", 5, 0, "aa")];
        _emulator.Lists["/dst"] = [F("a.txt", 5, 0, "xx")];

        var result = await ScanAsync(useChecksum: true);

        Assert.False(result.ChecksumUsed);
        // a.txt matches on size and time, so its differing hashes are ignored.
        Assert.Equal(1, result.UnchangedCount);
        Assert.DoesNotContain(_emulator.Calls, c => c.Contains("hash="));
    }

    [Fact]
    public async Task ProfileStoreSavesReplacesListsAndRemoves()
    {
        // The folder holds no bookmark file yet, which loads as an empty list.
        var store = new SyncProfileStore(_root);
        Assert.Empty(await store.LoadBookmarksAsync());

        var first = new SyncPairProfile { Name = "photos", SourceConnectionId = "c1", SourcePath = "/a", DestConnectionId = "c2", DestRoot = "bucket", Mode = SyncMode.Mirror, UseChecksum = true };
        var second = new SyncPairProfile { Name = "docs" };
        await store.AddBookmarkAsync(first);
        await store.AddBookmarkAsync(second);
        // It shares second's Id, so it replaces that entry in place instead of adding a third.
        await store.AddBookmarkAsync(new SyncPairProfile { Id = second.Id, Name = "documents" });

        // A new store reads from disk, showing that the saves were written.
        var saved = await new SyncProfileStore(_root).LoadBookmarksAsync();
        Assert.Equal(new[] { "photos", "documents" }, saved.Select(p => p.Name));
        Assert.Equal((SyncMode.Mirror, true, "bucket", "c2"), (saved[0].Mode, saved[0].UseChecksum, saved[0].DestRoot, saved[0].DestConnectionId));

        // Removal by Id is written to disk too.
        await store.RemoveBookmarkAsync(first.Id);
        Assert.Equal(second.Id, Assert.Single(await new SyncProfileStore(_root).LoadBookmarksAsync()).Id);
    }

    /// <summary>
    /// Answers the emulator's "hashes" and "list" calls from the lists a test sets, per location.
    /// </summary>
    private sealed class FakeEmulator : IRestApiClient
    {
        public Dictionary<string, JsonArray> Hashes { get; } = new();
        public Dictionary<string, (string Path, long Size, double Seconds, string? Hash, bool Dir)[]> Lists { get; } = new();
        public List<string> Calls { get; } = new();

        /// <summary>
        /// Logs each call as path?query, plus " recursive" when set. It takes the location from the
        /// first query parameter, which must be fs=, and answers with that location's hash types or
        /// listing. A location the test did not fill throws KeyNotFoundException.
        /// </summary>
        public Task<JsonNode> GetJsonAsync(string path, string query, bool recursive, CancellationToken cancellationToken = default)
        {
            Calls.Add($"{path}?{query}{(recursive ? " recursive" : "")}");
            // For a query such as fs=%2Fsrc&hash=MD5, the first part minus "fs=" is unescaped to
            // /src.
            string location = Uri.UnescapeDataString(query.Split('&')[0]["fs=".Length..]);
            // DeepClone is needed because a JsonNode can have only one parent, and the stored
            // array may be served more than once.
            JsonNode answer = path == "hashes"
                ? new JsonObject { ["hashes"] = Hashes[location].DeepClone() }
                : new JsonObject
                {
                    ["items"] = new JsonArray(Lists[location].Select(f => (JsonNode)new JsonObject
                    {
                        // Times are written as round-trip ISO 8601 strings.
                        ["path"] = f.Path, ["size"] = f.Size, ["modTime"] = T0.AddSeconds(f.Seconds).ToString("O"), ["isDir"] = f.Dir, ["hash"] = f.Hash
                    }).ToArray())
                };
            // Serialising and parsing again hands back a separate tree shaped like a client
            // response.
            return Task.FromResult(JsonNode.Parse(answer.ToJsonString())!);
        }

        /// <summary>
        /// Any other member throws NotSupportedException, so a scan that called one would fail the
        /// test.
        /// </summary>
        public Task SendRequestAsync(string method, string path, Dictionary<string, string> headers, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task DeleteAsync(string path, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task<long> GetContentLengthAsync(string path, string query, bool recursive, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task<long> GetTotalSizeAsync(string path, string query, bool recursive, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task UploadPartAsync(int partNumber, long offset, long length, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task<JsonNode> GetJsonByIdAsync(long id, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task<Dictionary<string, long>> GetCountsAsync(string path, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task<long> GetCountAsync(string path, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task<JsonNode> GetResourceAsync(long id, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task DeleteByIdAsync(long id, CancellationToken cancellationToken = default) => throw new NotSupportedException();
    }
}
