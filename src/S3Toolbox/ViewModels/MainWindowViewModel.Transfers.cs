using System.Windows;
using App.Core;
using App.Storage;
using App.Transfers;
using S3Toolbox.Models;
using S3Toolbox.Views;

namespace S3Toolbox.ViewModels;

/// <summary>
/// Copy, move and zip between the panels, and uploads dropped from the desktop, all through the
/// transfer queue.
/// </summary>
public partial class MainWindowViewModel
{
    private void CopyLeftToRight() => EnqueuePanelTransfer(LeftPanelViewModel.GetSelectedFilesIfAny(), LeftPanelViewModel, RightPanelViewModel, null, QueuingToken);
    private void CopyRightToLeft() => EnqueuePanelTransfer(RightPanelViewModel.GetSelectedFilesIfAny(), RightPanelViewModel, LeftPanelViewModel, null, QueuingToken);
    private void MoveLeftToRight() => _ = MoveAsync(LeftPanelViewModel, RightPanelViewModel, QueuingToken);
    private void MoveRightToLeft() => _ = MoveAsync(RightPanelViewModel, LeftPanelViewModel, QueuingToken);
    private void ZipLeftToRight() => _ = ZipAsync(LeftPanelViewModel, RightPanelViewModel, QueuingToken);
    private void ZipRightToLeft() => _ = ZipAsync(RightPanelViewModel, LeftPanelViewModel, QueuingToken);

    /// <summary>
    /// Copies the entries into targetPath of the destination, or into its current folder when
    /// targetPath is null, and refreshes the destination once every copy has ended.
    /// </summary>
    internal void EnqueuePanelTransfer(IReadOnlyList<FileEntry> items, StoragePanelViewModel source, StoragePanelViewModel dest, string targetPath, CancellationToken ct)
    {
        _ = CopyAsync(items, source, dest, targetPath, ct);
    }

    /// <summary>
    /// Uploads dropped files, and every file under dropped folders, into targetPath of the panel or
    /// its current folder, and refreshes the panel once they have ended. Folders are read lazily
    /// off the UI thread, so a cancel-all stops the queuing part way.
    /// </summary>
    internal void EnqueueLocalUpload(string[] files, StoragePanelViewModel panel, string targetPath, CancellationToken ct)
    {
        if (panel.CurrentCredentials == null)
            return;
        _ = UploadLocalAsync(LocalUploadJobs(files, panel.CurrentCredentials, panel.CurrentBucket, panel.Behavior, targetPath ?? panel.CurrentPath), panel, ct);
    }

    private async Task UploadLocalAsync(IEnumerable<TransferJob> jobs, StoragePanelViewModel panel, CancellationToken ct)
    {
        await Task.Run(() => QueueAndWaitAsync(jobs, null, ct));
        _ = panel.RefreshAsync();
    }

    private static IEnumerable<TransferJob> LocalUploadJobs(string[] files, ConnectionProfile target, string? bucket, IPathCapabilities behavior, string? folder)
    {
        var local = new ConnectionProfile { IsLocal = true };
        TransferType type = TransferHelpers.GetTransferType(WindowsPathBehavior.Instance, behavior);
        foreach (string path in files)
        {
            foreach (var file in FileEntryScanner.ScanFiles(path))
            {
                string name = Path.GetFileName(file.FilePath);
                string relative = string.IsNullOrEmpty(file.SubfolderPath) ? name : file.SubfolderPath + "/" + name;
                yield return new TransferJob
                {
                    Id = Guid.NewGuid().ToString("N"),
                    SourceCredentials = local,
                    SourceBucket = Path.GetPathRoot(file.FilePath),
                    SourcePath = file.FilePath,
                    DestinationCredentials = target,
                    DestinationBucket = bucket,
                    DestinationPath = FileKey(behavior, bucket, folder, relative.Replace('/', behavior.PathSeparator)),
                    FileName = name,
                    TotalSize = new FileInfo(file.FilePath).Length,
                    TransferType = type,
                };
            }
        }
    }

    private async Task CopyAsync(IReadOnlyList<FileEntry> items, StoragePanelViewModel source, StoragePanelViewModel dest, string? targetPath, CancellationToken ct)
    {
        await QueueAndWaitAsync(BuildCopyJobs(items, source, dest, targetPath), null, ct);
        _ = dest.RefreshAsync();
    }

    /// <summary>
    /// Copies the selection, and deletes each source entry as soon as its own copy has completed;
    /// a copy that fails or is cancelled keeps its source.
    /// </summary>
    private async Task MoveAsync(StoragePanelViewModel source, StoragePanelViewModel dest, CancellationToken ct)
    {
        await QueueAndWaitAsync(BuildCopyJobs(source.GetSelectedFilesIfAny(), source, dest, null), copy => QueueAndWaitAsync(new[]
        {
            new TransferJob
            {
                Id = Guid.NewGuid().ToString("N"),
                SourceCredentials = copy.SourceCredentials,
                SourceBucket = copy.SourceBucket,
                SourcePath = copy.SourcePath,
                IsDirectory = copy.IsDirectory,
                FileName = copy.FileName,
                TransferType = TransferType.Delete,
            },
        }, null, CancellationToken.None), ct);
        _ = dest.RefreshAsync();
        _ = source.RefreshAsync();
    }

    /// <summary>
    /// Asks for the archive name, then queues one job that zips the selection locally and uploads
    /// the archive into the destination's current folder.
    /// </summary>
    private async Task ZipAsync(StoragePanelViewModel source, StoragePanelViewModel dest, CancellationToken ct)
    {
        var items = source.GetSelectedFilesIfAny();
        if (items.Count == 0)
            return;
        var dialog = items.Count == 1 ? new ZipUploadNameWindow(Path.GetFileNameWithoutExtension(items[0].Name)) : new ZipUploadNameWindow();
        dialog.Owner = Application.Current.MainWindow;
        if (dialog.ShowDialog() != true)
            return;

        var job = new TransferJob
        {
            Id = Guid.NewGuid().ToString("N"),
            SourceCredentials = source.CurrentCredentials,
            SourceBucket = source.CurrentBucket,
            DestinationCredentials = dest.CurrentCredentials,
            DestinationBucket = dest.CurrentBucket,
            DestinationPath = FileKey(dest.Behavior, dest.CurrentBucket, dest.CurrentPath, dialog.ArchiveName),
            FileName = dialog.ArchiveName,
            TransferType = TransferType.ZipUpload,
            Tag = items,
        };
        await QueueAndWaitAsync(new[] { job }, null, ct);
        _ = dest.RefreshAsync();
    }

    /// <summary>
    /// One job per entry. Nothing is copied onto itself: not into the folder it already sits in,
    /// and no folder into itself or below itself.
    /// </summary>
    private static List<TransferJob> BuildCopyJobs(IReadOnlyList<FileEntry> items, StoragePanelViewModel source, StoragePanelViewModel dest, string? targetPath)
    {
        var jobs = new List<TransferJob>();
        if (source.CurrentCredentials == null || dest.CurrentCredentials == null || (targetPath == null && BothPanelsLocalAtSameDirectory(source, dest)))
            return jobs;
        string folder = targetPath ?? dest.CurrentPath;
        bool sameStore = source.CurrentCredentials.Id == dest.CurrentCredentials.Id && source.CurrentBucket == dest.CurrentBucket;
        TransferType type = TransferHelpers.GetTransferType(source.Behavior, dest.Behavior);
        foreach (var item in items)
        {
            if (sameStore && item.IsDirectory && (dest.Behavior.StripDrivePrefix
                    ? TransferHelpers.IsSubfolderOf(item.Path, folder)
                    : TransferHelpers.IsPathWithin(item.Path, folder ?? string.Empty, dest.Behavior)))
                continue;
            jobs.Add(new TransferJob
            {
                Id = Guid.NewGuid().ToString("N"),
                SourceCredentials = source.CurrentCredentials,
                SourceBucket = source.CurrentBucket,
                SourcePath = item.Path,
                DestinationCredentials = dest.CurrentCredentials,
                DestinationBucket = dest.CurrentBucket,
                DestinationPath = item.IsDirectory ? dest.Behavior.CombinePath(dest.CurrentBucket, folder, item.Name) : FileKey(dest.Behavior, dest.CurrentBucket, folder, item.Name),
                FileName = item.Name,
                TotalSize = item.IsDirectory ? 0 : item.Size,
                IsDirectory = item.IsDirectory,
                TransferType = type,
            });
        }
        return jobs;
    }

    /// <summary>
    /// The key of a file named name in folder: the folder form of the path rules without its
    /// trailing separator.
    /// </summary>
    private static string FileKey(IPathCapabilities behavior, string? bucket, string? folder, string name) =>
        behavior.CombinePath(bucket, folder, name).TrimEnd(behavior.PathSeparator);

    /// <summary>
    /// Queues the jobs one by one until the queuing token is cancelled, runs thenAsync after each
    /// job that completes, and ends when all of that has ended. One subscription watches the whole
    /// batch, and each job is watched before it is queued, so no end is missed.
    /// </summary>
    private async Task QueueAndWaitAsync(IEnumerable<TransferJob> jobs, Func<TransferJob, Task>? thenAsync, CancellationToken ct)
    {
        var waiting = new Dictionary<string, TaskCompletionSource<bool>>();
        var followers = new List<Task>();
        using (_transferQueue.TransferUpdated.Subscribe(job =>
        {
            if (job.Status is not (TransferStatus.Completed or TransferStatus.Failed or TransferStatus.Cancelled))
                return;
            TaskCompletionSource<bool>? ended;
            lock (waiting)
            {
                if (!waiting.Remove(job.Id, out ended))
                    return;
            }
            ended.TrySetResult(job.Status == TransferStatus.Completed);
        }))
        {
            foreach (var job in jobs)
            {
                if (ct.IsCancellationRequested)
                    break;
                var ended = new TaskCompletionSource<bool>();
                lock (waiting)
                    waiting[job.Id] = ended;
                _transferQueue.Enqueue(job);
                followers.Add(FollowAsync(ended.Task, job, thenAsync));
            }
            await Task.WhenAll(followers);
        }
    }

    private static async Task FollowAsync(Task<bool> ended, TransferJob job, Func<TransferJob, Task>? thenAsync)
    {
        if (await ended && thenAsync != null)
            await thenAsync(job);
    }
}
