/*
 * Connects a generic device protocol configuration to the ScoutOpen settings UI, which holds a
 * single AcceptUnregisteredTerminals flag. GetEditView copies the flag into a new view model and
 * binds it to a new view. The caller keeps the returned view info and later passes it to
 * GetEditedConfiguration, which builds a fresh configuration from the view model. The
 * configuration given to GetEditView is only read and is not changed.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ScoutOpen
{
    #region Using Directives

    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.Client.TerminalGateway.Protocols;
    using Scout.Plugins.Core.CoreProtocols.ScoutOpen;
    using Scout.Plugins.Core.Devices.Protocols;
    using System;
    using System.CodeDom.Compiler;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;

    #endregion

    public class ScoutOpenProtocolConfigurationEditor : IDeviceDataProtocolEditor
    {
        #region Implementation of IDeviceDataProtocolEditor

        public String GetConfigurationDisplayText(IDeviceDataProtocolConfiguration configuration)
        {
            var scoutConfiguration = configuration as ScoutOpenProtocolConfiguration;

            // Null for a missing or non-ScoutOpen configuration; an empty string when the flag is
            // off.
            if (scoutConfiguration == null) return null;

            var sb = new StringBuilder();

            if (scoutConfiguration.AcceptUnregisteredTerminals) sb.Append(I18nResources.I18n_AcceptUnregisteredTerminals_);

            return sb.ToString();
        }

        public DeviceDataProtocolViewInfo GetEditView(IDeviceDataProtocolConfiguration configuration)
        {
            // A configuration of another type becomes null through the cast, and the view model
            // then starts with the flag off.
            var viewModel = new ScoutOpenProtocolConfigurationViewModel(configuration as ScoutOpenProtocolConfiguration);

            var view = new ScoutOpenProtocolConfigurationView { ViewModel = viewModel };
            return new DeviceDataProtocolViewInfo { View = view, ViewModel = viewModel };
        }

        public IDeviceDataProtocolConfiguration GetEditedConfiguration(DeviceDataProtocolViewInfo editView)
        {
            // Null when the view info carries another view model type.
            return (editView.ViewModel as ScoutOpenProtocolConfigurationViewModel)?.GetConfiguration();
        }

        public IDeviceDataProtocolConfiguration CreateDefaultConfiguration()
        {
            return new ScoutOpenProtocolConfiguration(false);
        }

        #endregion
    }
}

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ScoutOpen
{
    #region Using Directives

    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.CoreProtocols.ScoutOpen;
    using System;

    #endregion

    public class ScoutOpenProtocolConfigurationViewModel : ViewModelBase
    {
        #region Constructors

        public ScoutOpenProtocolConfigurationViewModel(ScoutOpenProtocolConfiguration configuration)
        {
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
                // Raised on every assignment, even when the value is unchanged.
                RaisePropertyChanged("AcceptUnregisteredTerminals");
            }
        }

        #endregion

        #region Methods

        internal ScoutOpenProtocolConfiguration GetConfiguration()
        {
            // Each call returns a new instance, so later edits in the view do not reach a
            // configuration that was already returned.
            return new ScoutOpenProtocolConfiguration(AcceptUnregisteredTerminals);
        }

        #endregion

        #region Fields

        private Boolean acceptUnregisteredTerminals;

        #endregion
    }
}
