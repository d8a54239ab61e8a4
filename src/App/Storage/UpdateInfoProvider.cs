using System.Net.Http.Json;
using App.Core;
using App.Transfers;

namespace App.Storage;

/// <summary>
/// Asks the update endpoint for the newest published version.
/// </summary>
public class UpdateInfoProvider : IAccountInfoProvider
{
    /// <summary>
    /// The environment variable that points the update check at another server (a local one in
    /// tests and tries); without it the check asks AppConstants.ApiBaseUrl.
    /// </summary>
    public const string BaseUrlVariable = "S3TOOLBOX_API_BASE_URL";

    private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

    /// <summary>
    /// A failed request or a body that is not the expected JSON throws; the caller reports it.
    /// </summary>
    public async Task<UpdateInfo> GetAccountInfoAsync(CancellationToken cancellationToken = default)
    {
        string baseUrl = Environment.GetEnvironmentVariable(BaseUrlVariable) ?? AppConstants.ApiBaseUrl;
        using HttpResponseMessage response = await Http.GetAsync(baseUrl.TrimEnd('/') + "/updates/latest", cancellationToken);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<UpdateInfo>(cancellationToken)
            ?? throw new InvalidDataException("The update endpoint answered with no version.");
    }
}
