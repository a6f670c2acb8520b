/*
 * Holds editable copies of a Scout3 protocol configuration's settings for a form. The constructor
 * copies values in through the property setters, so the range checks apply from the start.
 * GetConfiguration builds a new configuration object from the current values. The period and
 * buffer limit are nullable: an out-of-range entry is stored as null, which makes IsValid false.
 * Change notifications keep the bindings and the validity state in step.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreTranslations.Scout3;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations
{
  /// <summary>
  /// Convertor protocol configuration view model.
  /// </summary>
  public class Scout3TranslationProtocolConfigurationViewModel : ViewModelBase
  {
    #region Properties

    private string m_name;
    /// <summary>
    /// Name of configuration.
    /// </summary>
    public string Name
    {
      get
      {
        return m_name;
      }
      set
      {
        m_name = value;
        RaisePropertyChanged("Name");
      }
    }

    private int? m_translationPeriod;
    /// <summary>
    /// Period of conversion.
    /// </summary>
    public int? TranslationPeriod
    {
      get
      {
        return m_translationPeriod;
      }
      set
      {
        // A null value compares false against both bounds and passes through unchanged; -5 or
        // 90,000,000 becomes null, while 0 and 86,400,000 are kept.
        if (value < TranslationPeriodMin || value > TranslationPeriodMax)
          value = null;

        m_translationPeriod = value;
        RaisePropertyChanged("TranslationPeriod");
        // Clearing or rejecting a value changes validity, so IsValid listeners are notified as
        // well as the property binding.
        RaiseIsValidChanged();
      }
    }

    /// <summary>
    /// Translation period minimal value.
    /// </summary>
    public int TranslationPeriodMin
    {
      get
      {
        return 0;
      }
    }

    /// <summary>
    /// Translation period max value.
    /// </summary>
    public int TranslationPeriodMax
    {
      get
      {
        // 86,400,000 ms, one day.
        return 1000*60*60*24;
      }
    }

    private int? m_translationBufferLimit;
    /// <summary>
    /// Buffer size for conversion.
    /// </summary>
    public int? TranslationBufferLimit
    {
      get
      {
        return m_translationBufferLimit;
      }
      set
      {
        // Same rule as the period: 1,000,001 or -1 is stored as null, while 0 and 1,000,000 are
        // kept.
        if (value < TranslationBufferLimitMin || value > TranslationBufferLimitMax)
          value = null;

        m_translationBufferLimit = value;
        RaisePropertyChanged("TranslationBufferLimit");
        RaiseIsValidChanged();
      }
    }

    /// <summary>
    /// Translation buffer limit minimal value.
    /// </summary>
    public int TranslationBufferLimitMin
    {
      get
      {
        return 0;
      }
    }

    /// <summary>
    /// Translation buffer limit max value.
    /// </summary>
    public int TranslationBufferLimitMax
    {
      get
      {
        return 1000000;
      }
    }

    private bool m_isExternalServers;
    /// <summary>
    /// Is external servers.
    /// </summary>
    public bool IsExternalServers
    {
      get
      {
        return m_isExternalServers;
      }
      set
      {
        m_isExternalServers = value;
        RaisePropertyChanged("IsExternalServers");
      }
    }

    private int m_maxInternalQueueSize;
    public int MaxInternalQueueSize
    {
      get
      {
        return m_maxInternalQueueSize;
      }
      set
      {
        m_maxInternalQueueSize = value;
        RaisePropertyChanged("MaxInternalQueueSize");
      }
    }

    #endregion

    /// <summary>
    /// Constructor.
    /// </summary>
    public Scout3TranslationProtocolConfigurationViewModel(Scout3TranslationProtocolConfiguration configuration)
    {
      if (configuration == null)
        configuration = new Scout3TranslationProtocolConfiguration();

      // Goes through the setter, so a stored period of two days (172,800,000 ms) exceeds the
      // maximum, arrives as null, and the form starts out invalid.
      TranslationPeriod = (int)configuration.TranslationPeriod.TotalMilliseconds;
      TranslationBufferLimit = configuration.TranslationMaxBufferSize;
      IsExternalServers = configuration.IsExternalServers;
      MaxInternalQueueSize = configuration.MaxInternalQueueSize;
    }

    /// <summary>
    /// Returns convertor protocol configuration.
    /// </summary>
    public Scout3TranslationProtocolConfiguration GetConfiguration()
    {
      var configuration = new Scout3TranslationProtocolConfiguration();
      // A null limit or period becomes 0 here, so the result matches the form's entries only while
      // IsValid holds.
      configuration.TranslationMaxBufferSize = TranslationBufferLimit.HasValue ? TranslationBufferLimit.Value : 0;
      configuration.TranslationPeriod = TimeSpan.FromMilliseconds(TranslationPeriod.HasValue ? TranslationPeriod.Value : 0);
      configuration.IsExternalServers = IsExternalServers;
      configuration.MaxInternalQueueSize = MaxInternalQueueSize;

      return configuration;
    }

    /// <inheritdoc />
    public override bool IsValid
    {
      get
      {
        // Valid only when the base rules pass and both range-checked fields hold a value.
        return base.IsValid
          && TranslationPeriod.HasValue
          && TranslationBufferLimit.HasValue;
      }
      protected set
      {
        base.IsValid = value;
      }
    }
  }
}
