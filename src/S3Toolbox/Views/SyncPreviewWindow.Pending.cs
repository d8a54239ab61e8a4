using System.Windows;

namespace S3Toolbox.Views;

public partial class SyncPreviewWindow
{
    private void OnLoaded(object sender, RoutedEventArgs e) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
    private void ColumnHeader_Click(object sender, RoutedEventArgs e) => throw new NotImplementedException("Sync: preview, run, progress, cancel, and saved sync profiles");
}
