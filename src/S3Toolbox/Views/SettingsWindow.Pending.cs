using System.Windows;

namespace S3Toolbox.Views;

public partial class SettingsWindow
{
    private void OnLoaded(object sender, RoutedEventArgs e) => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
}
