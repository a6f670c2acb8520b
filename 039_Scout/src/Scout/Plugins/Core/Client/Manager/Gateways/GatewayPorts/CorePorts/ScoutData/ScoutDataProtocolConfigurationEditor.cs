/*
 * Summarises and edits ScoutData protocol settings for the gateway port manager. GetEditView pairs
 * a new view model with its view, and GetEditedConfiguration later reads the result back from that
 * same view model through ToConfiguration.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ScoutData
{
    #region Using Directives

    using Scout.Plugins.Core.Client.TerminalGateway.Protocols;
    using Scout.Plugins.Core.CoreProtocols.ScoutData;
    using Scout.Plugins.Core.Devices.Protocols;
    using System;
    using System.Text;

    #endregion

    public class ScoutDataProtocolConfigurationEditor : IDeviceDataProtocolEditor
    {
        #region Implementation of IDeviceDataProtocolEditor

        public String GetConfigurationDisplayText(IDeviceDataProtocolConfiguration configuration)
        {
            var scoutConfiguration = configuration as ScoutDataProtocolConfiguration;

            // A null or non-ScoutData configuration gives null, which differs from the empty
            // string returned when the type matches but no flag is set.
            if (scoutConfiguration == null) return null;

            var sb = new StringBuilder();
            // Fragments are appended in this fixed order with no separator added here, so with the
            // first and third flags set the result is the accept fragment followed by the filter
            // fragment.
            if (scoutConfiguration.AcceptUnregisteredTerminals) sb.Append(I18nResources.I18n_AcceptUnregisteredTerminals_);
            if (scoutConfiguration.UseTerminalAutoCreation) sb.Append(I18nResources.I18n_UseTerminalAutoCreation_);
            if (scoutConfiguration.FilterUnknownDataPacks) sb.Append(I18nResources.I18n_FilterUnknownDataPacks_);

            return sb.ToString();
        }

        public DeviceDataProtocolViewInfo GetEditView(IDeviceDataProtocolConfiguration configuration)
        {
            var configViewModel = new ScoutDataProtocolConfigurationViewModel(configuration as ScoutDataProtocolConfiguration);

            var configView = new ScoutDataProtocolConfigurationView { ViewModel = configViewModel };
            return new DeviceDataProtocolViewInfo { View = configView, ViewModel = configViewModel };
        }

        public IDeviceDataProtocolConfiguration GetEditedConfiguration(DeviceDataProtocolViewInfo editView)
        {
            // Yields null when the view info carries another view model type; a null editView
            // throws on the member access.
            return (editView.ViewModel as ScoutDataProtocolConfigurationViewModel)?.ToConfiguration();
        }

        public IDeviceDataProtocolConfiguration CreateDefaultConfiguration()
        {
            return new ScoutDataProtocolConfiguration(false, false, false);
        }

        #endregion
    }
}
