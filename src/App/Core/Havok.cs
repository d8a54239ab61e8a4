/*
 * Declares the contracts and enumerations that the rest of the application codes against: explorer
 * views and listings, stores for profiles, bookmarks, connections and metadata, storage and
 * transfer operations, licensing, theming and a REST client. Every interface member here is
 * abstract and the only concrete value is one string constant, so ordering, caching and shared
 * state all belong to implementations. Nullable reference checking is enabled, so reference
 * parameters without a question mark are non-null to the compiler; ListObjectsAsync's prefix is
 * the only nullable reference parameter.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using App.Transfers;
using S3Toolbox.Services.Interfaces;

namespace App.Core
{
    public interface IExplorerView
    {
        ConnectionProfile CurrentCredentials { get; }
        /// <summary>
        /// Bucket and path are settable here but read-only on IPathContext, so code holding only
        /// the path context cannot move the view without going through NavigateAsync.
        /// </summary>
        string CurrentBucket { get; set; }
        string CurrentPath { get; set; }
        bool IsLoading { get; set; }
        bool SupportsPagination { get; }
        /// <summary>
        /// Write-only, so callers can set the title but cannot read it back from the view.
        /// </summary>
        string PanelTitle { set; }
        void ShowItems(IEnumerable<FileEntry> items);
        int GetItemCount();
        void Refresh();
        void NavigateUp();
        IEnumerable<FileEntry> FilterItems(IEnumerable<FileEntry> items);
        /// <summary>
        /// The returned string has the same type as the continuationToken argument, so a caller can
        /// feed one page's result into the next request.
        /// </summary>
        Task<(IEnumerable<FileEntry>, string)> LoadPageAsync(string prefix, int pageSize, string continuationToken);
        /// <summary>
        /// Gives view code direct access to the queue without a separate dependency.
        /// </summary>
        ITransferQueue TransferService { get; }
    }

    public interface IObjectListing
    {
        bool SupportsPagination { get; }
        IEnumerable<FileEntry> GetItems();
        void ShowItems(IEnumerable<FileEntry> items);
        Task ReloadAsync();
    }

    public interface IObjectMetadataStore
    {
        Task<CustomDomainSettings> GetMetadataAsync(string bucket, string key);
        Task SetMetadataAsync(string bucket, string key, CustomDomainSettings settings);
    }

    public interface ILicenseService
    {
        string LicenseId { get; }
        string Tier { get; }
        SlotKind Status { get; }
        DateTimeOffset? ExpiresAt { get; }
        IReadOnlySet<string> EnabledFeatures { get; }
        /// <summary>
        /// Uses the non-generic EventHandler, so subscribers get no payload and must re-read Tier,
        /// Status, ExpiresAt or EnabledFeatures after the event.
        /// </summary>
        event EventHandler LicenseChanged;
        Task RefreshAsync();
        Task<ActivationResult> ValidateAsync(string licenseKey);
        Task<ActivationResult> ActivateAsync(string licenseKey, string email);
        Task<ActivationResult> StartTrialAsync(string customerName, string customerEmail);
        Task DeactivateAsync();
        Task ReloadCachedAsync();
    }

    public interface IProfileStore
    {
        Task<AppSettings> LoadProfileAsync();
        Task SaveProfileAsync(AppSettings settings);
        Task ClearProfileAsync();
    }

    public interface IBookmarkStore
    {
        Task<IReadOnlyList<SyncPairProfile>> LoadBookmarksAsync();
        Task AddBookmarkAsync(SyncPairProfile bookmark);
        Task RemoveBookmarkAsync(string id);
    }

    public interface IAccountInfoProvider
    {
        Task<UpdateInfo> GetAccountInfoAsync(CancellationToken cancellationToken = default);
    }

    public interface IPathContext
    {
        ConnectionProfile CurrentCredentials { get; }
        string CurrentBucket { get; }
        string CurrentPath { get; }
        /// <summary>
        /// Duplicated on IPathCapabilities; both exist so consumers can depend on either interface
        /// alone.
        /// </summary>
        char PathSeparator { get; }
        bool StripDrivePrefix { get; }
        string NormalizePath(string path);
        Task SwitchAccountAsync(ConnectionProfile profile);
        Task NavigateAsync(string bucket, string path);
    }

    public interface IPathCapabilities
    {
        char PathSeparator { get; }
        bool SupportsPagination { get; }
        bool StripDrivePrefix { get; }
        bool ShowFolderModifiedDate { get; }
        string EscapeName(string name);
        string UnescapeName(string name);
        string CombinePath(string basePath, string folder, string name);
        string CombinePathWithRoot(string root, string basePath, string folder, string name);
        /// <summary>
        /// Storage and profile are passed on every call, so an implementation of this interface
        /// needs no stored storage or credentials of its own.
        /// </summary>
        Task EnsureFolderAsync(IStorageOperations storage, ConnectionProfile profile, string bucket, string path);
        Task<(IEnumerable<FileEntry>, string)> ListPageAsync(IStorageOperations storage, ConnectionProfile profile, string bucket, string prefix, int pageSize, string token);
    }

    public interface IShareLinkGenerator
    {
        Task<string> CreatePresignedUrlAsync(ConnectionProfile profile, string key, CancellationToken cancellationToken = default);
    }

    public interface IConnectionCatalog
    {
        Task<IEnumerable<ConnectionProfile>> GetConnectionsAsync();
        Task<ConnectionProfile> GetConnectionAsync(string name);
        Task AddConnectionAsync(ConnectionProfile profile);
        Task RemoveConnectionAsync(string name);
        Task<IEnumerable<string>> GetConnectionNamesAsync();
        Task UpdateConnectionAsync(ConnectionProfile profile);
    }

    public interface IRestApiClient
    {
        /// <summary>
        /// Headers are given as a plain dictionary, so each header name can hold only one value per
        /// request.
        /// </summary>
        Task SendRequestAsync(string method, string path, Dictionary<string, string> headers, CancellationToken cancellationToken = default);
        Task DeleteAsync(string path, CancellationToken cancellationToken = default);
        Task<JsonNode> GetJsonAsync(string path, string query, bool recursive, CancellationToken cancellationToken = default);
        Task<long> GetContentLengthAsync(string path, string query, bool recursive, CancellationToken cancellationToken = default);
        Task<long> GetTotalSizeAsync(string path, string query, bool recursive, CancellationToken cancellationToken = default);
        Task UploadPartAsync(int partNumber, long offset, long length, CancellationToken cancellationToken = default);
        Task<JsonNode> GetJsonByIdAsync(long id, CancellationToken cancellationToken = default);
        Task<Dictionary<string, long>> GetCountsAsync(string path, CancellationToken cancellationToken = default);
        Task<long> GetCountAsync(string path, CancellationToken cancellationToken = default);
        Task<JsonNode> GetResourceAsync(long id, CancellationToken cancellationToken = default);
        Task DeleteByIdAsync(long id, CancellationToken cancellationToken = default);
    }

    public interface IObjectOperations
    {
        Task<SyncResult> StartOperationAsync(SyncOptions options, CancellationToken cancellationToken = default);
        Task<TransferJob> StartTransferAsync(SyncOptions options, CancellationToken cancellationToken = default);
    }

    public interface IStorageOperations
    {
        Task<IEnumerable<BucketInfo>> ListBucketsAsync(ConnectionProfile profile);
        /// <summary>
        /// A null prefix is allowed by signature and, under nullable checking, is the only optional
        /// filter on listing.
        /// </summary>
        Task<IEnumerable<FileEntry>> ListObjectsAsync(ConnectionProfile profile, string bucket, string? prefix = null);
        /// <summary>
        /// The first paging overload takes a prefix before pageSize; the overload below omits the
        /// prefix and adds a cancellation token, so argument order decides which one the compiler
        /// picks.
        /// </summary>
        Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, string prefix, int pageSize, string continuationToken);
        Task<FileEntry> GetObjectInfoAsync(ConnectionProfile profile, string bucket, string key);
        Task<Stream> DownloadAsync(ConnectionProfile profile, string bucket, string key);
        Task<string> UploadAsync(ConnectionProfile profile, string bucket, string key, Stream content, long length, CancellationToken cancellationToken = default);
        Task DeleteObjectAsync(ConnectionProfile profile, string bucket, string key);
        Task CreateFolderAsync(ConnectionProfile profile, string bucket, string path);
        Task CopyObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey);
        Task MoveObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey);
        Task RenameObjectAsync(ConnectionProfile profile, string bucket, string path, string oldName, string newName);
        Task<string> CreateSignedUrlAsync(ConnectionProfile profile, string bucket, string key, TimeSpan expiry, string customDomain);
        /// <summary>
        /// With no prefix parameter, this overload cannot filter by path; use the one above when a
        /// folder prefix is needed.
        /// </summary>
        Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, int pageSize, string continuationToken, CancellationToken cancellationToken = default);
    }

    public interface IThemeService
    {
        Task<AppTheme> GetThemeAsync();
        Task SetThemeAsync(AppTheme theme);
        Task<IEnumerable<AppTheme>> GetAvailableThemesAsync();
        event EventHandler<ThemeChangedEventArgs> ThemeChanged;
    }

    /// <summary>
    /// Disposable, so the owner must dispose the queue to release whatever its implementation
    /// holds, such as running transfers or subscriptions.
    /// </summary>
    public interface ITransferQueue : IDisposable
    {
        void Enqueue(TransferJob job);
        void RemoveTransfer(TransferJob job);
        void CancelTransfer(string id);
        void StartAll();
        void PauseAll();
        void SetTransferPriority(string id, int priority);
        /// <summary>
        /// Push-based streams let several listeners watch per-job updates and queue totals without
        /// polling GetTransfers or GetSummary.
        /// </summary>
        IObservable<TransferJob> TransferUpdated { get; }
        IObservable<SyncProgress> QueueSummaryUpdated { get; }
        /// <summary>
        /// Unit carries no data, so this stream only signals that a cancel-all happened.
        /// </summary>
        IObservable<Unit> AllCancelled { get; }
        SyncProgress GetSummary();
        IEnumerable<TransferJob> GetTransfers();
        IEnumerable<TransferJob> GetCompletedTransfers();
        /// <summary>
        /// Upload and download limits are set together, so changing one requires passing the
        /// current value of the other.
        /// </summary>
        void SetBandwidthLimit(long uploadBytesPerSecond, long downloadBytesPerSecond);
        void SetConcurrency(int maxConcurrent);
        void ClearCompleted();
    }
}

namespace S3Toolbox.Helpers
{
    /// <summary>
    /// Internal, so only this assembly can use these location styles.
    /// </summary>
    internal enum LocationStyle
    {
        NamedBucket = 0,
        SingleRoot = 1,
        DrivePath = 2,
    }
}

namespace S3Toolbox.Models
{
    /// <summary>
    /// Explicit numbers tie each member to a fixed integer, so reordering or inserting members does
    /// not change what an existing integer casts to.
    /// </summary>
    public enum AwsAuthMethod
    {
        AccessKey = 0,
        AwsProfile = 1,
        DefaultCredentials = 2,
    }

    public enum AzureAuthMethod
    {
        AccountKey = 0,
        SasToken = 1,
        DefaultAzureCredential = 2,
    }

    public enum ConnectionTestStatus
    {
        None = 0,
        Success = 1,
        Warning = 2,
        Error = 3,
    }

    public enum FtpEncryptionMode
    {
        None = 0,
        Explicit = 1,
        Implicit = 2,
    }

    public enum GcsAuthMethod
    {
        AccessToken = 0,
        ApplicationDefault = 1,
        ServiceAccountJsonKey = 2,
    }

    /// <summary>
    /// Eight members numbered 0 to 7; a new backend should take 8 to keep existing integer values
    /// stable.
    /// </summary>
    public enum StorageType
    {
        AWSS3 = 0,
        CustomS3 = 1,
        FTP = 2,
        SFTP = 3,
        SCP = 4,
        AzureBlob = 5,
        GoogleCloudStorage = 6,
        WebDav = 7,
    }

    public enum SyncMode
    {
        Mirror = 0,
        Update = 1,
    }

    /// <summary>
    /// Shares 0 and 1 with AppTheme, so casting Light or Dark between the two enums keeps the name;
    /// SystemDefault is 2, and casting it to AppTheme gives an integer with no named member.
    /// </summary>
    public enum ThemeOption
    {
        Light = 0,
        Dark = 1,
        SystemDefault = 2,
    }

    /// <summary>
    /// Pending, InProgress and Paused sit below Completed, Failed and Cancelled, but the language
    /// does not enforce any order between states; transitions are up to the queue implementation.
    /// </summary>
    public enum TransferStatus
    {
        Pending = 0,
        InProgress = 1,
        Paused = 2,
        Completed = 3,
        Failed = 4,
        Cancelled = 5,
    }

    public enum TransferType
    {
        Upload = 0,
        Download = 1,
        Copy = 2,
        Move = 3,
        Delete = 4,
        Sync = 5,
        Rename = 6,
        /// <summary>
        /// ZipUpload is numbered after Rename, so comparisons by integer value do not group it with
        /// Upload.
        /// </summary>
        ZipUpload = 7,
    }
}

namespace S3Toolbox.Services.Interfaces
{
    /// <summary>
    /// Only two values, unlike ThemeOption, so a theme service built on this type cannot itself
    /// store a follow-the-system choice.
    /// </summary>
    public enum AppTheme
    {
        Light = 0,
        Dark = 1,
    }
}

namespace S3Toolbox.ViewModels
{
    public enum SyncPhase
    {
        Preview = 0,
        Running = 1,
        Done = 2,
    }
}

namespace S3Toolbox.Views
{
    /// <summary>
    /// Error is 0, so a defaulted AlertKind field or uninitialised value reads as Error.
    /// </summary>
    public enum AlertKind
    {
        Error = 0,
        Warning = 1,
        Info = 2,
    }
}

namespace App.Transfers
{
    /// <summary>
    /// Used as the type of ILicenseService.Status; the six members carry explicit values 0 to 5.
    /// </summary>
    public enum SlotKind
    {
        Primary = 0,
        Secondary = 1,
        Tertiary = 2,
        Quaternary = 3,
        Quinary = 4,
        Senary = 5,
    }

    /// <summary>
    /// Static and holds only a const, so no instance is ever needed to read the key.
    /// </summary>
    public static class SigningKeys
    {
        /// <summary>
        /// A const is copied into every assembly that references it at compile time, so changing
        /// this value requires rebuilding those assemblies too.
        /// </summary>
        public const string PublicKey = "MFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAEUoaGs9DEhptyt0XjEW/oEKDNgBUxPjB5g1EW4s907jd8EsgIP4j9rF13uNKwXZBeIfAeXYS1N8hev2vXDOr2wg==";
    }
}
