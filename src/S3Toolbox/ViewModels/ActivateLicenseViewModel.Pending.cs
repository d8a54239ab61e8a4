using System.Windows.Input;
using App.Core;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class ActivateLicenseViewModel
{
    private void D() => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
}
