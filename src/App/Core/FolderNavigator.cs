/*
 * Holds an observable list of path entries and a command that navigates to the entry passed as its
 * parameter. Executing the command calls NavigateTo with that entry, and the path context is kept
 * alongside the list.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace App.Core;

public partial class FolderNavigator
{
    private readonly IPathContext pathContext;
    private readonly ObservableCollection<PathEntry> items;
    private readonly ICommand navigateCommand;

    public FolderNavigator(IPathContext pathContext)
    {
        items = new ObservableCollection<PathEntry>();
        this.pathContext = pathContext;
        navigateCommand = new TypedRelayCommand<PathEntry>(OnNavigate, null);
    }

    public ObservableCollection<PathEntry> Items => items;

    public ICommand NavigateCommand => navigateCommand;

    private void OnNavigate(PathEntry entry) => NavigateTo(entry);
}
