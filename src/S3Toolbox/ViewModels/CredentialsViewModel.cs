/*
 * Keeps the connection profiles in an observable collection and tracks the selected one. Add and
 * edit change no data here; they raise events for a listener, with edit passing the selected
 * profile. Delete calls DeleteSelectedCredential and refresh calls LoadCredentialsAsync. Edit and
 * delete are available only while a profile is selected. Changing the selection calls
 * InvalidateRequerySuggested, so their buttons update immediately.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using App.Core;

namespace S3Toolbox.ViewModels;

/// <summary>
/// ViewModel for the credentials management panel.
/// Allows adding, editing, and deleting credentials.
/// </summary>
public partial class CredentialsViewModel : ObservableObject
{
    private readonly IConnectionCatalog connectionCatalog;
    private ConnectionProfile selectedCredential;
    private bool isLoading;
    private readonly ObservableCollection<ConnectionProfile> credentials;
    private readonly ICommand addCommand;
    private readonly ICommand editCommand;
    private readonly ICommand deleteCommand;
    private readonly ICommand refreshCommand;
    private EventHandler<ConnectionProfile> editRequested;
    private EventHandler addRequested;

    public ObservableCollection<ConnectionProfile> Credentials => credentials;

    public ConnectionProfile SelectedCredential { get => selectedCredential; set { if (SetField(ref selectedCredential, value)) { CommandManager.InvalidateRequerySuggested(); } } }

    public bool IsLoading { get => isLoading; set => SetField(ref isLoading, value); }

    public ICommand AddCommand => addCommand;
    public ICommand EditCommand => editCommand;
    public ICommand DeleteCommand => deleteCommand;
    public ICommand RefreshCommand => refreshCommand;

    private void RaiseAddRequested() => addRequested?.Invoke(this, EventArgs.Empty);

    private void RaiseEditRequested()
    {
        // The guard means editRequested is not raised when nothing is selected, even if the
        // command is executed directly without checking CanEdit.
        if (SelectedCredential != null)
            editRequested?.Invoke(this, SelectedCredential);
    }

    private void ExecuteAdd(object parameter) => RaiseAddRequested();
    private void ExecuteEdit(object parameter) => RaiseEditRequested();
    private bool CanEdit(object parameter) => SelectedCredential != null;
    private void ExecuteDelete(object parameter) => DeleteSelectedCredential();
    private bool CanDelete(object parameter) => SelectedCredential != null;
    /// <summary>
    /// The load task is not awaited, so the command returns before loading finishes.
    /// </summary>
    private void ExecuteRefresh(object parameter) => LoadCredentialsAsync().ConfigureAwait(false);
}
