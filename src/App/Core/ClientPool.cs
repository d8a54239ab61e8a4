/*
 * Caps how many clients each owner holds at once and keeps returned clients for reuse. Acquire
 * finds or creates the owner's SessionPool, waits on its semaphore for a slot, then hands out a
 * still-fresh, connected idle client or one built by the factory. The ClientLease holds that
 * client and slot until it is ended once: Release puts the client back in the idle bag, Discard
 * disposes it, and both free the slot.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace App.Core {
    internal sealed class ClientPool<TClient> where TClient : class, IDisposable {
        /// <summary>
        /// A pooled client idle longer than this is dropped instead of reused, since servers close
        /// idle sessions.
        /// </summary>
        private static readonly TimeSpan MaxIdle = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Keyed by owner; every profile with a null owner shares the "_anon" pool.
        /// </summary>
        private readonly ConcurrentDictionary<string, SessionPool> pools = new ConcurrentDictionary<string, SessionPool>();

        private async Task<ClientLease> AcquireCoreAsync(ConnectionProfile profile, Func<Task<TClient>> factory, CancellationToken cancellationToken) {
            int maxConnections = profile.MaxConnections;
            // When the same owner arrives with a different MaxConnections, the idle clients in the
            // old pool are disposed and a new pool with a fresh semaphore replaces it. Leases
            // still open on the old pool close their clients when released and do not count
            // against the new cap.
            SessionPool credPool = pools.AddOrUpdate(
                profile.Owner ?? "_anon",
                _ => new SessionPool() { Gate = new SemaphoreSlim(maxConnections, maxConnections), MaxCount = maxConnections },
                (_, existing) => {
                    if (existing.MaxCount == maxConnections) return existing;

                    existing.Retired = true;
                    while (existing.Clients.TryTake(out var stale))
                    {
                        stale.Client3.Dispose();
                    }
                    return new SessionPool() { Gate = new SemaphoreSlim(maxConnections, maxConnections), MaxCount = maxConnections };
                });

            // A slot is taken before any client is chosen, so with MaxConnections 2 a third caller
            // waits here until a lease ends. Cancellation throws here with no slot held.
            await credPool.Gate.WaitAsync(cancellationToken);

            while (credPool.Clients.TryTake(out var pooled))
            {
            	// A client idle for six minutes exceeds MaxIdle and is disposed; the loop then
            	// tries the next idle client while keeping the slot.
            	if ((DateTime.UtcNow - pooled.LastUsed) > MaxIdle)
            	{
            		pooled.Client3.Dispose();
                    continue;
            	}

            	if (!IsConnected(pooled.Client3))
            	{
            		pooled.Client3.Dispose();
            		continue;
            	}

            	var result = new ClientLease(credPool, pooled.Client3, pooled.Key);
                return result;
            }

            TClient client;
            try
            {
                client = await factory();
            }
            catch
            {
                // The slot is given back before rethrowing, or a failing factory would shrink the
                // owner's cap for good.
                credPool.Gate.Release();
                throw;
            }

            var result2 = new ClientLease(credPool, client, profile.Owner ?? "_anon");
            return result2;
        }

        /// <summary>
        /// Only SSH.NET SftpClient, SshClient and ScpClient are probed; any other type counts as
        /// connected and is reused until it passes MaxIdle.
        /// </summary>
        private static bool IsConnected(TClient client) { return client is Renci.SshNet.SftpClient sftp ? sftp.IsConnected : client is Renci.SshNet.SshClient ssh ? ssh.IsConnected : client is Renci.SshNet.ScpClient scp ? scp.IsConnected : true; }

        public Task<ClientLease> Acquire(ConnectionProfile profile, Func<Task<TClient>> factory, CancellationToken cancellationToken = default) { return AcquireCoreAsync(profile, factory, cancellationToken); }

        internal sealed class SessionPool {
            public required SemaphoreSlim Gate { get; init; }
            public required int MaxCount { get; init; }
            public readonly ConcurrentBag<PooledClient> Clients = new ConcurrentBag<PooledClient>();
            public volatile bool Retired;
        }

        internal sealed class PooledClient {
            public required TClient Client3 { get; init; }
            public required string Key { get; init; }
            public DateTime LastUsed;
        }
        /// <summary>
        /// A lease that is never ended keeps its slot, leaving the owner one connection short.
        /// </summary>
        public sealed class ClientLease {
            private readonly SessionPool pool;
            private readonly string key;
            private bool released;
            private readonly TClient client;

            internal ClientLease(SessionPool credPool, TClient client, string key) {
                pool = credPool;
                this.key = key;
                this.client = client;
            }

            public TClient Client { get { return client; } }

            public void Release() {
                // The flag makes a second Release or Discard do nothing, so one wait is never
                // matched by two semaphore releases.
                if (released) return;

                released = true;

                // The client is back in the bag before the slot is freed, so a caller woken by
                // Gate.Release can reuse it instead of building a new one.
                pool.Clients.Add(new PooledClient() { Client3 = Client, Key = key, LastUsed = DateTime.UtcNow });
                // A pool replaced for a new MaxConnections is read by no one, so what comes back
                // to it is closed.
                if (pool.Retired)
                    while (pool.Clients.TryTake(out var stale)) stale.Client3.Dispose();
                pool.Gate.Release();
            }

            public void Discard() {
                if (released) return;

                released = true;

                // The client is not pooled, so a later Acquire finds one fewer idle client and may
                // call the factory.
                Client.Dispose();
                pool.Gate.Release();
            }
        }
    }
}
