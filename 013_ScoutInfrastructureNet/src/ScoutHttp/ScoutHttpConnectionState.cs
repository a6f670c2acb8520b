/*
 * Connection states with fixed numeric values: disconnected, connecting, connected.
 */
namespace Scout.Infrastructure.Net.ScoutHttp
{
    public enum ScoutHttpConnectionState
    {
        Disconnected = 0,
        TryConnect = 1,
        Connected = 2
    }
}
