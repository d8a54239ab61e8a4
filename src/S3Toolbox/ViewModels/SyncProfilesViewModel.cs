/*
 * Holds the saved sync profiles as rows for display. It loads them from the bookmark store and
 * labels each end through the connection catalog. Edit requests and list-change notices go out
 * through callbacks given to the constructor. Any of these callbacks may be null, in which case
 * the matching call does nothing.
 */
using System;
using System.Windows.Input;
using App.Core;
using App.Storage;
using App.Transfers;

namespace S3Toolbox.ViewModels;

public class SyncProfilesViewModel : ObservableObject
{
    private readonly IBookmarkStore _profilesService;
    private readonly IConnectionCatalog _credentialManager;
    private readonly System.Collections.ObjectModel.ObservableCollection<ProfileItemViewModel> _profiles = new();

    public System.Collections.ObjectModel.ObservableCollection<ProfileItemViewModel> Profiles => _profiles;
    public ICommand DeleteCommand { get; }
    private Action<SyncPairProfile>? _requestEdit;
    private Action<SyncPairProfile>? _requestRun;
    private Action? _requestAdd;

    public SyncProfilesViewModel(IBookmarkStore profilesService, IConnectionCatalog credentialManager, Action<SyncPairProfile>? requestEdit = null, Action<SyncPairProfile>? requestRun = null, Action? requestAdd = null)
    {
        _profilesService = profilesService;
        _credentialManager = credentialManager;
        _requestEdit = requestEdit;
        _requestRun = requestRun;
        _requestAdd = requestAdd;
        // A null command parameter is ignored rather than deleting anything.
        DeleteCommand = new TypedRelayCommand<ProfileItemViewModel?>(d => { if (d != null) DeleteProfile(d); });
    }

    /// <summary>
    /// Rebuilds the rows from the saved profiles, each labelled through the saved connections.
    /// </summary>
    public async Task LoadAsync()
    {
        // The connections are materialised once, so every row is labelled from the same list.
        var connections = (await _credentialManager.GetConnectionsAsync()).ToList();
        var profiles = await _profilesService.LoadBookmarksAsync();
        // Rows are cleared only after both loads finish, so a load that throws leaves the previous
        // rows in place.
        _profiles.Clear();
        foreach (var profile in profiles)
            _profiles.Add(new ProfileItemViewModel(profile, connections));
    }

    public void EditProfile(ProfileItemViewModel d) => _requestEdit?.Invoke(d.Profile);
    /// <summary>
    /// Removes the profile from the store, then its row, then tells the host the list changed.
    /// </summary>
    public void DeleteProfile(ProfileItemViewModel d) => _ = DeleteProfileAsync(d);

    private async Task DeleteProfileAsync(ProfileItemViewModel d)
    {
        // The store is updated before the row is removed, so a row disappears only once its
        // profile is gone from storage.
        await _profilesService.RemoveBookmarkAsync(d.Profile.Id);
        _profiles.Remove(d);
        NotifyProfilesChanged();
    }
    public void NotifyProfilesChanged() => _requestAdd?.Invoke();
}
