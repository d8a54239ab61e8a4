/*
 * Starts the WPF application and builds one dependency-injection container that holds every
 * service as a singleton for the life of the process. Main loads the application XAML and then
 * runs it. Run raises OnStartup, which registers the services, resolves MainWindow from the
 * container (this also builds the window's constructor dependencies) and shows it. While the app
 * runs, any exception that reaches the UI dispatcher is reported in a message box, its full text
 * is copied to the clipboard, and the app keeps running. OnExit disposes the container.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Extensions.DependencyInjection;
using App.Core;
using App.Resources;
using App.Storage;
using App.Transfers2;
using S3Toolbox.Services;
using S3Toolbox.ViewModels;
using S3Toolbox.Views;

namespace S3Toolbox
{
    public class App : global::System.Windows.Application
    {
        /// <summary>
        /// Assigned only in OnStartup, so it is null before startup. OnExit disposes it.
        /// </summary>
        private IServiceProvider _serviceProvider;

        /// <summary>
        /// Set on the first call, so the application XAML is loaded at most once.
        /// </summary>
        private bool _contentLoaded;

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.11.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Uri resourceLocator = new Uri(StringTable.GetString1(), UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [global::System.STAThread]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.11.0")]
        public static void Main()
        {
            // InitializeComponent must run before Run so the application-level XAML is loaded
            // before any window is created. Run blocks until shutdown.
            App application = new App();
            application.InitializeComponent();
            application.Run();
        }

        /// <summary>
        /// Builds every service once for the whole process, then the main window from them.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Attached before any service or window is built, so exceptions raised later on the UI
            // dispatcher go through this handler.
            DispatcherUnhandledException += HandleUnhandledException;

            var services = new ServiceCollection();
            services.AddSingleton<IStorageOperations, StorageRouter>();
            services.AddSingleton<IConnectionCatalog, CredentialStore>();
            services.AddSingleton<IProfileStore, SettingsStore>();
            services.AddSingleton<ILicenseService, LicenseClient>();
            services.AddSingleton<TransferManager>();
            // Resolving ITransferQueue returns the same TransferManager instance that the concrete
            // registration creates, so both share one transfer state instead of holding two
            // queues.
            services.AddSingleton<ITransferQueue>(sp => sp.GetRequiredService<TransferManager>());
            services.AddSingleton<EmulatorHost>();
            services.AddSingleton<IRestApiClient, HttpStorageClient>();
            services.AddSingleton<IObjectOperations, TransferService>();
            services.AddSingleton<IThemeService, ThemeService>();
            services.AddSingleton<IBookmarkStore, SyncProfileStore>();
            services.AddSingleton<IAccountInfoProvider, UpdateInfoProvider>();
            services.AddSingleton<IObjectMetadataStore, BucketMetadataStore>();
            services.AddSingleton<MainWindowViewModel>();
            services.AddSingleton<MainWindow>();
            // Registrations made after this call are not seen. Each singleton is created on its
            // first request, not here.
            _serviceProvider = services.BuildServiceProvider();

            MainWindow mainWindow = _serviceProvider.GetRequiredService<MainWindow>();
            // Setting Application.MainWindow marks this window as the application's main window.
            MainWindow = mainWindow;
            mainWindow.Show();
        }

        /// <summary>
        /// Disposing the provider disposes the services it built, which stops the emulator process.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            (_serviceProvider as IDisposable)?.Dispose();
            base.OnExit(e);
        }

        /// <summary>
        /// Marking the exception handled keeps the dispatcher and the app running instead of
        /// letting the process end. The dialog shows only Message, and the clipboard receives the
        /// full ToString text, which includes the stack trace.
        /// </summary>
        private static void HandleUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(StringTable.GetString281() + e.Exception.Message + StringTable.GetString282(), StringTable.GetString283(), MessageBoxButton.OK, MessageBoxImage.Error);
            Clipboard.SetText(e.Exception.ToString());
            e.Handled = true;
        }
    }
}
