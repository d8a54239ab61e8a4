using System.Reactive;
using App.Core;
using App.Transfers;

namespace App.Transfers2
{
    /// <summary>
    /// The transfer queue: runs jobs with a concurrency limit and paces their streams to the
    /// upload and download limits.
    /// </summary>
    public partial class TransferManager : ITransferQueue
    {
        public long GetBandwidthLimit(TransferJob job) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public void RegisterBytesTransferred(TransferJob job, long bytes) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");

        public void Enqueue(TransferJob job) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public void RemoveTransfer(TransferJob job) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public void CancelTransfer(string id) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public void StartAll() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public void PauseAll() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public void SetTransferPriority(string id, int priority) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public IObservable<TransferJob> TransferUpdated => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public IObservable<SyncProgress> QueueSummaryUpdated => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public IObservable<Unit> AllCancelled => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public SyncProgress GetSummary() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public IEnumerable<TransferJob> GetTransfers() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public IEnumerable<TransferJob> GetCompletedTransfers() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public void SetBandwidthLimit(long uploadBytesPerSecond, long downloadBytesPerSecond) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public void SetConcurrency(int maxConcurrent) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public void ClearCompleted() => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
        public void Dispose()
        {
        }
    }
}
