/*
 * Backs a license activation form holding the key, a busy flag and an error message. Activation is
 * offered only while the form is not busy and the key holds non-whitespace text. Running the
 * command calls Activate.
 */
using System;
using System.Windows.Input;
using App.Core;

namespace S3Toolbox.ViewModels;

public partial class ActivateLicenseViewModel : ObservableObject
{
    private readonly ILicenseService licenseService;
    private string licenseKey;
    private bool isBusy;
    private string errorMessage;
    private readonly ICommand activateCommand;
    private EventHandler licenseActivated;

    /// <summary>
    /// Requery is raised only when SetField reports a change, so the command's enabled state
    /// follows edits to the key and the busy flag.
    /// </summary>
    public string LicenseKey { get => licenseKey; set { if (SetField(ref licenseKey, value)) CommandManager.InvalidateRequerySuggested(); } }
    public bool IsBusy { get => isBusy; set { if (SetField(ref isBusy, value)) CommandManager.InvalidateRequerySuggested(); } }
    public string ErrorMessage { get => errorMessage; set => SetField(ref errorMessage, value); }
    public ICommand ActivateCommand => activateCommand;

    private bool CanActivate() => !IsBusy && !string.IsNullOrWhiteSpace(LicenseKey);
    private void ExecuteActivate(object parameter) => Activate();
    private bool CanExecuteActivate(object parameter) => CanActivate();
}
