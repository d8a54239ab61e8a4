using System.Text;
using App.Core;
using App.Storage;
using Renci.SshNet;
using Renci.SshNet.Common;
using S3Toolbox.Models;

namespace S3Toolbox.Tests;

/// <summary>
/// SFTP against the sshd that .ci/start-sshd.sh starts on 127.0.0.1 (SFTP_PORT, SFTP_USER,
/// SFTP_PASSWORD). The router cannot be used here: for a profile that is not local it compares the
/// name with a StringTable entry, so the provider is called as the router calls it.
/// </summary>
public class SftpProviderTests : IDisposable
{
    private readonly SftpStorageProvider _sftp = new();
    private readonly ConnectionProfile _profile = Profile(skipHostKeyCheck: true);
    private readonly string _root;

    public SftpProviderTests() => _root = $"home/{_profile.AccessKey}/s3tb-{Guid.NewGuid():N}/";

    public void Dispose() => _sftp.DeleteObjectAsync(_profile, "/", _root).Wait();

    private static ConnectionProfile Profile(bool skipHostKeyCheck) => new()
    {
        Type = StorageType.SFTP,
        ServiceUrl = "127.0.0.1",
        Port = int.Parse(Environment.GetEnvironmentVariable("SFTP_PORT") ?? "2225"),
        AccessKey = Environment.GetEnvironmentVariable("SFTP_USER") ?? "sshtest",
        SecretKey = Environment.GetEnvironmentVariable("SFTP_PASSWORD") ?? "sshtest-pw",
        SkipCertificateValidation = skipHostKeyCheck
    };

    private Task UploadAsync(string key, string text) =>
        _sftp.UploadAsync(_profile, "/", _root + key, new MemoryStream(Encoding.UTF8.GetBytes(text)), text.Length);

    private async Task<string> ReadAsync(string key)
    {
        using var reader = new StreamReader(await _sftp.DownloadAsync(_profile, "/", _root + key));
        return await reader.ReadToEndAsync();
    }

    private async Task<string[]> NamesAsync(string folder) =>
        (await _sftp.ListObjectsAsync(_profile, "/", _root + folder)).Select(e => e.Name).ToArray();

    [Fact]
    public async Task WalksAFolderThroughListUploadInfoDownloadRenameCopyMoveAndDelete()
    {
        Assert.Equal("/", Assert.Single(await _sftp.ListBucketsAsync(_profile)).Name);
        await _sftp.CreateFolderAsync(_profile, "/", _root + "docs/");
        Assert.Empty(await NamesAsync("docs/"));
        await UploadAsync("docs/a.txt", "hello");
        await UploadAsync("deep/x/b.txt", "nested");   // missing folders above the key are made

        var listing = (await _sftp.ListObjectsAsync(_profile, "/", _root)).ToList();
        Assert.Equal(new[] { "deep", "docs" }, listing.Select(e => e.Name));
        Assert.True(listing[1].IsDirectory);
        Assert.Equal(_root + "docs", listing[1].Path);
        var info = await _sftp.GetObjectInfoAsync(_profile, "/", _root + "docs/a.txt");
        Assert.Equal((5L, false, _root + "docs/a.txt"), (info.Size, info.IsDirectory, info.Path));
        Assert.Null(await _sftp.GetObjectInfoAsync(_profile, "/", _root + "docs/none.txt"));
        Assert.Equal("hello", await ReadAsync("docs/a.txt"));

        await _sftp.CopyObjectAsync(_profile, "/", _root + "docs", _root + "copy");
        Assert.Equal(new[] { "a.txt" }, await NamesAsync("docs/"));
        Assert.Equal("hello", await ReadAsync("copy/a.txt"));
        await _sftp.CopyObjectAsync(_profile, "/", _root + "docs/a.txt", _root + "deep/y/a.txt");   // as the queue copies a folder's files within one login
        Assert.Equal("hello", await ReadAsync("deep/y/a.txt"));

        await _sftp.RenameObjectAsync(_profile, "/", _root + "copy/", "a.txt", "c.txt");
        Assert.Equal(new[] { "c.txt" }, await NamesAsync("copy/"));

        await UploadAsync("deep/x/b.txt", "replaced");
        await _sftp.MoveObjectAsync(_profile, "/", _root + "deep/x/b.txt", _root + "copy/c.txt");
        Assert.Empty(await NamesAsync("deep/x/"));
        Assert.Equal("replaced", await ReadAsync("copy/c.txt"));

        await _sftp.DeleteObjectAsync(_profile, "/", _root + "deep");
        Assert.Equal(new[] { "copy", "docs" }, await NamesAsync(""));
    }

    [Fact]
    public async Task PagesAFolderWithOffsetTokensUntilTheLastPage()
    {
        foreach (var name in new[] { "1.txt", "2.txt", "3.txt" }) await UploadAsync(name, name);

        var (first, token) = await _sftp.ListObjectsPageAsync(_profile, "/", _root, 2, null!);
        var (last, end) = await _sftp.ListObjectsPageAsync(_profile, "/", _root, 2, token);

        Assert.Equal(new[] { "1.txt", "2.txt" }, first.Select(e => e.Name));
        Assert.Equal("2", token);
        Assert.Equal("3.txt", Assert.Single(last).Name);
        Assert.Null(end);
    }

    [Fact]
    public async Task AGoodLoginIsNotSharedWithAWrongPasswordOrAnUntrustedHostKey()
    {
        await _sftp.ListBucketsAsync(_profile);
        var wrong = Profile(skipHostKeyCheck: true);
        wrong.SecretKey += "-wrong";

        await Assert.ThrowsAnyAsync<SshAuthenticationException>(() => _sftp.ListBucketsAsync(wrong));
        await Assert.ThrowsAnyAsync<SshConnectionException>(() => _sftp.ListBucketsAsync(Profile(skipHostKeyCheck: false)));
    }
}

public class ClientPoolTests
{
    private sealed class FakeClient : IDisposable
    {
        public bool Disposed;
        public void Dispose() => Disposed = true;
    }

    private readonly ClientPool<FakeClient> _pool = new();
    private int _made;

    private Task<FakeClient> Connect()
    {
        _made++;
        return Task.FromResult(new FakeClient());
    }

    [Fact]
    public async Task ReusesAReleasedClientOfTheSameOwnerOnly()
    {
        var owner = new ConnectionProfile { ServiceUrl = "host-a" };
        var first = await _pool.Acquire(owner, Connect);
        first.Release();
        first.Release();   // a second release neither pools the client twice nor frees another slot

        var again = await _pool.Acquire(owner, Connect);
        var other = await _pool.Acquire(new ConnectionProfile { ServiceUrl = "host-b" }, Connect);
        var fresh = await _pool.Acquire(owner, Connect);

        Assert.Same(first.Client, again.Client);
        Assert.NotSame(first.Client, other.Client);
        Assert.NotSame(first.Client, fresh.Client);
        Assert.Equal(3, _made);
    }

    [Fact]
    public async Task CapsLeasesPerOwnerAndFreesTheSlotOfAFailedOrDiscardedClient()
    {
        var owner = new ConnectionProfile { ServiceUrl = "host", LimitParallelTransfers = true, FtpMaxParallelTransfers = 1 };
        await Assert.ThrowsAsync<IOException>(() => _pool.Acquire(owner, () => throw new IOException("refused")));
        var first = await _pool.Acquire(owner, Connect);
        var waiting = _pool.Acquire(owner, Connect);
        await Task.Delay(100);
        Assert.False(waiting.IsCompleted);

        first.Discard();
        var second = await waiting;

        Assert.True(first.Client.Disposed);
        Assert.NotSame(first.Client, second.Client);
    }

    [Fact]
    public async Task DropsIdleClientsWhenTheOwnersLimitChanges()
    {
        var lease = await _pool.Acquire(new ConnectionProfile { ServiceUrl = "host" }, Connect);
        lease.Release();

        var limited = await _pool.Acquire(new ConnectionProfile { ServiceUrl = "host", LimitParallelTransfers = true, FtpMaxParallelTransfers = 2 }, Connect);

        Assert.True(lease.Client.Disposed);
        Assert.NotSame(lease.Client, limited.Client);
    }

    [Fact]
    public async Task SkipsAPooledSshClientThatIsNotConnected()
    {
        var pool = new ClientPool<SftpClient>();
        var owner = new ConnectionProfile { ServiceUrl = "host" };
        var lease = await pool.Acquire(owner, () => Task.FromResult(new SftpClient("127.0.0.1", "user", "password")));
        lease.Release();

        var next = await pool.Acquire(owner, () => Task.FromResult(new SftpClient("127.0.0.1", "user", "password")));

        Assert.NotSame(lease.Client, next.Client);
    }
}
