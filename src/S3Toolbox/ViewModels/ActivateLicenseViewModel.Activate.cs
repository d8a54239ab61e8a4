using App.Core;

namespace S3Toolbox.ViewModels;

public partial class ActivateLicenseViewModel
{
    public ActivateLicenseViewModel(ILicenseService licenseService)
    {
        this.licenseService = licenseService;
        activateCommand = new RelayCommand(ExecuteActivate, CanExecuteActivate);
    }

    /// <summary>
    /// Raised once the service has activated the key.
    /// </summary>
    public event EventHandler LicenseActivated
    {
        add => licenseActivated += value;
        remove => licenseActivated -= value;
    }

    /// <summary>
    /// Activates the typed key. The command stays disabled while the request runs; a failure
    /// shows the service's message and leaves the dialog open.
    /// </summary>
    private async void Activate()
    {
        IsBusy = true;
        ErrorMessage = string.Empty;
        try
        {
            var result = await licenseService.ActivateAsync(LicenseKey, string.Empty);
            if (result.Success)
            {
                licenseActivated?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                ErrorMessage = result.ErrorMessage ?? "The license could not be activated.";
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = ex.Message;
        }
        finally
        {
            IsBusy = false;
        }
    }
}
