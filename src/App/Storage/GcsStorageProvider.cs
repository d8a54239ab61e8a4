/*
 * Google Cloud Storage operations built on a per-call StorageClient whose credential and endpoint
 * come from a ConnectionProfile. Downloads run in the background into a pipe, and the caller reads
 * the other end as a stream. Signed links build their credential with the same rules as the
 * client. Listing helpers page through objects under a folder-like prefix and turn prefixes and
 * objects into FileEntry rows.
 */
using App.Transfers;
using App.Core;
using App.Resources;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipelines;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Azure;
using Azure.Identity;
using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Sas;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Storage.v1;
using Google.Cloud.Storage.V1;
using Microsoft.Win32;
using S3Toolbox.Models;
using Renci.SshNet;
using FluentFTP;
using Renci.SshNet.Sftp;
using Object = Google.Apis.Storage.v1.Data.Object;
using Objects = Google.Apis.Storage.v1.Data.Objects;

namespace App.Storage;

public partial class GcsStorageProvider : IStorageOperations
{
    /// <summary>
    /// 2 MiB (2 × 1024 × 1024 bytes).
    /// </summary>
    const int TransferChunkSize = 2097152;

    /// <summary>
    /// Returns an already completed task whose stream is the pipe's reader, so reading can start
    /// before the object has fully arrived.
    /// </summary>
    public Task<Stream> DownloadAsync(ConnectionProfile profile, string bucket, string path)
    {
        StorageClient client = CreateClient(profile);
        Pipe pipe = new Pipe();
        // The download is not awaited here: the background task fills the writer while the caller
        // drains the reader.
        _ = Task.Run(async delegate
        {
            try
            {
                await client.DownloadObjectAsync(bucket, path, pipe.Writer.AsStream());
                // Completing the writer lets the reader reach end of stream; without it, reads
                // would wait forever after the last byte.
                await pipe.Writer.CompleteAsync();
            }
            catch (Exception e)
            {
                // Completing with the exception makes the caller's next read throw it, instead of
                // ending the stream as if the object were complete.
                await pipe.Writer.CompleteAsync(e);
            }
            finally
            {
                // The client serves this one download only.
                client.Dispose();
            }
        });
        return Task.FromResult<Stream>(pipe.Reader.AsStream());
    }

    /// <summary>
    /// A V4 signed GET link, signed by the connection's own credential: a service-account key
    /// signs it, application default credentials sign when they are a service account or an
    /// impersonation, and a bare access token cannot sign (the signer says so). A custom domain
    /// replaces the link's host and port.
    /// </summary>
    public async Task<string> CreateSignedUrlAsync(ConnectionProfile profile, string bucket, string objectName, TimeSpan expiry, string customDomain)
    {
        GoogleCredential credential;
        // An access token is used only when SecretKey is not blank; a blank token falls through to
        // application default credentials.
        if (profile.GcsAuthMethod == GcsAuthMethod.AccessToken && !string.IsNullOrWhiteSpace(profile.SecretKey))
        {
            credential = GoogleCredential.FromAccessToken(profile.SecretKey);
        }
        else if (profile.GcsAuthMethod == GcsAuthMethod.ServiceAccountJsonKey && !string.IsNullOrWhiteSpace(profile.GcsServiceAccountKeyPath))
        {
            credential = CredentialFactory.FromFile<ServiceAccountCredential>(profile.GcsServiceAccountKeyPath).ToGoogleCredential();
        }
        else
        {
            credential = await GoogleCredential.GetApplicationDefaultAsync();
        }
        string url = await UrlSigner.FromCredential(credential).SignAsync(bucket, objectName, expiry, HttpMethod.Get);
        // With no custom domain the signed URL is returned unchanged.
        return string.IsNullOrWhiteSpace(customDomain) ? url : UriHelper.WithHostAndPort(url, customDomain);
    }

    /// <summary>
    /// Uses the same credential rules as CreateSignedUrlAsync, except that with no usable token or
    /// key path the builder keeps its own default credentials.
    /// </summary>
    private static StorageClient CreateClient(ConnectionProfile profile)
    {
        StorageClientBuilder storageClientBuilder = new StorageClientBuilder();
        if (profile.GcsAuthMethod == GcsAuthMethod.AccessToken && !string.IsNullOrWhiteSpace(profile.SecretKey))
        {
            storageClientBuilder.Credential = GoogleCredential.FromAccessToken(profile.SecretKey);
        }
        else if (profile.GcsAuthMethod == GcsAuthMethod.ServiceAccountJsonKey && !string.IsNullOrWhiteSpace(profile.GcsServiceAccountKeyPath))
        {
            ServiceAccountCredential serviceAccountCredential = CredentialFactory.FromFile<ServiceAccountCredential>(profile.GcsServiceAccountKeyPath);
            storageClientBuilder.Credential = serviceAccountCredential.ToGoogleCredential();
        }
        if (!string.IsNullOrWhiteSpace(profile.ServiceUrl))
        {
            storageClientBuilder.BaseUri = profile.ServiceUrl.TrimEnd('/') + StringTable.GetString119();
        }
        return storageClientBuilder.Build();
    }

    /// <summary>
    /// Yields objects lazily, page by page, so a caller that stops early does not fetch later
    /// pages.
    /// </summary>
    private static async IAsyncEnumerable<Object> EnumerateObjects(StorageClient client, string bucket, string prefix)
    {
        if (!string.IsNullOrEmpty(prefix) && !prefix.EndsWith('/'))
        {
            prefix += StringTable.GetString119();
        }
        await using var enumerator = client.ListObjectsAsync(bucket, prefix).AsRawResponses().GetAsyncEnumerator();
        while (await enumerator.MoveNextAsync())
        {
            Objects page = enumerator.Current;
            IList<Object> items = page.Items;
            // A page with no objects can have null Items, so it is skipped.
            if (items != null)
            {
                foreach (var item in items)
                {
                    yield return item;
                }
            }
        }
    }

    /// <summary>
    /// Prefixes become directory entries. Objects whose names end in '/' and the object named
    /// exactly as the listed prefix are left out, so folder markers do not appear as files.
    /// </summary>
    private static void AppendEntries(List<FileEntry> entries, Objects page, string prefix)
    {
        foreach (string item in (page.Prefixes ?? new List<string>()))
        {
            entries.Add(CreateDirectoryEntry(item));
        }
        foreach (Object item2 in (page.Items ?? new List<Object>()))
        {
            if (!item2.Name.EndsWith('/') && item2.Name != (prefix ?? StringTable.GetString120()))
            {
                entries.Add(ToFileEntry(item2));
            }
        }
    }

    private static string EnsureTrailingSlash(string path)
    {
        if (!path.EndsWith('/'))
        {
            return path + StringTable.GetString119();
        }
        return path;
    }

    private static string GetName(string path)
    {
        // "photos/2020/" gives "2020". An empty string or "/" gives "".
        return path.TrimEnd('/').Split('/').Last();
    }

    private static FileEntry CreateDirectoryEntry(string path)
    {
        return new FileEntry
        {
            Name = GetName(path),
            Path = path.TrimEnd('/'),
            IsDirectory = true,
            Size = 0L,
            LastModified = DateTime.MinValue
        };
    }
}
