using App.Core;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class StoragePanelViewModel
{
    private void DeleteSelected() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
    private Task EditSelectedAsync() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
    private void OnWatchedFileChanged(FileSystemWatcher watcher, FileEntry s3Obj, string localPath, ConnectionProfile creds) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
}
