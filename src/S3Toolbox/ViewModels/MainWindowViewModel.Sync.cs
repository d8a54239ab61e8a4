namespace S3Toolbox.ViewModels;

public partial class MainWindowViewModel
{
    private void SyncLeftToRight() => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
    private void SyncRightToLeft() => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
    private Task OpenSyncProfilesAsync() => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
}
