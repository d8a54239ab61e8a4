namespace App.Core;

public partial class FolderNavigator
{
    public void Clear() => items.Clear();

    /// <summary>
    /// Rebuilds the crumbs for the panel's bucket and path: the bucket first, then one crumb per
    /// folder of the path, each holding the path that opens it. Drive paths hold their drive, so
    /// their crumbs start after it. No bucket open means no crumbs.
    /// </summary>
    public void Update()
    {
        items.Clear();
        var bucket = pathContext.CurrentBucket;
        if (string.IsNullOrEmpty(bucket)) return;

        items.Add(new PathEntry { DisplayName = bucket, Bucket = bucket, Path = string.Empty, IsRoot = true });
        var path = pathContext.CurrentPath ?? string.Empty;
        var separator = pathContext.PathSeparator;
        var drivePath = pathContext.StripDrivePrefix;
        var position = drivePath && path.StartsWith(bucket, StringComparison.OrdinalIgnoreCase) ? bucket.Length : 0;
        while (position < path.Length)
        {
            var next = path.IndexOf(separator, position);
            var end = next < 0 ? path.Length : next;
            if (end > position)
            {
                // '/' stores keep the trailing separator of a folder prefix; drive paths do not.
                var crumbPath = drivePath || next < 0 ? path[..end] : path[..(end + 1)];
                items.Add(new PathEntry { DisplayName = path[position..end], Bucket = bucket, Path = crumbPath });
            }
            position = end + 1;
        }
        items[^1].IsLast = true;
    }

    /// <summary>
    /// Opens the clicked crumb's bucket and path in the panel.
    /// </summary>
    private void NavigateTo(PathEntry entry)
    {
        if (entry != null)
            _ = pathContext.NavigateAsync(entry.Bucket, entry.Path);
    }
}
