/*
 * Dialog that edits a name and returns the trimmed result in NewName on OK. Every text change
 * re-runs the checks in NameBox_Changed: empty, a forward or back slash, unchanged from the
 * original, or clashing with a sibling. Each of these failures leaves OkButton disabled, and only
 * the unchanged case does it without an error message.
 */
using System.Windows;

namespace S3Toolbox.Views;

public partial class RenameWindow : Window
{
    private readonly string _originalName;
    private readonly IReadOnlyList<string> _siblings;

    public string NewName { get; private set; } = string.Empty;

    public RenameWindow(string originalName, IReadOnlyList<string> siblings)
    {
        InitializeComponent();
        _originalName = originalName;
        _siblings     = siblings;

        NameTextBox.Text = originalName;
        NameTextBox.SelectAll();
        NameTextBox.Focus();
    }

    private void NameBox_Changed(object sender, System.Windows.Controls.TextChangedEventArgs e)
    {
        var candidate = NameTextBox.Text.Trim();

        if (string.IsNullOrWhiteSpace(candidate))
        {
            ShowError(Strings.Rename_Error_Empty);
            return;
        }
        if (candidate.Contains('/') || candidate.Contains('\\'))
        {
            ShowError(Strings.Rename_Error_InvalidChars);
            return;
        }
        // Runs before the sibling check, so re-typing the original name is never reported as a
        // clash, even if the siblings include it.
        if (string.Equals(candidate, _originalName, StringComparison.Ordinal))
        {
            // Not an error per se, but the OK button should stay disabled
            // because there's nothing to rename.
            ClearError();
            OkButton.IsEnabled = false;
            return;
        }
        // Case-insensitive, so "Report.txt" clashes with a sibling "report.TXT", even though the
        // original-name check above is case-sensitive.
        if (_siblings.Any(s => string.Equals(s, candidate, StringComparison.OrdinalIgnoreCase)))
        {
            ShowError(Strings.Rename_Error_Exists);
            return;
        }

        ClearError();
        OkButton.IsEnabled = true;
    }

    private void ShowError(string message)
    {
        ErrorText.Text = message;
        ErrorText.Visibility = System.Windows.Visibility.Visible;
        // Disabling here means every rejected case turns OK off, while ClearError leaves IsEnabled
        // for the caller to set.
        OkButton.IsEnabled = false;
    }

    private void ClearError()
    {
        ErrorText.Visibility = System.Windows.Visibility.Collapsed;
    }

    private void Ok_Click(object sender, RoutedEventArgs e)
    {
        // Trimmed the same way as the validated candidate, so NewName matches what passed the
        // checks.
        NewName = NameTextBox.Text.Trim();
        DialogResult = true;
        Close();
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }
}
