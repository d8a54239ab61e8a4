/*
 * Dialog for activating a license, with the given view model as its DataContext. Apart from
 * bindings, its only behaviour is cancelling, which closes the dialog with a result of false.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using App.Resources;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views
{
    public class ActivateLicenseWindow : global::System.Windows.Window, global::System.Windows.Markup.IComponentConnector
    {
        public ActivateLicenseWindow(ActivateLicenseViewModel viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Setting DialogResult makes ShowDialog return false to the caller. WPF throws
        /// InvalidOperationException if the window was not opened with ShowDialog.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            base.DialogResult = new bool?(false);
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
            Uri resourceLocator = new Uri(StringTable.GetString22(), UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.11.0")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            // Only connection id 1, the cancel button, is wired. Any other id sets _contentLoaded.
            if (connectionId == 1)
            {
                ((Button)target).Click += new RoutedEventHandler(CancelButton_Click);
                return;
            }
            this._contentLoaded = true;
        }

        private bool _contentLoaded;
    }
}
