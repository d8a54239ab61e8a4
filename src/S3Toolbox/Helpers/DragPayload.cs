using App.Transfers;

namespace S3Toolbox.Helpers;

/// <summary>
/// What a drag between the panels carries: the dragged entries and the panel they came from.
/// </summary>
internal sealed class DragPayload
{
    public IReadOnlyList<FileEntry> Items { get; set; } = Array.Empty<FileEntry>();
    public object SourcePanel { get; set; }
}
