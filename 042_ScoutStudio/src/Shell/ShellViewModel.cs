/*
 * Holds the state the main shell window binds to: user name, connection state, title, docking host
 * and the launcher panel's controls. Property setters raise change notifications so bindings
 * refresh. The connection text, icon and IsConnectionNotOk properties have no backing fields of
 * their own; they are computed from the connection state on each read, and the ConnectionState
 * setter raises all of their notifications. The relogin command only raises an event, leaving the
 * actual login to whoever subscribes. LoadLauncher rebuilds the launcher controls from a set of
 * launcher items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Explorer.Launcher;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Studio.Properties;

namespace Scout.Studio.Shell
{
    public class ShellViewModel : ViewModelBase
    {
        private string _userName;
        /// <summary>
        /// Starts as Disconnected, so before any state is pushed in, the text and icon show their
        /// disconnected forms.
        /// </summary>
        private ScoutHttpConnectionState _connectionState = ScoutHttpConnectionState.Disconnected;
        private DelegateCommand _manualReloginCommand;
        /// <summary>
        /// Set by the first Connected state and never cleared in this class; IsConnectionNotOk
        /// reads it.
        /// </summary>
        private bool _wasInitConnectionDone = false;
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                RaisePropertyChanged("UserName");
            }
        }

        public string ConnectionStateText
        {
            get { return GetConnectionStateText(ConnectionState);}
        }

        /// <summary>
        /// Any value other than the three handled states falls back to the enum member's name
        /// through ToString.
        /// </summary>
        private static string GetConnectionStateText(ScoutHttpConnectionState connectionState)
        {
            if (connectionState == ScoutHttpConnectionState.Connected)
            {
                return Resources.ConnectionStateConnectedText;
            }
            else if (connectionState == ScoutHttpConnectionState.Disconnected)
            {
                return Resources.ConnectionStateDisconnectedText;
            }
            else if (connectionState == ScoutHttpConnectionState.TryConnect)
            {
                return Resources.ConnectionStateTryConnectText;
            }
            else
            {
                return connectionState.ToString();
            }
        }

        public ScoutHttpConnectionState ConnectionState
        {
            get { return _connectionState; }
            set
            {
                _connectionState = value;
                // The flag is updated before the notifications below, so bindings that re-read
                // IsConnectionNotOk see the new value. For example, a first Connected sets the
                // flag and IsConnectionNotOk reads false; a later Disconnected then makes it read
                // true.
                if (!_wasInitConnectionDone)
                {
                    if (_connectionState == ScoutHttpConnectionState.Connected)
                    {
                        _wasInitConnectionDone = true;
                    }
                }
                // The derived properties raise no notifications of their own, so each must be
                // named here; a new property computed from the state needs its name added too.
                RaisePropertyChanged("ConnectionState");
                RaisePropertyChanged("IsConnectionNotOk");
                RaisePropertyChanged("ConnectionStateIcon");
                RaisePropertyChanged("ConnectionStateText");
            }
        }

        /// <summary>
        /// Pack URIs to images in the Scout.Studio assembly; any other state returns null.
        /// </summary>
        public string ConnectionStateIcon
        {
            get
            {
                if(ConnectionState == ScoutHttpConnectionState.Connected)
                {
                    return "/Scout.Studio;component/Images/Small/connect.png";
                }
                else if (ConnectionState == ScoutHttpConnectionState.TryConnect)
                {
                    return "/Scout.Studio;component/Images/Small/loading.gif";
                }
                else if (ConnectionState == ScoutHttpConnectionState.Disconnected)
                {
                    return "/Scout.Studio;component/Images/Small/disconnected.png";
                }
                return null;
            }
        }

        /// <summary>
        /// False until the first Connected state has been seen, so startup states such as
        /// TryConnect or Disconnected do not show the connection problem indicator.
        /// </summary>
        public bool IsConnectionNotOk
        {
            get
            {
                if (!_wasInitConnectionDone)
                {
                    return false; //do not show the connection indicator on first connection session
                }
                return ConnectionState != ScoutHttpConnectionState.Connected;
            }
        }

        public DelegateCommand ManualReloginCommand
        {
            get { return _manualReloginCommand; }
            private set { _manualReloginCommand = value; }
        }

        public event EventHandler ManualReloginRequested;
        private IDockingHost _dockingHost;
        
        /// <summary>
        /// The collection and command are created once here, and their setters are private, so
        /// bindings keep the same instances for the view model's lifetime.
        /// </summary>
        public ShellViewModel()
        {
            LauncherItems = new ObservableCollection<FrameworkElement>();
            ManualReloginCommand = new DelegateCommand(OnManualRelogin);
        }

        private void OnManualRelogin()
        {
            // Relogin is raised only when Disconnected; a command while TryConnect or
            // Connected does nothing, which keeps a manual login from overlapping an attempt in
            // progress.
            if(ConnectionState == ScoutHttpConnectionState.Disconnected)
            {
                // Copying the delegate to a local before the null check means a subscriber removed
                // between the check and the call cannot cause a null invocation.
                EventHandler handler = ManualReloginRequested;
                if(handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        public ObservableCollection<FrameworkElement> LauncherItems { get; private set; }

        public void LoadLauncher(IEnumerable<ILauncherItem> items)
        {
            // Clearing first makes repeated calls replace the launcher contents instead of
            // appending to them.
            LauncherItems.Clear();
            // A 10-pixel-high empty TextBlock acts as a top spacer and is always the first entry,
            // so launcher controls start at index 1.
            LauncherItems.Add(new TextBlock() { Height=10, VerticalAlignment=VerticalAlignment.Top});
            // Items without a control are dropped and the rest are sorted by Order; OrderBy is
            // stable, so equal orders keep their input order. For example, orders 3, 1, 2 plus one
            // item with a null control give the controls for 1, 2 and 3 after the spacer.
            items.Where(item => item.Control != null).OrderBy(item => item.Order).Select(item => item.Control).ToList().ForEach(AddLauncherControl);
        }

        /// <summary>
        /// Each control is made non-focusable and top-aligned, with a 1-pixel margin on the left,
        /// right and bottom, before it is added.
        /// </summary>
        private void AddLauncherControl(FrameworkElement control)
        {
            control.Focusable = false;
            control.Margin = new Thickness(1, 0, 1, 1);
            control.VerticalAlignment = VerticalAlignment.Top;
            LauncherItems.Add(control);
        }

        private string _title;

        /// <summary>
        /// What the window title shows after the product name and version; empty shows those
        /// alone.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        public IDockingHost DockingHost
        {
            get { return _dockingHost; }
            set
            {
                _dockingHost = value;
                RaisePropertyChanged("DockingHost");
            }
        }
    }
}
