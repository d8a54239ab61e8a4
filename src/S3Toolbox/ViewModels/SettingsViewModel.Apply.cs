using App.Core;
using App.Transfers;
using S3Toolbox.Services;

namespace S3Toolbox.ViewModels;

public partial class SettingsViewModel
{
    private readonly IThemeService _themeService;

    /// <summary>
    /// The settings as last loaded or saved, to tell which saved changes wait for a restart.
    /// </summary>
    private AppSettings _savedSettings;

    /// <summary>
    /// The form shows the defaults until the saved settings have been read.
    /// </summary>
    public SettingsViewModel(IProfileStore profileStore, IThemeService themeService, ITransferQueue transferQueue, ILicenseService licenseService)
    {
        _profileStore = profileStore;
        _themeService = themeService;
        _transferQueue = transferQueue;
        _licenseService = licenseService;
        _settings = new AppSettings();
        _savedSettings = _settings.Clone();
        _saveCommand = new RelayCommand(ExecuteSave);
        _resetCommand = new RelayCommand(ExecuteReset);
        _ = LoadAsync();
    }

    /// <summary>
    /// Raised after a save that changed the chunk size or the retry count: the transfer queue has
    /// no setter for them, so they apply once the program starts again.
    /// </summary>
    public event EventHandler? RestartRequired
    {
        add => _restartRequired += value;
        remove => _restartRequired -= value;
    }

    private async Task LoadAsync()
    {
        IsLoading = true;
        try
        {
            _settings = await _profileStore.LoadProfileAsync();
            _savedSettings = _settings.Clone();
            OnPropertyChanged(string.Empty);
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Saves, then hands the saved limits to the queue, which holds them to what the licence
    /// status in force allows (TransferLimits.Create), and applies the theme.
    /// </summary>
    private async Task SaveAsync()
    {
        AppSettings settings = _settings.Clone();
        await _profileStore.SaveProfileAsync(settings);
        _transferQueue.SetConcurrency(settings.MaxConcurrentTransfers);
        _transferQueue.SetBandwidthLimit(settings.MaxUploadBytesPerSecond, settings.MaxDownloadBytesPerSecond);
        await _themeService.SetThemeAsync(ThemeService.Resolve(settings.Theme));
        bool restart = settings.ChunkSizeBytes != _savedSettings.ChunkSizeBytes || settings.MaxRetries != _savedSettings.MaxRetries;
        _savedSettings = settings;
        if (restart)
        {
            _restartRequired?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Puts the form back to the defaults; the panel locations and the trial-offer choice, which
    /// the form does not show, are kept. Nothing is saved until Save.
    /// </summary>
    private void Reset()
    {
        _settings = new AppSettings
        {
            LastLeftPanelLocation = _settings.LastLeftPanelLocation,
            LastRightPanelLocation = _settings.LastRightPanelLocation,
            DontShowTrialOfferAgain = _settings.DontShowTrialOfferAgain
        };
        OnPropertyChanged(string.Empty);
    }
}
