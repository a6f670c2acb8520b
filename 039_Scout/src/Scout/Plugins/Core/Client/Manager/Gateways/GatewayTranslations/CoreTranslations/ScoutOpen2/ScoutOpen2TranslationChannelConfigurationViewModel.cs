using Scout.Plugins.Core.CoreTranslations.Scout3;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations.ScoutOpen2
{
  /// <summary>
  /// ScoutOpen2 channel configuration view model: the same host and port as the Scout3 channel,
  /// whose configuration it edits.
  /// </summary>
  public class ScoutOpen2TranslationChannelConfigurationViewModel : Scout3TranslationChannelConfigurationViewModel
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public ScoutOpen2TranslationChannelConfigurationViewModel(Scout3TranslationChannelConfiguration configuration)
      : base(configuration)
    {
    }
  }
}
