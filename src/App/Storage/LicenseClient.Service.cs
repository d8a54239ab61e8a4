using App.Core;

namespace App.Storage
{
    public partial class LicenseClient
    {
        public DateTimeOffset? ExpiresAt => _claims?.ExpiresAt;

        public event EventHandler LicenseChanged
        {
            add => _licenseChanged += value;
            remove => _licenseChanged -= value;
        }

        private void LoadFromDisk() => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
        private void UpdateStatus(bool raise) => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
        private Task RevalidateAsync() => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
        public Task RefreshAsync() => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
        public Task<ActivationResult> ValidateAsync(string licenseKey) => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
        public Task<ActivationResult> ActivateAsync(string licenseKey, string email) => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
        public Task DeactivateAsync() => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
        public Task ReloadCachedAsync() => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
    }
}
