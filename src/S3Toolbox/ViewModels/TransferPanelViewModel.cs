/*
 * Backs the transfer panel. It keeps a list of transfer jobs fed by the queue's update stream, an
 * error list, the queue summary and a global pause toggle, and it opens detail windows for errors
 * and sync jobs. Jobs enter the list through OnTransferUpdated, which subscribes the panel to each
 * job's changes, and OnRemoveAll unsubscribes a job before removing it. Nothing reaches the list
 * or the summary until SubscribeToHub has been called.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using App.Core;
using App.Resources;
using App.Transfers;
using S3Toolbox.Models;
using S3Toolbox.Views;

namespace S3Toolbox.ViewModels;

public partial class TransferPanelViewModel : ObservableObject
{
    private readonly ITransferQueue _transferQueue;
    private bool _isExpanded;
    private SyncProgress _queueSummary;

    public ObservableCollection<TransferJob> Transfers { get; } = new();

    public ObservableCollection<FailureRecord> Errors { get; } = new();

    public ICommand ClearErrorsCommand { get; }
    public ICommand ShowErrorDetailCommand { get; }
    public ICommand ViewSyncProgressCommand { get; }

    private bool _isGloballyPaused;
    public bool IsGloballyPaused
    {
        get => _isGloballyPaused;
        private set
        {
            // The label notice is raised even when the flag did not change, because SetField's
            // result is ignored.
            SetField(ref _isGloballyPaused, value, nameof(IsGloballyPaused));
            OnPropertyChanged(nameof(PauseResumeLabel));
        }
    }

    public string PauseResumeLabel => _isGloballyPaused ? "Resume All" : "Pause All";

    public bool IsExpanded
    {
        get => _isExpanded;
        set => SetField(ref _isExpanded, value, StringTable.GetString520());
    }

    public SyncProgress QueueSummary
    {
        get => _queueSummary;
        private set => SetField(ref _queueSummary, value, nameof(QueueSummary));
    }

    public ICommand TogglePauseAllCommand { get; }
    public ICommand RemoveAllCommand { get; }

    public void SubscribeToHub()
    {
        // Job updates feed the list and summary updates replace QueueSummary.
        _transferQueue.TransferUpdated.Subscribe(OnTransferUpdated);
        _transferQueue.QueueSummaryUpdated.Subscribe(OnQueueSummaryUpdated);
    }

    private void ReorderTransfers()
    {
        // Jobs are sorted by rank, with any status not listed, such as Completed, ranked 99 and
        // placed last. OrderBy is stable, so jobs with equal ranks keep their current order.
        var sorted = Transfers.OrderBy(t => t.Status switch
        {
            TransferStatus.InProgress => 0,
            TransferStatus.Pending => 1,
            TransferStatus.Paused => 2,
            TransferStatus.Failed => 3,
            TransferStatus.Cancelled => 4,
            _ => 99,
        }).ToList();
        // Each pass moves the job that belongs at i into place, leaving positions before i
        // settled. For Failed, InProgress, Pending: InProgress moves from 1 to 0, giving
        // InProgress, Failed, Pending. Pending then moves from 2 to 1, and Failed is already at 2.
        for (int i = 0; i < sorted.Count; i++)
        {
            var current = Transfers.IndexOf(sorted[i]);
            if (current != i)
                Transfers.Move(current, i);
        }
    }

    private void OnTogglePauseAll(object? _)
    {
        // The queue call and the new flag value are set as a pair here: a paused queue resumes, a
        // running one pauses, and the label follows the flag.
        if (_isGloballyPaused)
        {
            _transferQueue.StartAll();
            IsGloballyPaused = false;
        }
        else
        {
            _transferQueue.PauseAll();
            IsGloballyPaused = true;
        }
    }

    private void OnRemoveAll(object? _)
    {
        // The queue drops only its finished jobs, so the list drops the same ones; waiting and
        // running jobs stay listed, watched once, and the queue stays paused or running.
        _transferQueue.ClearCompleted();
        foreach (var job in Transfers.Where(t => t.Status is not (TransferStatus.Pending or TransferStatus.InProgress or TransferStatus.Paused)).ToList())
        {
            job.PropertyChanged -= OnItemPropertyChanged;
            Transfers.Remove(job);
        }
    }

    private void OnClearErrors(object? _)
    {
        Errors.Clear();
        OnPropertyChanged(nameof(HasErrors));
    }

    private void OnShowErrorDetail(FailureRecord? t)
    {
        // Nothing opens when there is no record or the record has no details.
        if (t?.Details is null) return;
        var owner = System.Windows.Application.Current.MainWindow;
        // ShowDialog is modal, so this call blocks until the error window closes.
        new ErrorDetailWindow(t) {Owner = owner}.ShowDialog();
    }

    private void OnViewSyncProgress(TransferJob? t)
    {
        if (t is null) return;
        var owner = System.Windows.Application.Current.MainWindow;
        // Show is modeless, so several progress windows can be open alongside the main window.
        new SyncProgressWindow(t) {Owner = owner}.Show();
    }

    private void OnTransferUpdated(TransferJob t)
    {
        // The check and the add run through the UI dispatcher, so the bound collection is changed
        // there whatever thread the update arrives on.
        _ = System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
        {
            // Matching by id keeps each job listed once, so its change handler is attached once.
            // Jobs that are already cancelled are not added.
            if (Transfers.Any(x => x.Id == t.Id)) return;
            if (t.Status == TransferStatus.Cancelled) return;
            Transfers.Add(t);
            t.PropertyChanged += OnItemPropertyChanged;
        });
    }

    private void OnQueueSummaryUpdated(SyncProgress s) => QueueSummary = s;
}
