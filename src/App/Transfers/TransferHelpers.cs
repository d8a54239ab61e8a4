/*
 * Stateless checks that compare transfer endpoints and paths, and that classify a transfer by
 * which side supports pagination.
 */
using System;
using App.Core;
using S3Toolbox.Models;

namespace App.Transfers;

internal static class TransferHelpers
{
    internal static bool IsSameEndpoint(string sourceType, string sourceBucket, string? sourcePath, string destType, string destBucket, string? destPath)
    {
        // The type is compared case-sensitively, while bucket and path ignore case. A null path
        // equals an empty one, so ("S3", "Bk", null) matches ("S3", "bk", "").
        return sourceType == destType && string.Equals(sourceBucket, destBucket, StringComparison.OrdinalIgnoreCase) && string.Equals(sourcePath ?? string.Empty, destPath ?? string.Empty, StringComparison.OrdinalIgnoreCase);
    }

    internal static bool IsPathWithin(string parentPath, string childPath, IPathCapabilities type)
    {
        // Only the parent goes through EscapeName; the child is compared as given. Ending both in
        // the separator stops parent "a/b" from matching "a/bc", while equal paths still match.
        string normalizedParent = type.EscapeName(parentPath);
        if (!normalizedParent.EndsWith(type.PathSeparator))
        {
            normalizedParent += type.PathSeparator;
        }

        string normalizedChild;
        if (!childPath.EndsWith(type.PathSeparator))
        {
            normalizedChild = childPath + type.PathSeparator;
        }
        else
        {
            normalizedChild = childPath;
        }

        return normalizedChild.StartsWith(normalizedParent, StringComparison.OrdinalIgnoreCase);
    }

    internal static bool IsSubfolderOf(string parentPath, string childPath)
    {
        string normalizedParent = parentPath.TrimEnd('\\');
        string normalizedChild = childPath.TrimEnd('\\');

        // The boundary check needs a backslash right after the parent, so "C:\a" contains "C:\a\b"
        // and itself but not "C:\ab".
        return normalizedChild.StartsWith(normalizedParent, StringComparison.OrdinalIgnoreCase) && (normalizedChild.Length == normalizedParent.Length || normalizedChild[normalizedParent.Length] == '\\');
    }

    internal static bool IsSameS3Service(ConnectionProfile? source, ConnectionProfile? destination)
    {
        // Two null ServiceUrls count as equal, because string.Equals treats two nulls as equal.
        return source != null && destination != null && source.IsS3 && destination.IsS3 && string.Equals(source.ServiceUrl, destination.ServiceUrl, StringComparison.OrdinalIgnoreCase);
    }

    internal static TransferType GetTransferType(IPathCapabilities sourceType, IPathCapabilities destType)
    {
        // Non-paginating to paginating is Upload, the reverse is Download, and two sides that
        // match are Copy.
        if (!sourceType.SupportsPagination && destType.SupportsPagination)
        {
            return TransferType.Upload;
        }

        if (sourceType.SupportsPagination && !destType.SupportsPagination)
        {
            return TransferType.Download;
        }

        return TransferType.Copy;
    }
}
