using System.Windows.Input;
using App.Core;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class CredentialsViewModel
{
    public CredentialsViewModel(IConnectionCatalog catalog) => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    private void E() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    private Task c() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
}
