/*
 * Starts sync transfers between two storage locations and tracks them through a queue.
 * StartTransferAsync resolves both locations into a label for a new TransferJob and links the
 * job's cancellation to the caller's token. It then enqueues the job and launches RunTransferAsync
 * without awaiting it, so the returned task is already complete while the work goes on.
 * ReadStringArray pulls the non-empty strings out of a JSON array property.
 */
#pragma warning disable CS1591

using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Threading;
using App.Transfers;
using App.Core;
using App.Resources;

namespace App.Transfers2
{
    public partial class TransferService : IObjectOperations
    {
        private enum TransferOutcome
        {
            Completed,
            Failed
        }

        private readonly IRestApiClient apiClient;
        private readonly ITransferQueue transferQueue;
        private readonly IProfileStore profileStore;
        private readonly ILicenseService licenseService;
        private readonly IShareLinkGenerator shareLinkGenerator;

        public TransferService(IRestApiClient apiClient, ITransferQueue transferQueue, IProfileStore profileStore, ILicenseService licenseService, IShareLinkGenerator? azureSasProvider = null)
        {
            this.apiClient = apiClient;
            this.transferQueue = transferQueue;
            this.profileStore = profileStore;
            this.licenseService = licenseService;
            // May be null, since the constructor parameter defaults to null.
            shareLinkGenerator = azureSasProvider;
        }

        public Task<TransferJob> StartTransferAsync(SyncOptions options, CancellationToken cancellationToken = default)
        {
            var text = StoragePaths.ResolveLocation(options.SrcCredentials, options.SrcBucket, options.SrcPath, StringTable.GetString579());
            var text2 = StoragePaths.ResolveLocation(options.DstCredentials, options.DstBucket, options.DstPath, StringTable.GetString579());
            var model = new TransferJob
            {
                Id = Guid.NewGuid().ToString("N"),
                FileName = string.Concat(StringTable.GetString580(), text, StringTable.GetString466(), text2),
                TransferType = S3Toolbox.Models.TransferType.Sync,
                IsIndeterminate = false
            };
            // The linked source is cancelled either by the caller's token or through
            // model.CancellationSource. This lets the job be stopped on its own.
            var cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            model.CancellationSource = cancellationSource;
            transferQueue.Enqueue(model);
            // The job is enqueued before the run starts, so it is visible at once. The run is not
            // awaited, so the caller gets the job immediately.
            _ = RunTransferAsync(model, options, cancellationSource.Token);
            return Task.FromResult(model);
        }
        private static List<string> ReadStringArray(JsonNode? node, string key)
        {
            // A missing node or key gives an empty list rather than null. AsArray throws if the
            // key holds something other than an array.
            var jsonArray = node?[key]?.AsArray();
            if (jsonArray == null)
            {
                return new List<string>();
            }

            // Null items and empty strings are dropped, so ["a", null, ""] yields ["a"].
            // GetValue<string> throws on non-string values such as numbers.
            return (from item in jsonArray
                    select ((item != null) ? item.GetValue<string>() : null) ?? string.Empty into value
                    where value.Length > 0
                    select value).ToList();
        }
    }
}
#pragma warning restore CS1591
