/*
 * Shows an object count and a byte total for one bucket, with a status line and a single command.
 * The count, total, status and calculating flag have private setters. Changing the total or the
 * calculating flag also raises a change notification for a second property whose name comes from
 * the string table. Views bound to that dependent property are refreshed by this extra
 * notification.
 */
using System;
using System.Threading;
using System.Windows.Input;
using App.Core;
using App.Resources;

namespace S3Toolbox.ViewModels;

/// <summary>
/// Total size and count of every object under a bucket.
/// </summary>
public partial class BucketSizeViewModel : ObservableObject
{
    private long objectCount;
    private long totalBytes;
    private bool isCalculating;
    private string statusText;
    private readonly CancellationTokenSource cancellation;
    private EventHandler closeRequested;
    private readonly string bucketName;
    private readonly ICommand cancelCommand;

    public string BucketName => bucketName;
    public long ObjectCount { get => objectCount; private set => SetField(ref objectCount, value); }

    public long TotalBytes { get => totalBytes; private set { if (SetField(ref totalBytes, value)) OnPropertyChanged(StringTable.GetString305()); } }

    public string TotalSizeFormatted => global::App.Transfers.SizeFormatter.Format(TotalBytes, false);

    public bool IsCalculating { get => isCalculating; private set { if (SetField(ref isCalculating, value)) OnPropertyChanged(StringTable.GetString307()); } }

    public string StatusText { get => statusText; private set => SetField(ref statusText, value); }

    /// <summary>
    /// The label depends on IsCalculating and uses one string-table entry while calculating and
    /// another afterwards.
    /// </summary>
    public string CancelButtonLabel => IsCalculating ? StringTable.GetString24() : StringTable.GetString309();

    public ICommand CancelCommand => cancelCommand;

    /// <summary>
    /// One button serves two roles. While a calculation runs it signals the cancellation token;
    /// afterwards it raises closeRequested for whoever closes the window.
    /// </summary>
    private void Cancel()
    {
        if (IsCalculating)
            cancellation.Cancel();
        else
            closeRequested?.Invoke(this, EventArgs.Empty);
    }

    private void ExecuteCancel(object parameter) => Cancel();
}
