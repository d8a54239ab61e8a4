using System.ComponentModel;
using System.IO.Compression;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using App.Core;
using App.Resources;
using App.Transfers;
using S3Toolbox.Models;

namespace App.Transfers2
{
    /// <summary>
    /// The transfer queue: runs jobs with a concurrency limit and paces their streams to the
    /// upload and download limits.
    /// </summary>
    /// <remarks>
    /// The limits in force are those of <see cref="TransferLimits.Create"/> for the licence status,
    /// read afresh each time. The saved settings give the first limits; SetConcurrency and
    /// SetBandwidthLimit replace them. Sync jobs are run by their own service, so the queue only
    /// tracks and cancels them.
    /// </remarks>
    public partial class TransferManager : ITransferQueue
    {
        private readonly IStorageOperations _storage;
        private readonly ILicenseService _license;
        private readonly IProfileStore _profileStore;
        private readonly object _lock = new();
        private readonly List<TransferJob> _jobs = new();
        private readonly Dictionary<string, int> _priorities = new();
        private readonly HashSet<TransferJob> _running = new();
        /// <summary>
        /// Jobs whose pause gate the queue holds, with the status each had before the pause.
        /// </summary>
        private readonly Dictionary<TransferJob, TransferStatus> _pausedFrom = new();
        private readonly ISubject<TransferJob> _transferUpdated = Subject.Synchronize(new Subject<TransferJob>());
        private readonly ISubject<Unit> _summaryRequests = Subject.Synchronize(new Subject<Unit>());
        private readonly Subject<Unit> _allCancelled = new();
        private readonly Task _settingsLoad;
        private int _maxConcurrent;
        private long _uploadLimit;
        private long _downloadLimit;
        private bool _concurrencySet;
        private bool _bandwidthSet;
        private bool _isPaused;

        public TransferManager(IStorageOperations storage, ILicenseService license, IProfileStore profileStore)
        {
            _storage = storage;
            _license = license;
            _profileStore = profileStore;
            var defaults = new AppSettings();
            _maxConcurrent = defaults.MaxConcurrentTransfers;
            _uploadLimit = defaults.MaxUploadBytesPerSecond;
            _downloadLimit = defaults.MaxDownloadBytesPerSecond;
            // A licence change can raise the concurrency, so waiting jobs are looked at again.
            _license.LicenseChanged += (_, _) => Pump();
            // Nothing starts before the saved limits are known; if they cannot be read, the
            // defaults above stay.
            _settingsLoad = LoadSettingsAsync();
            _settingsLoad.ContinueWith(_ => Pump(), TaskScheduler.Default);
        }

        public IObservable<TransferJob> TransferUpdated => _transferUpdated;

        /// <summary>
        /// At most one summary each quarter second, however many jobs change in it. The summary is
        /// worked out on the task pool, outside the sampler's gate: jobs change under the queue's
        /// lock, and their changes need that gate.
        /// </summary>
        public IObservable<SyncProgress> QueueSummaryUpdated => _summaryRequests.Sample(TimeSpan.FromMilliseconds(250)).ObserveOn(TaskPoolScheduler.Default).Select(_ => GetSummary());

        /// <summary>
        /// Raised when a cancellation leaves no job waiting or running, and when the queue is
        /// disposed.
        /// </summary>
        public IObservable<Unit> AllCancelled => _allCancelled;

        private TransferLimits.ThrottleSettings Limits
        {
            get
            {
                lock (_lock)
                    return TransferLimits.Create(_license.Status, _maxConcurrent, _uploadLimit, _downloadLimit);
            }
        }

        /// <summary>
        /// A job's share of its direction's limit: downloads share the download limit, every other
        /// job the upload limit, split evenly between the running jobs of that direction. 0 means
        /// unthrottled.
        /// </summary>
        public long GetBandwidthLimit(TransferJob job)
        {
            var limits = Limits;
            bool download = job.TransferType == TransferType.Download;
            long limit = download ? limits.MaxDownloadBytesPerSecond : limits.MaxUploadBytesPerSecond;
            if (limit <= 0)
                return 0;
            int sharing;
            lock (_lock)
                sharing = _running.Count(j => (j.TransferType == TransferType.Download) == download);
            return Math.Max(1, limit / Math.Max(1, sharing));
        }

        /// <summary>
        /// Adds a finished stream's bytes to the job and works out its speed and time left from
        /// the running time less the paused time.
        /// </summary>
        public void RegisterBytesTransferred(TransferJob job, long bytes)
        {
            job.TransferredSize += bytes;
            if (job.StartedAt is DateTime started)
            {
                double seconds = (DateTime.Now - started - job.PausedDuration).TotalSeconds;
                if (seconds > 0 && job.TransferredSize > 0)
                {
                    double speed = job.TransferredSize / seconds;
                    job.SpeedBytesPerSecond = speed;
                    job.EstimatedTimeRemaining = TimeSpan.FromSeconds(Math.Max(0, job.TotalSize - job.TransferredSize) / speed);
                }
            }
            _summaryRequests.OnNext(Unit.Default);
        }

        /// <summary>
        /// Adds a job, or puts a finished one back to wait again; a job without an id gets one.
        /// </summary>
        public void Enqueue(TransferJob job)
        {
            lock (_lock)
            {
                if (string.IsNullOrEmpty(job.Id))
                    job.Id = Guid.NewGuid().ToString("N");
                if (job.CancellationSource == null || job.CancellationSource.IsCancellationRequested)
                    job.CancellationSource = new CancellationTokenSource();
                if (!_jobs.Contains(job))
                {
                    _jobs.Add(job);
                    job.PropertyChanged += OnJobChanged;
                }
            }
            if (job.Status is TransferStatus.Completed or TransferStatus.Failed or TransferStatus.Cancelled)
                job.Status = TransferStatus.Pending;
            Publish(job);
            Pump();
        }

        /// <summary>
        /// Drops a job from the queue; one still waiting or running is cancelled. A job the queue
        /// does not hold is left alone.
        /// </summary>
        public void RemoveTransfer(TransferJob job)
        {
            lock (_lock)
            {
                if (!_jobs.Remove(job))
                    return;
                job.PropertyChanged -= OnJobChanged;
                _priorities.Remove(job.Id);
                if (_pausedFrom.Remove(job))
                    job.PauseGate.Release();
            }
            if (IsLive(job))
                job.CancellationSource?.Cancel();
            _summaryRequests.OnNext(Unit.Default);
        }

        public void CancelTransfer(string id)
        {
            TransferJob job;
            bool running;
            bool noneLeft;
            lock (_lock)
            {
                job = _jobs.FirstOrDefault(j => j.Id == id);
                if (job == null)
                    return;
                running = _running.Contains(job);
                if (_pausedFrom.Remove(job))
                    job.PauseGate.Release();
                noneLeft = !_jobs.Any(j => j != job && IsLive(j) && j.CancellationSource?.IsCancellationRequested != true);
            }
            job.CancellationSource?.Cancel();
            // A running job, or a sync job run by its own service, ends as cancelled when its
            // runner sees the token; a waiting one ends here.
            if (!running && job.TransferType != TransferType.Sync && IsLive(job))
                job.Status = TransferStatus.Cancelled;
            if (noneLeft)
                _allCancelled.OnNext(Unit.Default);
        }

        /// <summary>
        /// Resumes every paused job and lets waiting jobs start again. A job that ended while
        /// paused keeps its end.
        /// </summary>
        public void StartAll()
        {
            lock (_lock)
            {
                _isPaused = false;
                var paused = _pausedFrom.ToList();
                _pausedFrom.Clear();
                foreach (var (job, before) in paused)
                {
                    if (job.PausedAt is DateTime pausedAt)
                        job.PausedDuration += DateTime.Now - pausedAt;
                    job.PausedAt = null;
                    job.PauseGate.Release();
                    if (job.Status == TransferStatus.Paused)
                        job.Status = before;
                }
            }
            Pump();
        }

        /// <summary>
        /// Holds the pause gate of every waiting and running job, so running streams stop at their
        /// next read, and starts no job until StartAll. Sync jobs run in the emulator, which the
        /// gate does not reach, so they are left as they are.
        /// </summary>
        public void PauseAll()
        {
            lock (_lock)
            {
                _isPaused = true;
                foreach (var job in _jobs)
                {
                    if (job.TransferType == TransferType.Sync || job.Status is not (TransferStatus.Pending or TransferStatus.InProgress) || _pausedFrom.ContainsKey(job))
                        continue;
                    job.PauseGate.Wait();
                    _pausedFrom[job] = job.Status;
                    // Set under the lock, where jobs also end, so a job that has ended is not marked.
                    job.PausedAt = DateTime.Now;
                    job.Status = TransferStatus.Paused;
                }
            }
        }

        /// <summary>
        /// Higher priorities start first; equal priorities keep their queue order.
        /// </summary>
        public void SetTransferPriority(string id, int priority)
        {
            lock (_lock)
                _priorities[id] = priority;
            _summaryRequests.OnNext(Unit.Default);
        }

        public SyncProgress GetSummary()
        {
            var summary = new SyncProgress();
            lock (_lock)
            {
                foreach (var job in _jobs)
                {
                    switch (job.Status)
                    {
                        case TransferStatus.InProgress:
                            summary.ActiveCount++;
                            summary.SpeedBytesPerSecond += job.SpeedBytesPerSecond ?? 0;
                            break;
                        case TransferStatus.Pending: summary.PendingCount++; break;
                        case TransferStatus.Paused: summary.PausedCount++; break;
                        case TransferStatus.Completed: summary.CompletedCount++; break;
                        case TransferStatus.Failed: summary.FailedCount++; break;
                        default: continue;
                    }
                    summary.TotalBytes += job.TotalSize;
                    summary.TransferredBytes += job.TransferredSize;
                }
            }
            return summary;
        }

        /// <summary>
        /// Every job in queue order: by priority, highest first, then in the order added.
        /// </summary>
        public IEnumerable<TransferJob> GetTransfers()
        {
            lock (_lock)
                return InQueueOrder().ToList();
        }

        public IEnumerable<TransferJob> GetCompletedTransfers()
        {
            lock (_lock)
                return _jobs.Where(j => j.IsCompleted).ToList();
        }

        public void SetBandwidthLimit(long uploadBytesPerSecond, long downloadBytesPerSecond)
        {
            lock (_lock)
            {
                _uploadLimit = uploadBytesPerSecond;
                _downloadLimit = downloadBytesPerSecond;
                _bandwidthSet = true;
            }
        }

        public void SetConcurrency(int maxConcurrent)
        {
            lock (_lock)
            {
                _maxConcurrent = maxConcurrent;
                _concurrencySet = true;
            }
            Pump();
        }

        /// <summary>
        /// Drops the completed, failed and cancelled jobs; waiting and running ones stay.
        /// </summary>
        public void ClearCompleted()
        {
            lock (_lock)
            {
                foreach (var job in _jobs.Where(j => !IsLive(j)).ToList())
                {
                    _jobs.Remove(job);
                    _priorities.Remove(job.Id);
                    job.PropertyChanged -= OnJobChanged;
                }
            }
            _summaryRequests.OnNext(Unit.Default);
        }

        /// <summary>
        /// Cancels every job still waiting or running.
        /// </summary>
        public void Dispose()
        {
            List<TransferJob> live;
            lock (_lock)
            {
                _isPaused = true;
                live = _jobs.Where(IsLive).ToList();
            }
            foreach (var job in live)
                job.CancellationSource?.Cancel();
            _allCancelled.OnNext(Unit.Default);
        }

        private static bool IsLive(TransferJob job) =>
            job.Status is TransferStatus.Pending or TransferStatus.InProgress or TransferStatus.Paused;

        private IEnumerable<TransferJob> InQueueOrder() =>
            _jobs.OrderByDescending(j => j.Id != null && _priorities.TryGetValue(j.Id, out int p) ? p : 0);

        private async Task LoadSettingsAsync()
        {
            AppSettings settings = await _profileStore.LoadProfileAsync().ConfigureAwait(false);
            lock (_lock)
            {
                if (!_concurrencySet)
                    _maxConcurrent = settings.MaxConcurrentTransfers;
                if (!_bandwidthSet)
                {
                    _uploadLimit = settings.MaxUploadBytesPerSecond;
                    _downloadLimit = settings.MaxDownloadBytesPerSecond;
                }
            }
        }

        /// <summary>
        /// Status changes go out on TransferUpdated; every change asks for a new summary.
        /// </summary>
        private void OnJobChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == StringTable.GetString174())
                Publish((TransferJob)sender!);
            else
                _summaryRequests.OnNext(Unit.Default);
        }

        private void Publish(TransferJob job)
        {
            _transferUpdated.OnNext(job);
            _summaryRequests.OnNext(Unit.Default);
        }

        /// <summary>
        /// Starts waiting jobs in queue order while fewer than the concurrency limit run.
        /// </summary>
        private void Pump()
        {
            var started = new List<TransferJob>();
            int max = Math.Max(1, Limits.MaxConcurrentTransfers);
            lock (_lock)
            {
                if (_isPaused || !_settingsLoad.IsCompleted)
                    return;
                foreach (var job in InQueueOrder())
                {
                    if (_running.Count >= max)
                        break;
                    if (job.Status != TransferStatus.Pending || job.TransferType == TransferType.Sync || _running.Contains(job))
                        continue;
                    _running.Add(job);
                    started.Add(job);
                    // Set under the lock, so a PauseAll at the same moment sees the job running.
                    job.StartedAt ??= DateTime.Now;
                    job.Status = TransferStatus.InProgress;
                }
            }
            foreach (var job in started)
                _ = Task.Run(() => RunAsync(job));
        }

        /// <summary>
        /// Runs one job, retrying a failure up to the saved MaxRetries with a growing pause.
        /// </summary>
        private async Task RunAsync(TransferJob job)
        {
            CancellationToken ct = job.CancellationSource.Token;
            try
            {
                int maxRetries = (await _profileStore.LoadProfileAsync().ConfigureAwait(false)).MaxRetries;
                while (true)
                {
                    try
                    {
                        job.TransferredSize = 0;
                        await ExecuteAsync(job, ct).ConfigureAwait(false);
                        job.CompletedAt = DateTime.Now;
                        lock (_lock)
                            job.Status = TransferStatus.Completed;
                        return;
                    }
                    catch (Exception) when (!ct.IsCancellationRequested && job.RetryCount < maxRetries)
                    {
                        job.RetryCount++;
                        await Task.Delay(TimeSpan.FromSeconds(job.RetryCount), ct).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception) when (ct.IsCancellationRequested)
            {
                lock (_lock)
                    job.Status = TransferStatus.Cancelled;
            }
            catch (Exception ex)
            {
                job.ErrorMessage = ex.Message;
                job.ErrorDetails = ex.ToString();
                job.CompletedAt = DateTime.Now;
                lock (_lock)
                    job.Status = TransferStatus.Failed;
            }
            finally
            {
                lock (_lock)
                    _running.Remove(job);
                Pump();
            }
        }

        private Task ExecuteAsync(TransferJob job, CancellationToken ct) => job.TransferType switch
        {
            TransferType.Delete => DeleteAsync(job, ct),
            TransferType.ZipUpload => ZipUploadAsync(job, ct),
            _ => CopyAsync(job, ct),
        };

        /// <summary>
        /// Copies a file, or every file under a folder to the same relative place under the
        /// destination folder.
        /// </summary>
        private async Task CopyAsync(TransferJob job, CancellationToken ct)
        {
            if (!job.IsDirectory)
            {
                await CopyFileAsync(job, job.SourcePath, job.DestinationPath, job.TotalSize, ct).ConfigureAwait(false);
                return;
            }

            var (prefix, entries) = await ListFolderAsync(job, ct).ConfigureAwait(false);
            var files = entries.Where(e => !e.IsDirectory).ToList();
            job.TotalSize = files.Sum(f => f.Size);
            job.FilesProcessed = 0;
            job.TotalFiles = await RemoteBatch.TransferBatchAsync(_storage, job.SourceCredentials, prefix, files, ct).ConfigureAwait(false);
            if (job.DestinationCredentials.IsLocal)
            {
                // Local folders are real, so empty ones are made as well.
                Directory.CreateDirectory(job.DestinationPath);
                foreach (var folder in entries.Where(e => e.IsDirectory))
                    Directory.CreateDirectory(JoinPath(job.DestinationCredentials, job.DestinationPath, RelativePath(prefix, folder)));
            }
            foreach (var file in files)
            {
                await WaitIfPausedAsync(job, ct).ConfigureAwait(false);
                job.CurrentFile = file.Name;
                string target = JoinPath(job.DestinationCredentials, job.DestinationPath, RelativePath(prefix, file));
                await CopyFileAsync(job, file.Path, target, file.Size, ct).ConfigureAwait(false);
                job.FilesProcessed++;
            }
        }

        /// <summary>
        /// A copy within one bucket of one connection that allows it, or of one server login, is
        /// done by the storage itself: a login whose connections are limited could not open the
        /// upload while its download holds them. Anything else streams through this machine, paced
        /// by the job's limit. A local target is written to a side file first and moved into place
        /// once complete.
        /// </summary>
        private async Task CopyFileAsync(TransferJob job, string sourceKey, string targetKey, long size, CancellationToken ct)
        {
            ConnectionProfile source = job.SourceCredentials;
            ConnectionProfile target = job.DestinationCredentials;
            bool sameLogin = source.Owner != null && source.Owner == target.Owner;
            if ((TransferValidator.IsDirectCopyAllowed(job) && source.Id == target.Id || sameLogin) && job.SourceBucket == job.DestinationBucket)
            {
                await _storage.CopyObjectAsync(source, job.SourceBucket, sourceKey, targetKey).ConfigureAwait(false);
                RegisterBytesTransferred(job, size);
                return;
            }

            string writeKey = targetKey;
            if (target.IsLocal)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(targetKey));
                writeKey = SafeFileWriter.GetTemporaryPath(targetKey);
            }
            try
            {
                using (Stream input = await _storage.DownloadAsync(source, job.SourceBucket, sourceKey).ConfigureAwait(false))
                using (var tracked = new GatedStream(input, job, this, ct))
                {
                    long length = size > 0 || !input.CanSeek ? size : input.Length;
                    await _storage.UploadAsync(target, job.DestinationBucket, writeKey, tracked, length, ct).ConfigureAwait(false);
                }
                if (writeKey != targetKey)
                    File.Move(writeKey, targetKey, true);
            }
            finally
            {
                if (writeKey != targetKey && File.Exists(writeKey))
                    File.Delete(writeKey);
            }
        }

        /// <summary>
        /// Deletes a file, or a folder's files, then its folders deepest first, then the folder.
        /// </summary>
        private async Task DeleteAsync(TransferJob job, CancellationToken ct)
        {
            ConnectionProfile profile = job.SourceCredentials;
            if (!job.IsDirectory)
            {
                await _storage.DeleteObjectAsync(profile, job.SourceBucket, job.SourcePath).ConfigureAwait(false);
                return;
            }

            var (prefix, entries) = await ListFolderAsync(job, ct).ConfigureAwait(false);
            var files = entries.Where(e => !e.IsDirectory).ToList();
            job.FilesProcessed = 0;
            job.TotalFiles = await RemoteBatch.TransferBatchAsync(_storage, profile, prefix, files, ct).ConfigureAwait(false);
            foreach (var file in files)
            {
                await WaitIfPausedAsync(job, ct).ConfigureAwait(false);
                job.CurrentFile = file.Name;
                await _storage.DeleteObjectAsync(profile, job.SourceBucket, file.Path).ConfigureAwait(false);
                job.FilesProcessed++;
            }
            foreach (var folder in entries.Where(e => e.IsDirectory).OrderByDescending(e => e.Path.Length))
                await _storage.DeleteObjectAsync(profile, job.SourceBucket, RemoteBatch.NormalizeRemotePath(profile, folder.Path)).ConfigureAwait(false);
            await _storage.DeleteObjectAsync(profile, job.SourceBucket, prefix).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds a zip of the entries in the job's Tag in a local side file, entries named by
        /// their place under the selection, then uploads it as the one file at DestinationPath.
        /// </summary>
        private async Task ZipUploadAsync(TransferJob job, CancellationToken ct)
        {
            var items = (IReadOnlyList<FileEntry>)job.Tag;
            ConnectionProfile source = job.SourceCredentials;
            string zipPath = SafeFileWriter.GetTemporaryPath(Path.Combine(Path.GetTempPath(), job.FileName));
            try
            {
                var members = new List<(string Key, string Name)>();
                foreach (var item in items)
                {
                    if (source.IsLocal)
                    {
                        foreach (var file in FileEntryScanner.ScanFiles(item.Path))
                        {
                            string name = Path.GetFileName(file.FilePath);
                            members.Add((file.FilePath, string.IsNullOrEmpty(file.SubfolderPath) ? name : file.SubfolderPath + "/" + name));
                        }
                    }
                    else if (item.IsDirectory)
                    {
                        string prefix = RemoteBatch.NormalizeRemotePath(source, item.Path);
                        var entries = await source.ListAllKeysAsync(_storage, prefix, job.SourceBucket, null, true, ct).ConfigureAwait(false);
                        foreach (var file in entries.Where(e => !e.IsDirectory))
                            members.Add((file.Path, item.Name + "/" + RelativePath(prefix, file).Replace('\\', '/')));
                    }
                    else
                    {
                        members.Add((item.Path, item.Name));
                    }
                }

                job.TotalFiles = members.Count;
                job.FilesProcessed = 0;
                using (var zipFile = new FileStream(zipPath, FileMode.CreateNew))
                using (var archive = new ZipArchive(zipFile, ZipArchiveMode.Create))
                {
                    foreach (var (key, name) in members)
                    {
                        await WaitIfPausedAsync(job, ct).ConfigureAwait(false);
                        job.CurrentFile = name;
                        using (Stream input = await _storage.DownloadAsync(source, job.SourceBucket, key).ConfigureAwait(false))
                        using (Stream entry = archive.CreateEntry(name).Open())
                            await input.CopyToAsync(entry, ct).ConfigureAwait(false);
                        job.FilesProcessed++;
                    }
                }

                using (var zip = File.OpenRead(zipPath))
                using (var tracked = new GatedStream(zip, job, this, ct))
                {
                    job.TotalSize = zip.Length;
                    await _storage.UploadAsync(job.DestinationCredentials, job.DestinationBucket, job.DestinationPath, tracked, zip.Length, ct).ConfigureAwait(false);
                }
            }
            finally
            {
                File.Delete(zipPath);
            }
        }

        /// <summary>
        /// Every entry under the job's source folder, at any depth, with the listing prefix.
        /// </summary>
        private async Task<(string Prefix, List<FileEntry> Entries)> ListFolderAsync(TransferJob job, CancellationToken ct)
        {
            string prefix = RemoteBatch.NormalizeRemotePath(job.SourceCredentials, job.SourcePath);
            var entries = await job.SourceCredentials.ListAllKeysAsync(_storage, prefix, job.SourceBucket, null, true, ct).ConfigureAwait(false);
            return (prefix, entries.ToList());
        }

        /// <summary>
        /// The entry's path below the listing prefix; its name when the path does not start with
        /// the prefix.
        /// </summary>
        internal static string RelativePath(string prefix, FileEntry entry)
        {
            string root = prefix.TrimEnd('/', '\\');
            return entry.Path.StartsWith(root, StringComparison.OrdinalIgnoreCase) && entry.Path.Length > root.Length
                ? entry.Path.Substring(root.Length).Trim('/', '\\')
                : entry.Name;
        }

        /// <summary>
        /// Joins a folder and a relative path with the profile's own separator.
        /// </summary>
        internal static string JoinPath(ConnectionProfile profile, string folder, string relative)
        {
            char separator = profile.DirectorySeparatorChar;
            relative = relative.Replace('/', separator).Replace('\\', separator);
            return string.IsNullOrEmpty(folder) ? relative : folder.TrimEnd('/', '\\') + separator + relative;
        }

        /// <summary>
        /// Passes at once unless the queue holds the job's gate, then waits for StartAll.
        /// </summary>
        private static async Task WaitIfPausedAsync(TransferJob job, CancellationToken ct)
        {
            await job.PauseGate.WaitAsync(ct).ConfigureAwait(false);
            job.PauseGate.Release();
        }

        /// <summary>
        /// A tracking stream that also stops at the job's pause gate before each read.
        /// </summary>
        internal sealed class GatedStream : TrackingStream
        {
            private readonly TransferJob _job;
            private readonly CancellationToken _token;

            public GatedStream(Stream baseStream, TransferJob job, TransferManager manager, CancellationToken token)
                : base(baseStream, job, manager, token)
            {
                _job = job;
                _token = token;
            }

            public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
            {
                await WaitIfPausedAsync(_job, _token).ConfigureAwait(false);
                return await base.ReadAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);
            }

            public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
            {
                await WaitIfPausedAsync(_job, _token).ConfigureAwait(false);
                return await base.ReadAsync(buffer, cancellationToken).ConfigureAwait(false);
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                _job.PauseGate.Wait(_token);
                _job.PauseGate.Release();
                return base.Read(buffer, offset, count);
            }
        }
    }
}
