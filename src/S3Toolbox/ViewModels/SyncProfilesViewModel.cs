using System;
using System.Windows.Input;
using App.Core;
using App.Storage;
using App.Transfers;

namespace S3Toolbox.ViewModels;

/// <summary>
/// Lists saved sync pairs, and passes edit, run and add requests to whichever host supplied the
/// callbacks.
/// </summary>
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

    public void EditProfile(ProfileItemViewModel d) => _requestEdit?.Invoke(d.Profile);
    /// <summary>
    /// This invokes the run callback, not a delete handler.
    /// </summary>
    public void DeleteProfile(ProfileItemViewModel d) => _requestRun?.Invoke(d.Profile);
    public void NotifyProfilesChanged() => _requestAdd?.Invoke();
}
