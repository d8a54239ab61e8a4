using System.Windows;
using System.Windows.Controls;
using App.Storage;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

public partial class SyncProfilesWindow
{
    private async void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is not SyncProfilesViewModel vm) return;
        try
        {
            await vm.LoadAsync();
        }
        catch (Exception ex)
        {
            AlertDialog.ShowError(ex.Message, Title, this);
        }
    }

    /// <summary>
    /// The row's "…" button opens a menu to edit or delete that profile; deleting asks first.
    /// </summary>
    private void ProfileAction_Click(object sender, RoutedEventArgs e)
    {
        if (sender is not FrameworkElement { Tag: ProfileItemViewModel item } button || DataContext is not SyncProfilesViewModel vm) return;

        var edit = new MenuItem { Header = "Edit..." };
        edit.Click += (_, _) => vm.EditProfile(item);
        var delete = new MenuItem { Header = "Delete" };
        delete.Click += (_, _) =>
        {
            if (AlertDialog.Show(Title, $"Delete the sync profile \"{item.Profile.Name}\"?", AlertKind.Warning, this, true, "Delete", "Cancel"))
                vm.DeleteCommand.Execute(item);
        };
        var menu = new ContextMenu { PlacementTarget = button };
        menu.Items.Add(edit);
        menu.Items.Add(delete);
        menu.IsOpen = true;
    }
}
