using System.Diagnostics;
using System.Globalization;

namespace App.Core
{
    public partial class EmulatorHost
    {
        /// <summary>
        /// The first port tried; FindFreePort moves on from here past ports already listening.
        /// </summary>
        private const int FirstPort = 47600;
        private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(30);

        private Uri Address => new Uri($"http://localhost:{_port}/");

        /// <summary>
        /// Starts the emulator on first use and returns the address its REST client talks to. Later
        /// calls return the same address while the process runs; a process that has exited is
        /// started again on a fresh port. The lock keeps two callers from starting two processes.
        /// </summary>
        public async Task<Uri> EnsureStartedAsync(CancellationToken cancellationToken = default)
        {
            ObjectDisposedException.ThrowIf(_disposed, this);
            await _startLock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                if (_started && _process is { HasExited: false })
                {
                    return Address;
                }

                _started = false;
                _process?.Dispose();
                _port = FindFreePort(FirstPort);
                var startInfo = new ProcessStartInfo(FindExecutablePath())
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                startInfo.ArgumentList.Add("--port");
                startInfo.ArgumentList.Add(_port.ToString(CultureInfo.InvariantCulture));
                _process = Process.Start(startInfo) ?? throw new InvalidOperationException("The storage emulator did not start.");

                try
                {
                    await WaitUntilAnsweringAsync(cancellationToken).ConfigureAwait(false);
                }
                catch
                {
                    // A process that never answered is not left running behind the error.
                    try { _process.Kill(); } catch { }
                    throw;
                }

                _started = true;
                return Address;
            }
            finally
            {
                _startLock.Release();
            }
        }

        /// <summary>
        /// Any HTTP answer, whatever its status, means the emulator listens. Gives up when the
        /// process exits or after StartTimeout.
        /// </summary>
        private async Task WaitUntilAnsweringAsync(CancellationToken cancellationToken)
        {
            DateTime deadline = DateTime.UtcNow + StartTimeout;
            while (true)
            {
                if (_process!.HasExited)
                {
                    throw new InvalidOperationException($"The storage emulator exited with code {_process.ExitCode}.");
                }

                try
                {
                    using HttpResponseMessage response = await _httpClient.GetAsync(Address, cancellationToken).ConfigureAwait(false);
                    return;
                }
                catch (HttpRequestException)
                {
                }
                catch (TaskCanceledException) when (!cancellationToken.IsCancellationRequested)
                {
                }

                if (DateTime.UtcNow >= deadline)
                {
                    throw new TimeoutException("The storage emulator did not answer in time.");
                }
                await Task.Delay(200, cancellationToken).ConfigureAwait(false);
            }
        }

        public ValueTask DisposeAsync()
        {
            Dispose();
            return ValueTask.CompletedTask;
        }
    }
}
