/*
 * Exposes application settings for editing, with transfer limits shown through display properties.
 * When the license status puts transfers in the locked state, the getters report fixed values (1
 * concurrent transfer, 150 KB/s, not unlimited) while the setters still write the stored settings.
 * Speeds are stored in bytes per second, with 0 meaning unlimited, and are shown in KB/s.
 */
using System.Windows.Input;
using App.Core;
using App.Resources;
using App.Transfers;

namespace S3Toolbox.ViewModels
{
    public partial class SettingsViewModel : ObservableObject
    {
        private readonly IProfileStore _profileStore;
        private readonly ITransferQueue _transferQueue;
        private readonly ILicenseService _licenseService;
        private AppSettings _settings;
        private bool _isLoading;
        private EventHandler? _restartRequired;
        private readonly ICommand _saveCommand;
        private readonly ICommand _resetCommand;

        public bool IsTransferSettingsLocked => TransferLimits.IsUnlimitedMode(_licenseService.Status);
        public string TransferLockedMessage => TransferLimits.GetLockedMessage(_licenseService.Status);

        public AppSettings Settings => _settings;

        public int MaxConcurrentTransfersDisplay
        {
            // Reads 1 whenever locked, even though the setter keeps writing the stored count.
            get => IsTransferSettingsLocked ? 1 : Settings.MaxConcurrentTransfers;
            set
            {
                Settings.MaxConcurrentTransfers = value;
                OnPropertyChanged(nameof(MaxConcurrentTransfersDisplay));
            }
        }

        public bool IsUploadUnlimited
        {
            get => !IsTransferSettingsLocked && Settings.MaxUploadBytesPerSecond == 0;
            set
            {
                // Turning unlimited off stores 1048576 bytes/s, which UploadSpeedKBps reads as
                // 1024, so the KB/s value is announced as well.
                Settings.MaxUploadBytesPerSecond = value ? 0 : 1048576;
                OnPropertyChanged(nameof(IsUploadUnlimited));
                OnPropertyChanged(nameof(UploadSpeedKBps));
            }
        }

        public long UploadSpeedKBps
        {
            // Integer division drops the remainder, so 1500 bytes/s shows as 1.
            get => IsTransferSettingsLocked ? 150 : Settings.MaxUploadBytesPerSecond / 1024;
            set
            {
                // Values below 1 are raised to 1, so this setter can never store 0 (unlimited); an
                // input of 500 stores 512000.
                Settings.MaxUploadBytesPerSecond = Math.Max(1, value) * 1024;
                OnPropertyChanged(nameof(UploadSpeedKBps));
            }
        }

        public bool IsDownloadUnlimited
        {
            get => !IsTransferSettingsLocked && Settings.MaxDownloadBytesPerSecond == 0;
            set
            {
                Settings.MaxDownloadBytesPerSecond = value ? 0 : 1048576;
                OnPropertyChanged(nameof(IsDownloadUnlimited));
                OnPropertyChanged(nameof(DownloadSpeedKBps));
            }
        }

        public long DownloadSpeedKBps
        {
            get => IsTransferSettingsLocked ? 150 : Settings.MaxDownloadBytesPerSecond / 1024;
            set
            {
                Settings.MaxDownloadBytesPerSecond = Math.Max(1, value) * 1024;
                OnPropertyChanged(nameof(DownloadSpeedKBps));
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetField(ref _isLoading, value, StringTable.GetString311());
        }

        public ICommand SaveCommand => _saveCommand;
        public ICommand ResetCommand => _resetCommand;

        /// <summary>
        /// SaveAsync is started without awaiting, so the command returns before saving finishes.
        /// </summary>
        private void ExecuteSave(object? p)
        {
            SaveAsync();
        }

        private void ExecuteReset(object? p)
        {
            Reset();
        }
    }
}
