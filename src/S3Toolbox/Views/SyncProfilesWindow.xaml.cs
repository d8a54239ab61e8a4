using System.Windows;
using App.Storage;
using App.Transfers;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

public partial class SyncProfilesWindow : Window
{
    /// <summary>
    /// The profile the user selected to run, or <c>null</c> if the dialog
    /// was dismissed without choosing one.
    /// </summary>
    public SyncPairProfile? ProfileToRun { get; private set; }

    /// <summary>
    /// <c>true</c> when the user chose the inline Run button on a row.
    /// </summary>
    public bool QuickRun { get; private set; }

    /// <summary>
    /// <c>true</c> when the user chose to save the current sync panels as a
    /// profile. The window closes with a negative result.
    /// </summary>
    public bool SaveCurrentPanelsRequested { get; private set; }

    /// <summary>
    /// ProfileToRun and QuickRun stay at their defaults unless a row button is clicked.
    /// </summary>
    public SyncProfilesWindow(SyncProfilesViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }

    private void Load_Click(object sender, RoutedEventArgs e)
    {
        // Each row button's Tag is bound to its row item; a Tag of another type is ignored.
        if (sender is FrameworkElement fe && fe.Tag is ProfileItemViewModel item)
        {
            // Load and Run both return true with a profile; QuickRun alone tells them apart.
            ProfileToRun  = item.Profile;
            DialogResult  = true;
            Close();
        }
    }

    private void RunNow_Click(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement fe && fe.Tag is ProfileItemViewModel item)
        {
            ProfileToRun  = item.Profile;
            QuickRun      = true;
            DialogResult  = true;
            Close();
        }
    }

    private void SaveCurrentPanels_Click(object sender, RoutedEventArgs e)
    {
        // Callers must check this flag even though DialogResult is false.
        SaveCurrentPanelsRequested = true;
        DialogResult               = false;
        Close();
    }

    /// <summary>
    /// Closing without setting DialogResult makes ShowDialog return false.
    /// </summary>
    private void Cancel_Click(object sender, RoutedEventArgs e) => Close();
}
