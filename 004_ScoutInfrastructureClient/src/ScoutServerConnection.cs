using System;
using JetBrains.Annotations;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Net.ScoutHttp;

namespace Scout.Infrastructure.Client
{
    /// <summary>
    /// The process-wide connection to the application server, set once login succeeds. It
    /// forwards the state changes of whichever connection is current, so subscribers do not have
    /// to follow a reconnect.
    /// </summary>
    public class ScoutServerConnection
    {
        #region Singleton

        [NotNull]
        private static readonly Lazy<ScoutServerConnection> InstanceFactory = new Lazy<ScoutServerConnection>(() => new ScoutServerConnection(), true);

        [NotNull]
        public static ScoutServerConnection Instance => InstanceFactory.Value;

        private ScoutServerConnection()
        {
        }

        #endregion

        private readonly object _locker = new object();

        private ScoutHttpConnection _connection;

        public event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged;

        public SessionCookie CurrentSession => _connection?.GetCurrentSession();

        public UserInfo CurrentUser => _connection?.GetCurrentUser();

        public bool IsConnected => _connection?.IsConnected ?? false;

        public ScoutHttpConnectionState ConnectionState => _connection?.ConnectionState ?? ScoutHttpConnectionState.Disconnected;

        public ScoutHttpConnection GetCurrentConnection()
        {
            return _connection;
        }

        /// <summary>
        /// Replaces the current connection (null on logout) and tells subscribers the new state.
        /// </summary>
        public void SetCurrentConnection(ScoutHttpConnection connection)
        {
            lock (_locker)
            {
                if (ReferenceEquals(_connection, connection))
                {
                    return;
                }

                if (_connection != null)
                {
                    _connection.ConnectionStateChanged -= OnConnectionStateChanged;
                }

                _connection = connection;

                if (_connection != null)
                {
                    _connection.ConnectionStateChanged += OnConnectionStateChanged;
                }
            }

            RaiseConnectionStateChanged();
        }

        /// <summary>
        /// Asked for by the user after the connection was lost; runs the connection's own relogin.
        /// </summary>
        public void ManualRelogin()
        {
            _connection?.ForcedRelogin();
        }

        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            RaiseConnectionStateChanged();
        }

        private void RaiseConnectionStateChanged()
        {
            ConnectionStateChanged?.Invoke(this, new ConnectionStateEventArgs(ConnectionState));
        }
    }
}
