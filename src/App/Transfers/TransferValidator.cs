/*
 * Decides whether a transfer job may copy directly between its two endpoints.
 */
namespace App.Transfers;

/// <summary>
///   传输相关的验证方法。
/// </summary>
internal static class TransferValidator
{
    /// <summary>
    ///   确定传输任务是否允许直接复制。
    /// </summary>
    internal static bool IsDirectCopyAllowed(TransferJob src)
    {
        // An SCP endpoint on either side allows a direct copy. Null credentials count as non-SCP.
        if (!(src.SourceCredentials?.IsScp ?? false))
        {
            if (!(src.DestinationCredentials?.IsScp ?? false))
            {
                // Otherwise both endpoints must be S3 on the same service URL.
                return TransferHelpers.IsSameS3Service(src.SourceCredentials, src.DestinationCredentials);
            }
        }

        return true;
    }
}
