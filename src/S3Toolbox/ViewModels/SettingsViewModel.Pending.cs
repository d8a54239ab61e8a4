using System.Windows.Input;
using App.Core;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class SettingsViewModel
{
    public SettingsViewModel(IProfileStore profileStore, IThemeService themeService, ITransferQueue transferQueue, ILicenseService licenseService) => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
    private Task SaveAsync() => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
    private void Reset() => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
}
