using Scout.Platform.Library;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Telegram
{
  /// <summary>
  /// Telegram channel settings as free-form string key/value pairs; written as a counted list of
  /// pairs.
  /// </summary>
  public sealed class TelegramNotificationChannelConfiguration : INotificationChannelConfiguration
  {
    public PropertyContainer Properties { get; private set; }

    public TelegramNotificationChannelConfiguration(PropertyContainer properties)
    {
      Properties = properties;
    }
  }
}
