using App.Core;
using App.Transfers;

namespace App.Transfers2;

public partial class WebDavClient
{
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

    public Task<string> UploadAsync(ConnectionProfile profile, string bucket, string key, Stream content, long length, CancellationToken cancellationToken = default)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }

    public Task DeleteObjectAsync(ConnectionProfile profile, string bucket, string key)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }

    public Task CopyObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string destinationKey)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }

    public Task RenameObjectAsync(ConnectionProfile profile, string bucket, string path, string oldName, string newName)
    {
        throw new NotImplementedException("Server providers: FTP/FTPS, SFTP, SCP and WebDAV");
    }
}
