/*
 * Implements storage operations for an SSH server by running shell commands and SCP transfers with
 * SSH.NET clients. Remote paths go through ResolveRemotePath, which trims the slashes and adds a
 * base prefix, and then through QuotePath before they are put into a command. Each small nested
 * context or runner class holds the profile, paths and client that one Task.Run delegate needs, so
 * blocking SSH.NET calls run off the caller's thread. Uploads first copy the content into a local
 * temporary file, send it over SCP, and always delete that file afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using App.Core;
using App.Resources;
using App.Transfers;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace App.Transfers2;

public partial class SshFileStorage : IStorageOperations
{
	/// <summary>
	/// Read-only stream over a temporary file that deletes the file when disposed. Writes and
	/// SetLength throw, and every read or seek goes straight to the inner FileStream.
	/// </summary>
	private sealed class TempFileStream : Stream
	{
		private readonly FileStream _inner;

		private readonly string _path;

		/// <summary>
		/// Makes a second Dispose a no-op, so the inner stream is closed once and the delete is
		/// tried once.
		/// </summary>
		private bool _disposed;

		public override bool CanRead => true;

		public override bool CanSeek => _inner.CanSeek;

		public override bool CanWrite => false;

		public override long Length => _inner.Length;

		public override long Position
		{
			get
			{
				return _inner.Position;
			}
			set
			{
				_inner.Position = value;
			}
		}

		public TempFileStream(string path)
		{
			_path = path;
			_inner = File.OpenRead(path);
		}

		public override void Flush()
		{
			_inner.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return _inner.Read(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return _inner.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct)
		{
			return _inner.ReadAsync(buffer, offset, count, ct);
		}

		public override ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken ct = default(CancellationToken))
		{
			return _inner.ReadAsync(buffer, ct);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !_disposed)
			{
				_disposed = true;
				// The handle is closed before deleting because platforms that lock open files
				// refuse to delete them. A failed delete is ignored so that Dispose never throws.
				_inner.Dispose();
				try
				{
					File.Delete(_path);
				}
				catch
				{
				}
			}
			base.Dispose(disposing);
		}
	}

	[Serializable]
	private sealed class ContainerLister
	{
		public static readonly ContainerLister Instance = new ContainerLister();

		public static Func<SshClient, Task<IEnumerable<BucketInfo>>> ListFactory;

		/// <summary>
		/// Ignores the client and returns one entry with a string-table name and DateTime.MinValue
		/// as its creation date.
		/// </summary>
		internal Task<IEnumerable<BucketInfo>> ListContainers(SshClient client)
		{
			return Task.FromResult<IEnumerable<BucketInfo>>(new SingleItemReadOnlyList<BucketInfo>(new BucketInfo
			{
				Name = StringTable.GetString119(),
				CreationDate = DateTime.MinValue
			}));
		}
	}

	private sealed class FileLookupContext
	{
		public ConnectionProfile Account;

		public string RemotePath;

		internal Task<SshClient> ConnectAsync()
		{
			return SshFileStorage.ConnectSshAsync(Account);
		}

		internal Task<FileEntry> FindFileAsync(SshClient client)
		{
			FileEntryFinder finder = new FileEntryFinder();
			finder.Context = this;
			finder.Client = client;
			Task<FileEntry> task = Task.Run<FileEntry>(finder.FindEntry);
			return task;
		}
	}

	private sealed class FileEntryFinder
	{
		public SshClient Client;

		public FileLookupContext Context;

		/// <summary>
		/// Returns the first output line that ListingParser2 can parse. It returns null when no
		/// line parses or when anything throws, so a missing file and a failed connection look the
		/// same to the caller.
		/// </summary>
		internal FileEntry FindEntry()
		{
			try
			{
				SshCommand sshCommand = Client.RunCommand(StringTable.ht() + SshFileStorage.QuotePath(SshFileStorage.ResolveRemotePath(Context.RemotePath).TrimEnd('/')) + StringTable.fk());
				// Path.GetDirectoryName gives backslash separators on Windows, so they are turned
				// back into slashes. For example, "a/b/c.txt/" is trimmed to "a/b/c.txt", gives
				// "a\b", and ends up as "a/b". A null result, such as for a root path, falls back
				// to a string-table value.
				string parent = (Path.GetDirectoryName(Context.RemotePath.TrimEnd('/')) ?? StringTable.GetString120()).Replace('\\', '/');
				string[] lines = sshCommand.Result.Split('\n');
				foreach (string line in lines)
				{
					FileEntry entry = ListingParser2.ParseEntry(line, parent);
					if (entry != null)
					{
						return entry;
					}
				}
				return null;
			}
			catch
			{
				return null;
			}
		}
	}

	private sealed class ScpClientContext
	{
		public ConnectionProfile Account;

		public string RemotePath;

		internal Task<ScpClient> ConnectScpAsync()
		{
			return SshFileStorage.ConnectScpAsync(Account);
		}
	}

	private sealed class ScpDownloader
	{
		public ScpClient Client;

		public string localPath;

		public ScpClientContext Context;

		internal void Download()
		{
			// The remote path is resolved here, but localPath is used exactly as given.
			Client.Download(SshFileStorage.ResolveRemotePath(Context.RemotePath), new FileInfo(localPath));
		}
	}

	/// <summary>
	/// Shared state for one transfer's steps. Token is passed to Task.Run, which only stops a
	/// delegate that has not started yet; it does not interrupt a command or upload that is already
	/// running.
	/// </summary>
	private sealed class TransferContext
	{
		public ConnectionProfile Account;

		public string RemotePath;

		public CancellationToken Token;

		public string TargetPath;

		public string LocalPath;

		internal Task<SshClient> ConnectAsync()
		{
			return SshFileStorage.ConnectSshAsync(Account);
		}

		internal Task<SshCommand> RunContentCommandAsync(SshClient client)
		{
			ContentCommandRunner runner = new ContentCommandRunner();
			runner.Context = this;
			runner.Client = client;
			Task<SshCommand> task = Task.Run<SshCommand>(runner.Run, Token);
			return task;
		}

		internal Task<SshClient> ConnectTargetAsync()
		{
			return SshFileStorage.ConnectSshAsync(Account);
		}

		internal Task<SshCommand> RunTargetCommandAsync(SshClient client)
		{
			TargetCommandRunner runner = new TargetCommandRunner();
			runner.Context = this;
			runner.Client = client;
			Task<SshCommand> task = Task.Run<SshCommand>(runner.Run, Token);
			return task;
		}

		internal Task<ScpClient> ConnectScpAsync()
		{
			return SshFileStorage.ConnectScpAsync(Account);
		}

		internal Task UploadAsync(ScpClient client)
		{
			ScpUploader uploader = new ScpUploader();
			uploader.Context = this;
			uploader.Client = client;
			Task task = Task.Run(uploader.Upload, Token);
			return task;
		}
	}

	private sealed class ContentCommandRunner
	{
		public SshClient Client;

		public TransferContext Context;

		internal SshCommand Run()
		{
			// Context.RemotePath is quoted but not passed through ResolveRemotePath, so the caller
			// must give a path that is already resolved. The same applies to TargetPath and to
			// ScpUploader.
			return Client.RunCommand(StringTable.hU() + SshFileStorage.QuotePath(Context.RemotePath));
		}
	}

	private sealed class TargetCommandRunner
	{
		public SshClient Client;

		public TransferContext Context;

		internal SshCommand Run()
		{
			return Client.RunCommand(StringTable.hU() + SshFileStorage.QuotePath(Context.TargetPath));
		}
	}

	private sealed class ScpUploader
	{
		public ScpClient Client;

		public TransferContext Context;

		internal void Upload()
		{
			Client.Upload(new FileInfo(Context.LocalPath), Context.RemotePath);
		}
	}

	private sealed class StatCommandContext
	{
		public ConnectionProfile Account;

		public string RemotePath;

		internal Task<SshClient> ConnectAsync()
		{
			return SshFileStorage.ConnectSshAsync(Account);
		}

		internal Task<SshCommand> RunStatAsync(SshClient client)
		{
			StatCommandRunner runner = new StatCommandRunner();
			runner.Context = this;
			runner.Client = client;
			Task<SshCommand> task = Task.Run<SshCommand>(runner.Run);
			return task;
		}
	}

	private sealed class StatCommandRunner
	{
		public SshClient Client;

		public StatCommandContext Context;

		internal SshCommand Run()
		{
			// Same pattern as the other runners: the path is resolved, quoted, and appended to a
			// string-table command prefix.
			return Client.RunCommand(StringTable.hu() + SshFileStorage.QuotePath(SshFileStorage.ResolveRemotePath(Context.RemotePath)));
		}
	}

	private sealed class CheckCommandContext
	{
		public ConnectionProfile Account;

		public string RemotePath;

		internal Task<SshClient> ConnectAsync()
		{
			return SshFileStorage.ConnectSshAsync(Account);
		}

		internal Task<SshCommand> RunCheckAsync(SshClient client)
		{
			CheckCommandRunner runner = new CheckCommandRunner();
			runner.Context = this;
			runner.Client = client;
			Task<SshCommand> task = Task.Run<SshCommand>(runner.Run);
			return task;
		}
	}

	private sealed class CheckCommandRunner
	{
		public SshClient Client;

		public CheckCommandContext Context;

		internal SshCommand Run()
		{
			return Client.RunCommand(StringTable.hV() + SshFileStorage.QuotePath(SshFileStorage.ResolveRemotePath(Context.RemotePath)));
		}
	}

	private sealed class CopyCommandContext
	{
		public ConnectionProfile Account;

		public string SourcePath;

		public string DestinationPath;

		internal Task<SshClient> ConnectAsync()
		{
			return SshFileStorage.ConnectSshAsync(Account);
		}

		internal Task<SshCommand> RunCopyAsync(SshClient client)
		{
			CopyCommandRunner runner = new CopyCommandRunner();
			runner.Context = this;
			runner.Client = client;
			Task<SshCommand> task = Task.Run<SshCommand>(runner.Run);
			return task;
		}
	}

	private sealed class CopyCommandRunner
	{
		public SshClient Client;

		public CopyCommandContext Context;

		internal SshCommand Run()
		{
			// Source and destination are each resolved and quoted separately and then joined with
			// a string-table separator, so spaces in either path stay inside their own argument.
			return Client.RunCommand(StringTable.hv() + SshFileStorage.QuotePath(SshFileStorage.ResolveRemotePath(Context.SourcePath)) + StringTable.GetString56() + SshFileStorage.QuotePath(SshFileStorage.ResolveRemotePath(Context.DestinationPath)));
		}
	}

	private sealed class SshConnector
	{
		public ConnectionProfile Account;

		public SshClient Client;

		internal void OnHostKeyReceived(object sender, HostKeyEventArgs e)
		{
			// The host key is trusted only when the profile's flag is set. Otherwise SSH.NET
			// rejects the key and Connect fails.
			e.CanTrust = Account.SkipCertificateValidation;
		}

		/// <summary>
		/// Synchronous SSH.NET connect. It blocks until the handshake finishes or throws.
		/// </summary>
		internal void Connect2()
		{
			Client.Connect();
		}
	}

	private sealed class ScpConnector
	{
		public ConnectionProfile Account;

		public ScpClient Client;

		internal void OnHostKeyReceived(object sender, HostKeyEventArgs e)
		{
			e.CanTrust = Account.SkipCertificateValidation;
		}

		internal void Connect3()
		{
			Client.Connect();
		}
	}

	private sealed class SshConnectionContext
	{
		public ConnectionProfile Account;

		internal Task<SshClient> ConnectAsync()
		{
			return SshFileStorage.ConnectSshAsync(Account);
		}
	}

	private sealed class ListingContext
	{
		public ConnectionProfile Account;

		public SshFileStorage Listing;

		public string Prefix;

		internal Task<SshClient> ConnectAsync()
		{
			return SshFileStorage.ConnectSshAsync(Account);
		}

		internal Task<IEnumerable<FileEntry>> ListEntriesAsync(SshClient client)
		{
			ListingRunner runner = new ListingRunner();
			runner.Context = this;
			runner.Client = client;
			Task<IEnumerable<FileEntry>> task = Task.Run<IEnumerable<FileEntry>>(runner.ListEntries);
			return task;
		}
	}

	private sealed class ListingRunner
	{
		public SshClient Client;

		public ListingContext Context;

		internal IEnumerable<FileEntry> ListEntries()
		{
			// A null prefix is turned into an empty string, which makes ResolveRemotePath return
			// only its base prefix.
			return Context.Listing.ListDirectory(Client, Context.Prefix ?? string.Empty);
		}
	}

	/// <summary>
	/// Static, so all instances of this class share the same pools.
	/// </summary>
	private static readonly ClientPool<SshClient> SshClientPool = new ClientPool<SshClient>();

	private static readonly ClientPool<ScpClient> ScpClientPool = new ClientPool<ScpClient>();

	/// <summary>
	/// SSH.NET's shell-quoting transformation, which makes a path with spaces or shell
	/// metacharacters reach the remote shell as one argument.
	/// </summary>
	private static readonly IRemotePathTransformation PathTransformation = RemotePathTransformation.ShellQuote;

	internal static string ResolveRemotePath(string path)
	{
		// Throws on a null path. Leading and trailing slashes are removed before the base prefix
		// is added, so "/docs/a.txt/" and "docs/a.txt" resolve to the same string.
		return StringTable.GetString119() + path.Trim('/');
	}

	internal static string QuotePath(string path)
	{
		return PathTransformation.Transform(path);
	}

	public async Task<string> UploadAsync(ConnectionProfile account, string bucket, string key, Stream content, long size, CancellationToken cancellationToken = default(CancellationToken))
	{
		// The router hands over (profile, bucket, key): the key names both the folder and the file.
		string remoteFolder = UriHelper.GetParentPath(key);
		// Assumes remoteFolder is a prefix of key. If GetParentPath("photos/cat.jpg") returned
		// "photos/", fileName would be "cat.jpg", and the remote path would be the resolved
		// "photos" + "/" + "cat.jpg".
		string fileName = key.Substring(remoteFolder.Length);
		SshClient client = await ConnectSshAsync(account);
		using IDisposable sshLease = ReturnOnDispose(client);
		await Task.Run(delegate
		{
			// Runs a command on the target folder before uploading. Its exit status is not
			// checked.
			client.RunCommand(StringTable.hU() + QuotePath(ResolveRemotePath(remoteFolder)));
		});
		string remotePath;
		// In this mode the file is uploaded under a name with an extra string-table suffix, and an
		// extra command is run on the folder first.
		if (account.SkipFileFinalization)
		{
			remotePath = ResolveRemotePath(remoteFolder) + "/" + fileName + StringTable.Alt();
			await Task.Run(delegate
			{
				client.RunCommand(StringTable.kC() + QuotePath(ResolveRemotePath(remoteFolder)));
			});
		}
		else
		{
			remotePath = ResolveRemotePath(remoteFolder) + "/" + fileName;
		}
		// The temporary directory comes from the profile in this mode and from the system temp
		// path otherwise. It is created if it is missing.
		string tempDirectory = (account.SkipFileFinalization ? account.UploadTempDirectory : Path.GetTempPath());
		if (!Directory.Exists(tempDirectory))
		{
			Directory.CreateDirectory(tempDirectory);
		}
		// A GUID in "N" format (32 hex digits) keeps names unique when uploads run at the same
		// time, and the original extension is kept at the end.
		string tempFile = Path.Combine(tempDirectory, "s3toolbox_upload_" + Guid.NewGuid().ToString("N") + StringTable.Deg() + Path.GetExtension(fileName));
		try
		{
			using (FileStream fileStream = File.Create(tempFile))
			{
				// The content is staged to disk because the SCP upload below takes a FileInfo.
				// 81920 bytes is the default CopyToAsync buffer size, and this copy does honour
				// cancellation.
				await content.CopyToAsync(fileStream, 81920, cancellationToken);
			}
			// The SCP client is requested only after staging succeeds, so a failed copy never
			// opens a second connection.
			ScpClient scpClient = await ConnectScpAsync(account);
			using IDisposable scpLease = ReturnOnDispose(scpClient);
			await Task.Run(delegate
			{
				scpClient.Upload(new FileInfo(tempFile), remotePath);
			}, cancellationToken);
			if (account.SkipFileFinalization)
			{
				string finalPath = ResolveRemotePath(remoteFolder) + "/" + fileName;
				string trash = finalPath + StringTable.ha();
				await Task.Run(delegate
				{
					// Builds a command from the quoted trash path and final path, and runs it on
					// the SSH client leased at the start.
					client.RunCommand(string.Concat(StringTable.JZ(), QuotePath(trash), StringTable.lo(), QuotePath(finalPath), StringTable.re()));
				});
				// The returned path places the string-table suffix between the folder and the file
				// name, not after the file name as in remotePath.
				return ResolveRemotePath(remoteFolder) + StringTable.Alt() + fileName;
			}
			return remotePath;
		}
		finally
		{
			try
			{
				// Runs whether the upload succeeded, failed or was cancelled. Delete errors are
				// swallowed so they do not replace the exception from the try block.
				File.Delete(tempFile);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Deletes the source only after its copy succeeded, so a move leaves no source behind.
	/// </summary>
	public async Task MoveObjectAsync(ConnectionProfile account, string bucket, string sourceKey, string destinationKey)
	{
		await CopyObjectAsync(account, bucket, sourceKey, destinationKey);
		await DeleteObjectAsync(account, bucket, sourceKey);
	}

	public Task RenameObjectAsync(ConnectionProfile account, string bucket, string prefix, string oldName, string newName)
	{
		// Throws when called, not as a faulted task, because the method is not async.
		throw new NotSupportedException(StringTable.fj());
	}

	public Task<string> CreateSignedUrlAsync(ConnectionProfile account, string bucket, string key, TimeSpan expiry, string customDomain)
	{
		// Always a completed task holding null, so callers must handle a missing URL.
		return Task.FromResult<string>(null);
	}

	public Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile account, string bucket, int pageSize, string continuationToken, CancellationToken cancellationToken = default(CancellationToken))
	{
		// Always one empty page with a null continuation token, so paging stops after the first
		// call.
		return Task.FromResult<(IEnumerable<FileEntry> items, string continuationToken)>((Array.Empty<FileEntry>(), null));
	}

	private IEnumerable<FileEntry> ListDirectory(SshClient client, string prefix)
	{
		string remotePath = ResolveRemotePath(prefix);
		SshCommand sshCommand = client.RunCommand(StringTable.fK() + QuotePath(remotePath) + StringTable.fk());
		// Throws only when the command failed and printed nothing. A failing command that still
		// printed output is parsed as usual.
		if (sshCommand.ExitStatus != 0 && string.IsNullOrWhiteSpace(sshCommand.Result))
		{
			throw new DirectoryNotFoundException(StringTable.fL() + remotePath);
		}
		List<FileEntry> list = new List<FileEntry>();
		string[] lines = sshCommand.Result.Split('\n');
		foreach (string line in lines)
		{
			// Entries are parsed with the unresolved prefix as their parent. Lines the parser
			// rejects, such as the empty one left by a trailing newline, are skipped.
			FileEntry entry = ListingParser2.ParseEntry(line, prefix);
			if (entry != null)
			{
				list.Add(entry);
			}
		}
		return list;
	}
}
