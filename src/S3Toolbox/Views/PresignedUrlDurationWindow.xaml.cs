/*
 * Dialog that asks for a link duration in whole hours, from 1 to 168, and returns it through Hours
 * after a confirmed close. Typed text is limited to digits, each text change re-runs TryGetHours
 * to toggle the confirm button and error text, and Ok_Click checks again before storing the value.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace S3Toolbox.Views;

public partial class PresignedUrlDurationWindow : Window
{
    private const int MinHours = 1;
    private const int MaxHours = 168; // 7 days

    public int Hours { get; private set; } = 1;

    public PresignedUrlDurationWindow()
    {
        InitializeComponent();
        Loaded += OnLoaded;
    }

    private void Hours_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // Cancels any typed chunk that is not all digits, so a minus sign or letter never reaches
        // the box.
        e.Handled = !Regex.IsMatch(e.Text, @"^\d+$");
    }

    private bool TryGetHours(out int hours)
    {
        // For example, "0" and "169" fail the range check, and digits too large for an int fail
        // the parse.
        return int.TryParse(HoursTextBox.Text, out hours) && hours >= MinHours && hours <= MaxHours;
    }

    private void Hours_Changed(object sender, TextChangedEventArgs e)
    {
        // Text can change while InitializeComponent is still building the window, before
        // ConfirmButton exists, so those early events are skipped.
        if (ConfirmButton == null) return;
        var valid = TryGetHours(out _);
        ConfirmButton.IsEnabled = valid;
        // The error shows only for non-empty invalid text, such as "200", while an empty box just
        // disables confirm.
        HoursErrorText.Visibility = HoursTextBox.Text.Length > 0 && !valid ? Visibility.Visible : Visibility.Collapsed;
    }

    private void Ok_Click(object sender, RoutedEventArgs e)
    {
        if (!TryGetHours(out var hours)) return;
        Hours = hours;
        DialogResult = true;
        Close();
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        HoursTextBox.Focus();
        HoursTextBox.SelectAll();
    }
}
