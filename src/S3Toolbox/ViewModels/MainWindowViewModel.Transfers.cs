using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class MainWindowViewModel
{
    private void CopyLeftToRight() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
    private void CopyRightToLeft() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
    private void MoveLeftToRight() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
    private void MoveRightToLeft() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
    private void ZipLeftToRight() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
    private void ZipRightToLeft() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");

    internal void EnqueuePanelTransfer(IReadOnlyList<FileEntry> items, StoragePanelViewModel source, StoragePanelViewModel dest, string targetPath, CancellationToken ct) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");

    internal void EnqueueLocalUpload(string[] files, StoragePanelViewModel panel, string targetPath, CancellationToken ct) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
}
