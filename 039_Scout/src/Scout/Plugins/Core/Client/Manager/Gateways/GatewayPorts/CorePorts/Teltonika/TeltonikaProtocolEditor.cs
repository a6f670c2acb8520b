/*
 * Provides the Teltonika entry for the protocol editor contract, which covers one option: whether
 * unregistered terminals are accepted. GetEditView binds a view model seeded from the stored
 * configuration to a view. After the user edits it, GetEditedConfiguration turns that same view
 * info into a new configuration object and leaves the original untouched.
 * CreateDefaultConfiguration supplies a configuration with the option off.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Teltonika
{
    #region Using Directives

    using Scout.Plugins.Core.Client.TerminalGateway.Protocols;
    using Scout.Plugins.Core.CoreProtocols.Teltonika;
    using Scout.Plugins.Core.Devices.Protocols;
    using System;
    using System.Text;

    #endregion

    public class TeltonikaProtocolConfigurationEditor : IDeviceDataProtocolEditor
    {
        #region Implementation of IDeviceDataProtocolEditor

        public String GetConfigurationDisplayText(IDeviceDataProtocolConfiguration configuration)
        {
            var teltonikaConfiguration = configuration as TeltonikaProtocolConfiguration;

            // Null here is distinct from the empty string produced for a Teltonika configuration
            // whose flag is off.
            if (teltonikaConfiguration == null) return null;

            var sb = new StringBuilder();

            if (teltonikaConfiguration.AcceptUnregisteredTerminals) sb.Append(I18nResources.I18n_AcceptUnregisteredTerminals_);

            return sb.ToString();
        }

        public DeviceDataProtocolViewInfo GetEditView(IDeviceDataProtocolConfiguration configuration)
        {
            // The as cast turns a foreign or null configuration into null, which the view model
            // constructor maps to false.
            var viewModel = new TeltonikaProtocolConfigurationViewModel(configuration as TeltonikaProtocolConfiguration);

            var view = new TeltonikaProtocolConfigurationView { ViewModel = viewModel };
            return new DeviceDataProtocolViewInfo { View = view, ViewModel = viewModel };
        }

        public IDeviceDataProtocolConfiguration GetEditedConfiguration(DeviceDataProtocolViewInfo editView)
        {
            // Requires the view info returned by GetEditView; any other view model type yields
            // null.
            return (editView.ViewModel as TeltonikaProtocolConfigurationViewModel)?.GetConfiguration();
        }

        public IDeviceDataProtocolConfiguration CreateDefaultConfiguration()
        {
            return new TeltonikaProtocolConfiguration(false);
        }

        #endregion
    }
}

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Teltonika
{
    #region Using Directives

    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.CoreProtocols.Teltonika;
    using System;

    #endregion

    public class TeltonikaProtocolConfigurationViewModel : ViewModelBase
    {
        #region Constructors

        public TeltonikaProtocolConfigurationViewModel(TeltonikaProtocolConfiguration configuration)
        {
            // The null-conditional read and its fallback give false whenever no configuration is
            // supplied.
            AcceptUnregisteredTerminals = configuration?.AcceptUnregisteredTerminals ?? false;
        }

        #endregion

        #region Properties

        public Boolean AcceptUnregisteredTerminals
        {
            get { return acceptUnregisteredTerminals; }
            set
            {
                acceptUnregisteredTerminals = value;
                RaisePropertyChanged("AcceptUnregisteredTerminals");
            }
        }

        #endregion

        #region Methods

        internal TeltonikaProtocolConfiguration GetConfiguration()
        {
            // Builds a new object on each call from the current bound value.
            return new TeltonikaProtocolConfiguration(AcceptUnregisteredTerminals);
        }

        #endregion

        #region Fields

        private Boolean acceptUnregisteredTerminals;

        #endregion
    }
}
