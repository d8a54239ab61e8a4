using System.Collections.ObjectModel;
using System.Windows;
using App.Core;
using S3Toolbox.Views;

namespace S3Toolbox.ViewModels;

public partial class CredentialsViewModel
{
    /// <summary>
    /// Nothing is loaded here; the window runs RefreshCommand once it is shown.
    /// </summary>
    public CredentialsViewModel(IConnectionCatalog catalog)
    {
        connectionCatalog = catalog;
        credentials = new ObservableCollection<ConnectionProfile>();
        addCommand = new RelayCommand(ExecuteAdd);
        editCommand = new RelayCommand(ExecuteEdit, CanEdit);
        deleteCommand = new RelayCommand(ExecuteDelete, CanDelete);
        refreshCommand = new RelayCommand(ExecuteRefresh);
    }

    /// <summary>
    /// Raised with the selected connection when Edit runs.
    /// </summary>
    public event EventHandler<ConnectionProfile> EditRequested
    {
        add => editRequested += value;
        remove => editRequested -= value;
    }

    public event EventHandler AddRequested
    {
        add => addRequested += value;
        remove => addRequested -= value;
    }

    /// <summary>
    /// Asks before removing the selected connection from the catalog, then reloads the list.
    /// </summary>
    private async void DeleteSelectedCredential()
    {
        var profile = SelectedCredential;
        if (profile == null)
            return;

        var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
        if (!AlertDialog.Show("Delete connection", $"Delete the saved connection \"{profile.Name}\"?", AlertKind.Warning, owner, true, "Delete", "Cancel"))
            return;

        await connectionCatalog.RemoveConnectionAsync(profile.Name);
        await LoadCredentialsAsync();
    }

    /// <summary>
    /// Reloads the list from the catalog and keeps the selection on the same connection (by Id)
    /// when it is still there.
    /// </summary>
    private async Task LoadCredentialsAsync()
    {
        IsLoading = true;
        try
        {
            string? selectedId = SelectedCredential?.Id;
            var loaded = await connectionCatalog.GetConnectionsAsync();
            credentials.Clear();
            foreach (var profile in loaded)
                credentials.Add(profile);
            SelectedCredential = credentials.FirstOrDefault(p => p.Id == selectedId);
        }
        finally
        {
            IsLoading = false;
        }
    }
}
