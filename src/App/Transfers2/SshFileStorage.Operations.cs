using System.Collections.Concurrent;
using System.Reactive.Disposables;
using App.Core;
using App.Transfers;
using Renci.SshNet;

namespace App.Transfers2;

public partial class SshFileStorage
{
	/// <summary>
	/// How each client that ConnectSshAsync or ConnectScpAsync handed out goes back to its pool; ReturnOnDispose runs it.
	/// </summary>
	private static readonly ConcurrentDictionary<object, Action> Releases = new ConcurrentDictionary<object, Action>();

	/// <summary>
	/// Leases a connected SSH client from the owner's pool, or connects a new one. The client is
	/// the caller's alone until ReturnOnDispose gives it back.
	/// </summary>
	internal static async Task<SshClient> ConnectSshAsync(ConnectionProfile account)
	{
		ClientPool<SshClient>.ClientLease lease = await SshClientPool.Acquire(account, async delegate
		{
			SshConnector connector = new SshConnector { Account = account, Client = new SshClient(CreateConnectionInfo(account)) };
			connector.Client.HostKeyReceived += connector.OnHostKeyReceived;
			try
			{
				await Task.Run(connector.Connect2);
			}
			catch
			{
				connector.Client.Dispose();
				throw;
			}
			return connector.Client;
		});
		Releases[lease.Client] = lease.Release;
		return lease.Client;
	}

	/// <summary>
	/// The same as ConnectSshAsync for the SCP client, from its own pool.
	/// </summary>
	internal static async Task<ScpClient> ConnectScpAsync(ConnectionProfile account)
	{
		ClientPool<ScpClient>.ClientLease lease = await ScpClientPool.Acquire(account, async delegate
		{
			ScpConnector connector = new ScpConnector { Account = account, Client = new ScpClient(CreateConnectionInfo(account), PathTransformation) };
			connector.Client.HostKeyReceived += connector.OnHostKeyReceived;
			try
			{
				await Task.Run(connector.Connect3);
			}
			catch
			{
				connector.Client.Dispose();
				throw;
			}
			return connector.Client;
		});
		Releases[lease.Client] = lease.Release;
		return lease.Client;
	}

	/// <summary>
	/// Gives a client from ConnectSshAsync or ConnectScpAsync back to its pool when the returned object is disposed.
	/// </summary>
	internal static IDisposable ReturnOnDispose(object client)
	{
		return Disposable.Create(delegate
		{
			if (Releases.TryRemove(client, out Action release))
			{
				release();
			}
		});
	}

	/// <summary>
	/// Host, port (22 when unset) and user of the profile; with a private key path the secret is
	/// the key's passphrase, otherwise it is the password.
	/// </summary>
	internal static ConnectionInfo CreateConnectionInfo(ConnectionProfile account)
	{
		AuthenticationMethod method = string.IsNullOrEmpty(account.SshPrivateKeyPath)
			? new PasswordAuthenticationMethod(account.AccessKey, account.SecretKey)
			: new PrivateKeyAuthenticationMethod(account.AccessKey, new PrivateKeyFile(account.SshPrivateKeyPath, string.IsNullOrEmpty(account.SecretKey) ? null : account.SecretKey));
		return new ConnectionInfo(account.ServiceUrl, account.Port > 0 ? account.Port : 22, account.AccessKey, method);
	}

	private static void EnsureSuccess(SshCommand command)
	{
		if (command.ExitStatus != 0)
		{
			throw new IOException(command.Error);
		}
	}

	/// <summary>
	/// One pseudo bucket for the whole server; connecting also checks the login.
	/// </summary>
	public async Task<IEnumerable<BucketInfo>> ListBucketsAsync(ConnectionProfile profile)
	{
		SshConnectionContext context = new SshConnectionContext { Account = profile };
		SshClient client = await context.ConnectAsync();
		using (ReturnOnDispose(client))
		{
			return await (ContainerLister.ListFactory ??= ContainerLister.Instance.ListContainers)(client);
		}
	}

	public async Task<IEnumerable<FileEntry>> ListObjectsAsync(ConnectionProfile profile, string bucket, string? prefix = null)
	{
		ListingContext context = new ListingContext { Account = profile, Listing = this, Prefix = prefix };
		SshClient client = await context.ConnectAsync();
		using (ReturnOnDispose(client))
		{
			return await context.ListEntriesAsync(client);
		}
	}

	/// <summary>
	/// Pages the whole folder listing in memory; the token is the offset of the next page.
	/// </summary>
	public async Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, string prefix, int pageSize, string continuationToken)
	{
		List<FileEntry> entries = (await ListObjectsAsync(profile, bucket, prefix)).ToList();
		int skip = int.TryParse(continuationToken, out int offset) ? offset : 0;
		List<FileEntry> page = entries.Skip(skip).Take(pageSize).ToList();
		return (page, skip + page.Count < entries.Count ? (skip + page.Count).ToString() : null);
	}

	public async Task<FileEntry> GetObjectInfoAsync(ConnectionProfile profile, string bucket, string key)
	{
		FileLookupContext context = new FileLookupContext { Account = profile, RemotePath = key };
		SshClient client = await context.ConnectAsync();
		using (ReturnOnDispose(client))
		{
			return await context.FindFileAsync(client);
		}
	}

	/// <summary>
	/// Copies the file to a local temporary file first; the returned stream deletes it when disposed.
	/// </summary>
	public async Task<Stream> DownloadAsync(ConnectionProfile profile, string bucket, string key)
	{
		ScpClientContext context = new ScpClientContext { Account = profile, RemotePath = key };
		ScpClient client = await context.ConnectScpAsync();
		using (ReturnOnDispose(client))
		{
			ScpDownloader downloader = new ScpDownloader { Client = client, Context = context, localPath = Path.Combine(Path.GetTempPath(), "s3toolbox_download_" + Guid.NewGuid().ToString("N")) };
			try
			{
				await Task.Run(downloader.Download);
			}
			catch
			{
				File.Delete(downloader.localPath);
				throw;
			}
			return new TempFileStream(downloader.localPath);
		}
	}

	public async Task DeleteObjectAsync(ConnectionProfile profile, string bucket, string key)
	{
		StatCommandContext context = new StatCommandContext { Account = profile, RemotePath = key };
		SshClient client = await context.ConnectAsync();
		using (ReturnOnDispose(client))
		{
			EnsureSuccess(await context.RunStatAsync(client));
		}
	}

	public async Task CreateFolderAsync(ConnectionProfile profile, string bucket, string path)
	{
		CheckCommandContext context = new CheckCommandContext { Account = profile, RemotePath = path };
		SshClient client = await context.ConnectAsync();
		using (ReturnOnDispose(client))
		{
			EnsureSuccess(await context.RunCheckAsync(client));
		}
	}

	/// <summary>
	/// Copies on the server itself; a failed copy throws with the server's error text.
	/// </summary>
	public async Task CopyObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey)
	{
		CopyCommandContext context = new CopyCommandContext { Account = profile, SourcePath = sourceKey, DestinationPath = destinationKey };
		SshClient client = await context.ConnectAsync();
		using (ReturnOnDispose(client))
		{
			EnsureSuccess(await context.RunCopyAsync(client));
		}
	}
}
