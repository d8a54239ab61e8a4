namespace App.Core;

/// <summary>
/// Custom domain options.
/// </summary>
public class CustomDomainSettings
{
    /// <summary>
    /// Null until assigned, because no default is set.
    /// </summary>
    private string customDomain;

    /// <summary>
    /// Custom domain for shared links.
    /// </summary>
    public string CustomDomain
    {
        get => customDomain;
        set => customDomain = value;
    }
}
