using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreTranslations.Scout3;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations
{
  /// <summary>
  /// Convertor channel configuration view model: the host and port of the remote endpoint.
  /// </summary>
  public class Scout3TranslationChannelConfigurationViewModel : ViewModelBase
  {
    #region Properties

    private string m_host;
    /// <summary>
    /// Remote host.
    /// </summary>
    public string Host
    {
      get
      {
        return m_host;
      }
      set
      {
        m_host = value;
        RaisePropertyChanged("Host");
      }
    }

    private int? m_port;
    /// <summary>
    /// Remote port.
    /// </summary>
    public int? Port
    {
      get
      {
        return m_port;
      }
      set
      {
        // A value outside the range is stored as null, like the port editors do, which makes
        // IsValid false until a value within range is entered.
        if (value < PortMin || value > PortMax)
          value = null;

        m_port = value;
        RaisePropertyChanged("Port");
        RaiseIsValidChanged();
      }
    }

    /// <summary>
    /// Port minimal value.
    /// </summary>
    public int PortMin
    {
      get
      {
        return 0;
      }
    }

    /// <summary>
    /// Port max value.
    /// </summary>
    public int PortMax
    {
      get
      {
        return 65535;
      }
    }

    #endregion

    /// <summary>
    /// Constructor.
    /// </summary>
    public Scout3TranslationChannelConfigurationViewModel(Scout3TranslationChannelConfiguration configuration)
    {
      if (configuration == null)
        configuration = new Scout3TranslationChannelConfiguration();

      Host = configuration.Host;
      Port = configuration.Port;
    }

    /// <summary>
    /// Returns convertor channel configuration.
    /// </summary>
    public Scout3TranslationChannelConfiguration GetConfiguration()
    {
      var configuration = new Scout3TranslationChannelConfiguration();
      configuration.Host = Host;
      configuration.Port = Port.HasValue ? Port.Value : 0;

      return configuration;
    }

    /// <inheritdoc />
    public override bool IsValid
    {
      get
      {
        return base.IsValid && Port.HasValue;
      }
      protected set
      {
        base.IsValid = value;
      }
    }
  }
}
