using App.Core;

namespace App.Storage;

/// <summary>
/// Asks the update endpoint for the newest published version.
/// </summary>
public class UpdateInfoProvider : IAccountInfoProvider
{
    public Task<UpdateInfo> GetAccountInfoAsync(CancellationToken cancellationToken = default) => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
}
