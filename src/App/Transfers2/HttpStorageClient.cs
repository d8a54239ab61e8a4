/*
 * Holds the state shared by this REST storage client: an injected emulator host and a single
 * HttpClient kept for the instance's lifetime.
 */
#pragma warning disable CS1591

using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using App.Transfers;
using App.Core;
using App.Resources;

namespace App.Transfers2
{
    public partial class HttpStorageClient : IRestApiClient
    {
        private readonly EmulatorHost emulatorHost;
        /// <summary>
        /// The 600-second timeout allows long uploads and downloads to finish.
        /// </summary>
        private readonly HttpClient httpClient = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(600)
        };

        public HttpStorageClient(EmulatorHost emulatorHost)
        {
            this.emulatorHost = emulatorHost;
        }
    }
}
#pragma warning restore CS1591
