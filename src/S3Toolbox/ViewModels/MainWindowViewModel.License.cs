using System.Windows;
using App.Core;
using App.Transfers;
using S3Toolbox.Views;

namespace S3Toolbox.ViewModels;

/// <summary>
/// The licence menu: enter a key, remove the licence, and the trial offer.
/// </summary>
public partial class MainWindowViewModel
{
    /// <summary>Open the licence key dialog (menu item <see cref="LicenseMenuTexts.EnterLicenseKeyText" />).</summary>
    public RelayCommand EnterLicenseKeyCommand => field ??= new RelayCommand(_ => OpenActivateLicense());

    /// <summary>Remove the licence from this device after a confirmation (<see cref="LicenseMenuTexts.RemoveLicenseText" />).</summary>
    public RelayCommand RemoveLicenseCommand => field ??= new RelayCommand(_ => _ = RemoveLicenseAsync(), _ => _licenceService.Status != SlotKind.Primary);

    /// <summary>Offer a trial; only while <see cref="CanStartTrial" />.</summary>
    public RelayCommand StartTrialCommand => field ??= new RelayCommand(_ => _ = RunTrialOfferAsync(), _ => CanStartTrial);

    private void OpenActivateLicense()
    {
        var viewModel = new ActivateLicenseViewModel(_licenceService);
        var window = new ActivateLicenseWindow(viewModel) { Owner = Application.Current.MainWindow };
        viewModel.LicenseActivated += (_, _) => window.DialogResult = true;
        window.ShowDialog();
    }

    private async Task RemoveLicenseAsync()
    {
        if (AlertDialog.Show("Remove License", "Remove the license from this device? The app goes back to its unlicensed limits.",
                AlertKind.Warning, Application.Current.MainWindow, true, "Remove", "Cancel"))
        {
            await _licenceService.DeactivateAsync();
        }
    }

    /// <summary>
    /// At start an unlicensed copy offers the trial, unless the user asked not to see it again.
    /// </summary>
    internal async Task OfferTrialAtStartAsync()
    {
        if (CanStartTrial && !(await _profileStore.LoadProfileAsync()).DontShowTrialOfferAgain)
        {
            await RunTrialOfferAsync();
        }
    }

    /// <summary>
    /// TrialOfferWindow chooses between the trial and a licence key; the trial then asks for a
    /// name and email in TrialDetailsWindow. A ticked "don't show again" is saved however the
    /// offer closed.
    /// </summary>
    private async Task RunTrialOfferAsync()
    {
        var owner = Application.Current.MainWindow;
        var offer = new TrialOfferWindow { Owner = owner };
        var chosen = offer.ShowDialog() == true;
        if (offer.DontShowAgain)
        {
            var settings = await _profileStore.LoadProfileAsync();
            if (!settings.DontShowTrialOfferAgain)
            {
                settings.DontShowTrialOfferAgain = true;
                await _profileStore.SaveProfileAsync(settings);
            }
        }

        if (!chosen)
        {
            return;
        }
        if (!offer.StartTrial)
        {
            OpenActivateLicense();
            return;
        }

        var details = new TrialDetailsWindow { Owner = owner };
        if (details.ShowDialog() != true)
        {
            return;
        }
        var result = await _licenceService.StartTrialAsync(details.CustomerName, details.CustomerEmail);
        if (!result.Success)
        {
            AlertDialog.ShowError(result.ErrorMessage ?? "The trial could not be started.", "Trial", owner);
        }
    }
}
