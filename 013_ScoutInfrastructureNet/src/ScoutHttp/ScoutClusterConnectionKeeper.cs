/*
 * Keeps a cluster connection alive by sending a GET to the relative path ping on a fixed period,
 * and maps a service address to the cluster group it belongs to. ScoutHttpConnection calls the
 * static lookup to fill its address list, and Start and Stop open and close a periodic worker that
 * runs Ping.
 */
using System;


using Scout.Infrastructure.Workers;

namespace Scout.Infrastructure.Net.ScoutHttp
{
    public sealed class ScoutClusterConnectionKeeper
    {
        internal const string PingUri = "ping";

        private readonly TimeSpan _pingPeriod;
        private readonly TimeSpan _pingTimeout;

        private readonly ScoutHttpSocket _socket;

        private ScoutWorker _healthCheckWorker;

        public ScoutClusterConnectionKeeper(ScoutHttpConnection connection, int? pingPeriodMilliseconds, int? pingTimeoutMilliseconds)
        {
            _socket = new ScoutHttpSocket(connection, "/", false);
            // A null period or timeout falls back to one second.
            _pingPeriod = pingPeriodMilliseconds.HasValue ? TimeSpan.FromMilliseconds(pingPeriodMilliseconds.Value) : DefaultPingPeriod;
            _pingTimeout = pingTimeoutMilliseconds.HasValue ? TimeSpan.FromMilliseconds(pingTimeoutMilliseconds.Value) : DefaultPingTimeout;
        }

        private static readonly string[][] ScoutPlatformClusterConnections = new[]
        {
            new [] { "http://node1.primary.example:8081", "http://node2.primary.example:8081" },
            new [] { "http://node1.backup.example:8081", "http://node2.backup.example:8081" }, 
        };

        internal static Uri[] GetClusterConnectionsOrNull(Uri uri)
        {
            if (uri == null)
            {
                return null;
            }

            var connections = new string[0];

            foreach (var connectionsGroup in ScoutPlatformClusterConnections ?? new string[0][])
            {
                foreach (var connection in connectionsGroup)
                {
                    // The trailing slash is trimmed before the exact comparison, so a base address
                    // ending in a slash still matches its entry; a match takes the whole group.
                    if (uri.AbsoluteUri.TrimEnd('/') == connection)
                    {
                        connections = connectionsGroup;
                        break;
                    }
                }
            }

            // An address outside every group gives null, which leaves the connection
            // non-clustered.
            if (connections.Length == 0)
            {
                return null;
            }

            var result = new Uri[connections.Length];

            for (var i = 0; i < connections.Length; i++)
            {
                var connection = connections[i];

                result[i] = connection != null ? new Uri(connection, UriKind.Absolute) : null;
            }

            return result;
        }
        
        public void Start()
        {
            // Without a worker controller, the worker stays null and no pings are sent.
            _healthCheckWorker = WorkerController.Instance?.StartWorker(_pingPeriod, ()=> Ping());
        }

        public void Stop()
        {
            WorkerController.Instance?.CloseWorker(_healthCheckWorker);
        }

        private void Ping()
        {
            // The reply is discarded.
            _socket?.SendData(PingUri, "GET", null, null, _pingTimeout);
        }

        private static readonly TimeSpan DefaultPingPeriod = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan DefaultPingTimeout = TimeSpan.FromSeconds(1);
    }
}
