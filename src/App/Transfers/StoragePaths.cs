/*
 * Turns a profile, root and path into one location string: local profiles use the path alone, and
 * remote ones prefix the profile name to the root joined with the path.
 */
using App.Core;
using App.Resources;

namespace App.Transfers;

public static class StoragePaths
{
    public static string CombinePath(string basePath, string path)
    {
        if (string.IsNullOrEmpty(path))
            return basePath;

        // Leading slashes are dropped, so root "data/" and path "/a" give "data/a", not "data//a".
        var relativePath = path.TrimStart('/');
        if (!basePath.EndsWith('/'))
            return basePath + StringTable.GetString119() + relativePath;
        return basePath + relativePath;
    }

    public static string ResolveLocation(ConnectionProfile profile, string rootPath, string path, string separator = " - ")
    {
        if (profile.IsLocal)
        {
            if (!string.IsNullOrEmpty(path))
                return path;
            return rootPath;
        }

        return profile.Name + separator + CombinePath(rootPath, path);
    }
}
