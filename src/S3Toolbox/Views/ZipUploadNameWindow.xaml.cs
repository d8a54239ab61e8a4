/*
 * Dialog that asks for the name of a zip archive. It opens with the default name selected and
 * focused. OK is enabled only while the box has non-whitespace text. Confirming stores the trimmed
 * name with a ".zip" ending and closes with DialogResult true.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace S3Toolbox.Views;

public partial class ZipUploadNameWindow : Window
{
    /// <summary>
    /// Stays empty unless the dialog is confirmed.
    /// </summary>
    public string ArchiveName { get; private set; } = string.Empty;

    public ZipUploadNameWindow(string defaultName = "archive")
    {
        InitializeComponent();
        NameTextBox.Text = defaultName;
        NameTextBox.SelectAll();
        NameTextBox.Focus();
    }

    private void NameBox_TextChanged(object sender, TextChangedEventArgs e)
        => ConfirmButton.IsEnabled = !string.IsNullOrWhiteSpace(NameTextBox.Text);

    private void Ok_Click(object sender, RoutedEventArgs e)
    {
        var name = NameTextBox.Text.Trim();
        // For example, " backup " becomes "backup.zip", while "Data.ZIP" is kept as is because the
        // check ignores case.
        ArchiveName = name.EndsWith(".zip", StringComparison.OrdinalIgnoreCase) ? name : name + ".zip";
        DialogResult = true;
        Close();
    }

    private void Cancel_Click(object sender, RoutedEventArgs e) { DialogResult = false; Close(); }
}
