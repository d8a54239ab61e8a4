/*
 * Holds one transfer row's action, relative path and optional byte size, and shows a string-table
 * placeholder when the size is unknown.
 */
using App.Resources;
using App.Transfers;

namespace App.Core;

public class TransferItem
{
    public string Action { get; init => field = value; } = string.Empty;
    public string RelativePath { get; init => field = value; } = string.Empty;
    public long? Size { get; init => field = value; }
    public string SizeDisplay => Size is null ? StringTable.GetString72() : SizeFormatter.Format(Size.Value);
}
