using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text.Json;
using App.Core;
using App.Resources;
using App.Transfers;

namespace App.Storage
{
    public partial class LicenseClient
    {
        private const string InvalidKeyMessage = "The license key is not valid.";

        public DateTimeOffset? ExpiresAt => _claims?.ExpiresAt;

        public event EventHandler LicenseChanged
        {
            add => _licenseChanged += value;
            remove => _licenseChanged -= value;
        }

        /// <summary>
        /// Reads the protected record and verifies its key. A record that cannot be read or whose
        /// key does not verify is deleted, so the client starts unlicensed.
        /// </summary>
        private void LoadFromDisk()
        {
            _record = null!;
            _claims = null;
            _stale = false;
            if (File.Exists(_licensePath))
            {
                try
                {
                    var record = ReadRecord();
                    if (record?.LicenseKey is { } key && TryVerifyLicense(key, out var claims, SigningKeys.PublicKey))
                    {
                        _record = record;
                        _claims = claims;
                    }
                    else
                    {
                        DeleteLicenseFile();
                    }
                }
                catch (Exception ex) when (ex is FormatException or CryptographicException or JsonException)
                {
                    DeleteLicenseFile();
                }
            }

            UpdateStatus(false);
            if (_claims is not null)
            {
                StartRevalidationTimer();
            }
        }

        /// <summary>
        /// Recomputes <see cref="Status" /> from the verified claims, the record and the clock. A
        /// trial is the tier that MainWindow.ShowTierNotice tells apart; a server refusal counts
        /// as revoked.
        /// </summary>
        private void UpdateStatus(bool raise)
        {
            var isTrial = _claims is not null && _claims.Tier == StringTable.GetString9();
            Status = ComputeStatus(_claims is null ? null : _record?.LicenseKey, _claims?.ExpiresAt, _stale,
                _record?.LastValidatedAt, DateTimeOffset.UtcNow, AppConstants.LongExpiry, isTrial);
            if (raise)
            {
                _licenseChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private async Task RevalidateAsync()
        {
            if (_record?.LicenseKey is { } key)
            {
                await ValidateAsync(key);
            }
        }

        public Task RefreshAsync() => RevalidateAsync();

        /// <summary>
        /// Checks a key with the server. For the key in use, success renews the last validation,
        /// a refusal marks the record stale and no answer keeps the last state, within
        /// ComputeStatus's offline grace for trials.
        /// </summary>
        public async Task<ActivationResult> ValidateAsync(string licenseKey)
        {
            if (!TryVerifyLicense(licenseKey, out var claims, SigningKeys.PublicKey))
            {
                return ActivationResult.Failed(InvalidKeyMessage);
            }

            var record = _record;
            var current = record is not null && record.LicenseKey == licenseKey;
            ActivationResult result;
            try
            {
                using var response = await PostAsync("validate", new ValidateRequest(claims!.LicenseId, MachineInfo.GetFingerprint()));
                // A licence removed or replaced while the request ran is left alone.
                current = current && ReferenceEquals(record, _record);
                if (response.IsSuccessStatusCode)
                {
                    if (current)
                    {
                        record.LastValidatedAt = DateTimeOffset.UtcNow;
                        _stale = false;
                        SaveRecord(record);
                    }
                    result = ActivationResult.Succeeded();
                }
                else
                {
                    // A client error is the server refusing this licence on this machine.
                    if (current && (int)response.StatusCode is >= 400 and < 500)
                    {
                        _stale = true;
                    }
                    result = ActivationResult.Failed(await ReadErrorAsync(response));
                }
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
            {
                result = ActivationResult.Failed(ex.Message);
            }

            if (current && ReferenceEquals(record, _record))
            {
                UpdateStatus(true);
            }
            return result;
        }

        /// <summary>
        /// The key is verified here before the server is asked. The activation request carries no
        /// email, so <paramref name="email" /> is not sent.
        /// </summary>
        public async Task<ActivationResult> ActivateAsync(string licenseKey, string email)
        {
            licenseKey = licenseKey.Trim();
            if (!TryVerifyLicense(licenseKey, out var claims, SigningKeys.PublicKey))
            {
                return ActivationResult.Failed(InvalidKeyMessage);
            }

            try
            {
                using var response = await PostAsync("activate", new ActivateRequest(licenseKey, MachineInfo.GetFingerprint(), MachineInfo.MachineLabel));
                if (!response.IsSuccessStatusCode)
                {
                    return ActivationResult.Failed(await ReadErrorAsync(response));
                }
                var activation = await response.Content.ReadFromJsonAsync<ActivateResponse>(_jsonOptions);
                ApplyActivation(licenseKey, activation!.token, claims!);
                return ActivationResult.Succeeded();
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or JsonException)
            {
                return ActivationResult.Failed(ex.Message);
            }
        }

        /// <summary>
        /// Asks the server for a trial key for this machine and activates it.
        /// </summary>
        public async Task<ActivationResult> StartTrialAsync(string customerName, string customerEmail)
        {
            try
            {
                using var response = await PostAsync("trial", new TrialRequest(MachineInfo.GetFingerprint(), MachineInfo.MachineLabel, customerName, customerEmail));
                if (!response.IsSuccessStatusCode)
                {
                    return ActivationResult.Failed(await ReadErrorAsync(response));
                }
                var trial = await response.Content.ReadFromJsonAsync<TrialResponse>(_jsonOptions);
                if (trial?.key is null || !TryVerifyLicense(trial.key, out var claims, SigningKeys.PublicKey))
                {
                    return ActivationResult.Failed(InvalidKeyMessage);
                }
                ApplyActivation(trial.key, trial.token, claims!);
                return ActivationResult.Succeeded();
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or JsonException)
            {
                return ActivationResult.Failed(ex.Message);
            }
        }

        /// <summary>
        /// Frees this machine's activation on the server when it answers; the local licence is
        /// removed either way.
        /// </summary>
        public async Task DeactivateAsync()
        {
            if (_record?.LicenseKey is { } key)
            {
                try
                {
                    using var response = await PostAsync("deactivate", new DeactivateRequest(key, MachineInfo.GetFingerprint()));
                }
                catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
                {
                }
            }

            _revalidationTimer?.Dispose();
            _revalidationTimer = null;
            DeleteLicenseFile();
            _record = null!;
            _claims = null;
            _stale = false;
            UpdateStatus(true);
        }

        public Task ReloadCachedAsync()
        {
            LoadFromDisk();
            _licenseChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        private Task<HttpResponseMessage> PostAsync<T>(string path, T request) =>
            Http.PostAsJsonAsync(AppConstants.ApiBaseUrl + "/" + path, request, _jsonOptions);

        private static async Task<string> ReadErrorAsync(HttpResponseMessage response)
        {
            try
            {
                var error = JsonSerializer.Deserialize<ErrorResponse>(await response.Content.ReadAsStringAsync());
                if (!string.IsNullOrWhiteSpace(error?.error))
                {
                    return error.error;
                }
            }
            catch (JsonException)
            {
            }
            return $"The license server answered {(int)response.StatusCode} {response.ReasonPhrase}.";
        }
    }
}
