/*
 * Exposes one connection state to bindings in three forms: the state itself, an icon resource path
 * and a localized text. It also turns the manual relogin command into an event. Only the
 * ConnectionState setter raises change notifications, and it raises them for all three properties
 * because the icon and text are computed on each read rather than stored. The static text lookup
 * can be used without an instance.
 */
using System;
using System.Windows;

using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Net.ScoutHttp;

namespace Scout.Studio.Shell
{
    public class ConnectionIndicatorViewModel : ViewModelBase
    {
        #region Constructors

        public ConnectionIndicatorViewModel()
        {
            // Executing the command only raises ManualReloginRequested, so subscribers of that
            // event do the actual relogin.
            ManualReloginCommand = new DelegateCommand(OnManualRelogin);
        }

        #endregion

        #region Events

        public event EventHandler ManualReloginRequested;

        #endregion

        #region Fields

        private ScoutHttpConnectionState _connectionState;

        #endregion

        #region Properties

        /// <summary>
        /// Nothing stores this value; it is computed on every read, so bindings refresh only
        /// because the ConnectionState setter raises a notification for it.
        /// </summary>
        public string ConnectionStateText => GetConnectionStateText(ConnectionState);

        /// <summary>
        /// The setter raises change notification on every assignment, even when the value is
        /// unchanged, for the state and for the icon and text computed from it.
        /// </summary>
        public ScoutHttpConnectionState ConnectionState
        {
            get { return _connectionState; }
            set
            {
                _connectionState = value;

                RaisePropertyChanged(nameof(ConnectionState));
                RaisePropertyChanged(nameof(ConnectionStateIcon));
                RaisePropertyChanged(nameof(ConnectionStateText));
            }
        }

        public string ConnectionStateIcon
        {
            get
            {
                // These are pack URIs into this assembly's resources; a state other than the three
                // checked here yields null and leaves no image.
                if (ConnectionState == ScoutHttpConnectionState.Connected)
                {
                    return "/Scout.Studio;component/Resources/connected_cloud.png";
                }
                else if (ConnectionState == ScoutHttpConnectionState.TryConnect)
                {
                    return "/Scout.Studio;component/Resources/Filedata/3-1.png";
                }
                else if (ConnectionState == ScoutHttpConnectionState.Disconnected)
                {
                    return "/Scout.Studio;component/Resources/Filedata/Untitled-1.png";
                }

                return null;
            }
        }



        public DelegateCommand ManualReloginCommand { get; private set; }

        #endregion

        #region Methods

        public static string GetConnectionStateText(ScoutHttpConnectionState connectionState)
        {
            if (connectionState == ScoutHttpConnectionState.Connected)
            {
                return Properties.Resources.ConnectionStateConnectedText;
            }
            else if (connectionState == ScoutHttpConnectionState.Disconnected)
            {
                return Properties.Resources.ConnectionStateDisconnectedText;
            }
            else if (connectionState == ScoutHttpConnectionState.TryConnect)
            {
                return Properties.Resources.ConnectionStateTryConnectText;
            }

            // A state without a resource string falls back to the enum member's name, so it still
            // shows some text.
            return connectionState.ToString();
        }

        private void OnManualRelogin()
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a null reference.
            var handler = ManualReloginRequested;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
