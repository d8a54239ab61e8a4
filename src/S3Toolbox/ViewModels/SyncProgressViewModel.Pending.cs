using System.Windows.Input;
using App.Core;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class SyncProgressViewModel
{
    public SyncProgressViewModel(TransferJob transfer) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
    public string Remaining => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
    public string Elapsed => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
}
