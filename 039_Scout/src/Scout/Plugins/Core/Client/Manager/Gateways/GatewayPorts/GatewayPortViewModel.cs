/*
 * Holds one gateway port for display and editing: its id, protocol and data provider types, their
 * configurations, the assigned devices, an edit status shown as an icon and tooltip, and a run
 * state view model. Setting either configuration asks the matching view controller for the editor
 * of the current protocol or provider type and uses it to produce the display text, so each type
 * must be set before its configuration. GetPortSettings turns the current values into
 * GatewayPortSettings, and Update copies another port's types and configurations into this
 * instance.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.Client.TerminalGateway.DataProviders;
using Scout.Plugins.Core.Client.TerminalGateway.Protocols;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts
{
    public class GatewayPortViewModel : ViewModelBase
    {
        #region Members

        private GatewayPortStatus _status;
        private GatewayPortStateViewModel _portState;
        private Guid? _taskId;

        private static readonly Uri AddedStatusIconUri = new Uri("Images/StatusIcons/Added.png", UriKind.Relative);
        private static readonly Uri EditedStatusIconUri = new Uri("Images/StatusIcons/Edited.png", UriKind.Relative);
        private static readonly Uri DeletedStatusIconUri = new Uri("Images/StatusIcons/Remove.png", UriKind.Relative);
        private static readonly Uri StartingStatusIconUri = new Uri("Images/StatusIcons/Starting.png", UriKind.Relative);
        private static readonly Uri StoppingStatusIconUri = new Uri("Images/StatusIcons/Stopping.png", UriKind.Relative);

        /// <summary>
        /// Only the constructor that takes a port id sets this; ports built with the shorter
        /// constructor keep null here, and GetPortSettings passes the value on as it is.
        /// </summary>
        private readonly DeviceId[] _assignedDevices;

        private Guid _portId;
        private Guid _protocol;
        private IDeviceDataProtocolConfiguration _protocolConfiguration;
        private Guid _dataProvider;
        private IDeviceDataProviderConfiguration _dataProviderConfiguration;
        private string _providerConfigurationDisplayText;
        private string _protocolConfigurationDisplayText;
        private bool _isStarted;

        #endregion Members

        public GatewayPortViewModel(Guid portId, Guid protocol, Guid portType, IDeviceDataProviderConfiguration dataProviderConfiguration,
                                     IDeviceDataProtocolConfiguration protocolConfiguration, DeviceId[] assignedDevices)
            : this(protocol, portType, dataProviderConfiguration, protocolConfiguration)
        {
            this.PortId = portId;
            this._assignedDevices = assignedDevices;
            // The chained constructor never sets PortState, so a port created with an id starts as
            // Unknown with no description, which sorts last among port states.
            if (this.PortState == null)
            {
                this.PortState = new GatewayPortStateViewModel(GatewayPortState.Unknown, null);
            }
        }

        public GatewayPortViewModel(Guid protocol, Guid portType, IDeviceDataProviderConfiguration dataProviderConfiguration,
                                     IDeviceDataProtocolConfiguration protocolConfiguration)
        {
            // Protocol and DataProvider are assigned before their configurations because the
            // configuration setters look up the editor by these ids; reversing the order would
            // look up the editor before the type is known.
            Protocol = protocol;
            // The portType argument is stored as the data provider type.
            DataProvider = portType;
            ProtocolConfiguration = protocolConfiguration;
            DataProviderConfiguration = dataProviderConfiguration;
        }

        #region properties

        public GatewayPortStatus Status
        {
            get { return _status; }
            set
            {
                // There is no equality check here, so every assignment raises notifications,
                // including those for the two computed properties that depend on Status.
                _status = value;
                RaisePropertyChanged("Status");
                RaisePropertyChanged("StatusIcon");
                RaisePropertyChanged("StatusToolTip");
            }
        }

        public GatewayPortStateViewModel PortState
        {
            get { return _portState; }
            set
            {
                _portState = value;
                RaisePropertyChanged("PortState");
            }
        }
        
        public Guid? TaskId
        {
            get { return _taskId; }
            set
            {
                _taskId = value;
            }
        }

        public DeviceId[] AssignedDevices
        {
            get { return _assignedDevices; }
        }

        public Uri StatusIcon
        {
            get
            {
                // Real and any unlisted status give null, meaning no icon is shown.
                var statusUri = Status switch
                {
                    GatewayPortStatus.Real => null,
                    GatewayPortStatus.Added => AddedStatusIconUri,
                    GatewayPortStatus.Edited => EditedStatusIconUri,
                    GatewayPortStatus.Deleted => DeletedStatusIconUri,
                    GatewayPortStatus.Starting => StartingStatusIconUri,
                    GatewayPortStatus.Stopping => StoppingStatusIconUri,
                    _ => null
                };
                return statusUri;
            }
        }

        public string StatusToolTip
        {
            get
            {
                // Real gives an empty string while an unlisted status gives null; each other
                // status maps to its resource text.
                var statusText = Status switch
                {
                    GatewayPortStatus.Real => string.Empty,
                    GatewayPortStatus.Added => Properties.Resources.GatewayPort_AddedStatus,
                    GatewayPortStatus.Edited => Properties.Resources.GatewayPort_EditedStatus,
                    GatewayPortStatus.Deleted => Properties.Resources.GatewayPort_RemovedStatus,
                    GatewayPortStatus.Starting => Properties.Resources.GatewayPort_StartingStatus,
                    GatewayPortStatus.Stopping => Properties.Resources.GatewayPort_StoppingStatus,
                    _ => null
                };
                return statusText;
            }
        }

        public Guid PortId
        {
            get { return _portId; }
            private set
            {
                // The equality check skips redundant notifications; the same guard is used by
                // Protocol, DataProvider and both configurations.
                if (_portId == value)
                {
                    return;
                }

                _portId = value;
                RaisePropertyChanged("PortId");
            }
        }


        public string ProtocolName
        {
            // Computed on each read from the shared protocol model, which is why the Protocol
            // setter also raises ProtocolName.
            get { return DeviceDataProtocolModel.Instance.GetProtocolTitle(Protocol); }
        }

        public string ProviderName
        {
            get { return DeviceDataProviderModel.Instance.GetDataProviderTitle(DataProvider); }
        }

        public Guid Protocol
        {
            get { return _protocol; }
            set
            {
                if (_protocol == value)
                {
                    return;
                }

                _protocol = value;
                RaisePropertyChanged("Protocol");
                RaisePropertyChanged("ProtocolName");
            }
        }

        public IDeviceDataProtocolConfiguration ProtocolConfiguration
        {
            get { return _protocolConfiguration; }
            set
            {
                // Interface-typed operands compare by reference, so assigning the same object does
                // nothing, while an equal but distinct object still refreshes the display text.
                if (_protocolConfiguration == value)
                {
                    return;
                }

                _protocolConfiguration = value;
                RaisePropertyChanged("ProtocolConfiguration");

                try
                {
                    // The editor is chosen by the current Protocol, so the text depends on the
                    // type set at this moment.
                    var configurationEditor = DeviceDataProtocolViewController.Instance.GetConfigurationEditor(Protocol);

                    if (configurationEditor != null)
                    {
                        // The text is computed inside the delegate given to BeginInvokeInUiThread,
                        // from the captured value and editor, rather than inline; the null
                        // fallbacks below are set directly.
                        ThreadExtensions.BeginInvokeInUiThread(() => ProtocolConfigurationDisplayText = configurationEditor.GetConfigurationDisplayText(value));
                    }
                    else
                    {
                        ProtocolConfigurationDisplayText = null;
                    }
                }
                catch (Exception exception)
                {
                    // A failure while finding the editor is logged and the text is cleared, while
                    // the new configuration stays assigned.
                    LogManager.ExceptionLog.ErrorException(exception);
                    ProtocolConfigurationDisplayText = null;
                }
            }
        }

        public Guid DataProvider
        {
            get { return _dataProvider; }
            private set
            {
                if (_dataProvider == value)
                {
                    return;
                }

                _dataProvider = value;
                RaisePropertyChanged("DataProvider");
            }
        }

        public IDeviceDataProviderConfiguration DataProviderConfiguration
        {
            get { return _dataProviderConfiguration; }
            set
            {
                if (_dataProviderConfiguration == value)
                {
                    return;
                }

                _dataProviderConfiguration = value;
                RaisePropertyChanged("DataProviderConfiguration");

                try
                {
                    // Same flow as ProtocolConfiguration but keyed by DataProvider; an editor such
                    // as SocketPortConfigurationEditor returns null for a configuration of another
                    // type, which clears the text.
                    var configurationEditor = DeviceDataProviderViewController.Instance.GetConfigurationEditor(DataProvider);

                    if (configurationEditor != null)
                    {
                        ThreadExtensions.BeginInvokeInUiThread(() => ProviderConfigurationDisplayText = configurationEditor.GetConfigurationDisplayText(value));
                    }
                    else
                    {
                        ProviderConfigurationDisplayText = null;
                    }
                }
                catch (Exception exception)
                {
                    LogManager.ExceptionLog.ErrorException(exception);
                    ProviderConfigurationDisplayText = null;
                }
            }
        }

        public string ProviderConfigurationDisplayText
        {
            get { return _providerConfigurationDisplayText; }
            private set
            {
                _providerConfigurationDisplayText = value;
                RaisePropertyChanged("ProviderConfigurationDisplayText");
            }
        }

        public string ProtocolConfigurationDisplayText
        {
            get { return _protocolConfigurationDisplayText; }
            private set
            {
                _protocolConfigurationDisplayText = value;
                RaisePropertyChanged("ProtocolConfigurationDisplayText");
            }
        }

        public bool IsStarted
        {
            get { return _isStarted; }
            private set
            {
                _isStarted = value;
                RaisePropertyChanged("IsStarted");
            }
        }

        #endregion properties

        public GatewayPortSettings GetPortSettings()
        {
            // A new GatewayPort is filled from the current property values, so edits made through
            // this view model appear in the result.
            var portSettings = new GatewayPort
            {
                Id = PortId,
                DataSourceType = DataProvider,
                ProtocolType = Protocol,
                DataProviderConfiguration = DataProviderConfiguration,
                DataProtocolConfiguration = ProtocolConfiguration
            };

            var gatewayPortSettings = new GatewayPortSettings(portSettings, _assignedDevices);

            return gatewayPortSettings;
        }

        public void Update(GatewayPortViewModel port)
        {
            if (port == null)
            {
                return;
            }

            // The types are written to the fields without notifications so that the configuration
            // setters that follow find the editors for the new types; RaiseAllPropertiesChanged
            // then covers the skipped notifications. PortId, Status, PortState and the assigned
            // devices are kept.
            _protocol = port.Protocol;
            _dataProvider = port.DataProvider;
            DataProviderConfiguration = port.DataProviderConfiguration;
            ProtocolConfiguration = port.ProtocolConfiguration;

            RaiseAllPropertiesChanged();
        }

        public override string ToString()
        {
            // Null parts become empty in string concatenation, so a port with no protocol text
            // gives ", Port: 8000, ..." and one with neither text gives ", ".
            return ProtocolConfigurationDisplayText + ", " + ProviderConfigurationDisplayText;
        }
    }
}
