using System.Windows;
using S3Toolbox.Views;

namespace S3Toolbox.ViewModels;

public partial class StoragePanelViewModel
{
    /// <summary>
    /// Signs a link to the first selected file for the hours picked in the duration dialog, on the
    /// bucket's custom domain when its properties name one, and puts it on the clipboard. A
    /// storage that makes no links (null) leaves the clipboard alone.
    /// </summary>
    private async Task CopyPresignedUrlAsync()
    {
        var file = GetSelectedFilesIfAny().FirstOrDefault(f => !f.IsDirectory);
        if (file == null || CurrentCredentials == null || string.IsNullOrEmpty(CurrentBucket)) return;
        var duration = new PresignedUrlDurationWindow { Owner = Application.Current.MainWindow };
        if (duration.ShowDialog() != true) return;
        try
        {
            var settings = _storageService == null ? null : await _storageService.GetMetadataAsync(CurrentCredentials.Id, CurrentBucket);
            var url = await _s3.CreateSignedUrlAsync(CurrentCredentials, CurrentBucket, file.Path, TimeSpan.FromHours(duration.Hours), settings?.CustomDomain);
            if (!string.IsNullOrEmpty(url)) Clipboard.SetText(url);
        }
        catch (Exception ex)
        {
            AlertDialog.ShowError(ex.Message, "Presigned URL", Application.Current.MainWindow);
        }
    }
}
