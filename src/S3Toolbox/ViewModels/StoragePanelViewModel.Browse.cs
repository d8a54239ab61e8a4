using System.Windows;
using App.Core;
using App.Storage;
using App.Transfers;
using S3Toolbox.Helpers;
using S3Toolbox.Views;

namespace S3Toolbox.ViewModels;

public partial class StoragePanelViewModel
{
    /// <summary>
    /// Opens a connection: picks the path rules of its kind, lists its buckets (drives for the
    /// local computer) and, for a connection scoped to one bucket or a server with one root, opens
    /// that, a server at its starting folder. The returned task waits for that opening only when
    /// awaitNavigation is set.
    /// </summary>
    public async Task SwitchAccountAsync(ConnectionProfile credentials, bool awaitNavigation)
    {
        Behavior = credentials.IsLocal ? WindowsPathBehavior.Instance
            : credentials.IsFtp || credentials.IsSftp || credentials.IsScp || credentials.IsWebDav ? PosixPathBehavior.Instance
            : credentials.IsAzureBlob || credentials.IsGoogleCloudStorage ? ForwardSlashProvider.Instance
            : PaginatedProvider.Instance;
        SetField(ref _currentCredentials, credentials);
        PanelTitle = credentials.Name;
        await ShowBucketsAsync();

        var start = !string.IsNullOrEmpty(credentials.BucketName) ? credentials.BucketName
            : PathStyle == LocationStyle.SingleRoot && Buckets.Count == 1 ? Buckets[0].Name
            : null;
        if (start == null) return;
        var startFolder = PathStyle == LocationStyle.SingleRoot && !string.IsNullOrEmpty(credentials.FtpStartingFolder)
            ? PathHelper.SplitLocation(credentials.FtpStartingFolder, Behavior.PathSeparator, LocationStyle.SingleRoot, start).DrivePath
            : null;
        var navigation = OpenPathAsync(start, startFolder);
        if (awaitNavigation) await navigation;
    }

    /// <summary>
    /// Leaves any open bucket and lists the connection's buckets or drives again.
    /// </summary>
    private async Task ShowBucketsAsync()
    {
        Pagination.CancelLoading();
        Pagination.ClearStack();
        CurrentBucket = null;
        CurrentPath = string.Empty;
        ((IExplorerView)this).Refresh();
        var credentials = CurrentCredentials!;
        IsLoading = true;
        try
        {
            var buckets = await _s3.ListBucketsAsync(credentials);
            // A list that arrives after another connection was picked is dropped.
            if (credentials != CurrentCredentials) return;
            foreach (var bucket in buckets)
                Buckets.Add(bucket);
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// One folder up; from a bucket's root, back to the bucket list.
    /// </summary>
    private void GoUp()
    {
        if (string.IsNullOrEmpty(CurrentBucket)) return;
        if (string.IsNullOrEmpty(CurrentPath))
        {
            _ = ShowBucketsAsync();
            return;
        }

        var separator = Behavior.PathSeparator;
        var trimmed = CurrentPath.TrimEnd(separator);
        var cut = trimmed.LastIndexOf(separator);
        var parent = cut < 0 ? string.Empty : trimmed[..(cut + 1)];
        // Drive paths are full paths without a trailing separator, and the drive itself is the
        // bucket's root.
        if (Behavior.StripDrivePrefix)
        {
            parent = parent.TrimEnd(separator);
            if (string.Equals(parent, CurrentBucket.TrimEnd(separator), StringComparison.OrdinalIgnoreCase))
                parent = string.Empty;
        }
        _ = OpenPathAsync(CurrentBucket, parent);
    }

    /// <summary>
    /// A folder opens in the panel; a file opens for editing.
    /// </summary>
    private void OpenItem(FileEntry? item)
    {
        if (item == null) return;
        if (item.IsDirectory)
            _ = OpenPathAsync(CurrentBucket, Behavior.CombinePath(CurrentBucket, CurrentPath, item.Name));
        else if (CanEdit())
            _ = EditSelectedAsync();
    }

    private void RefreshPanel()
    {
        if (CurrentCredentials == null) return;
        _ = string.IsNullOrEmpty(CurrentBucket) ? ShowBucketsAsync() : RefreshAsync();
    }

    private Task CommitPathAsync()
    {
        IsEditingPath = false;
        return OpenLocationAsync(EditablePath);
    }

    /// <summary>
    /// Opens a typed location, in the form BeginEditPath shows; a location naming no bucket goes
    /// back to the bucket list. Single-root stores read the whole text as a path in their root.
    /// </summary>
    private Task OpenLocationAsync(string location)
    {
        var style = PathStyle;
        var defaultRoot = style == LocationStyle.SingleRoot ? CurrentBucket ?? Buckets.FirstOrDefault()?.Name : null;
        var (root, path) = PathHelper.SplitLocation(location, Behavior.PathSeparator, style, defaultRoot);
        return string.IsNullOrEmpty(root) ? ShowBucketsAsync() : OpenPathAsync(root, path);
    }

    /// <summary>
    /// The panel's place as "connection id|typed location", the form the settings keep between
    /// runs; null while no connection is open.
    /// </summary>
    internal string? GetLocation()
    {
        if (CurrentCredentials == null) return null;
        return CurrentCredentials.Id + "|" + PathHelper.ComposePath(CurrentBucket, CurrentPath, Behavior.PathSeparator, PathStyle);
    }

    /// <summary>
    /// Reopens a place kept by GetLocation, if its connection is still among the profiles. A place
    /// that cannot be opened is reported and leaves the other panel to restore.
    /// </summary>
    internal async Task RestoreLocationAsync(string? location, IEnumerable<ConnectionProfile> profiles)
    {
        if (string.IsNullOrEmpty(location)) return;
        var cut = location.IndexOf('|');
        var id = cut < 0 ? location : location[..cut];
        var profile = profiles.FirstOrDefault(p => p.Id == id);
        if (profile == null) return;

        try
        {
            await SwitchAccountAsync(profile, awaitNavigation: true);
            if (cut >= 0 && cut + 1 < location.Length)
                await OpenLocationAsync(location[(cut + 1)..]);
        }
        catch (Exception ex)
        {
            AlertDialog.ShowError(ex.Message, profile.Name, Application.Current.MainWindow);
        }
    }

    private void CreateFolder()
    {
        if (CurrentCredentials == null || string.IsNullOrEmpty(CurrentBucket)) return;
        var dialog = new RenameWindow(string.Empty, Files.Select(f => f.Name).ToList()) { Title = "New folder", Owner = Application.Current.MainWindow };
        if (dialog.ShowDialog() != true) return;
        _ = CreateFolderAsync(Behavior.CombinePath(CurrentBucket, CurrentPath, dialog.NewName));
    }

    private async Task CreateFolderAsync(string path)
    {
        try
        {
            await _s3.CreateFolderAsync(CurrentCredentials, CurrentBucket, path);
            await RefreshAsync();
        }
        catch (Exception ex)
        {
            AlertDialog.ShowError(ex.Message, "New folder", Application.Current.MainWindow);
        }
    }

    /// <summary>
    /// The dialog refuses a name taken by another entry of the folder; the entry's own name is
    /// left out, so a change of case alone is allowed.
    /// </summary>
    private void Rename()
    {
        var selected = GetSelectedFilesIfAny();
        if (selected.Count != 1 || CurrentCredentials == null || string.IsNullOrEmpty(CurrentBucket)) return;
        var item = selected[0];
        var siblings = Files.Where(f => f != item).Select(f => f.Name).ToList();
        var dialog = new RenameWindow(item.Name, siblings) { Owner = Application.Current.MainWindow };
        if (dialog.ShowDialog() != true) return;
        // A folder is named in the store's folder form (a trailing '/' for object keys), so its
        // whole content is renamed with it.
        _ = item.IsDirectory
            ? RenameAsync(Behavior.EscapeName(item.Name), Behavior.EscapeName(dialog.NewName))
            : RenameAsync(item.Name, dialog.NewName);
    }

    private async Task RenameAsync(string oldName, string newName)
    {
        try
        {
            await _s3.RenameObjectAsync(CurrentCredentials, CurrentBucket, CurrentPath, oldName, newName);
            await RefreshAsync();
        }
        catch (Exception ex)
        {
            AlertDialog.ShowError(ex.Message, "Rename", Application.Current.MainWindow);
        }
    }
}
