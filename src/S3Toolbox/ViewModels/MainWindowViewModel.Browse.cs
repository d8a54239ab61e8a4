using App.Core;
using App.Resources;

namespace S3Toolbox.ViewModels;

public partial class MainWindowViewModel
{
    private void RefreshBoth()
    {
        foreach (var panel in new[] { _leftPanel, _rightPanel })
        {
            if (panel.RefreshCommand.CanExecute(null))
                panel.RefreshCommand.Execute(null);
        }
    }

    /// <summary>
    /// Reloads the saved connections into the pickers. Entries still saved are updated in place,
    /// so a panel showing one keeps it; the built-in local-computer entry always stays.
    /// </summary>
    private async Task RefreshCredentialsAsync()
    {
        var saved = (await _connectionCatalog.GetConnectionsAsync()).ToList();

        if (!_availableCredentials.Any(c => c.IsLocal))
            _availableCredentials.Insert(0, new ConnectionProfile { Id = StringTable.GetString138(), Name = StringTable.GetLocalProfileName(), IsLocal = true });
        foreach (var stale in _availableCredentials.Where(c => !c.IsLocal && !saved.Any(s => s.Id == c.Id)).ToList())
            _availableCredentials.Remove(stale);
        foreach (var profile in saved)
        {
            var shown = _availableCredentials.FirstOrDefault(c => !c.IsLocal && c.Id == profile.Id);
            if (shown == null)
                _availableCredentials.Add(profile);
            else
                CopyCredentialFields(shown, profile);
        }
        // Names may have changed, so the sorted view is rebuilt.
        _availableCredentialsView.Refresh();
    }

    /// <summary>
    /// Start-up: loads the connections, then reopens each panel's last location when the settings
    /// ask for it.
    /// </summary>
    public async Task LoadAsync()
    {
        await RefreshCredentialsAsync();
        var settings = await _profileStore.LoadProfileAsync();
        if (!settings.RememberLastLocation) return;
        await _leftPanel.RestoreLocationAsync(settings.LastLeftPanelLocation, _availableCredentials);
        await _rightPanel.RestoreLocationAsync(settings.LastRightPanelLocation, _availableCredentials);
    }

    /// <summary>
    /// Keeps both panels' locations in the settings for the next start.
    /// </summary>
    public async Task SaveLocationsAsync()
    {
        var settings = await _profileStore.LoadProfileAsync();
        settings.LastLeftPanelLocation = _leftPanel.GetLocation();
        settings.LastRightPanelLocation = _rightPanel.GetLocation();
        await _profileStore.SaveProfileAsync(settings);
    }
}
