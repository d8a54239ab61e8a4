using System.Diagnostics;
using System.Windows;
using App.Core;
using App.Transfers;
using S3Toolbox.Models;
using S3Toolbox.Views;

namespace S3Toolbox.ViewModels;

/// <summary>
/// Delete and edit of the panel's selection, through the transfer queue.
/// </summary>
public partial class StoragePanelViewModel
{
    /// <summary>
    /// The bucket each edited local copy came from, by local path.
    /// </summary>
    private readonly Dictionary<string, string?> _editBuckets = new();
    /// <summary>
    /// Local copies being uploaded now, and those saved again during their upload.
    /// </summary>
    private readonly HashSet<string> _editUploads = new();
    private readonly HashSet<string> _editSavedAgain = new();

    private void DeleteSelected() => _ = DeleteSelectedAsync();

    /// <summary>
    /// Queues one delete per selected entry, folders with everything under them, after the user
    /// confirms, and refreshes the listing once they have ended.
    /// </summary>
    private async Task DeleteSelectedAsync()
    {
        var items = GetSelectedFilesIfAny();
        if (items.Count == 0 || _transfer == null || CurrentCredentials == null)
            return;
        string what = items.Count == 1 ? "\"" + items[0].Name + "\"" : items.Count + " items";
        if (!AlertDialog.Show("Delete", "Delete " + what + "? This cannot be undone.", AlertKind.Warning, Application.Current.MainWindow, true, "Delete", "Cancel"))
            return;

        var ended = new List<Task<bool>>();
        foreach (var item in items)
        {
            var job = new TransferJob
            {
                Id = Guid.NewGuid().ToString("N"),
                SourceCredentials = CurrentCredentials,
                SourceBucket = CurrentBucket,
                SourcePath = item.Path,
                IsDirectory = item.IsDirectory,
                FileName = item.Name,
                TransferType = TransferType.Delete,
            };
            // Watched before it is queued, so its end cannot be missed.
            ended.Add(UploadAndWatchAsync(job.Id));
            _transfer.Enqueue(job);
        }
        await Task.WhenAll(ended);
        await RefreshAsync();
    }

    /// <summary>
    /// Downloads the selected file to a folder of its own under the temp folder, opens it with
    /// its default program and uploads it again each time it is saved. A local file is opened
    /// where it is.
    /// </summary>
    private async Task EditSelectedAsync()
    {
        var selected = GetSelectedFilesIfAny();
        if (selected.Count != 1 || selected[0].IsDirectory || CurrentCredentials == null || _transfer == null)
            return;
        FileEntry entry = selected[0];
        ConnectionProfile creds = CurrentCredentials;
        if (creds.IsLocal)
        {
            Process.Start(new ProcessStartInfo(entry.Path) { UseShellExecute = true });
            return;
        }

        string localPath = Path.Combine(Directory.CreateTempSubdirectory("S3Toolbox-edit-").FullName, entry.Name);
        var download = new TransferJob
        {
            Id = Guid.NewGuid().ToString("N"),
            SourceCredentials = creds,
            SourceBucket = CurrentBucket,
            SourcePath = entry.Path,
            DestinationCredentials = new ConnectionProfile { IsLocal = true },
            DestinationBucket = Path.GetPathRoot(localPath),
            DestinationPath = localPath,
            FileName = entry.Name,
            TotalSize = entry.Size,
            TransferType = TransferType.Download,
        };
        Task<bool> downloaded = UploadAndWatchAsync(download.Id);
        _transfer.Enqueue(download);
        if (!await downloaded)
            return;

        lock (_editUploads)
            _editBuckets[localPath] = download.SourceBucket;
        Process.Start(new ProcessStartInfo(localPath) { UseShellExecute = true });
        WatchFileForChanges(entry, localPath, creds);
    }

    /// <summary>
    /// One upload at a time per edited file: a save during an upload is uploaded again once that
    /// upload has ended.
    /// </summary>
    private void OnWatchedFileChanged(FileSystemWatcher watcher, FileEntry s3Obj, string localPath, ConnectionProfile creds)
    {
        lock (_editUploads)
        {
            if (!_editUploads.Add(localPath))
            {
                _editSavedAgain.Add(localPath);
                return;
            }
        }
        _ = UploadEditedAsync(s3Obj, localPath, creds);
    }

    private async Task UploadEditedAsync(FileEntry s3Obj, string localPath, ConnectionProfile creds)
    {
        while (true)
        {
            // A save raises several writes; the pause lets the editor finish and close the file.
            await Task.Delay(500);
            string? bucket;
            lock (_editUploads)
                bucket = _editBuckets[localPath];
            var upload = new TransferJob
            {
                Id = Guid.NewGuid().ToString("N"),
                SourceCredentials = new ConnectionProfile { IsLocal = true },
                SourceBucket = Path.GetPathRoot(localPath),
                SourcePath = localPath,
                DestinationCredentials = creds,
                DestinationBucket = bucket,
                DestinationPath = s3Obj.Path,
                FileName = s3Obj.Name,
                TotalSize = new FileInfo(localPath).Length,
                TransferType = TransferType.Upload,
            };
            Task<bool> uploaded = UploadAndWatchAsync(upload.Id);
            _transfer!.Enqueue(upload);
            await uploaded;
            lock (_editUploads)
            {
                if (!_editSavedAgain.Remove(localPath))
                {
                    _editUploads.Remove(localPath);
                    return;
                }
            }
        }
    }
}
