using System.Windows.Input;
using App.Core;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public partial class BucketSizeViewModel
{
    /// <summary>
    /// The count starts at once and runs until every object is counted or Cancel is pressed.
    /// </summary>
    public BucketSizeViewModel(IStorageOperations storage, ConnectionProfile profile, string bucketName)
    {
        this.bucketName = bucketName;
        cancellation = new CancellationTokenSource();
        cancelCommand = new RelayCommand(ExecuteCancel);
        _ = CalculateAsync(storage, profile);
    }

    /// <summary>
    /// Raised when Cancel is pressed after the count has stopped; the window closes on it.
    /// </summary>
    public event EventHandler CloseRequested
    {
        add => closeRequested += value;
        remove => closeRequested -= value;
    }

    /// <summary>
    /// Pages through every object of the bucket from its root, so each folder's objects count
    /// too; folder markers are not objects of their own. The totals grow page by page, and a
    /// cancelled or failed count keeps what it had reached.
    /// </summary>
    private async Task CalculateAsync(IStorageOperations storage, ConnectionProfile profile)
    {
        IsCalculating = true;
        StatusText = "Counting objects...";
        string? token = null;
        try
        {
            do
            {
                cancellation.Token.ThrowIfCancellationRequested();
                var (page, next) = await storage.ListObjectsPageAsync(profile, bucketName, 1000, token, cancellation.Token);
                var objects = page.Where(entry => !entry.IsDirectory).ToList();
                ObjectCount += objects.Count;
                TotalBytes += objects.Sum(entry => entry.Size);
                token = next;
            }
            while (!string.IsNullOrEmpty(token));
            StatusText = "Done.";
        }
        catch (OperationCanceledException)
        {
            StatusText = "Cancelled. The totals cover the objects counted so far.";
        }
        catch (Exception ex)
        {
            StatusText = "Failed: " + ex.Message;
        }
        finally
        {
            IsCalculating = false;
        }
    }
}
