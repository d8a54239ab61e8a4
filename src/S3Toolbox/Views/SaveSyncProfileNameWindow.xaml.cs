/*
 * Dialog that collects a sync profile name, a sync mode and a checksum flag, prefilled from
 * constructor arguments. The result properties read the controls directly, so callers read them
 * after the dialog returns true. Save is enabled only while the name has non-whitespace text.
 */
using System.Windows;
using S3Toolbox.Models;

namespace S3Toolbox.Views;

public partial class SaveSyncProfileNameWindow : Window
{
    public string ProfileName => ProfileNameTextBox.Text.Trim();
    /// <summary>
    /// Only the first radio being checked gives Update, so any other state, including neither
    /// checked, reads as Mirror.
    /// </summary>
    public SyncMode SyncMode => SyncModeFirstRadio.IsChecked == true ? SyncMode.Update : SyncMode.Mirror;
    public bool UseChecksum => UseChecksumCheckBox.IsChecked == true;

    public SaveSyncProfileNameWindow(string initialName = "",
                                     SyncMode initialMode = SyncMode.Update,
                                     bool initialUseChecksum = false)
    {
        InitializeComponent();
        ProfileNameTextBox.Text           = initialName;
        SyncModeFirstRadio.IsChecked      = initialMode == SyncMode.Update;
        SyncModeSecondRadio.IsChecked     = initialMode == SyncMode.Mirror;
        UseChecksumCheckBox.IsChecked     = initialUseChecksum;
        ProfileNameTextBox.SelectAll();
        Loaded += OnLoaded;
    }

    /// <summary>
    /// Whitespace-only text disables Save, matching the trimmed value ProfileName returns.
    /// </summary>
    private void Name_Changed(object sender, System.Windows.Controls.TextChangedEventArgs e)
        => SaveButton.IsEnabled = !string.IsNullOrWhiteSpace(ProfileNameTextBox.Text);

    private void Save_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Close();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
        => ProfileNameTextBox.Focus();
}
