/*
 * Adapts Scout3 protocol configurations to the gateway translation editing UI. Display text and
 * edit views are produced only for Scout3TranslationProtocolConfiguration instances, and any other
 * configuration type gets null. An edit starts in GetEditView, which wraps the configuration in a
 * view model bound to a view. It ends in GetEditedConfiguration, which takes the same view info
 * back and builds a fresh configuration from that view model.
 */
using System;
using Scout.Plugins.Core.Client.TerminalGateway.Translations;
using Scout.Plugins.Core.CoreTranslations.Scout3;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations
{
  /// <summary>
  /// Convertor protocol configuration view helper.
  /// </summary>
  public class Scout3TranslationProtocolConfigurationEditor : IGatewayTranslationProtocolConfigurationEditor
  {
    #region IGatewayTranslationProtocolConfigurationEditor Members

    /// <inheritdoc />
    public string GetConfigurationDisplayText(IGatewayTranslationProtocolConfiguration configuration)
    {
      var config = configuration as Scout3TranslationProtocolConfiguration;
      if (config != null)
      {
        // With a 30000 ms period and a buffer of 100, the text is the units resource followed by
        // "30000ms/100msg"; the period is truncated to whole milliseconds.
        return string.Format("{0} {1}ms/{2}msg",
          Resources.Scout3TranslationProtocolConfigurationEditor_DisplayTextUnits,
          (int)config.TranslationPeriod.TotalMilliseconds,
          config.TranslationMaxBufferSize);
      }
      return null;
    }

    /// <inheritdoc />
    public GatewayTranslationConfigurationViewInfo GetEditView(IGatewayTranslationProtocolConfiguration configuration)
    {
      var protocolConfiguration = configuration as Scout3TranslationProtocolConfiguration;
      if (protocolConfiguration == null)
        return null;

      var viewModel = new Scout3TranslationProtocolConfigurationViewModel(protocolConfiguration);
      var view = new Scout3TranslationProtocolConfigurationView { ViewModel = viewModel };

      return new GatewayTranslationConfigurationViewInfo { View = view, ViewModel = viewModel };
    }

    /// <inheritdoc />
    public IGatewayTranslationProtocolConfiguration GetEditedConfiguration(
      GatewayTranslationConfigurationViewInfo editView)
    {
      if (editView == null)
        return null;

      // A view info whose view model came from another editor fails this cast and yields null
      // rather than throwing.
      var viewModel = editView.ViewModel as Scout3TranslationProtocolConfigurationViewModel;

      return viewModel != null ? viewModel.GetConfiguration() : null;
    }

    /// <inheritdoc />
    public IGatewayTranslationProtocolConfiguration CreateDefaultConfiguration()
    {
      var conf = new Scout3TranslationProtocolConfiguration();
      conf.TranslationMaxBufferSize = 100;
      // Defaults are a 30000 ms period, a buffer limit of 100, no external servers and the
      // configuration type's own default internal queue size.
      conf.TranslationPeriod = TimeSpan.FromMilliseconds(30000);
      conf.IsExternalServers = false;
      conf.MaxInternalQueueSize = Scout3TranslationProtocolConfiguration.DefaultMaxInternalQueueSize;

      return conf;
    }
    #endregion
  }
}
