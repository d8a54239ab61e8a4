/*
 * Fills an about dialog with a machine description and, for some license statuses, with the
 * license id. Each value has a copy button that copies the text to the clipboard and changes the
 * button's label. The generated Connect stores the named elements in fields and attaches the
 * button handlers while InitializeComponent runs, so those fields are set by the time the
 * constructor uses them.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using App.Core;
using App.Resources;
using App.Transfers;

namespace S3Toolbox.Views
{
    public class AboutWindow : global::System.Windows.Window, global::System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// The license panel is made visible only when the status is Secondary or Tertiary and
        /// LicenseId is not null. In every other case the panel keeps the visibility that the XAML
        /// gives it.
        /// </summary>
        public AboutWindow(ILicenseService licenseService)
        {
            this.InitializeComponent();
            this.AboutTextBox.Text = MachineInfo.GetDescription();
            SlotKind licenseStatus = licenseService.Status;
            bool flag = (licenseStatus == SlotKind.Secondary || licenseStatus == SlotKind.Tertiary) && licenseService.LicenseId != null;
            if (flag)
            {
                this.LicenseIdTextBox.Text = licenseService.LicenseId;
                this.LicensePanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// After copying, the button label changes to a confirmation text. Nothing here changes it
        /// back while the window is open.
        /// </summary>
        private void CopyAboutButton_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(this.AboutTextBox.Text);
            this.CopyAboutButton.Content = StringTable.GetString20();
        }

        private void CopyLicenseButton_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(this.LicenseIdTextBox.Text);
            this.CopyLicenseButton.Content = StringTable.GetString20();
        }

        private void Window_Close(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.11.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Uri resourceLocator = new Uri(StringTable.GetString21(), UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.11.0")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            // Ids 1 to 5 store elements that the constructor and handlers use. Id 6 wires the
            // close button. Any other id sets _contentLoaded.
            switch (connectionId)
            {
                case 1:
                    this.AboutTextBox = (TextBox)target;
                    return;
                case 2:
                    this.CopyAboutButton = (Button)target;
                    this.CopyAboutButton.Click += new RoutedEventHandler(CopyAboutButton_Click);
                    return;
                case 3:
                    this.LicensePanel = (StackPanel)target;
                    return;
                case 4:
                    this.LicenseIdTextBox = (TextBox)target;
                    return;
                case 5:
                    this.CopyLicenseButton = (Button)target;
                    this.CopyLicenseButton.Click += new RoutedEventHandler(CopyLicenseButton_Click);
                    return;
                case 6:
                    ((Button)target).Click += new RoutedEventHandler(Window_Close);
                    return;
                default:
                    this._contentLoaded = true;
                    return;
            }
        }

        /// <summary>
        /// Fields like this one are assigned only by Connect during InitializeComponent.
        /// </summary>
        internal TextBox AboutTextBox;

        internal Button CopyAboutButton;

        internal StackPanel LicensePanel;

        internal TextBox LicenseIdTextBox;

        internal Button CopyLicenseButton;

        private bool _contentLoaded;
    }
}
