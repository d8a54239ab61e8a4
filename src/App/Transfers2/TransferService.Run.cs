using System.Globalization;
using System.Text.Json.Nodes;
using App.Core;
using App.Transfers;
using S3Toolbox.Models;

namespace App.Transfers2
{
    /// <summary>
    /// The emulator's side of a sync. "hashes?fs=" answers {"hashes":[...]}, the hash types a
    /// location reports; "list?fs=" (recursive, optionally with hash=) answers {"items":[{"path",
    /// "size", "modTime", "isDir", "hash"}]}; POST "jobs/{id}" with the request as headers starts a
    /// run; "jobs/{id}" answers its state; DELETE "jobs/{id}" stops it.
    /// </summary>
    public partial class TransferService
    {
        /// <summary>
        /// Modification times closer than this count as equal, since stores keep times at
        /// different precisions.
        /// </summary>
        private static readonly TimeSpan TimeTolerance = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(500);
        private static long lastJobId;

        /// <summary>
        /// The preview scan. Every source file is either unchanged or to copy; every file found only
        /// at the destination is listed for deletion, which only Mirror applies. With UseChecksum
        /// files are compared by the first hash type both sides report; without it, with no common
        /// type, or for a file either side has no hash for, by size and modification time.
        /// </summary>
        public async Task<SyncResult> StartOperationAsync(SyncOptions options, CancellationToken cancellationToken = default)
        {
            string source = ConnectionStringBuilder.BuildSource(options.SrcCredentials, options.SrcBucket, options.SrcPath);
            string destination = ConnectionStringBuilder.BuildSource(options.DstCredentials, options.DstBucket, options.DstPath);

            string? hashType = null;
            if (options.UseChecksum)
            {
                var sourceHashes = ReadStringArray(await apiClient.GetJsonAsync("hashes", FsQuery(source), false, cancellationToken), "hashes");
                var destinationHashes = ReadStringArray(await apiClient.GetJsonAsync("hashes", FsQuery(destination), false, cancellationToken), "hashes");
                hashType = sourceHashes.FirstOrDefault(h => destinationHashes.Contains(h, StringComparer.OrdinalIgnoreCase));
            }

            var sourceFiles = await ListFilesAsync(source, hashType, cancellationToken);
            var destinationFiles = await ListFilesAsync(destination, hashType, cancellationToken);

            var result = new SyncResult { ChecksumUsed = hashType != null };
            foreach (var (path, file) in sourceFiles)
            {
                if (!destinationFiles.Remove(path, out var existing))
                {
                    result.CopyItems.Add(file.Item);
                    continue;
                }

                bool byHash = !string.IsNullOrEmpty(file.Hash) && !string.IsNullOrEmpty(existing.Hash);
                bool unchanged = byHash
                    ? string.Equals(file.Hash, existing.Hash, StringComparison.OrdinalIgnoreCase)
                    : file.Item.Size == existing.Item.Size && (file.Item.LastModified - existing.Item.LastModified).Duration() <= TimeTolerance;
                if (unchanged)
                {
                    result.UnchangedCount++;
                    continue;
                }

                file.Item.NewerAtDestination = existing.Item.LastModified - file.Item.LastModified > TimeTolerance;
                result.CopyItems.Add(file.Item);
            }
            result.DeleteItems.AddRange(destinationFiles.Values.Select(f => f.Item));
            return result;
        }

        /// <summary>
        /// Runs the sync as one emulator job and mirrors its state onto the TransferJob until it
        /// ends. The request carries the transfer limits of the settings as the licence allows them.
        /// A cancel stops the emulator job; a failure is recorded on the job.
        /// </summary>
        private async Task RunTransferAsync(TransferJob job, SyncOptions options, CancellationToken ct)
        {
            long jobId = Interlocked.Increment(ref lastJobId);
            bool started = false;
            job.StartedAt = DateTime.Now;
            job.Status = TransferStatus.InProgress;
            TransferStatus status;
            try
            {
                AppSettings settings = await profileStore.LoadProfileAsync();
                var limits = TransferLimits.Create(licenseService.Status, settings.MaxConcurrentTransfers, settings.MaxUploadBytesPerSecond, settings.MaxDownloadBytesPerSecond);
                var request = new Dictionary<string, string>
                {
                    ["Source"] = ConnectionStringBuilder.BuildSource(options.SrcCredentials, options.SrcBucket, options.SrcPath),
                    ["Destination"] = ConnectionStringBuilder.BuildSource(options.DstCredentials, options.DstBucket, options.DstPath),
                    ["Mode"] = options.Mode.ToString(),
                    ["Checksum"] = options.UseChecksum ? "true" : "false",
                    ["Transfers"] = limits.MaxConcurrentTransfers.ToString(CultureInfo.InvariantCulture),
                    ["Upload-Limit"] = limits.MaxUploadBytesPerSecond.ToString(CultureInfo.InvariantCulture),
                    ["Download-Limit"] = limits.MaxDownloadBytesPerSecond.ToString(CultureInfo.InvariantCulture)
                };
                // The start is not cut short, so a cancel meanwhile stops a job the emulator has.
                await apiClient.SendRequestAsync("POST", $"jobs/{jobId}", request, CancellationToken.None);
                started = true;

                TransferOutcome? outcome;
                JsonNode state;
                do
                {
                    await Task.Delay(PollInterval, ct);
                    state = await apiClient.GetJsonByIdAsync(jobId, ct);
                    outcome = ApplyState(job, state);
                }
                while (outcome is null);

                if (outcome == TransferOutcome.Failed)
                {
                    job.ErrorMessage = state["error"]?.ToString() ?? "The sync failed.";
                }
                status = outcome == TransferOutcome.Completed ? TransferStatus.Completed : TransferStatus.Failed;
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                if (started)
                {
                    try
                    {
                        await apiClient.DeleteByIdAsync(jobId);
                    }
                    catch (Exception ex)
                    {
                        job.ErrorMessage = ex.Message;
                    }
                }
                status = TransferStatus.Cancelled;
            }
            catch (Exception ex)
            {
                job.ErrorMessage = ex.Message;
                job.ErrorDetails = ex.ToString();
                status = TransferStatus.Failed;
            }

            job.SpeedBytesPerSecond = null;
            job.EstimatedTimeRemaining = null;
            job.CompletedAt = DateTime.Now;
            // Status goes last, so whoever reacts to the end sees the rest already set.
            job.Status = status;
        }

        /// <summary>
        /// Copies the emulator's counters onto the job; returns the outcome once the job has
        /// finished, otherwise null.
        /// </summary>
        private static TransferOutcome? ApplyState(TransferJob job, JsonNode state)
        {
            job.TotalSize = (long)ReadNumber(state, "totalBytes");
            job.TransferredSize = (long)ReadNumber(state, "bytes");
            job.TotalFiles = (int)ReadNumber(state, "totalTransfers");
            job.FilesProcessed = (int)ReadNumber(state, "transfers");
            double speed = ReadNumber(state, "speed");
            job.SpeedBytesPerSecond = speed > 0 ? speed : null;
            double eta = ReadNumber(state, "eta");
            job.EstimatedTimeRemaining = eta > 0 ? TimeSpan.FromSeconds(eta) : null;
            job.CurrentFile = ReadStringArray(state, "transferring").FirstOrDefault();

            if (state["finished"]?.GetValue<bool>() != true)
            {
                return null;
            }
            return state["success"]?.GetValue<bool>() == true ? TransferOutcome.Completed : TransferOutcome.Failed;
        }

        private async Task<Dictionary<string, (SyncItem Item, string? Hash)>> ListFilesAsync(string location, string? hashType, CancellationToken cancellationToken)
        {
            string query = FsQuery(location) + (hashType is null ? string.Empty : "&hash=" + Uri.EscapeDataString(hashType));
            JsonNode listing = await apiClient.GetJsonAsync("list", query, true, cancellationToken);
            var files = new Dictionary<string, (SyncItem, string?)>(StringComparer.Ordinal);
            foreach (JsonNode? entry in listing["items"]?.AsArray() ?? new JsonArray())
            {
                if (entry is null || entry["isDir"]?.GetValue<bool>() == true)
                {
                    continue;
                }
                string path = entry["path"]!.GetValue<string>().Replace('\\', '/').TrimStart('/');
                var item = new SyncItem
                {
                    RelativePath = path,
                    Size = (long)ReadNumber(entry, "size"),
                    LastModified = entry["modTime"] is JsonNode time ? DateTimeOffset.Parse(time.GetValue<string>(), CultureInfo.InvariantCulture).UtcDateTime : DateTime.MinValue
                };
                files[path] = (item, hashType is null ? null : entry["hash"]?.GetValue<string>());
            }
            return files;
        }

        private static string FsQuery(string location) => "fs=" + Uri.EscapeDataString(location);

        private static double ReadNumber(JsonNode? node, string key)
        {
            return node?[key] is JsonValue value && value.TryGetValue(out double number) ? number : 0;
        }
    }
}
