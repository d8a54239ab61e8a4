using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using App.Core;
using App.Resources;
using App.Transfers;

namespace App.Storage
{
    public partial class LicenseClient : ILicenseService
    {
        private const string LicenseFileName = "license.dat";

        private readonly string _licensePath;
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        private readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions { PropertyNamingPolicy = null };

        private LicenseRecord _record;
        private LicenseData? _claims;
        private bool _stale;
        private SlotKind _status;
        private EventHandler? _licenseChanged;
        private Timer? _revalidationTimer;

        public SlotKind Status
        {
            get => _status;
            private set => _status = value;
        }

        public string? LicenseId => _claims?.LicenseId;

        public string? Tier => _claims?.Tier;

        /// <summary>The set of feature keys currently enabled by the license.</summary>
        public IReadOnlySet<string> EnabledFeatures
        {
            get
            {
                // Features are granted only for the two active statuses, and they consist of just
                // the tier name. Every other status yields an empty set.
                if (Status is SlotKind.Secondary or SlotKind.Tertiary
                    && _claims is not null)
                {
                    return new HashSet<string> { _claims.Tier };
                }

                return new HashSet<string>();
            }
        }

        public LicenseClient()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.GetString538());
            // The folder is created on first run so that later writes of the licence file do not
            // fail.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            _licensePath = Path.Combine(folder, StringTable.GetString543());
            LoadFromDisk();
        }

        private void ApplyActivation(string licenseKey, string activationToken, LicenseData claims)
        {
            _record = new LicenseRecord
            {
                LicenseKey = licenseKey,
                ActivationToken = activationToken,
                LastValidatedAt = DateTimeOffset.UtcNow
            };

            // The claims and the stale flag are set before UpdateStatus runs, so the status is
            // computed from the new activation rather than the old one.
            _claims = claims;
            _stale = false;
            SaveRecord(_record);
            UpdateStatus(true);
            StartRevalidationTimer();
        }

        /// <summary>
        /// Remove the local license file.
        /// </summary>
        private void DeleteLicenseFile()
        {
            if (File.Exists(_licensePath))
            {
                File.Delete(_licensePath);
            }
        }

        /// <summary>
        /// Pure decision logic: given the claims from a verified license
        /// file and the current time, which <see cref="T:App.Transfers.SlotKind" /> does the user
        /// have? Kept static and side-effect-free so it can be tested
        /// without the licensing server.
        /// </summary>
        /// <param name="licenseKey">The raw license key; null means none is present.</param>
        /// <param name="expiresAt">Subscription period end, or null if perpetual.</param>
        /// <param name="revoked">True if the server has marked the license revoked.</param>
        /// <param name="lastValidatedAt">When we last confirmed with the server.</param>
        /// <param name="now">The wall-clock time to evaluate against (injectable for tests).</param>
        /// <param name="offlineGrace">How long a trial stays usable without revalidation.</param>
        /// <param name="isTrial">
        /// True when the claims describe a trial. Only trials are subject to
        /// the <paramref name="offlineGrace" /> window.
        /// </param>
        internal static SlotKind ComputeStatus(string? licenseKey, DateTimeOffset? expiresAt, bool revoked, DateTimeOffset? lastValidatedAt,
            DateTimeOffset now, TimeSpan offlineGrace, bool isTrial)
        {
            // The checks run in priority order: no key, then revoked, then expired, then lapsed
            // trial. A revoked licence therefore reports revoked even if it has also expired, and
            // moving a check changes which status wins.
            if (licenseKey is null)
            {
                return SlotKind.Primary;
            }

            if (revoked)
            {
                return SlotKind.Quinary;
            }

            // A null expiry means perpetual and never expires here. The comparison is strict, so a
            // licence whose expiry equals now is still treated as unexpired.
            if (expiresAt is { } dateTimeOffset && dateTimeOffset < now)
            {
                return SlotKind.Quaternary;
            }

            // Only trials go stale offline; a trial whose last check was longer ago than
            // offlineGrace is lapsed even before its expiry. With a 7-day grace, a trial last
            // checked 8 days ago counts as lapsed, while one checked 6 days ago passes on to the
            // trial check below.
            if (isTrial && lastValidatedAt is { } dateTimeOffset2 && now - dateTimeOffset2 > offlineGrace)
            {
                return SlotKind.Senary;
            }

            // A trial in force is Secondary and any other valid licence Tertiary.
            if (!isTrial)
            {
                return SlotKind.Tertiary;
            }

            return SlotKind.Secondary;
        }

        private void StartRevalidationTimer()
        {
            // The ??= assignment means repeated activations reuse a single timer. Each timer tick
            // starts a revalidation without awaiting it.
            _revalidationTimer ??= new Timer(OnTimer, null, AppConstants.DayExpiry, AppConstants.DayExpiry);
        }

        /// <summary>
        /// Verify the signature over the claims segment of a license key
        /// against the baked-in public key, and decode the claims. Pure.
        /// </summary>
        internal static bool TryVerifyLicense(string licenseKey, out LicenseData? claims, [Optional] string publicKeyB64)
        {
            claims = null;
            // A key must have exactly two dot-separated parts, the encoded claims and the
            // signature. Any other count is rejected before any crypto work is done.
            var array = licenseKey.Split('.');
            if (array.Length != 2)
            {
                return false;
            }

            try
            {
                using var ecDsa = ECDsa.Create();
                ecDsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKeyB64 ?? StringTable.GetString544()), out _);
                var data = Encoding.UTF8.GetBytes(array[0]);
                var signature = Base64UrlDecode(array[1]);
                // The signature covers the first segment exactly as written in the key, before any
                // decoding. Re-encoding the claims would change the bytes and break verification.
                if (!ecDsa.VerifyData(data, signature, HashAlgorithmName.SHA256, DSASignatureFormat.Rfc3279DerSequence))
                {
                    return false;
                }

                var json = Encoding.UTF8.GetString(Base64UrlDecode(array[0]));
                claims = JsonSerializer.Deserialize<LicenseData>(json);
                // Deserialising the JSON literal "null" yields a null claims object, so a success
                // result always comes with non-null claims.
                return claims is not null;
            }
            catch
            {
                return false;
            }
        }

        internal static byte[] Base64UrlDecode(string value)
        {
            var text = value.Replace('-', '+').Replace('_', '/');
            // Base64url drops the trailing padding, so it is restored from the length mod 4. For
            // example, 6 characters leaves a remainder of 2 and needs two pad characters. A
            // remainder of 1 can never be valid and is left for FromBase64String to reject.
            switch (text.Length % 4)
            {
                case 2:
                    text += StringTable.GetString545();
                    break;
                case 3:
                    text += StringTable.GetString546();
                    break;
            }

            return Convert.FromBase64String(text);
        }

        private void SaveRecord(LicenseRecord record)
        {
            var s = JsonSerializer.Serialize(record);
            // The record is encrypted with DPAPI under the current user scope, so the file cannot
            // be read by another Windows account or on another machine.
            var bytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(s), null, DataProtectionScope.CurrentUser);
            SafeFileWriter.WriteAndReplace(_licensePath, Convert.ToBase64String(bytes));
        }

        private LicenseRecord? ReadRecord()
        {
            // This throws when the file is missing, holds invalid base64, or was encrypted by
            // another user, so callers must handle those failures.
            var bytes = Convert.FromBase64String(File.ReadAllText(_licensePath));
            var bytes2 = ProtectedData.Unprotect(bytes, null, DataProtectionScope.CurrentUser);
            return JsonSerializer.Deserialize<LicenseRecord>(Encoding.UTF8.GetString(bytes2));
        }

        private void OnTimer(object? state)
        {
            state = RevalidateAsync();
        }

        private record ActivateRequest(
            [property: JsonPropertyName("license_key")] string license_key,
            [property: JsonPropertyName("fingerprint")] string fingerprint,
            [property: JsonPropertyName("machine_label")] string machine_label);

        private record ActivateResponse(string token);

        private record TrialRequest(
            [property: JsonPropertyName("fingerprint")] string fingerprint,
            [property: JsonPropertyName("machine_label")] string machine_label,
            [property: JsonPropertyName("customer_name")] string customer_name,
            [property: JsonPropertyName("customer_email")] string customer_email);

        private record TrialResponse(string key, string token);

        private record ValidateRequest(
            [property: JsonPropertyName("license_id")] string license_id,
            [property: JsonPropertyName("fingerprint")] string fingerprint);

        private record DeactivateRequest(
            [property: JsonPropertyName("license_key")] string license_key,
            [property: JsonPropertyName("fingerprint")] string fingerprint);

        private record ErrorResponse(string error);
    }
}
