using System.ComponentModel;
using App.Core;
using App.Resources;
using App.Transfers;
using S3Toolbox.Models;

namespace S3Toolbox.ViewModels;

public partial class TransferPanelViewModel
{
    /// <summary>
    /// The panel listens to the queue from the start, once.
    /// </summary>
    public TransferPanelViewModel(ITransferQueue transferQueue)
    {
        _transferQueue = transferQueue;
        ClearErrorsCommand = new RelayCommand(OnClearErrors);
        ShowErrorDetailCommand = new TypedRelayCommand<FailureRecord?>(OnShowErrorDetail);
        ViewSyncProgressCommand = new TypedRelayCommand<TransferJob?>(OnViewSyncProgress);
        TogglePauseAllCommand = new RelayCommand(OnTogglePauseAll);
        RemoveAllCommand = new RelayCommand(OnRemoveAll);
        SubscribeToHub();
    }

    public bool HasErrors => Errors.Count > 0;

    /// <summary>
    /// A status change moves the job's row to its place, and a failure is added to the errors.
    /// The job raises its property names from the string table, so Status is matched the same way.
    /// </summary>
    private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not TransferJob job || e.PropertyName != StringTable.GetString174())
            return;
        // The status is read now, on the thread that changed it; the lists change on the UI thread.
        TransferStatus status = job.Status;
        _ = System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
        {
            ReorderTransfers();
            if (status != TransferStatus.Failed)
                return;
            Errors.Add(new FailureRecord(job.CompletedAt ?? DateTime.Now, job.SourcePath ?? job.FileName, job.TransferType.ToString(), job.ErrorMessage, job.ErrorDetails));
            OnPropertyChanged(nameof(HasErrors));
        });
    }
}
