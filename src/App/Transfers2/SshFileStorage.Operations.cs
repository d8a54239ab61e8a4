using App.Core;
using App.Transfers;
using Renci.SshNet;

namespace App.Transfers2;

public partial class SshFileStorage
{
    internal static Task<SshClient> B(ConnectionProfile account)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }

    internal static Task<ScpClient> b(ConnectionProfile account)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }

    public Task<IEnumerable<BucketInfo>> ListBucketsAsync(ConnectionProfile profile)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }

    public Task<IEnumerable<FileEntry>> ListObjectsAsync(ConnectionProfile profile, string bucket, string? prefix = null)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }

    public Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, string prefix, int pageSize, string continuationToken)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }

    public Task<FileEntry> GetObjectInfoAsync(ConnectionProfile profile, string bucket, string key)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }

    public Task<Stream> DownloadAsync(ConnectionProfile profile, string bucket, string key)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }

    public Task DeleteObjectAsync(ConnectionProfile profile, string bucket, string key)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }

    public Task CreateFolderAsync(ConnectionProfile profile, string bucket, string path)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }

    public Task CopyObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }
}
