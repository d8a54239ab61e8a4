/*
 * Tests the transfer queue and the helpers around it. On TransferManager they cover limits,
 * ordering, pausing and cancelling. They also cover TrackingStream pacing, the transfer panel's
 * pause toggle, part splitting, local folder scanning, remote batch counting, size range text and
 * SafeFileWriter. Each manager is built over three fakes: storage serving fixed listings by
 * prefix, a licence fixed at one state, and a profile store returning the given settings, which
 * seed the manager's first limits. RecordingQueue stands in under the panel view model and logs
 * which commands reach it.
 */
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Linq;
using App.Core;
using App.Transfers;
using App.Transfers2;
using S3Toolbox.Models;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Tests;

// TransferJob raises its change notifications with names from the hidden string table, so no job
// whose notifying values change (status, sizes, counts) can run here; these tests stay on the
// rules that set none.
public class TransferQueueTests : IDisposable
{
    /// <summary>
    /// Deleted with its contents in Dispose. Only the scanner and writer tests use it.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("s3toolbox-queue-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>
    /// Uses fresh AppSettings when none are given.
    /// </summary>
    private static TransferManager NewManager(SlotKind status, AppSettings? settings = null) =>
        new(new FakeStorage(), new FakeLicense(status), new FakeStore(settings ?? new AppSettings()));

    [Fact]
    public async Task TrackingStreamPacesReadsToTheJobsLimitAndLeavesUnlimitedReadsAlone()
    {
        // Only the upload limit is set, at 20_000 bytes/s.
        var manager = NewManager(SlotKind.Secondary, new AppSettings { MaxUploadBytesPerSecond = 20_000 });
        var buffer = new byte[2_000];

        var paced = new TrackingStream(new MemoryStream(new byte[10_000]), new TransferJob { TransferType = TransferType.Upload }, manager);
        var clock = Stopwatch.StartNew();
        // 10_000 bytes at 20_000 bytes/s takes about half a second. The range of 400 to 5_000 ms
        // checks the pacing and leaves slack for a slow machine.
        while (await paced.ReadAsync(buffer, 0, buffer.Length) > 0) { }
        Assert.InRange(clock.ElapsedMilliseconds, 400, 5_000);

        var free = new TrackingStream(new MemoryStream(new byte[10_000]), new TransferJob { TransferType = TransferType.Download }, manager);
        clock.Restart();
        // Downloads have no limit here, so the same 10_000 bytes read at once. This loop also uses
        // the Memory-based ReadAsync overload.
        while (await free.ReadAsync(buffer.AsMemory()) > 0) { }
        Assert.InRange(clock.ElapsedMilliseconds, 0, 300);
    }

    [Fact]
    public void TransferLimitsReplaceTheSettingsOnlyForTheDefaultModes()
    {
        // These states replace the saved values with 1 transfer and 153_600 bytes/s (150 × 1024)
        // in each direction.
        foreach (var kind in new[] { SlotKind.Primary, SlotKind.Quaternary, SlotKind.Quinary })
            Assert.Equal(new TransferLimits.ThrottleSettings(1, 153_600, 153_600), TransferLimits.Create(kind, 8, 0, 5));
        // These states pass the saved values through unchanged, 0 included.
        foreach (var kind in new[] { SlotKind.Secondary, SlotKind.Tertiary, SlotKind.Senary })
            Assert.Equal(new TransferLimits.ThrottleSettings(8, 0, 5), TransferLimits.Create(kind, 8, 0, 5));
    }

    [Fact]
    public void QueueLimitsComeFromTheSavedSettingsThenFromSetBandwidthLimitWithinTheLicence()
    {
        var upload = new TransferJob { TransferType = TransferType.Upload };
        var download = new TransferJob { TransferType = TransferType.Download };
        var settings = new AppSettings { MaxUploadBytesPerSecond = 5_000, MaxDownloadBytesPerSecond = 0 };

        var licensed = NewManager(SlotKind.Secondary, settings);
        // The first limits come from the saved settings, read through FakeStore.
        Assert.Equal(5_000, licensed.GetBandwidthLimit(upload));
        Assert.Equal(0, licensed.GetBandwidthLimit(download));
        // SetBandwidthLimit replaces them, since this licence allows it.
        licensed.SetBandwidthLimit(1_000, 2_000);
        Assert.Equal(1_000, licensed.GetBandwidthLimit(upload));
        Assert.Equal(2_000, licensed.GetBandwidthLimit(download));

        var unlicensed = NewManager(SlotKind.Primary, settings);
        // Even 0, meaning unlimited, is capped at 153_600 under the locked state.
        unlicensed.SetBandwidthLimit(0, 0);
        Assert.Equal(153_600, unlicensed.GetBandwidthLimit(upload));
        Assert.Equal(153_600, unlicensed.GetBandwidthLimit(download));
    }

    [Fact]
    public async Task PausedQueueKeepsJobsWaitingInPriorityOrderPublishesEachOnceAndHoldsTheirStreams()
    {
        var manager = NewManager(SlotKind.Secondary);
        var published = new List<TransferJob>();
        using var subscription = manager.TransferUpdated.Subscribe(published.Add);
        // Paused first, so enqueued jobs stay Pending and none starts.
        manager.PauseAll();
        var (a, b, c) = (new TransferJob(), new TransferJob(), new TransferJob());

        // a is enqueued twice. The queue keeps one entry for it but publishes every Enqueue call.
        foreach (var job in new[] { a, b, c, a })
            manager.Enqueue(job);
        // Raising c's priority moves it ahead of a and b, which keep their arrival order.
        manager.SetTransferPriority(c.Id, 5);

        Assert.Equal(new[] { c, a, b }, manager.GetTransfers());
        // Each new job gets its own Id.
        Assert.Equal(3, new[] { a.Id, b.Id, c.Id }.Distinct().Count());
        Assert.Equal(new[] { a, b, c, a }, published);
        Assert.Equal(3, manager.GetSummary().PendingCount);
        Assert.All(manager.GetTransfers(), j => Assert.Equal(TransferStatus.Pending, j.Status));

        // Pausing holds the gate of the first waiting job, a, so a read through its stream waits for
        // StartAll. Marking it Paused, and back, raises a change named by a hidden string, which
        // fails only after the gate is taken or given back.
        Assert.Throws<NullReferenceException>(manager.PauseAll);
        // The read is not awaited, so the test can see that it is still blocked.
        var read = new TransferManager.GatedStream(new MemoryStream(new byte[4]), a, manager, default).ReadAsync(new byte[4], 0, 4);
        await Task.Delay(200);
        Assert.False(read.IsCompleted);
        Assert.Throws<NullReferenceException>(manager.StartAll);
        // After StartAll releases the gate, the read returns all 4 bytes. WaitAsync turns a stuck
        // gate into a failure instead of a hang.
        Assert.Equal(4, await read.WaitAsync(TimeSpan.FromSeconds(5)));
    }

    [Fact]
    public void RemoveTransferCancelsAQueuedJobAndLeavesAnUnknownOneAlone()
    {
        var manager = NewManager(SlotKind.Secondary);
        // Paused so the job stays queued instead of running.
        manager.PauseAll();
        var queued = new TransferJob();
        // Never enqueued, and given its own source so the test can see that removal leaves it
        // alone.
        var unknown = new TransferJob { CancellationSource = new CancellationTokenSource() };
        manager.Enqueue(queued);

        // Removing a queued job both drops it and cancels its token.
        manager.RemoveTransfer(queued);
        manager.RemoveTransfer(unknown);

        Assert.Empty(manager.GetTransfers());
        Assert.True(queued.CancellationSource.IsCancellationRequested);
        Assert.False(unknown.CancellationSource.IsCancellationRequested);
    }

    [Fact]
    public async Task SyncJobsAreTrackedButNotRunNorPausedAndCancellingTheLastOneRaisesAllCancelled()
    {
        var manager = NewManager(SlotKind.Secondary);
        var cancelled = new TaskCompletionSource<Unit>();
        using var subscription = manager.AllCancelled.Subscribe(u => cancelled.TrySetResult(u));
        var sync = new TransferJob { TransferType = TransferType.Sync };

        // The short delay gives the manager a chance to start the job if it were going to; the job
        // stays Pending.
        manager.Enqueue(sync);
        await Task.Delay(100);
        manager.PauseAll();   // the emulator runs the job, so the queue leaves it as it is
        // A gate count of 1 means PauseAll did not take the sync job's gate.
        Assert.Equal((TransferStatus.Pending, 1), (sync.Status, sync.PauseGate.CurrentCount));
        // Cancelling the only job fires AllCancelled. The TaskCompletionSource turns that event
        // into something the test can await with a timeout.
        manager.CancelTransfer(sync.Id);

        Assert.True(sync.CancellationSource.IsCancellationRequested);
        Assert.Equal(Unit.Default, await cancelled.Task.WaitAsync(TimeSpan.FromSeconds(5)));
    }

    [Fact]
    public void PauseToggleCallsTheQueueThatMatchesItsLabelAndRemoveAllKeepsLiveJobs()
    {
        var queue = new RecordingQueue();
        var panel = new TransferPanelViewModel(queue);

        Assert.Equal("Pause All", panel.PauseResumeLabel);
        // The first toggle pauses, sets the flag and relabels the button Resume All.
        panel.TogglePauseAllCommand.Execute(null);
        Assert.Equal(("PauseAll", true, "Resume All"), (queue.Calls.Last(), panel.IsGloballyPaused, panel.PauseResumeLabel));
        // Remove All drops only what the queue drops: a waiting job stays, and so does the pause.
        var waiting = new TransferJob();
        panel.Transfers.Add(waiting);
        // Remove All passes to ClearCompleted and does not touch the pause state.
        panel.RemoveAllCommand.Execute(null);
        Assert.Equal((waiting, "ClearCompleted", "Resume All"), (Assert.Single(panel.Transfers), queue.Calls.Last(), panel.PauseResumeLabel));
        // The second toggle resumes through StartAll.
        panel.TogglePauseAllCommand.Execute(null);
        Assert.Equal(("StartAll", false, "Pause All"), (queue.Calls.Last(), panel.IsGloballyPaused, panel.PauseResumeLabel));
    }

    [Fact]
    public void PartRangesSplitIntoFullPartsAndOneRemainder()
    {
        // 25 bytes in parts of 10 give two full parts and a 5-byte remainder, numbered from 1.
        Assert.Equal(new[] { new PartRanges.PartInfo(1, 10), new(2, 10), new(3, 5) }, PartRanges.Partition(25, 10));
        // A length of zero gives no parts, not one empty part.
        Assert.Empty(PartRanges.Partition(0, 10));
    }

    [Fact]
    public void FileEntryScannerNamesSubfoldersFromTheScannedFolder()
    {
        // Subfolder paths start with the scanned folder's own name and use forward slashes, as in
        // root and root/a.
        string folder = Path.Combine(_root, "root");
        Directory.CreateDirectory(Path.Combine(folder, "a"));
        File.WriteAllText(Path.Combine(folder, "g.txt"), "g");
        File.WriteAllText(Path.Combine(folder, "a", "f.txt"), "f");

        var all = FileEntryScanner.ScanFiles(folder).OrderBy(f => f.SubfolderPath).ToList();

        Assert.Equal(new[] { ("root", "g.txt"), ("root/a", "f.txt") }, all.Select(f => (f.SubfolderPath, Path.GetFileName(f.FilePath))));
        // Scanning a single file yields just that file with an empty subfolder path.
        Assert.Equal(new[] { new FileEntryScanner.FileEntry(Path.Combine(folder, "g.txt"), "") }, FileEntryScanner.ScanFiles(Path.Combine(folder, "g.txt")));
        // A missing path yields nothing rather than an exception.
        Assert.Empty(FileEntryScanner.ScanFiles(Path.Combine(_root, "missing")));
    }

    [Fact]
    public async Task RemoteBatchCountsFilesAtEveryDepthButNoFolders()
    {
        var storage = new FakeStorage();
        // d/sub is a folder, and its contents are served under the prefix d/sub/.
        storage.Listings["d/"] = new[] { new FileEntry { Path = "d/f1" }, new FileEntry { Path = "d/sub", IsDirectory = true } };
        storage.Listings["d/sub/"] = new[] { new FileEntry { Path = "d/sub/f2" }, new FileEntry { Path = "d/sub/f3" } };
        var sftp = new ConnectionProfile { Type = StorageType.SFTP };

        // With no items given, the batch lists d/ and descends into d/sub/. It counts f1, f2 and
        // f3 but not the folder.
        Assert.Equal(3, await RemoteBatch.TransferBatchAsync(storage, sftp, "d/", null, default));
        // With items given, only those are counted and the prefix is never listed. No listing
        // exists for it, so a lookup would throw.
        Assert.Equal(1, await RemoteBatch.TransferBatchAsync(storage, sftp, "elsewhere/", storage.Listings["d/"].Take(1), default));
        // Double slashes collapse for SFTP but are kept for FTP.
        Assert.Equal("d/", RemoteBatch.NormalizeRemotePath(sftp, "d//"));
        Assert.Equal("d//", RemoteBatch.NormalizeRemotePath(new ConnectionProfile { Type = StorageType.FTP }, "d//"));
    }

    [Fact]
    public void SizeRangeIsEmptyOnlyWhenBothSidesAreNothing()
    {
        // Only 0 and 0 give empty text. A zero done size beside a nonzero total still shows as 0
        // B.
        Assert.Equal(string.Empty, SizeRangeFormatter.FormatSizeRange(0, 0));
        Assert.Equal("0 B / 5 MB", SizeRangeFormatter.FormatSizeRange(0, 5 * 1024 * 1024));
    }

    [Fact]
    public void SafeFileWriterReplacesTheFileThroughASideFileThatIsGoneAfterwards()
    {
        string path = Path.Combine(_root, "license.dat");
        File.WriteAllText(path, "old");

        SafeFileWriter.WriteAndReplace(path, "new");

        Assert.Equal("new", File.ReadAllText(path));
        // Only the target file remains, so the side file does not outlive the write.
        Assert.Equal(new[] { path }, Directory.GetFiles(_root));
        // The side file sits in the target's own folder.
        Assert.Equal(_root, Path.GetDirectoryName(SafeFileWriter.GetTemporaryPath(path)));
        // Each call gives a new name, so two writes to one target never share a side file.
        Assert.NotEqual(SafeFileWriter.GetTemporaryPath(path), SafeFileWriter.GetTemporaryPath(path));
    }

    /// <summary>
    /// Fixed at one state, and LicenseChanged never fires, so limits change only through the
    /// manager's own calls.
    /// </summary>
    private sealed class FakeLicense(SlotKind status) : ILicenseService
    {
        public string LicenseId => string.Empty;
        public string Tier => string.Empty;
        public SlotKind Status => status;
        public DateTimeOffset? ExpiresAt => null;
        public IReadOnlySet<string> EnabledFeatures => new HashSet<string>();
        public event EventHandler? LicenseChanged { add { } remove { } }
        public Task RefreshAsync() => Task.CompletedTask;
        public Task<ActivationResult> ValidateAsync(string licenseKey) => throw new NotSupportedException();
        public Task<ActivationResult> ActivateAsync(string licenseKey, string email) => throw new NotSupportedException();
        public Task<ActivationResult> StartTrialAsync(string customerName, string customerEmail) => throw new NotSupportedException();
        public Task DeactivateAsync() => Task.CompletedTask;
        public Task ReloadCachedAsync() => Task.CompletedTask;
    }

    private sealed class FakeStore(AppSettings settings) : IProfileStore
    {
        /// <summary>
        /// Returns the same settings object on every load and discards saves.
        /// </summary>
        public Task<AppSettings> LoadProfileAsync() => Task.FromResult(settings);
        public Task SaveProfileAsync(AppSettings value) => Task.CompletedTask;
        public Task ClearProfileAsync() => Task.CompletedTask;
    }

    /// <summary>
    /// Serves fixed listings by prefix; an unknown prefix fails the test.
    /// </summary>
    private sealed class FakeStorage : IStorageOperations
    {
        public Dictionary<string, FileEntry[]> Listings { get; } = new();

        /// <summary>
        /// Serves the listing stored for the exact prefix with a null continuation token, so each
        /// listing is one page. An unknown prefix throws KeyNotFoundException.
        /// </summary>
        public Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, string prefix, int pageSize, string continuationToken) =>
            Task.FromResult<(IEnumerable<FileEntry>, string)>((Listings[prefix], null!));

        public Task<IEnumerable<BucketInfo>> ListBucketsAsync(ConnectionProfile profile) => throw new NotSupportedException();
        public Task<IEnumerable<FileEntry>> ListObjectsAsync(ConnectionProfile profile, string bucket, string? prefix = null) => throw new NotSupportedException();
        public Task<FileEntry> GetObjectInfoAsync(ConnectionProfile profile, string bucket, string key) => throw new NotSupportedException();
        public Task<Stream> DownloadAsync(ConnectionProfile profile, string bucket, string key) => throw new NotSupportedException();
        public Task<string> UploadAsync(ConnectionProfile profile, string bucket, string key, Stream content, long length, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task DeleteObjectAsync(ConnectionProfile profile, string bucket, string key) => throw new NotSupportedException();
        public Task CreateFolderAsync(ConnectionProfile profile, string bucket, string path) => throw new NotSupportedException();
        public Task CopyObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey) => throw new NotSupportedException();
        public Task MoveObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey) => throw new NotSupportedException();
        public Task RenameObjectAsync(ConnectionProfile profile, string bucket, string path, string oldName, string newName) => throw new NotSupportedException();
        public Task<string> CreateSignedUrlAsync(ConnectionProfile profile, string bucket, string key, TimeSpan expiry, string customDomain) => throw new NotSupportedException();
        public Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, int pageSize, string continuationToken, CancellationToken cancellationToken = default) => throw new NotSupportedException();
    }

    /// <summary>
    /// Logs only StartAll, PauseAll and ClearCompleted. Its observables never emit, and every other
    /// call does nothing.
    /// </summary>
    private sealed class RecordingQueue : ITransferQueue
    {
        public List<string> Calls { get; } = new();
        public void StartAll() => Calls.Add(nameof(StartAll));
        public void PauseAll() => Calls.Add(nameof(PauseAll));
        public IObservable<TransferJob> TransferUpdated => Observable.Never<TransferJob>();
        public IObservable<SyncProgress> QueueSummaryUpdated => Observable.Never<SyncProgress>();
        public IObservable<Unit> AllCancelled => Observable.Never<Unit>();
        public void Enqueue(TransferJob job) { }
        public void RemoveTransfer(TransferJob job) { }
        public void CancelTransfer(string id) { }
        public void SetTransferPriority(string id, int priority) { }
        public SyncProgress GetSummary() => new();
        public IEnumerable<TransferJob> GetTransfers() => [];
        public IEnumerable<TransferJob> GetCompletedTransfers() => [];
        public void SetBandwidthLimit(long uploadBytesPerSecond, long downloadBytesPerSecond) { }
        public void SetConcurrency(int maxConcurrent) { }
        public void ClearCompleted() => Calls.Add(nameof(ClearCompleted));
        public void Dispose() { }
    }
}
