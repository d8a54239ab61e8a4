/*
 * Syncs folders between the two panels and manages saved sync profiles. Both the sync commands and
 * a profile's quick run build their options through CreateSyncOptions, which checks both sides and
 * tells the user itself when it returns null. The commands go through a preview window that may
 * start the transfer. The quick run starts the transfer directly and shows a progress window.
 * Either way RefreshWhenDone reloads the destination panel once the transfer has ended. Profiles
 * are read and written through the bookmark store. Loading a profile switches each panel's account
 * before it opens that panel's path.
 */
using System.ComponentModel;
using System.Windows;
using App.Core;
using App.Resources;
using App.Transfers;
using S3Toolbox.Models;
using S3Toolbox.Views;

namespace S3Toolbox.ViewModels;

public partial class MainWindowViewModel
{
    private const string SyncTitle = "Sync";

    /// <summary>
    /// Both directions use Update mode without checksums; other modes and checksum comparison come
    /// only from a sync profile's settings.
    /// </summary>
    private void SyncLeftToRight() => PreviewSync(LeftPanelViewModel, RightPanelViewModel, SyncMode.Update, false);
    private void SyncRightToLeft() => PreviewSync(RightPanelViewModel, LeftPanelViewModel, SyncMode.Update, false);

    /// <summary>
    /// Syncs the source panel's current folder into the destination panel's through the preview
    /// window, which can start the run; the destination is refreshed once a started run ends.
    /// </summary>
    private void PreviewSync(StoragePanelViewModel source, StoragePanelViewModel dest, SyncMode mode, bool useChecksum)
    {
        var options = CreateSyncOptions(source, dest, mode, useChecksum);
        // A null here means the user has already been shown why, so nothing more is done.
        if (options is null) return;
        var vm = new SyncPreviewViewModel(options, _objectOperations, _transferQueue);
        // ShowDialog blocks until the preview closes, so StartedTransfer is read only afterwards;
        // it is null when the user closed the preview without starting a run.
        new SyncPreviewWindow(vm) { Owner = Application.Current.MainWindow }.ShowDialog();
        if (vm.StartedTransfer is { } transfer) RefreshWhenDone(transfer, dest);
    }

    /// <summary>
    /// Null, after telling the user, when a side cannot be synced or both show the same folder.
    /// </summary>
    private static SyncOptions? CreateSyncOptions(StoragePanelViewModel source, StoragePanelViewModel dest, SyncMode mode, bool useChecksum)
    {
        var owner = Application.Current.MainWindow;
        // The source is checked before the destination, and only the first failing side is
        // reported; an empty panel (null credentials) is reported as "an empty panel".
        foreach (var side in new[] { source.CurrentCredentials, dest.CurrentCredentials })
        {
            if (side is null || !ConnectionStringBuilder.IsSupportedType(side))
            {
                AlertDialog.ShowError($"Sync is not available for {side?.Type.ToString() ?? "an empty panel"} connections.", SyncTitle, owner);
                return null;
            }
        }
        if (BothPanelsLocalAtSameDirectory(source, dest))
        {
            AlertDialog.ShowError("Both panels show the same folder.", SyncTitle, owner);
            return null;
        }

        // The loop above returned on null credentials, so the null-forgiving operators hold; a
        // missing bucket or path is passed on as an empty string.
        return new SyncOptions
        {
            SrcCredentials = source.CurrentCredentials!,
            SrcBucket = source.CurrentBucket ?? string.Empty,
            SrcPath = source.CurrentPath ?? string.Empty,
            DstCredentials = dest.CurrentCredentials!,
            DstBucket = dest.CurrentBucket ?? string.Empty,
            DstPath = dest.CurrentPath ?? string.Empty,
            Mode = mode,
            UseChecksum = useChecksum
        };
    }

    private static void RefreshWhenDone(TransferJob transfer, StoragePanelViewModel panel)
    {
        // Completed, Failed and Cancelled all count as ended, so the panel is refreshed even after
        // a failed or cancelled run.
        static bool Ended(TransferJob t) => t.Status is TransferStatus.Completed or TransferStatus.Failed or TransferStatus.Cancelled;
        // A transfer that has already ended raises no further change, so it is refreshed at once
        // instead of waiting for an event.
        if (Ended(transfer))
        {
            _ = panel.RefreshAsync();
            return;
        }

        // Declared before it is assigned so the lambda can unsubscribe itself; it ignores other
        // property changes, and after the first one that finds the transfer ended it detaches, so
        // the panel is refreshed once.
        PropertyChangedEventHandler? handler = null;
        handler = (_, e) =>
        {
            if (e.PropertyName != StringTable.GetString174() || !Ended(transfer)) return;
            transfer.PropertyChanged -= handler;
            _ = panel.RefreshAsync();
        };
        transfer.PropertyChanged += handler;
    }

    /// <summary>
    /// The profiles dialog: Load opens a profile's two locations in the panels, Run also syncs
    /// them at once with the profile's mode, and saving the current panels adds a profile and
    /// shows the list again.
    /// </summary>
    private async Task OpenSyncProfilesAsync()
    {
        var owner = Application.Current.MainWindow;
        // The loop repeats only after a profile was saved from the current panels, so a new list
        // shows it; every other path returns.
        while (true)
        {
            SyncProfilesViewModel? vm = null;
            // vm is captured before assignment so the edit callback can reload this same list
            // after a profile is changed.
            vm = new SyncProfilesViewModel(_bookmarkStore, _connectionCatalog, profile => _ = EditSyncProfileAsync(profile, vm!));
            var window = new SyncProfilesWindow(vm) { Owner = owner };
            bool? result = window.ShowDialog();
            try
            {
                // Checked before the dialog result, so saving happens however the window reported
                // closing.
                if (window.SaveCurrentPanelsRequested)
                {
                    if (await SaveCurrentPanelsAsProfileAsync()) continue;
                    return;
                }
                if (result != true || window.ProfileToRun is not { } profile) return;
                // Without QuickRun a loaded profile only opens its two locations; a failed load
                // has already told the user.
                if (!await LoadSyncProfileAsync(profile) || !window.QuickRun) return;

                // The profile was loaded with its source on the left, so a quick run always syncs
                // left to right, with no preview.
                var options = CreateSyncOptions(LeftPanelViewModel, RightPanelViewModel, profile.Mode, profile.UseChecksum);
                if (options is null) return;
                var transfer = await _objectOperations.StartTransferAsync(options);
                new SyncProgressWindow(transfer) { Owner = owner }.Show();
                RefreshWhenDone(transfer, RightPanelViewModel);
            }
            catch (Exception ex)
            {
                // Errors from saving, loading or starting the run are shown, and the profiles list
                // is not reopened.
                AlertDialog.ShowError(ex.Message, SyncTitle, owner);
            }
            return;
        }
    }

    /// <summary>
    /// Opens the profile's source in the left panel and its destination in the right one; false,
    /// after telling the user, when a connection it names is gone.
    /// </summary>
    private async Task<bool> LoadSyncProfileAsync(SyncPairProfile profile)
    {
        var source = AvailableCredentials.FirstOrDefault(c => c.Id == profile.SourceConnectionId);
        var dest = AvailableCredentials.FirstOrDefault(c => c.Id == profile.DestConnectionId);
        if (source is null || dest is null)
        {
            AlertDialog.ShowError($"A connection of the sync profile \"{profile.Name}\" no longer exists.", SyncTitle, Application.Current.MainWindow);
            return false;
        }

        // awaitNavigation makes the account switch finish before the path opens, and the left
        // panel is set up fully before the right one.
        await LeftPanelViewModel.SwitchAccountAsync(source, awaitNavigation: true);
        await LeftPanelViewModel.OpenPathAsync(profile.SourceRoot, profile.SourcePath);
        await RightPanelViewModel.SwitchAccountAsync(dest, awaitNavigation: true);
        await RightPanelViewModel.OpenPathAsync(profile.DestRoot, profile.DestPath);
        return true;
    }

    /// <summary>
    /// True when a profile was saved.
    /// </summary>
    private async Task<bool> SaveCurrentPanelsAsProfileAsync()
    {
        var owner = Application.Current.MainWindow;
        var left = LeftPanelViewModel;
        var right = RightPanelViewModel;
        // Both panels need an open connection, because the profile stores each side's connection
        // Id.
        if (left.CurrentCredentials is null || right.CurrentCredentials is null)
        {
            AlertDialog.ShowError("Open a folder in both panels before saving them as a sync profile.", SyncTitle, owner);
            return false;
        }

        var dialog = new SaveSyncProfileNameWindow { Owner = owner };
        if (dialog.ShowDialog() != true) return false;
        // A null bucket or path is stored as an empty string, the same as CreateSyncOptions does.
        await _bookmarkStore.AddBookmarkAsync(new SyncPairProfile
        {
            Name = dialog.ProfileName,
            SourceConnectionId = left.CurrentCredentials.Id,
            SourceRoot = left.CurrentBucket ?? string.Empty,
            SourcePath = left.CurrentPath ?? string.Empty,
            DestConnectionId = right.CurrentCredentials.Id,
            DestRoot = right.CurrentBucket ?? string.Empty,
            DestPath = right.CurrentPath ?? string.Empty,
            Mode = dialog.SyncMode,
            UseChecksum = dialog.UseChecksum
        });
        return true;
    }

    /// <summary>
    /// Renames a profile or changes its mode and checksum setting, then reloads the list.
    /// </summary>
    private async Task EditSyncProfileAsync(SyncPairProfile profile, SyncProfilesViewModel list)
    {
        // The open profiles window owns the edit dialog; the owner is null when no such window
        // exists.
        var owner = Application.Current.Windows.OfType<SyncProfilesWindow>().FirstOrDefault();
        var dialog = new SaveSyncProfileNameWindow(profile.Name, profile.Mode, profile.UseChecksum) { Owner = owner };
        if (dialog.ShowDialog() != true) return;
        // The profile object is changed only after the dialog is confirmed, and it is changed in
        // place before it is stored.
        profile.Name = dialog.ProfileName;
        profile.Mode = dialog.SyncMode;
        profile.UseChecksum = dialog.UseChecksum;
        try
        {
            await _bookmarkStore.AddBookmarkAsync(profile);
            // Reloading shows the list as the store now holds it; a failure is reported with the
            // profiles window as owner.
            await list.LoadAsync();
        }
        catch (Exception ex)
        {
            AlertDialog.ShowError(ex.Message, SyncTitle, owner);
        }
    }
}
