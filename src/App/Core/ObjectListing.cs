/*
 * Groups one listing page: its file entries, an optional next token and a truncation flag.
 */
using System.Collections.Generic;
using App.Transfers;

namespace App.Core;

public static class ObjectListing
{
    public readonly record struct ObjectListPage(IEnumerable<FileEntry> Items, string? NextToken, bool IsTruncated);
}
