using System.Windows.Input;
using App.Core;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class ActivateLicenseViewModel
{
    private void D() => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
}

public partial class BucketPropertiesViewModel
{
    public BucketPropertiesViewModel(IObjectMetadataStore store, string connectionId, string bucketName) => throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
    private void D() => throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
}

public partial class BucketSizeViewModel
{
    public BucketSizeViewModel(IStorageOperations storage, ConnectionProfile profile, string bucketName) => throw new NotImplementedException("Cloud providers: Amazon/custom S3, Azure Blob, Google Cloud Storage, with signed links, bucket size and bucket properties");
}

public partial class CredentialsViewModel
{
    public CredentialsViewModel(IConnectionCatalog catalog) => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    private void E() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    private Task c() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
}

public partial class EditCredentialsViewModel
{
    private Task LoadAwsProfilesAsync() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    private Task LoadAzureIdentitiesAsync() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    private Task LoadGcsProjectsAsync() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    private Task SaveAsync() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    private Task TestConnectionAsync() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
}

public partial class SettingsViewModel
{
    public SettingsViewModel(IProfileStore profileStore, IThemeService themeService, ITransferQueue transferQueue, ILicenseService licenseService) => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
    private Task SaveAsync() => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
    private void Reset() => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
}

public partial class SyncPreviewViewModel
{
    public Action CloseAction { get => _requestClose; set => _requestClose = value; }
    private void Rescan() => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
    private void ReSummarize() => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
}

public partial class SyncProgressViewModel
{
    public SyncProgressViewModel(TransferJob transfer) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
    public string Remaining => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
    public string Elapsed => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
}
