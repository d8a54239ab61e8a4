/*
 * Code-behind for the main window, which has a left and a right storage panel, a menu and a
 * collapsible transfer area. Each panel has bucket lists, a file list, sortable column headers, a
 * header whose path can be edited, and a bookmarks button. The constructor receives the shared
 * services from the container and sets the main view model as DataContext. The handlers turn
 * mouse, key, focus and selection events into commands on the left or right panel view model, and
 * they copy list selection into that view model. The two generated Connect methods use connection
 * ids to attach these handlers to elements created from the XAML. One attaches to elements in the
 * window itself, the other to elements inside templates.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using App.Core;
using App.Resources;
using App.Transfers;
using S3Toolbox.ViewModels;
using S3Toolbox.Views;

namespace S3Toolbox
{
    public partial class MainWindow : global::System.Windows.Window, global::System.Windows.Markup.IComponentConnector, global::System.Windows.Markup.IStyleConnector
    {
        /// <summary>
        /// InitializeComponent runs first, and while it runs the Connect methods attach handlers.
        /// Those handlers only run later, after the fields below are assigned. DataContext is set
        /// last, so the bindings resolve against the fully built view model.
        /// </summary>
        public MainWindow(MainWindowViewModel viewModel, IConnectionCatalog connectionCatalog, IStorageOperations storageOperations, IProfileStore profileStore, IThemeService themeService, ITransferQueue transferQueue, ILicenseService licenseService, IAccountInfoProvider accountInfoProvider)
        {
            this.InitializeComponent();
            this._viewModel = viewModel;
            this._connectionCatalog = connectionCatalog;
            this._storageOperations = storageOperations;
            this._profileStore = profileStore;
            this._themeService = themeService;
            this._transferQueue = transferQueue;
            this._licenseService = licenseService;
            this._accountInfoProvider = accountInfoProvider;
            base.DataContext = this._viewModel;
        }

        /// <summary>
        /// The license tier is compared with one string value. That tier gets the second title and
        /// message pair, and every other tier, null included, gets the first pair. Both cases are
        /// shown as a warning.
        /// </summary>
        private void ShowTierNotice()
        {
            ILicenseService licenseService = this._licenseService;
            string title;
            string message;
            if (licenseService.Tier == StringTable.GetString9())
            {
                title = StringTable.GetString11();
                message = StringTable.GetString13();
            }
            else
            {
                title = StringTable.GetString10();
                message = StringTable.GetString12();
            }
            this.ShowAlert(title, message, AlertKind.Warning);
        }

        private void ShowUpdateNotice()
        {
            this.ShowAlert(StringTable.GetString14(), StringTable.GetString15(), AlertKind.Info);
        }

        /// <summary>
        /// The dialog is owned by this window and gets two extra button labels. When it returns
        /// true, the website is opened afterwards.
        /// </summary>
        private void ShowAlert(string title, string message, AlertKind kind)
        {
            if (AlertDialog.Show(title, message, kind, this, true, StringTable.GetString16(), StringTable.GetString17()))
            {
                OpenWebsite();
            }
        }

        /// <summary>
        /// UseShellExecute = true makes the shell open the target with its associated program.
        /// Without it, Process.Start would try to run the target as an executable.
        /// </summary>
        private static void OpenWebsite()
        {
            Process.Start(new ProcessStartInfo(StringTable.GetString18())
            {
                UseShellExecute = true
            });
        }

        private void Window_Exit(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// A new SettingsViewModel is built for each opening and shares the singleton services.
        /// ShowDialog blocks until the dialog closes.
        /// </summary>
        private void Window_Settings(object sender, RoutedEventArgs e)
        {
            new SettingsWindow(new SettingsViewModel(this._profileStore, this._themeService, this._transferQueue, this._licenseService))
            {
                Owner = this
            }.ShowDialog();
        }

        private void Window_About(object sender, RoutedEventArgs e)
        {
            new AboutWindow(this._licenseService)
            {
                Owner = this
            }.ShowDialog();
        }

        private void Window_SyncProfile(object sender, RoutedEventArgs e)
        {
            this._viewModel.OpenSyncProfilesCommand.Execute(null);
        }

        private void Window_Credentials(object sender, RoutedEventArgs e)
        {
            // Because ShowDialog is modal, the credentials refresh below runs only after the
            // dialog closes. That way, changes made in the dialog reach the panels.
            new CredentialsWindow(new CredentialsViewModel(this._connectionCatalog), this._connectionCatalog, this._storageOperations)
            {
                Owner = this
            }.ShowDialog();
            this._viewModel.RefreshCredentialsCommand.Execute(null);
        }

        /// <summary>
        /// Collapsing stores the row's current height only if it is at least 80, then fixes the row
        /// at 40. Expanding restores the stored height. For example, if the row was dragged to 300,
        /// collapsing stores 300 and expanding gives 300 again. If the row was only 60, the stored
        /// value stays the same as before, which is 200 when no earlier collapse stored anything.
        /// </summary>
        private void TransferPanelToggle_Click(object sender, RoutedEventArgs e)
        {
            if (this._viewModel.TransferPanelViewModel.IsExpanded)
            {
                if (this.TransferRow.ActualHeight >= 80.0)
                {
                    this._transferCollapsedHeight = this.TransferRow.ActualHeight;
                }
                this._viewModel.TransferPanelViewModel.IsExpanded = false;
                this.TransferRow.Height = new System.Windows.GridLength(40.0);
                return;
            }
            this._viewModel.TransferPanelViewModel.IsExpanded = true;
            this.TransferRow.Height = new System.Windows.GridLength(this._transferCollapsedHeight);
        }

        /// <summary>
        /// Double-clicking a bucket in either left bucket list (connection ids 14 and 15) opens it
        /// in the left panel. If the selection is empty or is not a BucketInfo, nothing happens.
        /// </summary>
        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.ListView lv = sender as System.Windows.Controls.ListView;
            bool flag = lv != null;
            if (flag)
            {
                BucketInfo bucket = lv.SelectedItem as BucketInfo;
                bool flag2 = bucket != null;
                if (flag2)
                {
                    this._viewModel.LeftPanelViewModel.NavigateToBucketCommand.Execute(bucket);
                }
            }
        }

        /// <summary>
        /// Double-clicking a FileEntry in the left file list navigates into it. This is the same
        /// guard as the bucket case, but it uses NavigateToItemCommand.
        /// </summary>
        private void ListView_1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.ListView lv = sender as System.Windows.Controls.ListView;
            bool flag = lv != null;
            if (flag)
            {
                FileEntry fileEntry = lv.SelectedItem as FileEntry;
                bool flag2 = fileEntry != null;
                if (flag2)
                {
                    this._viewModel.LeftPanelViewModel.NavigateToItemCommand.Execute(fileEntry);
                }
            }
        }

        /// <summary>
        /// Right-panel counterpart of the bucket double-click, wired to connection ids 23 and 24.
        /// </summary>
        private void ListView_2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.ListView lv = sender as System.Windows.Controls.ListView;
            bool flag = lv != null;
            if (flag)
            {
                BucketInfo bucket = lv.SelectedItem as BucketInfo;
                bool flag2 = bucket != null;
                if (flag2)
                {
                    this._viewModel.RightPanelViewModel.NavigateToBucketCommand.Execute(bucket);
                }
            }
        }

        private void ListView_3_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.ListView lv = sender as System.Windows.Controls.ListView;
            bool flag = lv != null;
            if (flag)
            {
                FileEntry fileEntry = lv.SelectedItem as FileEntry;
                bool flag2 = fileEntry != null;
                if (flag2)
                {
                    this._viewModel.RightPanelViewModel.NavigateToItemCommand.Execute(fileEntry);
                }
            }
        }

        /// <summary>
        /// SelectedFiles is cleared and then refilled from the list's current selection, so it
        /// mirrors the list exactly. The cast requires every selected item to be a FileEntry, and
        /// any other item throws InvalidCastException. SelectedFile becomes the primary selection,
        /// or null when nothing is selected. InvalidateRequerySuggested makes WPF check CanExecute
        /// on commands again, because a selection change does not trigger that on its own.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ListView lv = sender as System.Windows.Controls.ListView;
            bool flag = lv != null;
            if (flag)
            {
                this._viewModel.LeftPanelViewModel.SelectedFiles.Clear();
                foreach (object obj in lv.SelectedItems)
                {
                    FileEntry item = (FileEntry)obj;
                    this._viewModel.LeftPanelViewModel.SelectedFiles.Add(item);
                }
                this._viewModel.LeftPanelViewModel.SelectedFile = (lv.SelectedItem as FileEntry);
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Right-panel copy of the left selection sync, with the same cast requirement.
        /// </summary>
        private void ListView_4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ListView lv = sender as System.Windows.Controls.ListView;
            bool flag = lv != null;
            if (flag)
            {
                this._viewModel.RightPanelViewModel.SelectedFiles.Clear();
                foreach (object obj in lv.SelectedItems)
                {
                    FileEntry item = (FileEntry)obj;
                    this._viewModel.RightPanelViewModel.SelectedFiles.Add(item);
                }
                this._viewModel.RightPanelViewModel.SelectedFile = (lv.SelectedItem as FileEntry);
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Opens the button's context menu on a plain left click, positioned against the button. If
        /// the button has no context menu, the click does nothing.
        /// </summary>
        private void BookmarksButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button btn = sender as System.Windows.Controls.Button;
            bool flag = btn != null && btn.ContextMenu != null;
            if (flag)
            {
                btn.ContextMenu.PlacementTarget = btn;
                btn.ContextMenu.IsOpen = true;
            }
        }

        private void BookmarksButton_1_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button btn = sender as System.Windows.Controls.Button;
            bool flag = btn != null && btn.ContextMenu != null;
            if (flag)
            {
                btn.ContextMenu.PlacementTarget = btn;
                btn.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Keyboard focus entering the left file list makes the left panel the active one.
        /// Panel-independent commands such as DeleteSelectedCommand act on the active panel.
        /// </summary>
        private void LeftPanel_GotFocus(object sender, RoutedEventArgs e)
        {
            this._viewModel.ActivePanel = this._viewModel.LeftPanelViewModel;
        }

        private void RightPanel_GotFocus(object sender, RoutedEventArgs e)
        {
            this._viewModel.ActivePanel = this._viewModel.RightPanelViewModel;
        }

        /// <summary>
        /// Only the Delete key is handled, and other keys pass through unchanged. Both file lists
        /// share this handler. The panel is picked by comparing the list's DataContext with each
        /// panel view model. If the DataContext matches neither, ActivePanel is left as it was and
        /// the delete still runs on that panel. Handled stops the key from being processed any
        /// further.
        /// </summary>
        private void ListView_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            bool flag = e.Key == System.Windows.Input.Key.Delete;
            if (flag)
            {
                System.Windows.Controls.ListView lv = sender as System.Windows.Controls.ListView;
                bool flag2 = lv != null;
                if (flag2)
                {
                    if (lv.DataContext == this._viewModel.LeftPanelViewModel)
                    {
                        this._viewModel.ActivePanel = this._viewModel.LeftPanelViewModel;
                    }
                    else if (lv.DataContext == this._viewModel.RightPanelViewModel)
                    {
                        this._viewModel.ActivePanel = this._viewModel.RightPanelViewModel;
                    }
                }
                this._viewModel.DeleteSelectedCommand.Execute(null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Header clicks bubble up from the column headers (connection ids 17 to 19). The header's
        /// Tag string is passed as the sort key. A click whose original source is not a header, or
        /// a header without a string Tag, is ignored.
        /// </summary>
        private void LeftPanel_Sort(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            bool flag = header != null;
            if (flag)
            {
                string sortKey = header.Tag as string;
                bool flag2 = sortKey != null;
                if (flag2)
                {
                    this._viewModel.LeftPanelViewModel.SortCommand.Execute(sortKey);
                }
            }
        }

        private void RightPanel_Sort(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            bool flag = header != null;
            if (flag)
            {
                string sortKey = header.Tag as string;
                bool flag2 = sortKey != null;
                if (flag2)
                {
                    this._viewModel.RightPanelViewModel.SortCommand.Execute(sortKey);
                }
            }
        }

        /// <summary>
        /// Both panel headers share BeginEditPathFromHeader. The panel is found from the sender's
        /// DataContext, so one static routine works for left and right.
        /// </summary>
        private void StorageHeader_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            BeginEditPathFromHeader(sender, e);
        }

        private void StorageHeader_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {
            BeginEditPathFromHeader(sender, e);
        }

        /// <summary>
        /// Clicks whose source has a Button ancestor are skipped, so buttons placed in the header
        /// work without starting a path edit. An edit already in progress is not restarted, and
        /// none starts before the panel has a connection open.
        /// </summary>
        private static void BeginEditPathFromHeader(object sender, MouseButtonEventArgs e)
        {
            DependencyObject source = e.OriginalSource as DependencyObject;
            bool flag = source != null && FindAncestor<System.Windows.Controls.Button>(source) != null;
            if (!flag)
            {
                System.Windows.FrameworkElement element = sender as System.Windows.FrameworkElement;
                bool flag2 = element != null;
                if (flag2)
                {
                    StoragePanelViewModel storagePanelViewModel = element.DataContext as StoragePanelViewModel;
                    bool flag3 = storagePanelViewModel != null && !storagePanelViewModel.IsEditingPath && storagePanelViewModel.CurrentCredentials != null;
                    if (flag3)
                    {
                        storagePanelViewModel.BeginEditPath();
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when the path box becomes visible, that is, when editing starts. It focuses
        /// the box and selects its text, so typing replaces the whole path.
        /// </summary>
        private void TextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            System.Windows.Controls.TextBox tb = sender as System.Windows.Controls.TextBox;
            bool flag = tb != null && tb.IsVisible;
            if (flag)
            {
                tb.Focus();
                tb.SelectAll();
            }
        }

        /// <summary>
        /// Leaving the path box ends edit mode. The one exception is when focus moves to a Button
        /// whose Command is the panel's CancelEditPathCommand: then IsEditingPath is left as it is
        /// for that command to act on. Nothing here applies the typed path.
        /// </summary>
        private void TextBox_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            System.Windows.FrameworkElement element = sender as System.Windows.FrameworkElement;
            bool flag = element == null;
            if (!flag)
            {
                StoragePanelViewModel panel = element.DataContext as StoragePanelViewModel;
                bool flag2 = panel == null;
                if (!flag2)
                {
                    bool flag3 = e.NewFocus is System.Windows.Controls.Button && (e.NewFocus as System.Windows.Controls.Button).Command == panel.CancelEditPathCommand;
                    if (!flag3)
                    {
                        panel.IsEditingPath = false;
                    }
                }
            }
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
            Uri resourceLocator = new Uri(StringTable.GetString19(), UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        /// <summary>
        /// Called by the XAML loader during LoadComponent, once for each element with a connection
        /// id in the window body. Any id it does not recognise sets _contentLoaded.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.11.0")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((MainWindow)target).Loaded += new RoutedEventHandler(Window_Loaded);
                    return;
                case 2:
                    ((System.Windows.Controls.MenuItem)target).Click += new RoutedEventHandler(Window_Credentials);
                    return;
                case 3:
                    ((System.Windows.Controls.MenuItem)target).Click += new RoutedEventHandler(Window_SyncProfile);
                    return;
                case 4:
                    ((System.Windows.Controls.MenuItem)target).Click += new RoutedEventHandler(Window_Exit);
                    return;
                case 5:
                    ((System.Windows.Controls.MenuItem)target).Click += new RoutedEventHandler(Window_Settings);
                    return;
                case 6:
                    ((System.Windows.Controls.MenuItem)target).Click += new RoutedEventHandler(Window_CheckForUpdates);
                    return;
                case 7:
                    ((System.Windows.Controls.MenuItem)target).Click += new RoutedEventHandler(Window_Help);
                    return;
                case 8:
                    ((System.Windows.Controls.MenuItem)target).Click += new RoutedEventHandler(Window_About);
                    return;
                case 9:
                    // Stored so TransferPanelToggle_Click can read and set the transfer row's
                    // height. The toggle only works once this has been connected.
                    this.TransferRow = (System.Windows.Controls.RowDefinition)target;
                    return;
                case 10:
                    ((System.Windows.Controls.Primitives.ButtonBase)target).Click += new RoutedEventHandler(TransferPanelToggle_Click);
                    return;
                default:
                    this._contentLoaded = true;
                    return;
            }
        }

        /// <summary>
        /// Called for elements created from templates, each time a template is applied. Handlers
        /// are therefore attached to each generated element. Ids 11 to 19 go to left-panel handlers
        /// and ids 20 to 28 to right-panel handlers. Unknown ids are ignored.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.11.0")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 11:
                    ((System.Windows.Controls.Primitives.ButtonBase)target).Click += new RoutedEventHandler(BookmarksButton_Click);
                    return;
                case 12:
                    ((System.Windows.UIElement)target).MouseLeftButtonUp += new MouseButtonEventHandler(StorageHeader_MouseLeftButtonUp);
                    return;
                case 13:
                    ((System.Windows.UIElement)target).IsVisibleChanged += new DependencyPropertyChangedEventHandler(TextBox_IsVisibleChanged);
                    ((System.Windows.UIElement)target).LostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(TextBox_LostKeyboardFocus);
                    return;
                case 14:
                    ((System.Windows.Controls.Control)target).MouseDoubleClick += new MouseButtonEventHandler(ListView_MouseDoubleClick);
                    return;
                case 15:
                    ((System.Windows.Controls.Control)target).MouseDoubleClick += new MouseButtonEventHandler(ListView_MouseDoubleClick);
                    return;
                // The left file list gets four handlers. The focus handler sets the active panel,
                // and the shared KeyDown handler works out its panel from the DataContext.
                case 16:
                    ((System.Windows.UIElement)target).GotKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(this.LeftPanel_GotFocus);
                    ((System.Windows.Controls.Control)target).MouseDoubleClick += new MouseButtonEventHandler(ListView_1_MouseDoubleClick);
                    ((System.Windows.Controls.Primitives.Selector)target).SelectionChanged += new SelectionChangedEventHandler(ListView_SelectionChanged);
                    ((System.Windows.UIElement)target).KeyDown += new System.Windows.Input.KeyEventHandler(ListView_KeyDown);
                    return;
                case 17:
                    ((System.Windows.Controls.Primitives.ButtonBase)target).Click += new RoutedEventHandler(LeftPanel_Sort);
                    return;
                case 18:
                    ((System.Windows.Controls.Primitives.ButtonBase)target).Click += new RoutedEventHandler(LeftPanel_Sort);
                    return;
                case 19:
                    ((System.Windows.Controls.Primitives.ButtonBase)target).Click += new RoutedEventHandler(LeftPanel_Sort);
                    return;
                case 20:
                    ((System.Windows.Controls.Primitives.ButtonBase)target).Click += new RoutedEventHandler(BookmarksButton_1_Click);
                    return;
                case 21:
                    ((System.Windows.UIElement)target).MouseLeftButtonUp += new MouseButtonEventHandler(StorageHeader_MouseLeftButtonUp_1);
                    return;
                case 22:
                    ((System.Windows.UIElement)target).IsVisibleChanged += new DependencyPropertyChangedEventHandler(TextBox_IsVisibleChanged);
                    ((System.Windows.UIElement)target).LostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(TextBox_LostKeyboardFocus);
                    return;
                case 23:
                    ((System.Windows.Controls.Control)target).MouseDoubleClick += new MouseButtonEventHandler(ListView_2_MouseDoubleClick);
                    return;
                case 24:
                    ((System.Windows.Controls.Control)target).MouseDoubleClick += new MouseButtonEventHandler(ListView_2_MouseDoubleClick);
                    return;
                // Right file list, wired with the same four kinds of handlers as the left list
                // under connection id 16.
                case 25:
                    ((System.Windows.UIElement)target).GotKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(this.RightPanel_GotFocus);
                    ((System.Windows.Controls.Control)target).MouseDoubleClick += new MouseButtonEventHandler(ListView_3_MouseDoubleClick);
                    ((System.Windows.Controls.Primitives.Selector)target).SelectionChanged += new SelectionChangedEventHandler(ListView_4_SelectionChanged);
                    ((System.Windows.UIElement)target).KeyDown += new System.Windows.Input.KeyEventHandler(ListView_KeyDown);
                    return;
                case 26:
                    ((System.Windows.Controls.Primitives.ButtonBase)target).Click += new RoutedEventHandler(RightPanel_Sort);
                    return;
                case 27:
                    ((System.Windows.Controls.Primitives.ButtonBase)target).Click += new RoutedEventHandler(RightPanel_Sort);
                    return;
                case 28:
                    ((System.Windows.Controls.Primitives.ButtonBase)target).Click += new RoutedEventHandler(RightPanel_Sort);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Shared MainWindowViewModel from the container. It holds the left, right and active panel
        /// view models that the handlers use.
        /// </summary>
        private readonly MainWindowViewModel _viewModel;

        private readonly IConnectionCatalog _connectionCatalog;

        private readonly IStorageOperations _storageOperations;

        private readonly IProfileStore _profileStore;

        private readonly IThemeService _themeService;

        private readonly ITransferQueue _transferQueue;

        private readonly ILicenseService _licenseService;

        private readonly IAccountInfoProvider _accountInfoProvider;

        /// <summary>
        /// Row height restored when the transfer panel expands. It is 200 until a collapse happens
        /// at a height of 80 or more.
        /// </summary>
        private double _transferCollapsedHeight = 200.0;

        /// <summary>
        /// Assigned only by Connect, under connection id 9.
        /// </summary>
        internal System.Windows.Controls.RowDefinition TransferRow;

        /// <summary>
        /// Guards InitializeComponent so the window XAML loads once.
        /// </summary>
        private bool _contentLoaded;
    }
}
