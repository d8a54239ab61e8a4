using App.Core;
using S3Toolbox.Models;

namespace S3Toolbox.ViewModels;

public partial class EditCredentialsViewModel
{
    /// <summary>
    /// A new type moves the port between the FTP and SSH defaults and changes which fields show.
    /// </summary>
    public partial StorageType SelectedType
    {
        get => _selectedType;
        set
        {
            if (SetField(ref _selectedType, value))
            {
                SyncPortWithConnectionType(value);
                RefreshAllComputedProperties();
            }
        }
    }

    public partial AwsAuthMethod SelectedAwsAuthMethod
    {
        get => _selectedAwsAuthMethod;
        set
        {
            if (SetField(ref _selectedAwsAuthMethod, value))
                RefreshAllComputedProperties();
        }
    }

    public partial ConnectionTestStatus TestStatus
    {
        get => _testStatus;
        set => SetField(ref _testStatus, value);
    }

    public partial FtpEncryptionMode FtpEncryptionMode
    {
        get => _ftpEncryptionMode;
        set
        {
            if (SetField(ref _ftpEncryptionMode, value))
                SyncPortWithTypeAndEncryption(value);
        }
    }

    /// <summary>
    /// Switching to identity sign-in shows the identity section, which starts loading identities
    /// once they have been requested.
    /// </summary>
    public partial AzureAuthMethod SelectedAzureAuthMethod
    {
        get => _selectedAzureAuthMethod;
        set
        {
            if (SetField(ref _selectedAzureAuthMethod, value))
                RefreshAllComputedProperties();
        }
    }

    public partial AccountScope? SelectedAzureIdentity
    {
        get => _selectedAzureIdentity;
        set => SetField(ref _selectedAzureIdentity, value);
    }

    public partial GcsAuthMethod SelectedGcsAuthMethod
    {
        get => _selectedGcsAuthMethod;
        set
        {
            if (SetField(ref _selectedGcsAuthMethod, value))
                RefreshAllComputedProperties();
        }
    }
}
