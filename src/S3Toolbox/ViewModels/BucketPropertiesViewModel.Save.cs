using System.Windows.Input;
using App.Core;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class BucketPropertiesViewModel
{
    /// <summary>
    /// The settings are kept per connection and bucket; the saved custom domain is loaded at once.
    /// </summary>
    public BucketPropertiesViewModel(IObjectMetadataStore store, string connectionId, string bucketName)
    {
        metadataStore = store;
        connectionName = connectionId;
        metadataKey = bucketName;
        this.bucketName = bucketName;
        saveCommand = new RelayCommand(ExecuteSave);
        _ = LoadAsync();
    }

    /// <summary>
    /// Raised once the settings are stored; the window closes on it.
    /// </summary>
    public event EventHandler Saved
    {
        add => saved += value;
        remove => saved -= value;
    }

    /// <summary>
    /// A domain typed before the stored one arrives is kept.
    /// </summary>
    private async Task LoadAsync()
    {
        var stored = await metadataStore.GetMetadataAsync(connectionName, metadataKey);
        if (CustomDomain == null)
            CustomDomain = stored?.CustomDomain;
    }

    private async void Save()
    {
        await metadataStore.SetMetadataAsync(connectionName, metadataKey, new CustomDomainSettings { CustomDomain = CustomDomain });
        saved?.Invoke(this, EventArgs.Empty);
    }
}
