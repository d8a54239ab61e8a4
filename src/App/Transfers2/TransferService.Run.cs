using App.Core;
using App.Transfers;

namespace App.Transfers2
{
    public partial class TransferService
    {
        public Task<SyncResult> StartOperationAsync(SyncOptions options, CancellationToken cancellationToken = default) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
        private Task RunTransferAsync(TransferJob job, SyncOptions options, CancellationToken ct) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
    }
}
