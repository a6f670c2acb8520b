/*
 * Supplies the ScoutOpen2 translation settings to the gateway manager: a summary line, an editing
 * view with its view model, the configuration read back from that view model, and defaults. Each
 * method accepts only ScoutOpen2 types and returns null for anything else.
 */
using System;
using Scout.Plugins.Core.CoreTranslations.ScoutOpen2;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using Scout.Plugins.Core.Client.TerminalGateway.Translations;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations.ScoutOpen2
{
    public class ScoutOpen2TranslationProtocolConfigurationEditor : IGatewayTranslationProtocolConfigurationEditor
    {
        public string GetConfigurationDisplayText(IGatewayTranslationProtocolConfiguration configuration)
        {
            var config = configuration as ScoutOpen2TranslationProtocolConfiguration;
            if (config != null)
            {
                // The period is truncated to whole milliseconds, so a 30 s period appears as
                // 30000, next to the buffer size.
                return string.Format(Manager.Properties.Resources.Scout3TranslationProtocolConfigurationEditor_DisplayText,
                    Manager.Properties.Resources.Scout3TranslationProtocolConfigurationEditor_DisplayTextUnits,
                    (int)config.TranslationPeriod.TotalMilliseconds,
                    config.TranslationMaxBufferSize);
            }
            return null;
        }

        public GatewayTranslationConfigurationViewInfo GetEditView(IGatewayTranslationProtocolConfiguration configuration)
        {
            var config = configuration as ScoutOpen2TranslationProtocolConfiguration;
            if (config == null)
                return null;

            // The same view model instance is stored both as the view's DataContext and in the
            // returned info, which GetEditedConfiguration later casts back.
            var viewModel = new ScoutOpen2TranslationProtocolConfigurationViewModel(config);
            var view = new ScoutOpen2TranslationProtocolConfigurationView()
            {
                ViewModel = viewModel
            };

            return new GatewayTranslationConfigurationViewInfo()
            {
                View = view,
                ViewModel = viewModel
            };
        }

        public IGatewayTranslationProtocolConfiguration GetEditedConfiguration(GatewayTranslationConfigurationViewInfo editView)
        {
            if (editView == null)
                return null;

            var viewModel = editView.ViewModel as ScoutOpen2TranslationProtocolConfigurationViewModel;

            // Returns null when the info holds a view model of another type.
            return viewModel?.GetConfiguration();
        }

        public IGatewayTranslationProtocolConfiguration CreateDefaultConfiguration()
        {
            // The defaults are a buffer of 100, a 30000 ms period, external servers off, virtual
            // sensor sending left enabled, and the class constant for queue size.
            return new ScoutOpen2TranslationProtocolConfiguration
            {
                TranslationMaxBufferSize = 100,
                TranslationPeriod = TimeSpan.FromMilliseconds(30000),
                IsExternalServers = false,
                MaxInternalQueueSize = ScoutOpen2TranslationProtocolConfiguration.DefaultMaxInternalQueueSize,
                DisableSendingVirtualSensors = false
            };
        }
    }
}
