using System.Net;
using System.Reflection;
using Amazon.S3;
using App.Core;
using S3Toolbox.Models;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Tests;

// CredentialStore itself cannot run here: its constructor and the defaults of its file shape read
// the hidden string table, and DPAPI is Windows-only. These tests drive the editor and the list
// through an in-memory catalog.
public class CredentialsTests
{
    private sealed class MemoryCatalog : IConnectionCatalog
    {
        public readonly List<ConnectionProfile> Items = [];
        public Task<IEnumerable<ConnectionProfile>> GetConnectionsAsync() => Task.FromResult<IEnumerable<ConnectionProfile>>(Items.ToList());
        public Task<ConnectionProfile> GetConnectionAsync(string name) => Task.FromResult(Items.First(p => p.Name == name));
        public Task AddConnectionAsync(ConnectionProfile profile) { Items.Add(profile); return Task.CompletedTask; }
        public Task RemoveConnectionAsync(string name) { Items.RemoveAll(p => p.Name == name); return Task.CompletedTask; }
        public Task<IEnumerable<string>> GetConnectionNamesAsync() => Task.FromResult(Items.Select(p => p.Name));
        public Task UpdateConnectionAsync(ConnectionProfile profile) { Items[Items.FindIndex(p => p.Id == profile.Id)] = profile; return Task.CompletedTask; }
    }

    /// <summary>Storage whose ListBucketsAsync runs Buckets and ListObjectsPageAsync Page.</summary>
    public class StorageProxy : DispatchProxy
    {
        public Func<IEnumerable<BucketInfo>> Buckets = () => [];
        public Func<(IEnumerable<global::App.Transfers.FileEntry>, string)> Page = () => ([], null!);
        protected override object? Invoke(MethodInfo? method, object?[]? args) =>
            method!.Name == nameof(IStorageOperations.ListObjectsPageAsync) ? Task.Run(Page) : Task.Run(Buckets);
    }

    private static object? Call(object target, string name) =>
        target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(target, null);

    private static ConnectionProfile Build(EditCredentialsViewModel vm) => (ConnectionProfile)Call(vm, "BuildCredential")!;
    private static bool CanSave(EditCredentialsViewModel vm) => (bool)Call(vm, "CanSave")!;
    private static Task Run(EditCredentialsViewModel vm, string name) => (Task)Call(vm, name)!;

    private static EditCredentialsViewModel Editor(IConnectionCatalog? catalog = null, IStorageOperations? storage = null, ConnectionProfile? profile = null) =>
        new(catalog ?? new MemoryCatalog(), storage ?? DispatchProxy.Create<IStorageOperations, StorageProxy>(), profile);

    [Fact]
    public void BuildCredentialKeepsOnlyTheFieldsOfTheSelectedKind()
    {
        var vm = Editor();
        vm.SelectedType = StorageType.SFTP;
        vm.FtpStartingFolder = "/home";
        vm.SshPrivateKeyPath = "id_rsa";
        vm.SkipCertificateValidation = true;
        vm.AwsProfile = "work";
        vm.S3BucketName = " photos ";
        vm.AzureBucketName = "box";
        vm.GcsBucketName = "gbucket";

        var sftp = Build(vm);
        Assert.Equal((22, "/home", "id_rsa", true), (sftp.Port, sftp.FtpStartingFolder, sftp.SshPrivateKeyPath, sftp.SkipCertificateValidation));
        Assert.Null(sftp.AwsProfile);
        Assert.Null(sftp.BucketName);

        vm.SelectedType = StorageType.AWSS3;
        vm.SelectedAwsAuthMethod = AwsAuthMethod.AwsProfile;
        vm.SelectedAzureAuthMethod = AzureAuthMethod.SasToken;
        var aws = Build(vm);
        Assert.Equal((AwsAuthMethod.AwsProfile, "work", "photos"), (aws.AwsAuthMethod, aws.AwsProfile, aws.BucketName));
        Assert.Equal(AzureAuthMethod.AccountKey, aws.AzureAuthMethod);
        Assert.Null(aws.FtpStartingFolder);
        Assert.Null(aws.SshPrivateKeyPath);
        Assert.False(aws.SkipCertificateValidation);

        vm.SelectedType = StorageType.AzureBlob;
        vm.SelectedAzureAuthMethod = AzureAuthMethod.DefaultAzureCredential;
        Assert.Null(Build(vm).AzureCredentialSource);   // saved before any identity is picked
        vm.SelectedAzureIdentity = new AccountScope("AzureCli", "t1", "s1", "me");
        var azure = Build(vm);
        Assert.Equal((AwsAuthMethod.AccessKey, (string?)null, "box"), (azure.AwsAuthMethod, azure.AwsProfile, azure.BucketName));
        Assert.Equal(("AzureCli", "t1", "s1"), (azure.AzureCredentialSource, azure.AzureTenantId, azure.AzureSubscriptionId));

        vm.SelectedAzureAuthMethod = AzureAuthMethod.SasToken;
        Assert.Null(Build(vm).AzureCredentialSource);
        vm.SelectedType = StorageType.GoogleCloudStorage;
        Assert.Equal("gbucket", Build(vm).BucketName);
    }

    [Fact]
    public void CanSaveAsksEachKindForItsOwnFields()
    {
        var vm = Editor();
        vm.SelectedType = StorageType.FTP;
        vm.ServiceUrl = "ftp.example.com";
        Assert.False(CanSave(vm));
        vm.AccessKey = "user";
        Assert.True(CanSave(vm));

        vm.SelectedType = StorageType.CustomS3;
        Assert.False(CanSave(vm));
        vm.SecretKey = "secret";
        Assert.True(CanSave(vm));

        vm.SelectedType = StorageType.AzureBlob;
        vm.AccessKey = string.Empty;
        Assert.False(CanSave(vm));
        vm.SelectedAzureAuthMethod = AzureAuthMethod.SasToken;
        Assert.True(CanSave(vm));
        vm.SecretKey = string.Empty;
        Assert.False(CanSave(vm));
        vm.SelectedAzureAuthMethod = AzureAuthMethod.DefaultAzureCredential;
        Assert.True(CanSave(vm));

        vm.SelectedType = StorageType.GoogleCloudStorage;
        vm.GcsBucketName = "bucket";
        Assert.False(CanSave(vm));
        vm.SelectedGcsAuthMethod = GcsAuthMethod.ApplicationDefault;
        Assert.True(CanSave(vm));

        vm.SelectedType = StorageType.AWSS3;
        vm.SelectedAwsAuthMethod = AwsAuthMethod.AwsProfile;
        Assert.False(CanSave(vm));
        vm.AwsProfile = "default";
        Assert.True(CanSave(vm));
        vm.SelectedAwsAuthMethod = AwsAuthMethod.DefaultCredentials;
        Assert.True(CanSave(vm));
    }

    [Fact]
    public async Task SaveAddsANewConnectionAndReplacesAnEditedOne()
    {
        var catalog = new MemoryCatalog();
        var vm = Editor(catalog);
        ConnectionProfile? saved = null;
        vm.OnSaved += (_, p) => saved = p;
        vm.Name = "first";
        vm.AccessKey = "AKIA";
        vm.SecretKey = "secret";
        await Run(vm, "SaveAsync");
        Assert.Same(saved, Assert.Single(catalog.Items));

        var edit = Editor(catalog, profile: saved);
        edit.Name = "renamed";
        await Run(edit, "SaveAsync");
        var renamed = Assert.Single(catalog.Items);
        Assert.Equal(("renamed", saved!.Id, saved.CreatedAt, "secret"), (renamed.Name, renamed.Id, renamed.CreatedAt, renamed.SecretKey));
    }

    [Fact]
    public async Task TestConnectionTellsAccessDeniedFromFailure()
    {
        var storage = DispatchProxy.Create<IStorageOperations, StorageProxy>();
        var vm = Editor(storage: storage);
        var proxy = (StorageProxy)(object)storage;

        await Run(vm, "TestConnectionAsync");
        Assert.Equal(ConnectionTestStatus.Success, vm.TestStatus);

        proxy.Buckets = () => throw new InvalidOperationException("outer",
            new AmazonS3Exception("denied", Amazon.Runtime.ErrorType.Sender, "AccessDenied", "r", HttpStatusCode.Forbidden));
        await Run(vm, "TestConnectionAsync");
        Assert.Equal(ConnectionTestStatus.Warning, vm.TestStatus);

        proxy.Buckets = () => throw new HttpRequestException("no route");
        await Run(vm, "TestConnectionAsync");
        Assert.Equal(ConnectionTestStatus.Error, vm.TestStatus);
        Assert.False(vm.IsTesting);

        // A connection scoped to one bucket gets it without a request, so its page is what fails.
        vm.S3BucketName = "photos";
        proxy.Buckets = () => [new BucketInfo { Name = "photos" }];
        proxy.Page = () => throw new HttpRequestException("bad key");
        await Run(vm, "TestConnectionAsync");
        Assert.Equal(ConnectionTestStatus.Error, vm.TestStatus);
    }

    [Fact]
    public async Task DetectedAzureIdentitiesReplaceTheSavedOneAndKeepItSelected()
    {
        var vm = Editor(profile: new ConnectionProfile
        {
            Type = StorageType.AzureBlob, AzureAuthMethod = AzureAuthMethod.DefaultAzureCredential,
            AzureCredentialSource = "AzureCli", AzureTenantId = "t1",
        });
        Assert.Equal("Azure CLI (t1)", vm.SelectedAzureIdentity!.Label);

        typeof(EditCredentialsViewModel).GetProperty("ProbeAzureIdentities", BindingFlags.NonPublic | BindingFlags.Instance)!
            .SetValue(vm, new Func<Task<IReadOnlyList<CloudAccount>>>(() => Task.FromResult<IReadOnlyList<CloudAccount>>(
            [
                new CloudAccount { SourceKey = "Environment", Identity = "app" },
                new CloudAccount { SourceKey = "AzureCli", Identity = "me", TenantId = "T1" },
            ])));
        await Run(vm, "LoadAzureIdentitiesAsync");

        Assert.Equal(["Automatic (detect)", "app / Environment variables", "me / Azure CLI (T1)"], vm.AzureIdentities.Select(i => i.Label));
        Assert.Equal("me / Azure CLI (T1)", vm.SelectedAzureIdentity!.Label);
    }

    [Fact]
    public async Task AwsProfilesComeFromTheSharedCredentialsAndConfigFiles()
    {
        var dir = Directory.CreateTempSubdirectory("aws-").FullName;
        File.WriteAllText(Path.Combine(dir, "credentials"), "[default]\naws_access_key_id = A\naws_secret_access_key = B\n");
        File.WriteAllText(Path.Combine(dir, "config"), "[profile work]\nrole_arn = arn:aws:iam::123456789012:role/r\nsource_profile = default\n");
        // The SDK keeps the file places it first found (AWS_SHARED_CREDENTIALS_FILE, AWS_CONFIG_FILE)
        // for the whole process, so a test run after another SDK call names the files this way.
        Amazon.AWSConfigs.AWSProfilesLocation = Path.Combine(dir, "credentials");
        try
        {
            var vm = Editor();
            await Run(vm, "LoadAwsProfilesAsync");
            Assert.Equal(["default", "work"], vm.AwsProfiles);
        }
        finally
        {
            Amazon.AWSConfigs.AWSProfilesLocation = null;
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void RefreshListsTheCatalogsConnections()
    {
        var catalog = new MemoryCatalog();
        catalog.Items.AddRange([new ConnectionProfile { Id = "1", Name = "a" }, new ConnectionProfile { Id = "2", Name = "b" }]);
        var vm = new CredentialsViewModel(catalog);

        vm.RefreshCommand.Execute(null);

        Assert.Equal(["a", "b"], vm.Credentials.Select(p => p.Name));
    }
}
