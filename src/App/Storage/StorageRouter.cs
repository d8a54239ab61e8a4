/*
 * Routes every storage operation for a ConnectionProfile to one of eight backend objects held in
 * fields. Each method runs the same test chain: a local profile goes to the file system, then
 * IsFtp, IsSftp, IsScp, IsAzureBlob, IsGoogleCloudStorage and IsWebDav are tried in that order,
 * and anything left goes to the S3 provider. The first match wins, so a profile with two flags set
 * is served by the earlier backend. Calls return the backend's task directly without awaiting it,
 * so the router adds no error handling, retries or state of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using App.Core;
using App.Resources;
using App.Transfers;
using App.Transfers2;

namespace App.Storage {
    public class StorageRouter : IStorageOperations {
        private readonly S3StorageProvider s3Provider;
        private readonly FileSystemProvider fileSystemProvider;
        /// <summary>
        /// Receives every profile whose IsFtp is set; its type is S3ObjectStorage.
        /// </summary>
        private readonly S3ObjectStorage ftpProvider;
        private readonly SftpStorageProvider sftpProvider;
        /// <summary>
        /// Receives every profile whose IsScp is set; its type is SshFileStorage.
        /// </summary>
        private readonly SshFileStorage scpProvider;
        private readonly AzureBlobStorageProvider azureProvider;
        private readonly GcsStorageProvider gcsProvider;
        private readonly WebDavClient webDavProvider;

        /// <summary>
        /// One instance of each backend is created per router and shared by every call and profile
        /// that the router handles. Any per-account state therefore has to live inside the
        /// providers, not in the router. The settings give the S3 provider its upload part size.
        /// </summary>
        public StorageRouter(IProfileStore settings = null) {
            // settings goes only to the S3 provider and may be null; no other backend is given it.
            s3Provider = new S3StorageProvider(settings);
            fileSystemProvider = new FileSystemProvider();
            ftpProvider = new S3ObjectStorage();
            sftpProvider = new SftpStorageProvider();
            scpProvider = new SshFileStorage();
            azureProvider = new AzureBlobStorageProvider();
            gcsProvider = new GcsStorageProvider();
            webDavProvider = new WebDavClient();
        }

        /// <summary>
        /// profile must not be null: IsLocalProfile reads it before any backend is chosen, and
        /// because this method is not async the NullReferenceException escapes the call itself
        /// rather than a returned task. The same holds for every routing method here.
        /// </summary>
        public Task<IEnumerable<BucketInfo>> ListBucketsAsync(ConnectionProfile profile) {
            // The local test comes first, so a profile whose Name matches the local profile name
            // still lists through fileSystemProvider even if, say, IsSftp is also true.
            if (IsLocalProfile(profile)) return fileSystemProvider.ListBucketsAsync(profile);
            if (profile.IsFtp) return ftpProvider.ListBucketsAsync(profile);
            if (profile.IsSftp) return sftpProvider.ListBucketsAsync(profile);
            if (profile.IsScp) return scpProvider.ListBucketsAsync(profile);
            if (profile.IsAzureBlob) return azureProvider.ListBucketsAsync(profile);
            if (profile.IsGoogleCloudStorage) return gcsProvider.ListBucketsAsync(profile);
            if (profile.IsWebDav) return webDavProvider.ListBucketsAsync(profile);
            // The S3 provider is the fallback: a profile that is not local and has none of the six
            // remote flags set is treated as S3, and no case throws for an unknown kind.
            return s3Provider.ListBucketsAsync(profile);
        }

        /// <summary>
        /// prefix is forwarded unchanged, including null; how null is read is up to each backend.
        /// </summary>
        public Task<IEnumerable<FileEntry>> ListObjectsAsync(ConnectionProfile profile, string bucket, string prefix = null) {
            if (IsLocalProfile(profile)) return fileSystemProvider.ListObjectsAsync(profile, bucket, prefix);
            if (profile.IsFtp) return ftpProvider.ListObjectsAsync(profile, bucket, prefix);
            if (profile.IsSftp) return sftpProvider.ListObjectsAsync(profile, bucket, prefix);
            if (profile.IsScp) return scpProvider.ListObjectsAsync(profile, bucket, prefix);
            if (profile.IsAzureBlob) return azureProvider.ListObjectsAsync(profile, bucket, prefix);
            if (profile.IsGoogleCloudStorage) return gcsProvider.ListObjectsAsync(profile, bucket, prefix);
            if (profile.IsWebDav) return webDavProvider.ListObjectsAsync(profile, bucket, prefix);
            return s3Provider.ListObjectsAsync(profile, bucket, prefix);
        }

        /// <summary>
        /// Taking prefix as a string third argument is what sets this apart from the overload
        /// below, which takes pageSize third and a cancellation token; this one forwards no token,
        /// so a listing started here cannot be cancelled through the router.
        /// </summary>
        public Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, string prefix, int pageSize, string continuationToken) {
            if (IsLocalProfile(profile)) return fileSystemProvider.ListObjectsPageAsync(profile, bucket, prefix, pageSize, continuationToken);
            if (profile.IsFtp) return ftpProvider.ListObjectsPageAsync(profile, bucket, prefix, pageSize, continuationToken);
            if (profile.IsSftp) return sftpProvider.ListObjectsPageAsync(profile, bucket, prefix, pageSize, continuationToken);
            if (profile.IsScp) return scpProvider.ListObjectsPageAsync(profile, bucket, prefix, pageSize, continuationToken);
            if (profile.IsAzureBlob) return azureProvider.ListObjectsPageAsync(profile, bucket, prefix, pageSize, continuationToken);
            if (profile.IsGoogleCloudStorage) return gcsProvider.ListObjectsPageAsync(profile, bucket, prefix, pageSize, continuationToken);
            if (profile.IsWebDav) return webDavProvider.ListObjectsPageAsync(profile, bucket, prefix, pageSize, continuationToken);
            return s3Provider.ListObjectsPageAsync(profile, bucket, prefix, pageSize, continuationToken);
        }

        /// <summary>
        /// The router caches nothing, so each call reaches the chosen backend.
        /// </summary>
        public Task<FileEntry> GetObjectInfoAsync(ConnectionProfile profile, string bucket, string key) {
            if (IsLocalProfile(profile)) return fileSystemProvider.GetObjectInfoAsync(profile, bucket, key);
            if (profile.IsFtp) return ftpProvider.GetObjectInfoAsync(profile, bucket, key);
            if (profile.IsSftp) return sftpProvider.GetObjectInfoAsync(profile, bucket, key);
            if (profile.IsScp) return scpProvider.GetObjectInfoAsync(profile, bucket, key);
            if (profile.IsAzureBlob) return azureProvider.GetObjectInfoAsync(profile, bucket, key);
            if (profile.IsGoogleCloudStorage) return gcsProvider.GetObjectInfoAsync(profile, bucket, key);
            if (profile.IsWebDav) return webDavProvider.GetObjectInfoAsync(profile, bucket, key);
            return s3Provider.GetObjectInfoAsync(profile, bucket, key);
        }

        /// <summary>
        /// The returned stream comes straight from the backend; the router neither reads nor
        /// disposes it, so the caller owns it and must dispose it.
        /// </summary>
        public Task<Stream> DownloadAsync(ConnectionProfile profile, string bucket, string key) {
            if (IsLocalProfile(profile)) return fileSystemProvider.DownloadAsync(profile, bucket, key);
            if (profile.IsFtp) return ftpProvider.DownloadAsync(profile, bucket, key);
            if (profile.IsSftp) return sftpProvider.DownloadAsync(profile, bucket, key);
            if (profile.IsScp) return scpProvider.DownloadAsync(profile, bucket, key);
            if (profile.IsAzureBlob) return azureProvider.DownloadAsync(profile, bucket, key);
            if (profile.IsGoogleCloudStorage) return gcsProvider.DownloadAsync(profile, bucket, key);
            if (profile.IsWebDav) return webDavProvider.DownloadAsync(profile, bucket, key);
            return s3Provider.DownloadAsync(profile, bucket, key);
        }

        /// <summary>
        /// content and length are passed through untouched: the router neither reads, seeks nor
        /// checks the stream against length. Of the single-object calls, only this one carries a
        /// cancellation token to the backend.
        /// </summary>
        public Task<string> UploadAsync(ConnectionProfile profile, string bucket, string key, Stream content, long length, CancellationToken cancellationToken = default) {
            if (IsLocalProfile(profile)) return fileSystemProvider.UploadAsync(profile, bucket, key, content, length, cancellationToken);
            if (profile.IsFtp) return ftpProvider.UploadAsync(profile, bucket, key, content, length, cancellationToken);
            if (profile.IsSftp) return sftpProvider.UploadAsync(profile, bucket, key, content, length, cancellationToken);
            if (profile.IsScp) return scpProvider.UploadAsync(profile, bucket, key, content, length, cancellationToken);
            if (profile.IsAzureBlob) return azureProvider.UploadAsync(profile, bucket, key, content, length, cancellationToken);
            if (profile.IsGoogleCloudStorage) return gcsProvider.UploadAsync(profile, bucket, key, content, length, cancellationToken);
            if (profile.IsWebDav) return webDavProvider.UploadAsync(profile, bucket, key, content, length, cancellationToken);
            return s3Provider.UploadAsync(profile, bucket, key, content, length, cancellationToken);
        }

        /// <summary>
        /// Whether deleting a missing key fails or succeeds is decided by the backend; the router
        /// returns its task as is.
        /// </summary>
        public Task DeleteObjectAsync(ConnectionProfile profile, string bucket, string key) {
            if (IsLocalProfile(profile)) return fileSystemProvider.DeleteObjectAsync(profile, bucket, key);
            if (profile.IsFtp) return ftpProvider.DeleteObjectAsync(profile, bucket, key);
            if (profile.IsSftp) return sftpProvider.DeleteObjectAsync(profile, bucket, key);
            if (profile.IsScp) return scpProvider.DeleteObjectAsync(profile, bucket, key);
            if (profile.IsAzureBlob) return azureProvider.DeleteObjectAsync(profile, bucket, key);
            if (profile.IsGoogleCloudStorage) return gcsProvider.DeleteObjectAsync(profile, bucket, key);
            if (profile.IsWebDav) return webDavProvider.DeleteObjectAsync(profile, bucket, key);
            return s3Provider.DeleteObjectAsync(profile, bucket, key);
        }

        /// <summary>
        /// The folder is created in the given bucket under key; the router adds no separator or
        /// suffix to key.
        /// </summary>
        public Task CreateFolderAsync(ConnectionProfile profile, string bucket, string key) {
            if (IsLocalProfile(profile)) return fileSystemProvider.CreateFolderAsync(profile, bucket, key);
            if (profile.IsFtp) return ftpProvider.CreateFolderAsync(profile, bucket, key);
            if (profile.IsSftp) return sftpProvider.CreateFolderAsync(profile, bucket, key);
            if (profile.IsScp) return scpProvider.CreateFolderAsync(profile, bucket, key);
            if (profile.IsAzureBlob) return azureProvider.CreateFolderAsync(profile, bucket, key);
            if (profile.IsGoogleCloudStorage) return gcsProvider.CreateFolderAsync(profile, bucket, key);
            if (profile.IsWebDav) return webDavProvider.CreateFolderAsync(profile, bucket, key);
            return s3Provider.CreateFolderAsync(profile, bucket, key);
        }

        /// <summary>
        /// sourceKey and targetKey are both resolved in the same bucket and profile; copying
        /// between backends or buckets is not done by this method.
        /// </summary>
        public Task CopyObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string targetKey) {
            if (IsLocalProfile(profile)) return fileSystemProvider.CopyObjectAsync(profile, bucket, sourceKey, targetKey);
            if (profile.IsFtp) return ftpProvider.CopyObjectAsync(profile, bucket, sourceKey, targetKey);
            if (profile.IsSftp) return sftpProvider.CopyObjectAsync(profile, bucket, sourceKey, targetKey);
            if (profile.IsScp) return scpProvider.CopyObjectAsync(profile, bucket, sourceKey, targetKey);
            if (profile.IsAzureBlob) return azureProvider.CopyObjectAsync(profile, bucket, sourceKey, targetKey);
            if (profile.IsGoogleCloudStorage) return gcsProvider.CopyObjectAsync(profile, bucket, sourceKey, targetKey);
            if (profile.IsWebDav) return webDavProvider.CopyObjectAsync(profile, bucket, sourceKey, targetKey);
            return s3Provider.CopyObjectAsync(profile, bucket, sourceKey, targetKey);
        }

        /// <summary>
        /// This is a single backend call, not a copy followed by a delete done here.
        /// </summary>
        public Task MoveObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string targetKey) {
            if (IsLocalProfile(profile)) return fileSystemProvider.MoveObjectAsync(profile, bucket, sourceKey, targetKey);
            if (profile.IsFtp) return ftpProvider.MoveObjectAsync(profile, bucket, sourceKey, targetKey);
            if (profile.IsSftp) return sftpProvider.MoveObjectAsync(profile, bucket, sourceKey, targetKey);
            if (profile.IsScp) return scpProvider.MoveObjectAsync(profile, bucket, sourceKey, targetKey);
            if (profile.IsAzureBlob) return azureProvider.MoveObjectAsync(profile, bucket, sourceKey, targetKey);
            if (profile.IsGoogleCloudStorage) return gcsProvider.MoveObjectAsync(profile, bucket, sourceKey, targetKey);
            if (profile.IsWebDav) return webDavProvider.MoveObjectAsync(profile, bucket, sourceKey, targetKey);
            return s3Provider.MoveObjectAsync(profile, bucket, sourceKey, targetKey);
        }

        /// <summary>
        /// Both targetKey and newName are forwarded as given; the router does not derive one from
        /// the other.
        /// </summary>
        public Task RenameObjectAsync(ConnectionProfile profile, string bucket, string sourceKey, string targetKey, string newName) {
            if (IsLocalProfile(profile)) return fileSystemProvider.RenameObjectAsync(profile, bucket, sourceKey, targetKey, newName);
            if (profile.IsFtp) return ftpProvider.RenameObjectAsync(profile, bucket, sourceKey, targetKey, newName);
            if (profile.IsSftp) return sftpProvider.RenameObjectAsync(profile, bucket, sourceKey, targetKey, newName);
            if (profile.IsScp) return scpProvider.RenameObjectAsync(profile, bucket, sourceKey, targetKey, newName);
            if (profile.IsAzureBlob) return azureProvider.RenameObjectAsync(profile, bucket, sourceKey, targetKey, newName);
            if (profile.IsGoogleCloudStorage) return gcsProvider.RenameObjectAsync(profile, bucket, sourceKey, targetKey, newName);
            if (profile.IsWebDav) return webDavProvider.RenameObjectAsync(profile, bucket, sourceKey, targetKey, newName);
            return s3Provider.RenameObjectAsync(profile, bucket, sourceKey, targetKey, newName);
        }

        /// <summary>
        /// Local, FTP, SFTP, SCP and WebDav profiles get a completed task holding null rather than
        /// an exception, so callers must treat null as no link. Only Azure, GCS and S3 are asked to
        /// sign, and expiry and customDomain are forwarded without checks.
        /// </summary>
        public Task<string> CreateSignedUrlAsync(ConnectionProfile profile, string bucket, string key, TimeSpan expiry, string customDomain) {
            if (IsLocalProfile(profile) || profile.IsFtp || profile.IsSftp || profile.IsScp || profile.IsWebDav) return Task.FromResult<string>(null);
            if (profile.IsAzureBlob) return azureProvider.CreateSignedUrlAsync(profile, bucket, key, expiry, customDomain);
            if (profile.IsGoogleCloudStorage) return gcsProvider.CreateSignedUrlAsync(profile, bucket, key, expiry, customDomain);
            return s3Provider.CreateSignedUrlAsync(profile, bucket, key, expiry, customDomain);
        }

        /// <summary>
        /// For local, FTP, SFTP, SCP and WebDav profiles this returns at once with an empty page
        /// and a null token, which reads as a finished listing: an SFTP profile yields ([], null)
        /// and the caller stops after one empty page. Only Azure, GCS and S3 receive the request
        /// and the cancellation token.
        /// </summary>
        public Task<(IEnumerable<FileEntry>, string)> ListObjectsPageAsync(ConnectionProfile profile, string bucket, int pageSize, string continuationToken, CancellationToken cancellationToken = default) {
            if (IsLocalProfile(profile) || profile.IsFtp || profile.IsSftp || profile.IsScp || profile.IsWebDav) return Task.FromResult((Array.Empty<FileEntry>() as IEnumerable<FileEntry>, (string) null));
            if (profile.IsAzureBlob) return azureProvider.ListObjectsPageAsync(profile, bucket, pageSize, continuationToken, cancellationToken);
            if (profile.IsGoogleCloudStorage) return gcsProvider.ListObjectsPageAsync(profile, bucket, pageSize, continuationToken, cancellationToken);
            return s3Provider.ListObjectsPageAsync(profile, bucket, pageSize, continuationToken, cancellationToken);
        }

        /// <summary>
        /// A profile is local either by flag or by name: one whose Name equals
        /// StringTable.GetLocalProfileName() counts as local even with IsLocal false. The == test
        /// is ordinal and case-sensitive, so a name that differs only in case does not match.
        /// </summary>
        private static bool IsLocalProfile(ConnectionProfile profile) { return profile.IsLocal || profile.Name == StringTable.GetLocalProfileName(); }
    }
}
