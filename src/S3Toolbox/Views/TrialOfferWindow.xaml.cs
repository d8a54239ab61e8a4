/*
 * Trial offer dialog where both buttons close with a true result. StartTrial tells the caller
 * which button was chosen, and DontShowAgain reads the checkbox live.
 */
using System.Windows;

namespace S3Toolbox.Views;

public partial class TrialOfferWindow : Window
{
    public bool StartTrial    { get; private set; }
    public bool DontShowAgain => DontShowAgainCheckBox.IsChecked == true;

    public TrialOfferWindow()
    {
        InitializeComponent();
    }

    private void StartTrial_Click(object sender, RoutedEventArgs e)
    {
        StartTrial   = true;
        DialogResult = true;
        Close();
    }

    private void GetLicenseKey_Click(object sender, RoutedEventArgs e)
    {
        // Closing with true lets the caller tell a license key request apart from dismissing the
        // window.
        StartTrial   = false;
        DialogResult = true;
        Close();
    }
}
