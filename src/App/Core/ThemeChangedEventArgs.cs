/*
 * Carries one AppTheme value, fixed at construction, to event handlers.
 */
namespace S3Toolbox.Services.Interfaces;

public class ThemeChangedEventArgs : EventArgs
{
    public ThemeChangedEventArgs(AppTheme theme)
    {
        Theme = theme;
    }

    public AppTheme Theme { get; }
}
