using App.Core;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class StoragePanelViewModel
{
    public Task SwitchAccountAsync(ConnectionProfile credentials, bool awaitNavigation) => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");
    private void GoUp() => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");
    private void OpenItem(FileEntry? item) => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");
    private void RefreshPanel() => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");
    private Task CommitPathAsync() => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");
    private void CreateFolder() => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");
    private void Rename() => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");
}
