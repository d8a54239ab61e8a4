/*
 * Finds the emulator executable by checking the application's base directory and then each
 * directory listed in an environment variable, picks a TCP port that no active listener holds, and
 * tears down the HTTP client and child process on disposal. The executable search and the port
 * search are static and share no state with the instance. Dispose runs once: it releases the HTTP
 * client and then the process, and ignores any failure in either step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using App.Resources;

namespace App.Core
{
    /// <summary>
    /// Hosts a local storage emulator process.
    /// </summary>
    public partial class EmulatorHost : IAsyncDisposable, IDisposable
    {
        private Process? _process;
        private int _port;
        private bool _started;
        private bool _disposed;
        /// <summary>
        /// Every request through this client fails once it runs longer than five seconds.
        /// </summary>
        private readonly HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        private readonly SemaphoreSlim _startLock = new SemaphoreSlim(1, 1);

        private static string FindExecutablePath()
        {
            string fileName = OperatingSystem.IsWindows() ? StringTable.GetString109() : StringTable.GetString108();
            string localPath = Path.Combine(AppContext.BaseDirectory, fileName);
            if (File.Exists(localPath))
            {
                return localPath;
            }

            // Empty entries are dropped, so an unset variable gives no candidates and the search
            // falls through to the exception below.
            foreach (string directory in (Environment.GetEnvironmentVariable(StringTable.GetString110()) ?? string.Empty).Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries))
            {
                string candidate = Path.Combine(directory, fileName);
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }

            throw new FileNotFoundException(StringTable.GetString111());
        }

        private static int FindFreePort(int startPort)
        {
            // This is one snapshot of the listening ports, taken before the scan starts.
            HashSet<int> usedPorts = IPGlobalProperties.GetIPGlobalProperties()
                .GetActiveTcpListeners()
                .Select(endPoint => endPoint.Port)
                .ToHashSet();

            // The scan checks twenty ports; with startPort 8000 it tries 8000 through 8019 and
            // returns the first that is not listening.
            for (int port = startPort; port < startPort + 20; port++)
            {
                if (!usedPorts.Contains(port))
                {
                    return port;
                }
            }

            // When all twenty are taken, 8020 in the example above is returned without being
            // checked.
            return startPort + 20;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            // The flag is set before any cleanup, so a second call returns at once and does
            // nothing.
            _disposed = true;

            try
            {
                _httpClient.Dispose();
            }
            catch
            {
            }

            try
            {
                // This comparison is true only for a process that exists and has not exited, so a
                // null process is never killed.
                if (_process?.HasExited == false)
                {
                    _process.Kill();
                }
                _process?.Dispose();
            }
            catch
            {
            }
        }
    }
}
