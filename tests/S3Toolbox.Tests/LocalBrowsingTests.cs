using App.Core;
using App.Storage;
using App.Transfers;
using S3Toolbox.Helpers;

namespace S3Toolbox.Tests;

public class LocalBrowsingTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("s3toolbox-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    private string At(params string[] parts) => Path.Combine([_root, .. parts]);

    [Fact]
    public async Task RouterBrowsesALocalTreeForTheLocalProfile()
    {
        Directory.CreateDirectory(At("docs"));
        File.WriteAllText(At("a.txt"), "hello");
        var router = new StorageRouter();
        var local = new ConnectionProfile { IsLocal = true };

        var drives = await router.ListBucketsAsync(local);
        Assert.Contains(drives, d => d.IsDrive && d.Name == Path.GetPathRoot(_root));

        var entries = (await router.ListObjectsAsync(local, _root)).ToList();
        Assert.Equal(new[] { "docs", "a.txt" }, entries.Select(e => e.Name));
        Assert.True(entries[0].IsDirectory);
        Assert.Equal(5, entries[1].Size);
        Assert.Equal(At("a.txt"), entries[1].Path);

        var (first, token) = await router.ListObjectsPageAsync(local, _root, null, 1, null);
        Assert.Equal("docs", Assert.Single(first).Name);
        var (second, last) = await router.ListObjectsPageAsync(local, _root, null, 1, token);
        Assert.Equal("a.txt", Assert.Single(second).Name);
        Assert.Null(last);
        // The local panel's rules are unpaged: one call gives the whole folder and no token.
        var (all, none) = await WindowsPathBehavior.Instance.ListPageAsync(router, local, _root, null, 1, null);
        Assert.Equal(2, all.Count());
        Assert.Null(none);

        await router.CreateFolderAsync(local, _root, At("docs", "new"));
        await router.CreateFolderAsync(local, _root, At("docs", "new"));
        Assert.True(Directory.Exists(At("docs", "new")));

        // Rename takes the folder (empty at the drive root, else a full path), the old and new name.
        await router.RenameObjectAsync(local, _root, "", "a.txt", "b.txt");
        Assert.False(File.Exists(At("a.txt")));
        Assert.Equal("hello", File.ReadAllText(At("b.txt")));
        await router.RenameObjectAsync(local, _root, At("docs"), "new", "sub");
        Assert.True(Directory.Exists(At("docs", "sub")));
        Assert.False(Directory.Exists(At("docs", "new")));

        await router.CopyObjectAsync(local, _root, At("b.txt"), At("docs", "sub", "c.txt"));
        Assert.True(File.Exists(At("b.txt")));
        await router.CopyObjectAsync(local, _root, At("docs"), At("copy"));
        Assert.Equal("hello", File.ReadAllText(At("copy", "sub", "c.txt")));
        Assert.True(File.Exists(At("docs", "sub", "c.txt")));

        await router.MoveObjectAsync(local, _root, At("b.txt"), At("moved.txt"));
        Assert.False(File.Exists(At("b.txt")));
        Assert.True(File.Exists(At("moved.txt")));

        await router.DeleteObjectAsync(local, _root, At("moved.txt"));
        await router.DeleteObjectAsync(local, _root, At("copy"));
        Assert.Equal(new[] { "docs" }, (await router.ListObjectsAsync(local, _root)).Select(e => e.Name));
    }

    [Fact]
    public void ComposedLocationsSplitBackIntoRootAndPath()
    {
        var named = PathHelper.ComposePath("photos", "2024/jan/", '/', LocationStyle.NamedBucket);
        Assert.Equal("photos/2024/jan/", named);
        Assert.Equal(("photos", "2024/jan/"), PathHelper.SplitLocation(named, '/', LocationStyle.NamedBucket, "other"));
        Assert.Equal(("photos", (string?)null), PathHelper.SplitLocation(PathHelper.ComposePath("photos", "", '/', LocationStyle.NamedBucket), '/', LocationStyle.NamedBucket, null!));

        var single = PathHelper.ComposePath("/", "home/me/", '/', LocationStyle.SingleRoot);
        Assert.Equal("/home/me/", single);
        Assert.Equal(("/", "home/me/"), PathHelper.SplitLocation(single, '/', LocationStyle.SingleRoot, "/"));
        Assert.Equal(("/", (string?)null), PathHelper.SplitLocation(PathHelper.ComposePath("/", "", '/', LocationStyle.SingleRoot), '/', LocationStyle.SingleRoot, "/"));

        var drive = PathHelper.ComposePath(@"C:\", @"C:\Users\me", '\\', LocationStyle.DrivePath);
        Assert.Equal(@"C:\Users\me", drive);
        Assert.Equal(@"C:\", PathHelper.ComposePath(@"C:\", "", '\\', LocationStyle.DrivePath));
        if (OperatingSystem.IsWindows())
        {
            Assert.Equal((@"C:\", @"C:\Users\me"), PathHelper.SplitLocation(drive, '\\', LocationStyle.DrivePath, null!));
            Assert.Equal((@"C:\", @"C:\Users\me"), PathHelper.SplitLocation("\"C:/Users/me/\"", '\\', LocationStyle.DrivePath, null!));
            Assert.Equal((@"C:\", (string?)null), PathHelper.SplitLocation(@"C:\", '\\', LocationStyle.DrivePath, null!));
        }
    }

    [Fact]
    public void ServerAndLocalRulesJoinAndMarkFolders()
    {
        IPathCapabilities server = PosixPathBehavior.Instance;
        Assert.Equal("home/docs/", server.CombinePath("/", "home/", "docs"));
        Assert.Equal("docs/", server.CombinePath("/", "", "docs"));
        Assert.Equal("home/docs/", server.CombinePathWithRoot("root", "/", "home/", "docs"));
        Assert.Equal("docs/", server.EscapeName("docs"));
        Assert.Equal("docs/", server.EscapeName("docs/"));
        Assert.Equal("a/b", server.UnescapeName(@"a\b"));

        IPathCapabilities local = WindowsPathBehavior.Instance;
        Assert.Equal(At("x.txt"), local.CombinePath(_root, "", "x.txt"));
        Assert.Equal(At("docs", "x.txt"), local.CombinePath(_root, At("docs"), "x.txt"));
        Assert.Equal(At("docs", "x.txt"), local.CombinePathWithRoot(_root, "", "docs", "x.txt"));
        Assert.Equal("docs", local.EscapeName("docs"));
    }

    [Fact]
    public async Task BreadcrumbsFollowTheBucketAndPathAndOpenTheirLevel()
    {
        var context = new FakePathContext { CurrentBucket = "photos", CurrentPath = "2024/jan/", PathSeparator = '/' };
        var crumbs = new FolderNavigator(context);
        crumbs.Update();
        Assert.Equal(new[] { "photos", "2024", "jan" }, crumbs.Items.Select(c => c.DisplayName));
        Assert.Equal(new[] { "", "2024/", "2024/jan/" }, crumbs.Items.Select(c => c.Path));
        Assert.True(crumbs.Items[0].IsRoot);
        Assert.Equal(new[] { false, false, true }, crumbs.Items.Select(c => c.IsLast));

        crumbs.NavigateCommand.Execute(crumbs.Items[1]);
        Assert.Equal(("photos", "2024/"), await context.Navigated.Task);

        var drive = new FakePathContext { CurrentBucket = @"C:\", CurrentPath = @"C:\Users\me", PathSeparator = '\\', StripDrivePrefix = true };
        var driveCrumbs = new FolderNavigator(drive);
        driveCrumbs.Update();
        Assert.Equal(new[] { @"C:\", "Users", "me" }, driveCrumbs.Items.Select(c => c.DisplayName));
        Assert.Equal(new[] { "", @"C:\Users", @"C:\Users\me" }, driveCrumbs.Items.Select(c => c.Path));

        drive.CurrentBucket = null!;
        driveCrumbs.Update();
        Assert.Empty(driveCrumbs.Items);
    }

    private sealed class FakePathContext : IPathContext
    {
        public TaskCompletionSource<(string, string)> Navigated { get; } = new();
        public ConnectionProfile CurrentCredentials { get; set; } = null!;
        public string CurrentBucket { get; set; } = null!;
        public string CurrentPath { get; set; } = "";
        public char PathSeparator { get; set; }
        public bool StripDrivePrefix { get; set; }
        public string NormalizePath(string path) => path;
        public Task SwitchAccountAsync(ConnectionProfile profile) => Task.CompletedTask;
        public Task NavigateAsync(string bucket, string path)
        {
            Navigated.TrySetResult((bucket, path));
            return Task.CompletedTask;
        }
    }
}
