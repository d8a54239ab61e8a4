using System.ComponentModel;
using App.Core;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class TransferPanelViewModel
{
    public TransferPanelViewModel(ITransferQueue transferQueue)
    {
        _transferQueue = transferQueue;
        ClearErrorsCommand = new RelayCommand(OnClearErrors);
        ShowErrorDetailCommand = new TypedRelayCommand<FailureRecord?>(OnShowErrorDetail);
        ViewSyncProgressCommand = new TypedRelayCommand<TransferJob?>(OnViewSyncProgress);
        TogglePauseAllCommand = new RelayCommand(OnTogglePauseAll);
        RemoveAllCommand = new RelayCommand(OnRemoveAll);
    }

    public bool HasErrors => Errors.Count > 0;

    private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
}
