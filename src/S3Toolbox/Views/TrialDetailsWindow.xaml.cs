/*
 * Dialog that collects a customer name and email. OK trims both, requires a non-blank name and an
 * address that MailAddress can parse, then stores them and closes with a true result. A failed
 * check shows its message in ErrorText and leaves the dialog open.
 */
using System.Net.Mail;
using System.Windows;

namespace S3Toolbox.Views;

public partial class TrialDetailsWindow : Window
{
    public string CustomerName  { get; private set; } = string.Empty;
    public string CustomerEmail { get; private set; } = string.Empty;

    public TrialDetailsWindow()
    {
        InitializeComponent();
        NameTextBox.Focus();
    }

    private void Ok_Click(object sender, RoutedEventArgs e)
    {
        var name  = NameTextBox.Text.Trim();
        var email = EmailTextBox.Text.Trim();

        if (string.IsNullOrWhiteSpace(name))
        {
            ShowError("Please enter your name.");
            return;
        }
        if (!IsValidEmail(email))
        {
            ShowError("Please enter a valid email address.");
            return;
        }
        // Set only after both checks pass, so a cancelled dialog leaves both properties empty.
        CustomerName  = name;
        CustomerEmail = email;
        DialogResult  = true;
        Close();
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    private void ShowError(string msg)
    {
        ErrorText.Text       = msg;
        ErrorText.Visibility = Visibility.Visible;
    }

    private static bool IsValidEmail(string email)
    {
        // Blank input is screened first because MailAddress rejects empty text with an exception
        // other than FormatException.
        if (string.IsNullOrWhiteSpace(email)) return false;
        try { _ = new MailAddress(email); return true; }
        catch (FormatException) { return false; }
    }
}
