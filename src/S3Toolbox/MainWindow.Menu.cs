using System.Text.Json;
using System.Windows;
using System.Windows.Media;
using App.Core;
using App.Transfers;
using S3Toolbox.Views;

namespace S3Toolbox
{
    public partial class MainWindow
    {
        private static T FindAncestor<T>(DependencyObject d) where T : DependencyObject => Helpers.DragDropHandler.FindAncestor<T>(d);

        private bool _locationsSaved;

        /// <summary>
        /// Loads the connections and reopens the panels' last locations; closing keeps them.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Closing += Window_Closing;
            AppSettings settings = await _profileStore.LoadProfileAsync();
            await _themeService.SetThemeAsync(S3Toolbox.Services.ThemeService.Resolve(settings.Theme));
            await _viewModel.LoadAsync();
        }

        /// <summary>
        /// The first close waits for the locations to be saved, then closes again.
        /// </summary>
        private async void Window_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_locationsSaved) return;
            e.Cancel = true;
            _locationsSaved = true;
            try
            {
                await _viewModel.SaveLocationsAsync();
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Offers the website when the endpoint names a newer version than the running one; a
        /// failed check is reported, not taken as up to date.
        /// </summary>
        private async void Window_CheckForUpdates(object sender, RoutedEventArgs e)
        {
            const string title = "Check for updates";
            Version latest;
            try
            {
                UpdateInfo info = await this._accountInfoProvider.GetAccountInfoAsync();
                latest = Version.Parse(info.LatestVersion);
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or JsonException or InvalidDataException or FormatException or ArgumentException or OverflowException)
            {
                AlertDialog.ShowError(ex.Message, title, this);
                return;
            }
            if (VersionInfo.IsNewer(latest, VersionInfo.Current))
            {
                this.ShowUpdateNotice();
                return;
            }
            AlertDialog.Show(title, "You have the latest version (" + VersionInfo.Display + ").", AlertKind.Info, this, false, "OK", string.Empty);
        }

        private void Window_Help(object sender, RoutedEventArgs e)
        {
            OpenWebsite();
        }
    }
}
