using System.Collections.ObjectModel;
using System.Net.Http.Headers;
using System.Text.Json;
using Amazon.Runtime.CredentialManagement;
using App.Core;
using Azure.Core;
using Azure.Identity;
using Google.Apis.Auth.OAuth2;
using S3Toolbox.Models;

namespace S3Toolbox.ViewModels;

public partial class EditCredentialsViewModel
{
    /// <summary>
    /// Opens the editor on a new connection when credential is null, otherwise on a copy of the
    /// saved one: Save builds a new profile with the same Id and creation time.
    /// </summary>
    public EditCredentialsViewModel(IConnectionCatalog connectionCatalog, IStorageOperations storageOperations, ConnectionProfile? credential = null)
    {
        _connectionCatalog = connectionCatalog;
        _storageOperations = storageOperations;
        AvailableTypes = new ObservableCollection<StorageType>(Enum.GetValues<StorageType>());
        AvailableFtpEncryptionModes = new ObservableCollection<FtpEncryptionMode>(Enum.GetValues<FtpEncryptionMode>());
        AwsProfiles = new ObservableCollection<string>();
        GcsProjects = new ObservableCollection<string>();
        AvailableAwsAuthMethods = new ObservableCollection<AwsAuthMethod>(Enum.GetValues<AwsAuthMethod>());
        AvailableAzureAuthMethods = new ObservableCollection<AzureAuthMethod>(Enum.GetValues<AzureAuthMethod>());
        AvailableGcsAuthMethods = new ObservableCollection<GcsAuthMethod>(Enum.GetValues<GcsAuthMethod>());
        // Automatic leaves the choice of source to the default credential chain.
        AzureIdentities = new ObservableCollection<AccountScope> { AccountScope.Automatic };
        _selectedAzureIdentity = AccountScope.Automatic;
        ProbeAzureIdentities = ProbeAzureCredentialSourcesAsync;

        SaveCommand = new RelayCommand(Save, _ => CanSave());
        TestConnectionCommand = new RelayCommand(TestConnection, CanTestConnection);
        DismissTestResultCommand = new RelayCommand(DismissTestResult);
        LoadAwsProfilesCommand = new RelayCommand(LoadAwsProfiles);
        LoadGcsProjectsCommand = new RelayCommand(LoadGcsProjects, CanExecuteLoadGcsProjects);
        DetectAzureIdentitiesCommand = new RelayCommand(LoadAzureIdentities, CanDetectAzureIdentities);

        _originalCredential = credential ?? new ConnectionProfile { Id = Guid.NewGuid().ToString(), CreatedAt = DateTime.UtcNow };
        if (credential != null)
            ApplyCredential(credential);
    }

    /// <summary>
    /// Profile names from the shared AWS credentials and config files (their usual places, or
    /// where AWS_SHARED_CREDENTIALS_FILE and AWS_CONFIG_FILE point).
    /// </summary>
    private async Task LoadAwsProfilesAsync()
    {
        try
        {
            var names = await Task.Run(() => new SharedCredentialsFile().ListProfileNames());
            AwsProfiles.Clear();
            foreach (var name in names.Distinct().Order(StringComparer.OrdinalIgnoreCase))
                AwsProfiles.Add(name);
            if (AwsProfiles.Count == 0)
            {
                TestResult = "No profiles were found in the AWS shared config files.";
                TestStatus = ConnectionTestStatus.Warning;
            }
        }
        catch (Exception ex)
        {
            TestResult = "The AWS shared config files could not be read: " + ex.Message;
            TestStatus = ConnectionTestStatus.Error;
        }
    }

    /// <summary>
    /// Fills AzureIdentities with Automatic and one entry per source that gave a token, and keeps
    /// the selected identity when it is found again.
    /// </summary>
    private async Task LoadAzureIdentitiesAsync()
    {
        _isLoadingIdentities = true;
        IsDetectingAzureIdentities = true;
        AzureIdentityStatus = "Detecting signed-in Azure identities...";
        try
        {
            var accounts = await ProbeAzureIdentities();
            var previous = SelectedAzureIdentity;
            // Cleared as the picker clears it, so an equal but newly labelled identity is taken up.
            AzureIdentities.Clear();
            SelectedAzureIdentity = null;
            AzureIdentities.Add(AccountScope.Automatic);
            foreach (var account in accounts)
            {
                var sourceName = CredentialProviders.ToDisplayName(account.SourceKey) ?? account.SourceKey;
                AzureIdentities.Add(new AccountScope(account.SourceKey, account.TenantId, account.SubscriptionId,
                    AccountScope.BuildKey(sourceName, account.Identity, account.TenantId)));
            }

            SelectedAzureIdentity = AzureIdentities.FirstOrDefault(i => i.Equals(previous)) ?? AccountScope.Automatic;
            AzureIdentityStatus = accounts.Count == 0
                ? "No signed-in Azure identity was found on this computer."
                : $"{accounts.Count} Azure identit{(accounts.Count == 1 ? "y" : "ies")} found.";
        }
        catch (Exception ex)
        {
            AzureIdentityStatus = "Azure identities could not be detected: " + ex.Message;
        }
        finally
        {
            _isLoadingIdentities = false;
            IsDetectingAzureIdentities = false;
        }
    }

    /// <summary>
    /// A service-account key names its one project. Otherwise the projects the access token (or,
    /// for application default credentials, their token) can see are listed, and the first fills
    /// an empty project ID.
    /// </summary>
    private async Task LoadGcsProjectsAsync()
    {
        try
        {
            if (SelectedGcsAuthMethod == GcsAuthMethod.ServiceAccountJsonKey && !string.IsNullOrWhiteSpace(GcsServiceAccountKeyPath))
            {
                TryPopulateProjectsFromServiceAccountKey();
                return;
            }

            string token = SelectedGcsAuthMethod == GcsAuthMethod.ApplicationDefault
                ? await ((ITokenAccess)(await GoogleCredential.GetApplicationDefaultAsync())
                    .CreateScoped("https://www.googleapis.com/auth/cloud-platform.read-only")).GetAccessTokenForRequestAsync()
                : SecretKey;

            var projects = await ListGcsProjectsAsync(token);
            GcsProjects.Clear();
            foreach (var project in projects)
                GcsProjects.Add(project);
            if (string.IsNullOrWhiteSpace(AccessKey) && GcsProjects.Count > 0)
                AccessKey = GcsProjects[0];
            if (GcsProjects.Count == 0)
            {
                TestResult = "The credentials can see no Google Cloud project.";
                TestStatus = ConnectionTestStatus.Warning;
            }
        }
        catch (Exception ex)
        {
            TestResult = "Google Cloud projects could not be loaded: " + ex.Message;
            TestStatus = ConnectionTestStatus.Error;
        }
    }

    /// <summary>
    /// Adds a new connection or replaces the saved one with the same Id, then raises OnSaved. A
    /// failure is shown in the test result area and the editor stays open.
    /// </summary>
    private async Task SaveAsync()
    {
        var credential = BuildCredential();
        try
        {
            var saved = await _connectionCatalog.GetConnectionsAsync();
            if (saved.Any(c => c.Id == credential.Id))
                await _connectionCatalog.UpdateConnectionAsync(credential);
            else
                await _connectionCatalog.AddConnectionAsync(credential);
        }
        catch (Exception ex)
        {
            TestResult = "The connection could not be saved: " + ex.Message;
            TestStatus = ConnectionTestStatus.Error;
            return;
        }

        _originalCredential = credential;
        OnSaved?.Invoke(this, credential);
    }

    /// <summary>
    /// Lists buckets with the profile as it would be saved. A connection scoped to one bucket is
    /// given that bucket without asking the server, so a page of the bucket is read as well. An
    /// access-denied answer means the credentials were accepted but may not list, which is a
    /// warning, not a failure.
    /// </summary>
    private async Task TestConnectionAsync()
    {
        IsTesting = true;
        TestResult = "Testing the connection...";
        TestStatus = ConnectionTestStatus.None;
        ProgressChanged?.Invoke(this, 0);
        try
        {
            var profile = BuildCredential();
            var buckets = (await _storageOperations.ListBucketsAsync(profile)).ToList();
            if (!string.IsNullOrEmpty(profile.BucketName))
                await _storageOperations.ListObjectsPageAsync(profile, profile.BucketName, null, 1, null);
            TestResult = $"Connection succeeded: {buckets.Count} bucket(s) or container(s) visible.";
            TestStatus = ConnectionTestStatus.Success;
        }
        catch (Exception ex) when (IsNetworkChallenge(ex) || IsAzureChallenge(ex) || IsGcsChallenge(ex))
        {
            TestResult = "The credentials were accepted, but they may not list buckets: " + ex.Message;
            TestStatus = ConnectionTestStatus.Warning;
        }
        catch (Exception ex)
        {
            TestResult = "Connection failed: " + ex.Message;
            TestStatus = ConnectionTestStatus.Error;
        }
        finally
        {
            IsTesting = false;
            ProgressChanged?.Invoke(this, 100);
        }
    }

    private static async Task<List<string>> ListGcsProjectsAsync(string token)
    {
        using var http = new HttpClient();
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        var projects = new List<string>();
        string? pageToken = null;
        do
        {
            string url = "https://cloudresourcemanager.googleapis.com/v1/projects" +
                (pageToken == null ? string.Empty : "?pageToken=" + Uri.EscapeDataString(pageToken));
            using var response = await http.GetAsync(url);
            response.EnsureSuccessStatusCode();
            using var document = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            if (document.RootElement.TryGetProperty("projects", out var list))
                projects.AddRange(list.EnumerateArray().Select(p => p.GetProperty("projectId").GetString()!));
            pageToken = document.RootElement.TryGetProperty("nextPageToken", out var next) ? next.GetString() : null;
        }
        while (!string.IsNullOrEmpty(pageToken));
        return projects;
    }

    /// <summary>
    /// Asks each credential source of this host for a storage token at once; a source that gives
    /// one becomes an account, named by the token's user (or app) and tenant claims.
    /// </summary>
    private static async Task<IReadOnlyList<CloudAccount>> ProbeAzureCredentialSourcesAsync()
    {
        var sources = new (string Key, Func<TokenCredential> Create)[]
        {
            ("Environment", () => new EnvironmentCredential()),
            ("WorkloadIdentity", () => new WorkloadIdentityCredential()),
            ("ManagedIdentity", () => new ManagedIdentityCredential(ManagedIdentityId.SystemAssigned)),
            ("VisualStudio", () => new VisualStudioCredential()),
            ("AzureCli", () => new AzureCliCredential()),
            ("AzurePowerShell", () => new AzurePowerShellCredential()),
            ("AzureDeveloperCli", () => new AzureDeveloperCliCredential()),
        };
        var context = new TokenRequestContext(new[] { "https://storage.azure.com/.default" });
        var accounts = await Task.WhenAll(sources.Select(async source =>
        {
            try
            {
                var token = await source.Create().GetTokenAsync(context, CancellationToken.None);
                string payload = token.Token.Split('.')[1].Replace('-', '+').Replace('_', '/');
                using var claims = JsonDocument.Parse(Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=')));
                string? Claim(string name) => claims.RootElement.TryGetProperty(name, out var value) ? value.GetString() : null;
                return new CloudAccount
                {
                    SourceKey = source.Key,
                    Identity = Claim("upn") ?? Claim("unique_name") ?? Claim("preferred_username") ?? Claim("appid"),
                    TenantId = Claim("tid"),
                };
            }
            catch (Exception)
            {
                // The source is not set up or not signed in on this host.
                return null;
            }
        }));
        return accounts.Where(a => a != null).ToList()!;
    }
}
