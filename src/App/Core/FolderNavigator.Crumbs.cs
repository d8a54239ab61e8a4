namespace App.Core;

public partial class FolderNavigator
{
    public void Clear() => items.Clear();

    /// <summary>
    /// Opens the clicked crumb's bucket and path in the panel.
    /// </summary>
    private void A(PathEntry entry)
    {
        if (entry != null)
            _ = pathContext.NavigateAsync(entry.Bucket, entry.Path);
    }
}
