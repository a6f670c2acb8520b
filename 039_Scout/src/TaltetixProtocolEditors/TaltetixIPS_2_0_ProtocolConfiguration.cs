/*
 * Plugs the Taltetix IPS 2.0 protocol into the gateway port editor with two options: accepting
 * unregistered terminals and enabling the protocol log. The editor is internal to its assembly. It
 * creates a view model from a stored configuration, binds it to a view, and later reads a new
 * configuration back out of the same view info. Because the view model copies values in and builds
 * new objects out, the stored configuration is not modified.
 */
namespace TaltetixProtocolEditors
{
    #region Using Directives

    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.Client.Manager;
    using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.TaltetixIPS_2_0;
    using Scout.Plugins.Core.Client.TerminalGateway.Protocols;
    using Scout.Plugins.Core.CoreProtocols.TaltetixIPS_2_0;
    using Scout.Plugins.Core.Devices.Protocols;
    using System;
    using System.CodeDom.Compiler;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;

    #endregion

    /// <summary>
    /// Each method works only with TaltetixIPS_2_0_ProtocolConfiguration; other types give null or a
    /// default view model.
    /// </summary>
    internal class TaltetixProtocolConfigurationEditor : IDeviceDataProtocolEditor
    {
        #region Implementation of IDeviceDataProtocolEditor

        public String GetConfigurationDisplayText(IDeviceDataProtocolConfiguration configuration)
        {
            var taltetixConfiguration = configuration as TaltetixIPS_2_0_ProtocolConfiguration;

            // Null means the configuration is not a Taltetix one; an empty string means no option is
            // set.
            if (taltetixConfiguration == null) return null;

            var sb = new StringBuilder();

            if (taltetixConfiguration.AcceptUnregisteredTerminals) sb.Append(I18nResources.I18n_AcceptUnregisteredTerminals_);
            // With both flags set, the accept fragment comes first and the log fragment second;
            // with neither set, the result is empty.
            if (taltetixConfiguration.IsLogEnabled) sb.Append(I18nResources.I18n_ProtocolLogEnabled_);

            return sb.ToString();
        }

        public DeviceDataProtocolViewInfo GetEditView(IDeviceDataProtocolConfiguration configuration)
        {

            // Null or mismatched input starts both options false, which differs from
            // CreateDefaultConfiguration, where logging is on.
            var viewModel = new TaltetixIPS_2_0_ProtocolConfigurationViewModel(configuration as TaltetixIPS_2_0_ProtocolConfiguration);

            var view = new TaltetixIPS_2_0_ProtocolConfigurationView { ViewModel = viewModel };
            return new DeviceDataProtocolViewInfo { View = view, ViewModel = viewModel };
        }

        public IDeviceDataProtocolConfiguration GetEditedConfiguration(DeviceDataProtocolViewInfo editView)
        {
            // Null when the view info holds any other view model.
            return (editView.ViewModel as TaltetixIPS_2_0_ProtocolConfigurationViewModel)?.GetConfiguration();
        }

        public IDeviceDataProtocolConfiguration CreateDefaultConfiguration()
        {
            // GetConfiguration passes its arguments in the order accept, log, so this default
            // rejects unregistered terminals and enables logging.
            return new TaltetixIPS_2_0_ProtocolConfiguration(false, true);
        }

        #endregion
    }
}

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.TaltetixIPS_2_0
{
    #region Using Directives

    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.CoreProtocols.TaltetixIPS_2_0;
    using System;

    #endregion

    public class TaltetixIPS_2_0_ProtocolConfigurationViewModel : ViewModelBase
    {
        #region Constructors

        public TaltetixIPS_2_0_ProtocolConfigurationViewModel(TaltetixIPS_2_0_ProtocolConfiguration configuration)
        {
            AcceptUnregisteredTerminals = configuration?.AcceptUnregisteredTerminals ?? false;
            // Each value goes through its property setter, so the constructor raises a change
            // notification for both before any view is attached.
            IsLogEnabled = configuration?.IsLogEnabled ?? false;
        }

        #endregion

        #region Properties

        public Boolean AcceptUnregisteredTerminals
        {
            get { return mAcceptUnregisteredTerminals; }
            set
            {
                mAcceptUnregisteredTerminals = value;
                RaisePropertyChanged("AcceptUnregisteredTerminals");
            }
        }

        public Boolean IsLogEnabled
        {
            get { return mIsLogEnabled; }
            set
            {
                mIsLogEnabled = value;
                RaisePropertyChanged("IsLogEnabled");
            }
        }

        #endregion

        internal TaltetixIPS_2_0_ProtocolConfiguration GetConfiguration()
        {
            // The arguments follow the constructor order, accept flag first and log flag second,
            // and a new configuration is returned on each call.
            return new TaltetixIPS_2_0_ProtocolConfiguration(AcceptUnregisteredTerminals, IsLogEnabled);
        }

        #region Fields

        private Boolean mAcceptUnregisteredTerminals;

        private Boolean mIsLogEnabled;

        #endregion
    }
}
