/*
 * Provides the EGTS translation settings to the gateway manager. It formats a one-line summary,
 * builds a view and view model pair for editing, reads the edited configuration back from that
 * pair, and supplies defaults. GetEditView and GetEditedConfiguration work as a pair:
 * GetEditedConfiguration casts the view model that GetEditView created and asks it for a new
 * configuration. The SmaBrd subclass reuses the display text and read-back logic, and changes only
 * the defaults and the flag passed to the view model.
 */
using Scout.Plugins.Core.Client.TerminalGateway.Translations;
using Scout.Plugins.Core.CoreTranslations.Egts;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using System;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations.Egts
{
    public class EgtsTranslationProtocolConfigurationEditor : IGatewayTranslationProtocolConfigurationEditor
    {
        public string GetConfigurationDisplayText(IGatewayTranslationProtocolConfiguration configuration)
        {
            var config = configuration as EgtsTranslationProtocolConfiguration;
            if (config != null)
            {
                // The first format argument is an empty string, where the ScoutOpen2 editor passes
                // a units resource. The period is shown in whole milliseconds, so 30 seconds
                // appears as 30000.
                return string.Format(Manager.Properties.Resources.Scout3TranslationProtocolConfigurationEditor_DisplayText,
                    "",
                    (int) config.TranslationPeriod.TotalMilliseconds,
                    config.TranslationMaxBufferSize);
            }
            // Any other configuration type, or null, yields no text.
            return null;
        }

        public virtual GatewayTranslationConfigurationViewInfo GetEditView(IGatewayTranslationProtocolConfiguration configuration)
        {
            var config = configuration as EgtsTranslationProtocolConfiguration;
            if (config == null)
                return null;

            // The second argument is fixed to true here, while the SmaBrd override passes the
            // session's admin status instead.
            var viewModel = new EgtsTranslationProtocolConfigurationViewModel(config, true);
            var view = new EgtsTranslationProtocolConfigurationView()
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

            // The result is null when the view model has another type. Both editors in this file
            // create the same view model type, so this read-back serves both.
            var viewModel = editView.ViewModel as EgtsTranslationProtocolConfigurationViewModel;

            return viewModel?.GetConfiguration();
        }

        public virtual IGatewayTranslationProtocolConfiguration CreateDefaultConfiguration()
        {
            // The defaults are a buffer of 100 and a 30000 ms (30 s) period, and the remaining
            // limits come from the configuration class's own constants.
            var result = new EgtsTranslationProtocolConfiguration
            {
                TranslationMaxBufferSize = 100,
                TranslationPeriod = TimeSpan.FromMilliseconds(30000),
                MaxInternalQueueSize = EgtsTranslationProtocolConfiguration.DefaultMaxInternalQueueSize,
                MaxMessagesInPack = EgtsTranslationProtocolConfiguration.DefaultMaxMessagesInPack,
                TryPutMoreMessagesInPack = EgtsTranslationProtocolConfiguration.DefaultTryPutMoreMessagesInPack
            };
            return result;
        }
    }

    public class EgtsSmaBrdTranslationProtocolConfigurationEditor : EgtsTranslationProtocolConfigurationEditor
    {
        public override IGatewayTranslationProtocolConfiguration CreateDefaultConfiguration()
        {
            // Unlike the base defaults, the period is 1000 ms, and repeats and per-pack connection
            // closing are set explicitly. The pack size is 1000 rather than the class default.
            var result = new EgtsTranslationProtocolConfiguration
            {
                TranslationMaxBufferSize = 100,
                TranslationPeriod = TimeSpan.FromMilliseconds(1000),
                RepeatTimes = 3,
                MaxInternalQueueSize = EgtsTranslationProtocolConfiguration.DefaultMaxInternalQueueSize,
                MaxMessagesInPack = 1000,
                TryPutMoreMessagesInPack = true,
                CloseConnectionOnEachPack = true
            };
            return result;
        }

        public override GatewayTranslationConfigurationViewInfo GetEditView(IGatewayTranslationProtocolConfiguration configuration)
        {
            var config = configuration as EgtsTranslationProtocolConfiguration;
            if (config == null)
                return null;

            // Falls back to false when there is no server connection instance or no current
            // session.
            var isAdmin = Scout.Infrastructure.Client.ScoutServerConnection.Instance?.CurrentSession?.IsAdmin() ?? false;

            var viewModel = new EgtsTranslationProtocolConfigurationViewModel(config, isAdmin);
            var view = new EgtsTranslationProtocolConfigurationView()
            {
                ViewModel = viewModel
            };

            return new GatewayTranslationConfigurationViewInfo()
            {
                View = view,
                ViewModel = viewModel
            };
        }
    }
}
