/*
 * Tests the settings layer from end to end. SettingsStore saves AppSettings to a JSON file and
 * loads them back. SettingsViewModel shows and saves limits under two licence states. VersionInfo
 * compares and formats versions, and UpdateInfoProvider reads the latest version over HTTP. The
 * view model tests build it over Recorder proxies, which log every interface call, so a test can
 * read the arguments of the last SaveProfileAsync, SetConcurrency, SetBandwidthLimit or
 * SetThemeAsync call. The update test points the provider at a local HttpListener through an
 * environment variable, which it clears afterwards.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using App.Core;
using App.Storage;
using App.Transfers;
using App.Transfers2;
using S3Toolbox.Models;
using S3Toolbox.Services.Interfaces;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Tests;

public class SettingsTests : IDisposable
{
    /// <summary>
    /// Made for each test instance and deleted in Dispose, so a test starts with an empty folder.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("s3toolbox-settings-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task StoreGivesDefaultsForAMissingOrBrokenFileAndKeepsWhatIsSaved()
    {
        // The conf subfolder does not exist yet, so the first load must handle a missing folder
        // and file and return defaults, here 3 concurrent transfers.
        string path = Path.Combine(_root, "conf", "settings.json");
        var store = new SettingsStore(path);
        Assert.Equal(3, (await store.LoadProfileAsync()).MaxConcurrentTransfers);

        var settings = new AppSettings { MaxConcurrentTransfers = 7, MaxUploadBytesPerSecond = 2048, Theme = ThemeOption.Dark, RememberLastLocation = false, LastLeftPanelLocation = @"C:\data" };
        await store.SaveProfileAsync(settings);
        // Changing the object after the save must not reach the file: the reload below from a new
        // store still reads 7.
        settings.MaxConcurrentTransfers = 9;

        var loaded = await new SettingsStore(path).LoadProfileAsync();
        // ChunkSizeBytes was never set, so 5242880 (5 × 1024 × 1024) shows that the default
        // survives the round trip.
        Assert.Equal((7, 2048L, ThemeOption.Dark, false, @"C:\data", 5242880), (loaded.MaxConcurrentTransfers, loaded.MaxUploadBytesPerSecond, loaded.Theme, loaded.RememberLastLocation, loaded.LastLeftPanelLocation, loaded.ChunkSizeBytes));
        // Changing one loaded object must not affect what the first store returns next, which
        // still reports the default of 3 retries.
        loaded.MaxRetries = 0;
        Assert.Equal(3, (await store.LoadProfileAsync()).MaxRetries);

        // A corrupt file gives defaults instead of an exception.
        File.WriteAllText(path, "{ not json");
        Assert.Equal(5242880, (await new SettingsStore(path).LoadProfileAsync()).ChunkSizeBytes);
        // Clearing deletes the file. A load afterwards gives defaults again, so
        // RememberLastLocation is true although false was saved.
        await store.ClearProfileAsync();
        Assert.False(File.Exists(path));
        Assert.True((await store.LoadProfileAsync()).RememberLastLocation);
    }

    [Fact]
    public void LockedLicenceShowsTheFixedLimitsAndHandsTheSavedOnesToTheQueue()
    {
        // Primary is the locked licence state in these tests.
        var (vm, store, queue, theme) = CreateViewModel(SlotKind.Primary);
        // These are written before the checks. The display properties still show the locked
        // values, while the saved settings keep 5 and 4000.
        vm.MaxConcurrentTransfersDisplay = 5;
        vm.UploadSpeedKBps = 4000;

        Assert.True(vm.IsTransferSettingsLocked);
        // The locked values are 1 transfer and 150 KB/s in each direction, so neither direction
        // shows as unlimited.
        Assert.Equal((1, 150L, 150L, false, false), (vm.MaxConcurrentTransfersDisplay, vm.UploadSpeedKBps, vm.DownloadSpeedKBps, vm.IsUploadUnlimited, vm.IsDownloadUnlimited));
        vm.SaveCommand.Execute(null);

        // The saved profile holds the user's 5, not the displayed 1.
        Assert.Equal(5, ((AppSettings)store.Args("SaveProfileAsync")[0]!).MaxConcurrentTransfers);
        // The queue gets the saved limits and caps them itself for the licence in force, so a
        // licence entered later lifts the caps without another save.
        Assert.Equal(new object[] { 5 }, queue.Args("SetConcurrency"));
        // 4000 KB/s × 1024 gives 4_096_000 bytes/s. Download was never set and goes out as 0,
        // meaning unlimited.
        Assert.Equal(new object[] { 4_096_000L, 0L }, queue.Args("SetBandwidthLimit"));
        // With Theme left at its default, the theme service is asked for Light.
        Assert.Equal(new object[] { AppTheme.Light }, theme.Args("SetThemeAsync"));
    }

    [Fact]
    public void OpenLicenceKeepsUnlimitedAsZeroAndRaisesTheLimitFromOneKilobyte()
    {
        // Secondary is an open licence: nothing is capped, and fresh settings show both directions
        // as unlimited.
        var (vm, _, queue, theme) = CreateViewModel(SlotKind.Secondary);
        int restarts = 0;
        vm.RestartRequired += (_, _) => restarts++;
        Assert.True(vm.IsUploadUnlimited && vm.IsDownloadUnlimited);

        // Setting 0 does not mean unlimited here: the value is raised to 1 KB/s and the unlimited
        // flag turns off. Turning off the download flag starts that direction at 1024 KB/s.
        vm.UploadSpeedKBps = 0;
        vm.IsDownloadUnlimited = false;
        vm.Settings.Theme = ThemeOption.Dark;
        Assert.Equal((1L, false, 1024L), (vm.UploadSpeedKBps, vm.IsUploadUnlimited, vm.DownloadSpeedKBps));
        vm.SaveCommand.Execute(null);
        // 1 KB/s is 1024 bytes/s, and 1024 KB/s is 1048576 bytes/s.
        Assert.Equal(new object[] { 1024L, 1048576L }, queue.Args("SetBandwidthLimit"));
        Assert.Equal(new object[] { 3 }, queue.Args("SetConcurrency"));
        Assert.Equal(new object[] { AppTheme.Dark }, theme.Args("SetThemeAsync"));
        // Limits and theme take effect at once, so this save requests no restart.
        Assert.Equal(0, restarts);

        // Unlimited upload goes out as 0. The chunk size change is what raises RestartRequired
        // once on this save.
        vm.IsUploadUnlimited = true;
        vm.Settings.ChunkSizeBytes = 1 << 20;
        vm.SaveCommand.Execute(null);
        Assert.Equal(new object[] { 0L, 1048576L }, queue.Args("SetBandwidthLimit"));
        Assert.Equal(1, restarts);

        vm.Settings.LastRightPanelLocation = "bucket/photos";
        // Reset restores the default chunk size and limits but keeps the remembered panel
        // location.
        vm.ResetCommand.Execute(null);
        Assert.Equal((5242880, true, "bucket/photos"), (vm.Settings.ChunkSizeBytes, vm.IsDownloadUnlimited, vm.Settings.LastRightPanelLocation));
    }

    [Fact]
    public void VersionsCompareWithMissingPartsAsZeroAndFormatWithoutAZeroRevision()
    {
        Assert.False(VersionInfo.IsNewer(new Version(2, 1), new Version(2, 1, 0, 0)));
        Assert.True(VersionInfo.IsNewer(new Version(2, 1, 0, 1), new Version(2, 1)));
        // Parts compare as numbers, not text, so 2.10 is newer than 2.9.9.
        Assert.True(VersionInfo.IsNewer(new Version(2, 10), new Version(2, 9, 9)));
        Assert.False(VersionInfo.IsNewer(new Version(1, 9), new Version(2, 0)));
        // Formatting shows at least three parts and adds the revision only when it is nonzero.
        Assert.Equal("2.1.0", VersionInfo.FormatVersion(new Version(2, 1, 0, 0)));
        Assert.Equal("2.1.0", VersionInfo.FormatVersion(new Version(2, 1)));
        Assert.Equal("2.1.0.7", VersionInfo.FormatVersion(new Version(2, 1, 0, 7)));
        // The machine description embeds the same display string.
        Assert.Contains("Version: " + VersionInfo.Display, MachineInfo.GetDescription());
    }

    [Fact]
    public async Task UpdateCheckReadsTheLatestVersionFromTheConfiguredServer()
    {
        // Binding to port 0 makes the OS choose a free port. The probe is stopped at once so
        // HttpListener can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        // The base URL carries a path segment. The check below shows the provider appends
        // updates/latest to it rather than replacing it.
        Environment.SetEnvironmentVariable(UpdateInfoProvider.BaseUrlVariable, $"http://127.0.0.1:{port}/V1");
        try
        {
            // Answer starts before the request so the listener is already waiting. It returns the
            // path the provider asked for.
            var answered = Answer(server, 200, "{\"version\":\"99.2.0\",\"download_url\":\"https://downloads.test/99\"}");
            UpdateInfo info = await new UpdateInfoProvider().GetAccountInfoAsync();
            Assert.Equal("/V1/updates/latest", await answered);
            Assert.Equal("https://downloads.test/99", info.DownloadUrl);
            // 99.2.0 must count as newer than the running version.
            Assert.True(VersionInfo.IsNewer(Version.Parse(info.LatestVersion), VersionInfo.Current));

            answered = Answer(server, 503, "{}");
            // A 503 makes the provider throw HttpRequestException. Awaiting answered afterwards
            // confirms the server did serve that request.
            await Assert.ThrowsAsync<HttpRequestException>(() => new UpdateInfoProvider().GetAccountInfoAsync());
            await answered;
        }
        finally
        {
            // Cleared even when an assertion fails, so later tests in the same process do not
            // reach this server.
            Environment.SetEnvironmentVariable(UpdateInfoProvider.BaseUrlVariable, null);
        }
    }

    /// <summary>
    /// Serves one request with the given status and JSON body, then returns the request path so the
    /// test can check which endpoint was called.
    /// </summary>
    private static async Task<string> Answer(HttpListener server, int status, string body)
    {
        var context = await server.GetContextAsync();
        context.Response.StatusCode = status;
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.ContentType = "application/json";
        await context.Response.OutputStream.WriteAsync(bytes);
        // Closing the response completes it; until then the client keeps waiting for the body.
        context.Response.Close();
        return context.Request.Url!.AbsolutePath;
    }

    /// <summary>
    /// Builds the view model over four Recorder proxies. The licence proxy answers Status with the
    /// given state, and the store answers LoadProfileAsync with fresh default settings. The licence
    /// recorder is not returned because the tests only steer it.
    /// </summary>
    private static (SettingsViewModel, Recorder, Recorder, Recorder) CreateViewModel(SlotKind status)
    {
        var store = Recorder.Create<IProfileStore>(out var profileStore);
        var theme = Recorder.Create<IThemeService>(out var themeService);
        var queue = Recorder.Create<ITransferQueue>(out var transferQueue);
        var licence = Recorder.Create<ILicenseService>(out var licenseService);
        // DispatchProxy reports a property read as a call to its getter method, named get_Status.
        licence.Returns["get_Status"] = status;
        store.Returns["LoadProfileAsync"] = Task.FromResult(new AppSettings());
        return (new SettingsViewModel(profileStore, themeService, transferQueue, licenseService), store, queue, theme);
    }

    /// <summary>
    /// Stands in for any interface: records each call and answers with a set value, a finished
    /// task or the default.
    /// </summary>
    public class Recorder : DispatchProxy
    {
        public List<(string Name, object?[] Args)> Calls { get; } = new();
        /// <summary>
        /// Keyed by method name only, so overloads share one entry.
        /// </summary>
        public Dictionary<string, object?> Returns { get; } = new();

        /// <summary>
        /// DispatchProxy.Create builds a type that derives from Recorder and implements T. The same
        /// object is therefore both the proxy handed out and the recorder returned.
        /// </summary>
        public static Recorder Create<T>(out T proxy) where T : class
        {
            proxy = DispatchProxy.Create<T, Recorder>();
            return (Recorder)(object)proxy;
        }

        /// <summary>
        /// Gives the arguments of the latest call with that name, and throws if there was none.
        /// </summary>
        public object?[] Args(string name) => Calls.Last(c => c.Name == name).Args;

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            // A call without arguments is stored as an empty array, so Args never returns null.
            Calls.Add((method!.Name, args ?? Array.Empty<object?>()));
            if (Returns.TryGetValue(method.Name, out var value)) return value;
            // Plain Task methods get a finished task so awaiting callers can proceed. A Task<T>
            // method with no set value falls through and gets null.
            if (method.ReturnType == typeof(Task)) return Task.CompletedTask;
            // Value types get their default, such as 0 or false; void and reference types get
            // null.
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }
}
