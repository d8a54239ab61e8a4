/*
 * Wraps a stream so that asynchronous reads are counted and paced against a per-job bandwidth
 * limit that the manager supplies. Each async read adds its byte count to a running total. If the
 * total is ahead of the allowed rate since construction, the read waits before it returns. The
 * synchronous read, write, seek and flush calls go straight to the inner stream and are neither
 * counted nor paced. On dispose, the total is handed to the manager and the inner stream is
 * disposed.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using App.Resources;
using App.Transfers;
using App.Transfers2;

namespace App.Core
{
    /// <summary>
    /// A stream wrapper that limits the read speed by awaiting a delay and reports the transferred bytes.
    /// </summary>
    public class TrackingStream : Stream
    {
        private readonly Stream _baseStream;
        private readonly TransferJob _job;
        private readonly TransferManager _manager;
        private readonly CancellationToken _cancellationToken;
        /// <summary>
        /// Only the two ReadAsync overrides add to this total.
        /// </summary>
        private long _accumulatedBytes;
        /// <summary>
        /// Pacing is measured from construction, so time spent before the first read counts as time
        /// already used.
        /// </summary>
        private DateTime _startTime;

        public TrackingStream(Stream baseStream, TransferJob job, TransferManager manager, CancellationToken cancellationToken = default)
        {
            _baseStream = baseStream ?? throw new ArgumentNullException(StringTable.GetString104());
            _job = job ?? throw new ArgumentNullException(StringTable.GetString105());
            _manager = manager ?? throw new ArgumentNullException(StringTable.GetString106());
            _cancellationToken = cancellationToken;
            _startTime = DateTime.UtcNow;
        }

        public override bool CanRead => _baseStream.CanRead;
        public override bool CanSeek => _baseStream.CanSeek;
        public override bool CanWrite => _baseStream.CanWrite;
        public override long Length => _baseStream.Length;

        public override long Position
        {
            get => _baseStream.Position;
            set => _baseStream.Position = value;
        }

        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            // With the linked token, either the caller's token or the token given at construction
            // cancels both the read and the pacing delay.
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _cancellationToken);
            int bytesRead = await _baseStream.ReadAsync(buffer, offset, count, linkedCts.Token);

            if (bytesRead > 0)
            {
                _accumulatedBytes += bytesRead;
                // The limit is fetched again on every read, so a change made mid-transfer takes
                // effect on the next chunk; zero or a negative value turns pacing off.
                long maxBytesPerSecond = _manager.GetBandwidthLimit(_job);
                if (maxBytesPerSecond > 0)
                {
                    // The target is the time the bytes read so far should take at the limit. For
                    // example, 1,000,000 bytes at 500,000 bytes per second gives 2000 ms; if 1200
                    // ms have passed, the read waits 800 ms.
                    long targetElapsedMs = (_accumulatedBytes * 1000) / maxBytesPerSecond;
                    long actualElapsedMs = (long)(DateTime.UtcNow - _startTime).TotalMilliseconds;

                    if (targetElapsedMs > actualElapsedMs)
                    {
                        // Cancelling during this wait throws, but the bytes from this read are
                        // already in the total.
                        await Task.Delay((int)(targetElapsedMs - actualElapsedMs), linkedCts.Token);
                    }
                }
            }

            return bytesRead;
        }

        /// <summary>
        /// Applies the same counting and pacing as the array overload, for Memory-based callers.
        /// </summary>
        public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
        {
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _cancellationToken);
            int bytesRead = await _baseStream.ReadAsync(buffer, linkedCts.Token);

            if (bytesRead > 0)
            {
                _accumulatedBytes += bytesRead;
                long maxBytesPerSecond = _manager.GetBandwidthLimit(_job);
                if (maxBytesPerSecond > 0)
                {
                    long targetElapsedMs = (_accumulatedBytes * 1000) / maxBytesPerSecond;
                    long actualElapsedMs = (long)(DateTime.UtcNow - _startTime).TotalMilliseconds;

                    if (targetElapsedMs > actualElapsedMs)
                    {
                        await Task.Delay((int)(targetElapsedMs - actualElapsedMs), linkedCts.Token);
                    }
                }
            }

            return bytesRead;
        }

        public override void Flush() => _baseStream.Flush();
        public override Task FlushAsync(CancellationToken cancellationToken) => _baseStream.FlushAsync(cancellationToken);
        /// <summary>
        /// A synchronous read bypasses the byte count and the limit.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count) => _baseStream.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => _baseStream.Seek(offset, origin);
        public override void SetLength(long value) => _baseStream.SetLength(value);
        public override void Write(byte[] buffer, int offset, int count) => _baseStream.Write(buffer, offset, count);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The total is reported once, when the stream is disposed, and it is reported even
                // when it is zero; finalizer-driven disposal does not report it.
                _manager.RegisterBytesTransferred(_job, _accumulatedBytes);
                _baseStream?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
