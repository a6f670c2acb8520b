/*
 * Adapts host-and-port channel configurations to the gateway translation editing UI, working on
 * Scout3TranslationChannelConfiguration objects through the ScoutOpen2 view model. GetEditView
 * pairs that view model with a view. GetEditedConfiguration later recovers the view model from the
 * same view info and asks it for a new configuration. Any other configuration or view model type
 * yields null.
 */
using System.Globalization;
using Scout.Plugins.Core.Client.TerminalGateway.Translations;
using Scout.Plugins.Core.CoreTranslations.Scout3;
using Scout.Plugins.Core.Translations.Channel.Configuration;
using Scout.Plugins.Core.Translations.Protocol.Configuration;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations.ScoutOpen2
{
  /// <summary>
  /// Convertor channel configuration view helper.
  /// </summary>
  public class ScoutOpen2TranslationChannelConfigurationEditor : IGatewayTranslationChannelConfigurationEditor
  {
    #region IGatewayTranslationChannelConfigurationEditor Members

    /// <inheritdoc />
    public string GetConfigurationDisplayText(IGatewayTranslationChannelConfiguration configuration)
    {
      var config = configuration as Scout3TranslationChannelConfiguration;
      if (config != null)
      {
        return string.Format("{0}:{1}", config.Host, config.Port.ToString(CultureInfo.InvariantCulture));
      }
      return null;
    }

    /// <inheritdoc />
    public GatewayTranslationConfigurationViewInfo GetEditView(IGatewayTranslationChannelConfiguration configuration)
    {
      var channelConfiguration = configuration as Scout3TranslationChannelConfiguration;
      if (channelConfiguration == null)
        return null;

      var viewModel = new ScoutOpen2TranslationChannelConfigurationViewModel(channelConfiguration);
      var view = new Scout3TranslationChannelConfigurationView { ViewModel = viewModel };

      return new GatewayTranslationConfigurationViewInfo { View = view, ViewModel = viewModel };
    }

    /// <inheritdoc />
    public IGatewayTranslationChannelConfiguration GetEditedConfiguration(
      GatewayTranslationConfigurationViewInfo editView)
    {
      if (editView == null)
        return null;

      // The cast gives null, and so does the method, when the view info came from a different
      // editor.
      var viewModel = editView.ViewModel as ScoutOpen2TranslationChannelConfigurationViewModel;

      return viewModel != null ? viewModel.GetConfiguration() : null;
    }

    /// <inheritdoc />
    public IGatewayTranslationChannelConfiguration CreateDefaultConfiguration()
    {
      var conf = new Scout3TranslationChannelConfiguration();
      // Defaults point at the loopback address on port 8000.
      conf.Host ="127.0.0.1";
      conf.Port = 8000;

      return conf;
    }

    #endregion
  }
}
