using System.Windows.Input;
using App.Core;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class SyncPreviewViewModel
{
    public Action CloseAction { get => _requestClose; set => _requestClose = value; }
    private void Rescan() => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
    private void ReSummarize() => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
}
