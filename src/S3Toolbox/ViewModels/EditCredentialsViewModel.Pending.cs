using System.Windows.Input;
using App.Core;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class EditCredentialsViewModel
{
    private Task LoadAwsProfilesAsync() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    private Task LoadAzureIdentitiesAsync() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    private Task LoadGcsProjectsAsync() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    private Task SaveAsync() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    private Task TestConnectionAsync() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
}
