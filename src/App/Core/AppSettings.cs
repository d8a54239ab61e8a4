using S3Toolbox.Models;

namespace App.Core;

/// <summary>
/// General application settings.
/// </summary>
public class AppSettings
{
    /// <summary>
    /// Theme starts at default(ThemeOption) until assigned.
    /// </summary>
    private ThemeOption theme;
    /// <summary>
    /// Both last-location fields stay null until assigned, even though their type is non-nullable.
    /// </summary>
    private string lastLeftPanelLocation = null!;
    private string lastRightPanelLocation = null!;
    private long maxUploadBytesPerSecond;
    private long maxDownloadBytesPerSecond;
    private bool dontShowTrialOfferAgain;

    /// <summary>
    /// Maximum number of concurrent transfers.
    /// </summary>
    public int MaxConcurrentTransfers
    {
        get => maxConcurrentTransfers;
        set => maxConcurrentTransfers = value;
    }

    /// <summary>
    /// Defaults are three concurrent transfers and three retries.
    /// </summary>
    private int maxConcurrentTransfers = 3;

    /// <summary>
    /// Chunk size for multipart transfers (in bytes) - 5MB default.
    /// </summary>
    public int ChunkSizeBytes
    {
        get => chunkSizeBytes;
        set => chunkSizeBytes = value;
    }

    /// <summary>
    /// 5242880 = 5 * 1024 * 1024, i.e. 5 MiB.
    /// </summary>
    private int chunkSizeBytes = 5242880;

    /// <summary>
    /// Transfer retries count.
    /// </summary>
    public int MaxRetries
    {
        get => maxRetries;
        set => maxRetries = value;
    }

    private int maxRetries = 3;

    /// <summary>
    /// Application theme.
    /// </summary>
    public ThemeOption Theme
    {
        get => theme;
        set => theme = value;
    }

    /// <summary>
    /// Whether to remember last file path.
    /// </summary>
    public bool RememberLastLocation
    {
        get => rememberLastLocation;
        set => rememberLastLocation = value;
    }

    private bool rememberLastLocation = true;

    /// <summary>
    /// Last opened path on the left panel.
    /// </summary>
    public string LastLeftPanelLocation
    {
        get => lastLeftPanelLocation;
        set => lastLeftPanelLocation = value;
    }

    /// <summary>
    /// Last opened path on the right panel.
    /// </summary>
    public string LastRightPanelLocation
    {
        get => lastRightPanelLocation;
        set => lastRightPanelLocation = value;
    }

    /// <summary>
    /// Maximum upload speed in bytes per second.
    /// </summary>
    public long MaxUploadBytesPerSecond
    {
        get => maxUploadBytesPerSecond;
        set => maxUploadBytesPerSecond = value;
    }

    /// <summary>
    /// Maximum download speed in bytes per second.
    /// </summary>
    public long MaxDownloadBytesPerSecond
    {
        get => maxDownloadBytesPerSecond;
        set => maxDownloadBytesPerSecond = value;
    }

    /// <summary>
    /// Whether to suppress the trial ended upgrade offer dialog.
    /// </summary>
    public bool DontShowTrialOfferAgain
    {
        get => dontShowTrialOfferAgain;
        set => dontShowTrialOfferAgain = value;
    }

    /// <summary>
    /// Shallow copy. Every field is a value type or an immutable string, so the copy shares no
    /// mutable state with the original and can be edited independently.
    /// </summary>
    public AppSettings Clone()
    {
        return (AppSettings)MemberwiseClone();
    }
}
