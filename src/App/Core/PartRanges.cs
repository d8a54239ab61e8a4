using System;
using System.Collections.Generic;
using App.Resources;

namespace App.Core
{
    /// <summary>
    /// Helper class for calculating multipart upload parts based on S3-style constraints.
    /// </summary>
    public static class PartRanges
    {
        /// <summary>
        /// Represents a multipart upload part.
        /// </summary>
        public readonly record struct PartInfo(int PartNumber, long Size);

        /// <summary>
        /// Generates an enumerable sequence of <see cref="PartInfo"/>.
        /// </summary>
        /// <param name="totalSize">The total size of the object in bytes.</param>
        /// <param name="partSize">The target size of each part in bytes.</param>
        /// <returns>An enumerable sequence of parts.</returns>
        public static IEnumerable<PartInfo> Partition(long totalSize, long partSize)
        {
            // Arguments are checked only when enumeration starts, because this is an iterator
            // method.
            if (totalSize < 0) throw new ArgumentOutOfRangeException(StringTable.GetString550(), StringTable.GetString551());
            if (partSize <= 0) throw new ArgumentOutOfRangeException(StringTable.GetString552(), StringTable.GetString553());

            long position = 0;
            int partNumber = 1;

            // A zero total size yields no parts at all.
            while (position < totalSize)
            {
                // Example: total 25 and part size 10 give parts (1,10), (2,10), (3,5).
                long currentPartSize = Math.Min(partSize, totalSize - position);
                yield return new PartInfo(partNumber, currentPartSize);

                position += currentPartSize;
                partNumber++;
            }
        }
    }
}
