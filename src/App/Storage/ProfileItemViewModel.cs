/*
 * Wraps one saved sync pair profile as a list row. It turns each end into a display label and
 * flags when an end names a connection that cannot be found. The labels and the flag are computed
 * once in the constructor from the connections passed in, so they do not follow later connection
 * changes. RefreshDisplays only raises change notices and does not recompute them.
 */
using System.Collections.Generic;
using System.Linq;
using App.Core;
using App.Resources;
using App.Transfers;
using S3Toolbox.Models;

namespace App.Storage;

public class ProfileItemViewModel : ObservableObject
{
    private bool _credsMissing;
    private readonly SyncPairProfile _profile;

    public SyncPairProfile Profile => _profile;

    /// <summary>
    /// Labels both ends through the given connections; a connection id that is neither the local
    /// one nor among them marks the credentials as missing.
    /// </summary>
    public ProfileItemViewModel(SyncPairProfile profile, IReadOnlyList<ConnectionProfile> connections)
    {
        _profile = profile;
        SourceDisplay = FormatLocation(profile.SourceConnectionId, profile.SourceRoot, profile.SourcePath, connections);
        DestDisplay = FormatLocation(profile.DestConnectionId, profile.DestRoot, profile.DestPath, connections);
        _credsMissing = !IsKnown(profile.SourceConnectionId, connections) || !IsKnown(profile.DestConnectionId, connections);
    }

    private static bool IsKnown(string connectionId, IReadOnlyList<ConnectionProfile> connections) =>
        connectionId == StringTable.GetString138() || connections.Any(c => c.Id == connectionId);

    /// <summary>
    /// Any mode other than Mirror shows "keep newer".
    /// </summary>
    public string ModeDisplay => Profile.Mode == SyncMode.Mirror ? "deletes removed" : "keep newer";

    public string SourceDisplay { get; private set; }

    public string DestDisplay { get; private set; }

    public bool CredsMissing
    {
        get => _credsMissing;
        set => SetField(ref _credsMissing, value, StringTable.GetString494());
    }

    public void RefreshDisplays()
    {
        OnPropertyChanged(StringTable.GetString495());
        OnPropertyChanged(nameof(ModeDisplay));
    }

    private static string FormatLocation(string connectionId, string root, string path, IReadOnlyList<ConnectionProfile> connections)
    {
        // An id equal to this string-table value gets no connection name. It shows the path when
        // one is set and otherwise the root.
        if (connectionId == StringTable.GetString138())
        {
            if (!string.IsNullOrEmpty(path))
                return path;
            return root;
        }

        // An id that is not in the list still produces a label, using the string-table fallback
        // name. The label is then the name, the separator and the root combined with the path.
        var connectionName = connections.FirstOrDefault(c => c.Id == connectionId)?.Name ?? StringTable.GetString496();
        return connectionName + StringTable.GetString468() + StoragePaths.CombinePath(root, path);
    }
}
