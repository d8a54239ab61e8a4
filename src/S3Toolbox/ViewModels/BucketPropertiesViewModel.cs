/*
 * Exposes the bucket name read-only and the custom domain as a change-notifying property. The save
 * command ignores its parameter and calls Save. The metadata store, connection name, metadata key
 * and saved handler are held as fields next to these.
 */
using System;
using System.Windows.Input;
using App.Core;

namespace S3Toolbox.ViewModels;

/// <summary>
/// Edits the custom domain of an S3-compatible bucket.
/// </summary>
public partial class BucketPropertiesViewModel : ObservableObject
{
    private readonly IObjectMetadataStore metadataStore;
    private readonly string connectionName;
    private readonly string metadataKey;
    private string customDomain;
    private readonly string bucketName;
    private readonly ICommand saveCommand;
    private EventHandler saved;

    public string BucketName => bucketName;

    public string CustomDomain
    {
        get => customDomain;
        set => SetField(ref customDomain, value);
    }

    public ICommand SaveCommand => saveCommand;

    private void ExecuteSave(object parameter) => Save();
}
