using System;
using Scout.Infrastructure.Net.ScoutHttp;

namespace Scout.Infrastructure.Client
{
    public class ConnectionStateEventArgs : EventArgs
    {
        public ConnectionStateEventArgs(ScoutHttpConnectionState connectionState)
        {
            ConnectionState = connectionState;
        }

        public ScoutHttpConnectionState ConnectionState { get; }

        public bool IsConnected => ConnectionState == ScoutHttpConnectionState.Connected;
    }
}
