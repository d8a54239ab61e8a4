using App.Core;

namespace App.Transfers2;

public partial class SettingsStore
{
    public Task<AppSettings> LoadProfileAsync() => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
    public Task SaveProfileAsync(AppSettings settings) => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
    public Task ClearProfileAsync() => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
}
