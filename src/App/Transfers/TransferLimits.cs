/*
 * Chooses throttle settings for a slot kind and defines ThrottleSettings, an immutable value with
 * field-wise equality, a readable text form and deconstruction. Create consults IsUnlimitedMode.
 * For Primary, Quaternary and Quinary it discards the caller's values and returns the defaults;
 * for any other kind it passes the caller's values through.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace App.Transfers;

public static partial class TransferLimits
{
    /// <summary>
    ///   默认并发值 (1)。
    /// </summary>
    public const int DefaultConcurrency = 1;

    /// <summary>
    ///   默认网络上传/下载速度限制值 (150*1024)。
    /// </summary>
    public const long DefaultBytesPerSecond = 150 * 1024;

    /// <summary>
    ///   确定给定的模式是否使用默认传输限制。
    /// </summary>
    /// <param name="kind">
    ///   模式。
    /// </param>
    /// <returns>
    ///   如果使用默认传输限制则返回 <see langword="true" />；否则返回 <see langword="false" />。
    /// </returns>
    public static bool IsUnlimitedMode(SlotKind kind)
    {
        // Only these three kinds return true. Any other SlotKind value returns false, including
        // one cast from an out-of-range integer.
        return kind == SlotKind.Primary || kind == SlotKind.Quaternary || kind == SlotKind.Quinary;
    }

    /// <summary>
    ///   计算有效的传输限制参数。如果不使用默认限制，则返回提供的参数；否则返回默认值。
    /// </summary>
    public static ThrottleSettings Create(
        SlotKind kind,
        int maxConcurrentTransfers,
        long maxUploadBytesPerSecond,
        long maxDownloadBytesPerSecond
    )
    {
        if (!IsUnlimitedMode(kind))
        {
            // Values pass through unchecked, so Create(k, 8, 0, 0) for a kind outside the three
            // yields (8, 0, 0).
            return new ThrottleSettings(maxConcurrentTransfers, maxUploadBytesPerSecond, maxDownloadBytesPerSecond);
        }

        // Both directions share one default, so Create(SlotKind.Primary, 8, 0, 0) yields (1,
        // 153600, 153600).
        return new ThrottleSettings(DefaultConcurrency, DefaultBytesPerSecond, DefaultBytesPerSecond);
    }

    /// <summary>
    /// default(ThrottleSettings) skips the property initializers and has all three values at zero.
    /// </summary>
    public readonly struct ThrottleSettings(int MaxConcurrentTransfers, long MaxUploadBytesPerSecond, long MaxDownloadBytesPerSecond) : IEquatable<ThrottleSettings>
    {
        /// <summary>
        /// These init properties can be set only in initializers or with expressions, and a with
        /// expression produces a new copy.
        /// </summary>
        public int MaxConcurrentTransfers { get; init; } = MaxConcurrentTransfers;

        public long MaxUploadBytesPerSecond { get; init; } = MaxUploadBytesPerSecond;

        public long MaxDownloadBytesPerSecond { get; init; } = MaxDownloadBytesPerSecond;

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append($"{nameof(ThrottleSettings)}");
            builder.Append(" { ");
            // PrintMembers always returns true, so the text reads e.g. "ThrottleSettings {
            // MaxConcurrentTransfers = 1, MaxUploadBytesPerSecond = 153600,
            // MaxDownloadBytesPerSecond = 153600 }".
            if (PrintMembers(builder))
            {
                builder.Append(' ');
            }

            builder.Append('}');
            return builder.ToString();
        }

        private bool PrintMembers(StringBuilder builder)
        {
            builder.Append($"{nameof(MaxConcurrentTransfers)} = {MaxConcurrentTransfers}");
            builder.Append($", {nameof(MaxUploadBytesPerSecond)} = {MaxUploadBytesPerSecond}");
            builder.Append($", {nameof(MaxDownloadBytesPerSecond)} = {MaxDownloadBytesPerSecond}");
            return true;
        }

        public static bool operator !=(ThrottleSettings left, ThrottleSettings right)
        {
            // Defined through ==, so the two operators cannot disagree.
            return !(left == right);
        }

        public static bool operator ==(ThrottleSettings left, ThrottleSettings right)
        {
            return left.Equals(right);
        }

        public override int GetHashCode()
        {
            // Mixes the three field hashes by multiply-and-add, so settings that compare equal
            // also hash equally.
            return (EqualityComparer<int>.Default.GetHashCode(MaxConcurrentTransfers) * -1521134295 + EqualityComparer<long>.Default.GetHashCode(MaxUploadBytesPerSecond)) * -1521134295 + EqualityComparer<long>.Default.GetHashCode(MaxDownloadBytesPerSecond);
        }

        public override bool Equals(object? obj)
        {
            // null, or any boxed value of another type, yields false.
            return obj is ThrottleSettings && Equals((ThrottleSettings)obj);
        }

        public bool Equals(ThrottleSettings other)
        {
            return EqualityComparer<int>.Default.Equals(MaxConcurrentTransfers, other.MaxConcurrentTransfers) && EqualityComparer<long>.Default.Equals(MaxUploadBytesPerSecond, other.MaxUploadBytesPerSecond) && EqualityComparer<long>.Default.Equals(MaxDownloadBytesPerSecond, other.MaxDownloadBytesPerSecond);
        }

        public void Deconstruct(out int MaxConcurrentTransfers, out long MaxUploadBytesPerSecond, out long MaxDownloadBytesPerSecond)
        {
            MaxConcurrentTransfers = this.MaxConcurrentTransfers;
            MaxUploadBytesPerSecond = this.MaxUploadBytesPerSecond;
            MaxDownloadBytesPerSecond = this.MaxDownloadBytesPerSecond;
        }
    }
}
