/*
 * Backs a form for creating or editing one storage connection profile across FTP, SFTP, SCP,
 * WebDAV, AWS S3, Azure Blob and Google Cloud Storage. ApplyCredential copies a stored
 * ConnectionProfile into per-field properties, and BuildCredential turns those fields back into a
 * new profile that keeps the original Id and CreatedAt. Many fields are shared between backends:
 * AccessKey and SecretKey serve as username/password, account name/key or project ID/token, so the
 * labels, visibility flags and CanSave rules all branch on SelectedType and the selected auth
 * method. Derived properties have no backing fields, so RefreshAllComputedProperties raises their
 * change notifications and also decides whether an Azure identity load should start. Command
 * handlers start async work and return without awaiting it.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using App.Core;
using S3Toolbox.Models;

namespace S3Toolbox.ViewModels;

public partial class EditCredentialsViewModel : ObservableObject
{
    private readonly IConnectionCatalog _connectionCatalog;
    private readonly IStorageOperations _storageOperations;
    /// <summary>
    /// Supplies Id and CreatedAt to BuildCredential, so a saved edit keeps the identity and
    /// creation time of the profile it was opened from.
    /// </summary>
    private ConnectionProfile _originalCredential;

    private string _name = string.Empty;
    private StorageType _selectedType = StorageType.AWSS3;
    private string _accessKey = string.Empty;
    private string _secretKey = string.Empty;
    private string _serviceUrl = string.Empty;
    private string _awsProfile = string.Empty;
    private AwsAuthMethod _selectedAwsAuthMethod = AwsAuthMethod.AccessKey;
    private FtpEncryptionMode _ftpEncryptionMode = FtpEncryptionMode.None;
    private AzureAuthMethod _selectedAzureAuthMethod = AzureAuthMethod.AccountKey;
    private AccountScope? _selectedAzureIdentity;
    private bool _isDetectingAzureIdentities;
    private string? _azureIdentityStatus;
    /// <summary>
    /// Set by RequestAzureIdentities and never cleared in this class; once true, identities load
    /// whenever the identity section becomes visible and no load is running.
    /// </summary>
    private bool _hasLoadedAzureIdentities;
    /// <summary>
    /// Checked by OnAzureIdentityUiStateChanged; while it is true, that method starts no further
    /// identity load.
    /// </summary>
    private bool _isLoadingIdentities;
    private string _azureBucketName = string.Empty;
    private string _s3BucketName = string.Empty;
    private GcsAuthMethod _selectedGcsAuthMethod = GcsAuthMethod.AccessToken;
    private string _gcsServiceAccountKeyPath = string.Empty;
    private string _gcsBucketName = string.Empty;
    /// <summary>
    /// 21 is the plain FTP default; the port sync helpers treat 21, 990 and 22 as defaults they may
    /// overwrite, and keep any other port as a user choice.
    /// </summary>
    private int _port = 21;
    private bool _limitParallelTransfers;
    /// <summary>
    /// Non-positive values are replaced by 1 in both ApplyCredential and BuildCredential.
    /// </summary>
    private int _ftpMaxParallelTransfers = 1;
    private string _ftpStartingFolder = string.Empty;
    private string _sshPrivateKeyPath = string.Empty;
    private bool _skipCertificateValidation;
    private bool _isTesting;
    private string? _testResult;
    private ConnectionTestStatus _testStatus = ConnectionTestStatus.None;

    public ObservableCollection<StorageType> AvailableTypes { get; }
    public ObservableCollection<FtpEncryptionMode> AvailableFtpEncryptionModes { get; }
    public ObservableCollection<string> AwsProfiles { get; }
    public ObservableCollection<string> GcsProjects { get; }
    public ObservableCollection<AwsAuthMethod> AvailableAwsAuthMethods { get; }
    public ObservableCollection<AzureAuthMethod> AvailableAzureAuthMethods { get; }
    public ObservableCollection<GcsAuthMethod> AvailableGcsAuthMethods { get; }
    /// <summary>
    /// AzureIdentities also receives the saved identity that ApplyCredential rebuilds, so a stored
    /// selection can be shown before any detection runs.
    /// </summary>
    public ObservableCollection<AccountScope> AzureIdentities { get; }

    public string Name
    {
        get => _name;
        set => SetField(ref _name, value);
    }

    public partial StorageType SelectedType { get; set; }

    public string AccessKey
    {
        get => _accessKey;
        set => SetField(ref _accessKey, value);
    }

    public string SecretKey
    {
        get => _secretKey;
        set => SetField(ref _secretKey, value);
    }

    public string ServiceUrl
    {
        get => _serviceUrl;
        set => SetField(ref _serviceUrl, value);
    }

    public string AwsProfile
    {
        get => _awsProfile;
        set => SetField(ref _awsProfile, value);
    }

    public partial AwsAuthMethod SelectedAwsAuthMethod { get; set; }

    public bool IsTesting
    {
        get => _isTesting;
        set => SetField(ref _isTesting, value);
    }

    public string? TestResult
    {
        get => _testResult;
        set => SetField(ref _testResult, value);
    }

    public partial ConnectionTestStatus TestStatus { get; set; }

    public partial FtpEncryptionMode FtpEncryptionMode { get; set; }

    public partial AzureAuthMethod SelectedAzureAuthMethod { get; set; }

    public partial AccountScope? SelectedAzureIdentity { get; set; }

    public bool IsDetectingAzureIdentities
    {
        get => _isDetectingAzureIdentities;
        private set => SetField(ref _isDetectingAzureIdentities, value);
    }

    public string? AzureIdentityStatus
    {
        get => _azureIdentityStatus;
        private set => SetField(ref _azureIdentityStatus, value);
    }

    public string AzureBucketName
    {
        get => _azureBucketName;
        set => SetField(ref _azureBucketName, value);
    }

    public string S3BucketName
    {
        get => _s3BucketName;
        set => SetField(ref _s3BucketName, value);
    }

    public partial GcsAuthMethod SelectedGcsAuthMethod { get; set; }

    /// <summary>
    /// Optional delegate returning cloud accounts; it is null unless set from inside the assembly.
    /// </summary>
    internal Func<Task<IReadOnlyList<CloudAccount>>>? ProbeAzureIdentities { get; set; }

    /// <summary>
    /// Only rewrites a port that is still one of the two FTP defaults. For example, port 21 with
    /// Implicit mode becomes 990, and 990 with any other mode goes back to 21, while a custom port
    /// such as 2121 is left unchanged.
    /// </summary>
    private void SyncPortWithTypeAndEncryption(FtpEncryptionMode mode)
    {
        if (_port != 21 && _port != 990)
            return;

        Port = mode == FtpEncryptionMode.Implicit ? 990 : 21;
    }

    /// <summary>
    /// Moves between the SSH default (22) and the FTP defaults when the type changes. For example,
    /// 990 switching to SFTP becomes 22, and 22 switching to FTP becomes 21. Custom ports are kept,
    /// and other types such as AWS S3 leave the port as it is.
    /// </summary>
    private void SyncPortWithConnectionType(StorageType newType)
    {
        if (newType == StorageType.SCP || newType == StorageType.SFTP)
        {
            if (_port == 21 || _port == 990)
                Port = 22;
        }
        else if (newType == StorageType.FTP && _port == 22)
        {
            Port = 21;
        }
    }

    public int Port
    {
        get => _port;
        set => SetField(ref _port, value);
    }

    public bool LimitParallelTransfers
    {
        get => _limitParallelTransfers;
        set => SetField(ref _limitParallelTransfers, value);
    }

    public int FtpMaxParallelTransfers
    {
        get => _ftpMaxParallelTransfers;
        set => SetField(ref _ftpMaxParallelTransfers, value);
    }

    public string FtpStartingFolder
    {
        get => _ftpStartingFolder;
        set => SetField(ref _ftpStartingFolder, value);
    }

    public string SshPrivateKeyPath
    {
        get => _sshPrivateKeyPath;
        set => SetField(ref _sshPrivateKeyPath, value);
    }

    public string GcsServiceAccountKeyPath
    {
        get => _gcsServiceAccountKeyPath;
        set
        {
            // SetField returns true only when the value actually changed. In that case the derived
            // flags are re-raised, because CanLoadGcsProjects, and through it CanSave, depend on
            // this path.
            if (SetField(ref _gcsServiceAccountKeyPath, value))
            {
                RefreshAllComputedProperties();
            }
        }
    }

    public string GcsBucketName
    {
        get => _gcsBucketName;
        set => SetField(ref _gcsBucketName, value);
    }

    public bool SkipCertificateValidation
    {
        get => _skipCertificateValidation;
        set => SetField(ref _skipCertificateValidation, value);
    }

    /// <summary>
    /// These flags read SelectedType on every access and have no change events of their own;
    /// RefreshAllComputedProperties raises them.
    /// </summary>
    public bool IsFtpType => SelectedType == StorageType.FTP;
    public bool IsSftpType => SelectedType == StorageType.SFTP;
    public bool IsScpType => SelectedType == StorageType.SCP;
    public bool IsAzureType => SelectedType == StorageType.AzureBlob;
    public bool IsGcsType => SelectedType == StorageType.GoogleCloudStorage;
    public bool IsWebDavType => SelectedType == StorageType.WebDav;
    public bool ShowFtpFields => IsFtpType;
    public bool ShowSftpFields => IsSftpType;
    public bool ShowScpFields => IsScpType;
    public bool ShowSshFields => IsSftpType || IsScpType;
    /// <summary>
    /// True for WebDAV, Azure, GCS and any other type that is neither host-based (FTP, SFTP, SCP)
    /// nor AWS S3, which keeps its endpoint in its own section.
    /// </summary>
    public bool ShowServiceUrl => !IsFtpType && !IsSftpType && !IsScpType && SelectedType != StorageType.AWSS3;
    /// <summary>
    /// GCS, Azure and AWS S3 have their own auth sections, so the generic key pair is shown only
    /// for the remaining types.
    /// </summary>
    public bool ShowManualCredentials => !IsGcsType && !IsAzureType && SelectedType != StorageType.AWSS3;
    public bool ShowAwsAuthSection => SelectedType == StorageType.AWSS3;
    public bool ShowAwsAccessKeySection => SelectedType == StorageType.AWSS3 && SelectedAwsAuthMethod == AwsAuthMethod.AccessKey;
    public bool ShowAwsProfileSection => SelectedType == StorageType.AWSS3 && SelectedAwsAuthMethod == AwsAuthMethod.AwsProfile;
    public bool ShowSkipCertificateValidation => IsFtpType || IsSftpType || IsScpType || IsWebDavType;
    public bool ShowAzureAuthSection => IsAzureType;
    public bool ShowAzureSecretSection => IsAzureType && (SelectedAzureAuthMethod == AzureAuthMethod.AccountKey || SelectedAzureAuthMethod == AzureAuthMethod.SasToken);
    public string AzureSecretFieldLabel => SelectedAzureAuthMethod == AzureAuthMethod.SasToken ? "SAS token" : "Storage account key";
    public bool ShowAzureIdentitySection => IsAzureType && SelectedAzureAuthMethod == AzureAuthMethod.DefaultAzureCredential;
    /// <summary>
    /// The account name is optional for every Azure method except AccountKey, matching CanSave,
    /// where SAS and identity auth accept a service URL in place of the name.
    /// </summary>
    public bool ShowAzureAccountNameHint => IsAzureType && SelectedAzureAuthMethod != AzureAuthMethod.AccountKey;
    public string AzureAccountNameLabel => ShowAzureAccountNameHint ? "Storage account name (optional)" : "Storage account name";
    public bool ShowGcsAuthSection => IsGcsType;
    public bool ShowGcsAccessTokenFields => IsGcsType && SelectedGcsAuthMethod == GcsAuthMethod.AccessToken;
    public bool ShowGcsServiceAccountKeyFields => IsGcsType && SelectedGcsAuthMethod == GcsAuthMethod.ServiceAccountJsonKey;
    /// <summary>
    /// True for ApplicationDefault, for ServiceAccountJsonKey once a key path is entered, and for
    /// any method once SecretKey is non-blank. It does not check IsGcsType. For example,
    /// AccessToken with a blank token gives false.
    /// </summary>
    public bool CanLoadGcsProjects => SelectedGcsAuthMethod == GcsAuthMethod.ApplicationDefault ||
        (SelectedGcsAuthMethod == GcsAuthMethod.ServiceAccountJsonKey && !string.IsNullOrWhiteSpace(GcsServiceAccountKeyPath)) ||
        !string.IsNullOrWhiteSpace(SecretKey);
    public string AzureAuthMethodDescription => SelectedAzureAuthMethod switch
    {
        AzureAuthMethod.SasToken => "Uses the service URL and a blob/container SAS token. Sync scope is derived from the URL path.",
        AzureAuthMethod.DefaultAzureCredential => "Uses the signed-in Azure identity from your current host. Access is still limited by Azure RBAC on the storage account or container.",
        AzureAuthMethod.AccountKey => "Uses account name and storage key. This method gives account-wide access and is the default.",
        _ => string.Empty,
    };
    public string AzureAuthMethodTip => SelectedAzureAuthMethod switch
    {
        AzureAuthMethod.SasToken => "Security tip: prefer a scoped SAS over the account key. Include the container, blob, or blob prefix directly in the URL, and rotate it if it is ever exposed.",
        AzureAuthMethod.DefaultAzureCredential => "Security tip: Azure Identity avoids storing long-lived secrets, but it inherits the caller's Azure role assignments. Restrict access with least-privilege RBAC such as Storage Blob Data Contributor.",
        AzureAuthMethod.AccountKey => "Security tip: storage account keys grant full account access. Prefer Azure Identity for managed hosts or an account URL plus scoped SAS token when possible, and rotate account keys when sharing this profile.",
        _ => string.Empty,
    };
    public string AwsAuthMethodDescription => SelectedAwsAuthMethod switch
    {
        AwsAuthMethod.AwsProfile => "Uses a named profile from your local AWS shared config. No stored secrets in this credential.",
        AwsAuthMethod.DefaultCredentials => "Uses AWS IAM Identity Center / SSO. Access is granted through your SSO session, no long-lived keys needed.",
        AwsAuthMethod.AccessKey => "Uses a stored Access Key ID and Secret Access Key.",
        _ => string.Empty,
    };
    public string AwsAuthMethodTip => SelectedAwsAuthMethod switch
    {
        AwsAuthMethod.AwsProfile => "Security tip: profiles keep secrets off this credential record. Use scoped IAM user or role profiles and rotate keys in the AWS shared credentials file.",
        AwsAuthMethod.DefaultCredentials => "Security tip: SSO issues short-lived tokens that refresh automatically. Prefer it over static AWS keys for interactive desktop access.",
        AwsAuthMethod.AccessKey => "Security tip: access keys are long-lived. Prefer an AWS SSO profile or IAM role for interactive use, and scope keys to the minimum bucket and actions required.",
        _ => string.Empty,
    };
    public string GcsAuthMethodDescription => SelectedGcsAuthMethod switch
    {
        GcsAuthMethod.ApplicationDefault => "Opens a browser for Google sign-in. You grant access to all GCS buckets and projects your account can read.",
        GcsAuthMethod.ServiceAccountJsonKey => "Uses a service account JSON key file. The key's project_id is also used as the target project.",
        GcsAuthMethod.AccessToken => "Uses an OAuth 2.0 access token (bearer). Select a project and optionally scope the sync to a specific bucket.",
        _ => string.Empty,
    };
    public string GcsAuthMethodTip => SelectedGcsAuthMethod switch
    {
        GcsAuthMethod.ApplicationDefault => "Security tip: interactive browser sign-in is convenient for desktop use. Prefer a service account key for unattended jobs, and never commit key files or tokens to source control.",
        GcsAuthMethod.ServiceAccountJsonKey => "Security tip: service account keys are static credentials—store the JSON file on approved local storage, restrict its path, and grant the minimum IAM roles your buckets need.",
        GcsAuthMethod.AccessToken => "Security tip: access tokens expire quickly. Store credentials in a Google Cloud service account with least-privilege IAM, keep token JSON out of shared storage, and avoid local workstation compromise.",
        _ => string.Empty,
    };

    /// <summary>
    /// AccessKey holds the username, storage account name, GCP project ID or AWS key ID depending
    /// on the type, so only the label changes here.
    /// </summary>
    public string AccessKeyLabel => IsFtpType || IsSftpType || IsScpType || IsWebDavType ? "Username" :
        IsAzureType ? "Storage account name" :
        IsGcsType ? "GCP project ID" : "Access Key ID";

    /// <summary>
    /// SecretKey likewise holds a password or passphrase, an account key, an OAuth token or an AWS
    /// secret key.
    /// </summary>
    public string SecretKeyLabel => IsFtpType || IsSftpType || IsScpType || IsWebDavType ? "Password or SSH key passphrase (optional)" :
        IsAzureType ? "Storage account key" :
        IsGcsType ? "OAuth access token" : "Secret Access Key";

    public string ServiceUrlOrHostLabel => IsFtpType || IsSftpType || IsScpType ? "Host" :
        IsWebDavType ? "WebDAV server URL" :
        IsAzureType ? "Account URL or custom endpoint" :
        IsGcsType ? "API base URL" : "Service URL (optional)";

    public string ServiceUrlPlaceholder => IsWebDavType ? "https://dav.example.com/dav" :
        IsAzureType ? "https://<account>.blob.core.windows.net" :
        IsGcsType ? "https://storage.googleapis.com" : "https://s3.amazonaws.com";

    public ICommand SaveCommand { get; }
    public ICommand TestConnectionCommand { get; }
    public ICommand DismissTestResultCommand { get; }
    public ICommand LoadAwsProfilesCommand { get; }
    public ICommand LoadGcsProjectsCommand { get; }
    public ICommand DetectAzureIdentitiesCommand { get; }

    public event EventHandler<ConnectionProfile>? OnSaved;
    public event EventHandler<int>? ProgressChanged;

    /// <summary>
    /// Copies a stored profile into the form fields. A port of zero or less falls back to 22 for
    /// SFTP/SCP and 21 otherwise. The single stored BucketName is spread over three fields: the GCS
    /// field always receives it, while the Azure and S3 fields receive it only for their own type.
    /// For example, an Azure profile with bucket "c1" fills GcsBucketName and AzureBucketName but
    /// not S3BucketName. BuildCredential then picks by type, so the extra GCS copy is not saved for
    /// Azure.
    /// </summary>
    private void ApplyCredential(ConnectionProfile credential)
    {
        Name = credential.Name;
        SelectedType = credential.Type;
        AccessKey = credential.AccessKey;
        SecretKey = credential.SecretKey;
        ServiceUrl = credential.ServiceUrl;
        AwsProfile = credential.AwsProfile;
        SelectedAwsAuthMethod = credential.AwsAuthMethod;
        FtpEncryptionMode = credential.FtpEncryptionMode;
        Port = credential.Port > 0 ? credential.Port : (credential.IsSftp || credential.IsScp ? 22 : 21);
        LimitParallelTransfers = credential.LimitParallelTransfers;
        FtpMaxParallelTransfers = credential.FtpMaxParallelTransfers > 0 ? credential.FtpMaxParallelTransfers : 1;
        FtpStartingFolder = credential.FtpStartingFolder;
        SshPrivateKeyPath = credential.SshPrivateKeyPath;
        GcsServiceAccountKeyPath = credential.GcsServiceAccountKeyPath ?? string.Empty;
        GcsBucketName = credential.BucketName ?? string.Empty;
        AzureBucketName = credential.IsAzureBlob ? (credential.BucketName ?? string.Empty) : string.Empty;
        S3BucketName = credential.Type == StorageType.AWSS3 ? (credential.BucketName ?? string.Empty) : string.Empty;
        SkipCertificateValidation = credential.SkipCertificateValidation;
        SelectedAzureAuthMethod = credential.AzureAuthMethod;
        SelectedGcsAuthMethod = credential.GcsAuthMethod;

        // A source that has a display name is rebuilt into an AccountScope. It is added and
        // selected so that the saved identity appears in the list and is kept by BuildCredential
        // without a fresh detection.
        var sourceName = CredentialProviders.ToDisplayName(credential.AzureCredentialSource);
        if (sourceName is not null)
        {
            var savedIdentity = new AccountScope(
                credential.AzureCredentialSource!,
                credential.AzureTenantId,
                credential.AzureSubscriptionId,
                AccountScope.BuildKey(sourceName, null, credential.AzureTenantId));
            AzureIdentities.Add(savedIdentity);
            SelectedAzureIdentity = savedIdentity;
        }
    }

    /// <summary>
    /// Records that the view wants identities. The load starts now only if the identity section is
    /// visible and no load is running. Otherwise it starts on a later RefreshAllComputedProperties,
    /// once Azure with DefaultAzureCredential is selected.
    /// </summary>
    public void RequestAzureIdentities()
    {
        _hasLoadedAzureIdentities = true;
        OnAzureIdentityUiStateChanged();
    }

    private void OnAzureIdentityUiStateChanged()
    {
        if (_hasLoadedAzureIdentities && !_isLoadingIdentities && ShowAzureIdentitySection)
        {
            LoadAzureIdentitiesAsync();
        }
    }

    /// <summary>
    /// Every derived property is listed by hand, so a new computed property needs its own line here
    /// or bound controls will not update.
    /// </summary>
    private void RefreshAllComputedProperties()
    {
        OnPropertyChanged(nameof(IsFtpType));
        OnPropertyChanged(nameof(IsSftpType));
        OnPropertyChanged(nameof(IsScpType));
        OnPropertyChanged(nameof(IsAzureType));
        OnPropertyChanged(nameof(IsGcsType));
        OnPropertyChanged(nameof(IsWebDavType));
        OnPropertyChanged(nameof(ShowFtpFields));
        OnPropertyChanged(nameof(ShowSftpFields));
        OnPropertyChanged(nameof(ShowScpFields));
        OnPropertyChanged(nameof(ShowSshFields));
        OnPropertyChanged(nameof(ShowServiceUrl));
        OnPropertyChanged(nameof(ShowManualCredentials));
        OnPropertyChanged(nameof(ShowAwsAuthSection));
        OnPropertyChanged(nameof(ShowAwsAccessKeySection));
        OnPropertyChanged(nameof(ShowAwsProfileSection));
        OnPropertyChanged(nameof(ShowSkipCertificateValidation));
        OnPropertyChanged(nameof(ShowAzureAuthSection));
        OnPropertyChanged(nameof(ShowAzureSecretSection));
        OnPropertyChanged(nameof(AzureSecretFieldLabel));
        OnPropertyChanged(nameof(ShowAzureIdentitySection));
        OnPropertyChanged(nameof(ShowAzureAccountNameHint));
        OnPropertyChanged(nameof(AzureAccountNameLabel));
        OnPropertyChanged(nameof(ShowGcsAuthSection));
        OnPropertyChanged(nameof(ShowGcsAccessTokenFields));
        OnPropertyChanged(nameof(ShowGcsServiceAccountKeyFields));
        OnPropertyChanged(nameof(CanLoadGcsProjects));
        // Called here because a type or auth change may have just made the identity section
        // visible.
        OnAzureIdentityUiStateChanged();
        OnPropertyChanged(nameof(AzureAuthMethodDescription));
        OnPropertyChanged(nameof(AzureAuthMethodTip));
        OnPropertyChanged(nameof(AwsAuthMethodDescription));
        OnPropertyChanged(nameof(AwsAuthMethodTip));
        OnPropertyChanged(nameof(GcsAuthMethodDescription));
        OnPropertyChanged(nameof(GcsAuthMethodTip));
        OnPropertyChanged(nameof(AccessKeyLabel));
        OnPropertyChanged(nameof(SecretKeyLabel));
        OnPropertyChanged(nameof(ServiceUrlOrHostLabel));
        OnPropertyChanged(nameof(ServiceUrlPlaceholder));
    }

    /// <summary>
    /// Gates both Save and Test. Host-based types and WebDAV need a host/URL and a username. AWS
    /// DefaultCredentials is always accepted, and types not matched earlier need both keys.
    /// </summary>
    private bool CanSave()
    {
        if (IsFtpType || IsSftpType || IsScpType || IsWebDavType)
            return !string.IsNullOrWhiteSpace(ServiceUrl) && !string.IsNullOrWhiteSpace(AccessKey);

        // For Azure, identity auth needs only an account name or a URL, SAS needs one of those
        // plus a non-blank token, and AccountKey needs both the name and the key.
        if (IsAzureType)
        {
            if (SelectedAzureAuthMethod == AzureAuthMethod.DefaultAzureCredential)
                return !string.IsNullOrWhiteSpace(AccessKey) || !string.IsNullOrWhiteSpace(ServiceUrl);

            if (SelectedAzureAuthMethod == AzureAuthMethod.SasToken)
                return (!string.IsNullOrWhiteSpace(AccessKey) || !string.IsNullOrWhiteSpace(ServiceUrl)) &&
                       !string.IsNullOrWhiteSpace(SecretKey);

            return !string.IsNullOrWhiteSpace(AccessKey) && !string.IsNullOrWhiteSpace(SecretKey);
        }

        // GCS needs a project ID or a bucket name, and its auth method must also satisfy
        // CanLoadGcsProjects.
        if (IsGcsType)
            return (!string.IsNullOrWhiteSpace(AccessKey) || !string.IsNullOrWhiteSpace(GcsBucketName)) &&
                   CanLoadGcsProjects;

        if (SelectedType == StorageType.AWSS3)
        {
            return SelectedAwsAuthMethod switch
            {
                AwsAuthMethod.AwsProfile => !string.IsNullOrWhiteSpace(AwsProfile),
                AwsAuthMethod.DefaultCredentials => true,
                _ => !string.IsNullOrWhiteSpace(AccessKey) && !string.IsNullOrWhiteSpace(SecretKey),
            };
        }

        return !string.IsNullOrWhiteSpace(AccessKey) && !string.IsNullOrWhiteSpace(SecretKey);
    }

    /// <summary>
    /// Walks the whole InnerException chain and returns true if any level is an S3 exception with
    /// HTTP 403 or error code "AccessDenied". Exceptions from other services give false.
    /// </summary>
    private static bool IsNetworkChallenge(Exception ex)
    {
        for (var current = (Exception?)ex; current is not null; current = current.InnerException)
        {
            if (current is Amazon.S3.AmazonS3Exception aws &&
                (aws.StatusCode == System.Net.HttpStatusCode.Forbidden ||
                 aws.ErrorCode == "AccessDenied"))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Same chain walk for Azure, where either 401 or 403 counts.
    /// </summary>
    private static bool IsAzureChallenge(Exception ex)
    {
        for (var current = (Exception?)ex; current is not null; current = current.InnerException)
        {
            if (current is Azure.RequestFailedException azure &&
                (azure.Status == 401 || azure.Status == 403))
                return true;
        }

        return false;
    }

    /// <summary>
    /// For GCS only a 403 counts; a 401 anywhere in the chain gives false.
    /// </summary>
    private static bool IsGcsChallenge(Exception ex)
    {
        for (var current = (Exception?)ex; current is not null; current = current.InnerException)
        {
            if (current is Google.GoogleApiException gcs && gcs.HttpStatusCode == System.Net.HttpStatusCode.Forbidden)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Produces a new profile in which fields that do not belong to the selected type are
    /// normalized. AwsAuthMethod resets to AccessKey and AzureAuthMethod to AccountKey, and the
    /// folder, SSH key and profile name become null. FtpEncryptionMode, GcsAuthMethod and the key
    /// path are kept for every type. Certificate skipping survives only for FTP, SFTP, SCP and
    /// WebDAV. When the Azure identity section is shown, SelectedAzureIdentity must be set, because
    /// it is dereferenced directly. BucketName takes the trimmed field matching the type, so a GCS
    /// bucket "  b  " is saved as "b", and blank becomes null.
    /// </summary>
    private ConnectionProfile BuildCredential() => new()
    {
        Id = _originalCredential.Id,
        Name = Name,
        Type = SelectedType,
        AccessKey = AccessKey,
        SecretKey = SecretKey,
        ServiceUrl = ServiceUrl,
        AwsAuthMethod = SelectedType == StorageType.AWSS3 ? SelectedAwsAuthMethod : AwsAuthMethod.AccessKey,
        AwsProfile = SelectedType == StorageType.AWSS3 && SelectedAwsAuthMethod == AwsAuthMethod.AwsProfile
            ? AwsProfile
            : null,
        FtpEncryptionMode = FtpEncryptionMode,
        Port = Port > 0 ? Port : (IsSftpType || IsScpType ? 22 : 21),
        LimitParallelTransfers = LimitParallelTransfers,
        FtpMaxParallelTransfers = FtpMaxParallelTransfers > 0 ? FtpMaxParallelTransfers : 1,
        FtpStartingFolder = (IsFtpType || IsSftpType || IsScpType) ? FtpStartingFolder : null,
        SshPrivateKeyPath = (IsSftpType || IsScpType) ? SshPrivateKeyPath : null,
        SkipCertificateValidation = (IsFtpType || IsSftpType || IsScpType || IsWebDavType) && SkipCertificateValidation,
        AzureAuthMethod = IsAzureType ? SelectedAzureAuthMethod : AzureAuthMethod.AccountKey,
        AzureCredentialSource = ShowAzureIdentitySection ? SelectedAzureIdentity!.SourceKey : null,
        AzureTenantId = ShowAzureIdentitySection ? SelectedAzureIdentity!.TenantId : null,
        AzureSubscriptionId = ShowAzureIdentitySection ? SelectedAzureIdentity!.SubscriptionId : null,
        GcsAuthMethod = SelectedGcsAuthMethod,
        GcsServiceAccountKeyPath = string.IsNullOrWhiteSpace(GcsServiceAccountKeyPath) ? null : GcsServiceAccountKeyPath,
        BucketName = IsGcsType && !string.IsNullOrWhiteSpace(GcsBucketName) ? GcsBucketName.Trim() :
            IsAzureType && !string.IsNullOrWhiteSpace(AzureBucketName) ? AzureBucketName.Trim() :
            SelectedType == StorageType.AWSS3 && !string.IsNullOrWhiteSpace(S3BucketName) ? S3BucketName.Trim() : null,
        CreatedAt = _originalCredential.CreatedAt,
        LastModifiedAt = DateTime.UtcNow,
    };

    /// <summary>
    /// Returns without effect on a blank path. Otherwise it reads the key file through the Google
    /// auth library. If the file has no project_id, it reports this through TestResult and
    /// TestStatus. If it does, GcsProjects is replaced by that single project and AccessKey is set
    /// to it, which also satisfies the project-ID half of CanSave.
    /// </summary>
    private void TryPopulateProjectsFromServiceAccountKey()
    {
        if (string.IsNullOrWhiteSpace(GcsServiceAccountKeyPath))
            return;

        var googleCredential = Google.Apis.Auth.OAuth2.CredentialFactory.FromFile<Google.Apis.Auth.OAuth2.ServiceAccountCredential>(GcsServiceAccountKeyPath);
        if (string.IsNullOrWhiteSpace(googleCredential.ProjectId))
        {
            TestResult = "The service account key does not contain project_id.";
            TestStatus = ConnectionTestStatus.Error;
            return;
        }

        GcsProjects.Clear();
        GcsProjects.Add(googleCredential.ProjectId);
        AccessKey = googleCredential.ProjectId;
    }

    /// <summary>
    /// Starts SaveAsync without awaiting it, so the command returns before saving finishes.
    /// </summary>
    private void Save(object? parameter)
    {
        SaveAsync();
    }

    /// <summary>
    /// Starts the connection test without awaiting it; progress and results arrive later through
    /// IsTesting, TestResult and TestStatus.
    /// </summary>
    private void TestConnection(object? parameter)
    {
        TestConnectionAsync();
    }

    /// <summary>
    /// Testing is allowed under exactly the same field rules as saving.
    /// </summary>
    private bool CanTestConnection(object? parameter)
    {
        return CanSave();
    }

    /// <summary>
    /// Clears both the message and the status, so the result banner is hidden.
    /// </summary>
    private void DismissTestResult(object? parameter)
    {
        TestResult = null;
        TestStatus = ConnectionTestStatus.None;
    }

    /// <summary>
    /// Starts loading AWS profiles and returns without waiting for it to finish.
    /// </summary>
    private void LoadAwsProfiles(object? parameter)
    {
        LoadAwsProfilesAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Starts loading GCS projects and returns without waiting for it to finish.
    /// </summary>
    private void LoadGcsProjects(object? parameter)
    {
        LoadGcsProjectsAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Uses the same GCS conditions that CanSave requires.
    /// </summary>
    private bool CanExecuteLoadGcsProjects(object? parameter)
    {
        return CanLoadGcsProjects;
    }

    /// <summary>
    /// Starts an Azure identity load directly, without the visibility and in-progress checks that
    /// OnAzureIdentityUiStateChanged applies.
    /// </summary>
    private void LoadAzureIdentities(object? parameter)
    {
        _ = LoadAzureIdentitiesAsync();
    }

    /// <summary>
    /// Detection cannot be started again while IsDetectingAzureIdentities is true.
    /// </summary>
    private bool CanDetectAzureIdentities(object? parameter) => !IsDetectingAzureIdentities;
}
