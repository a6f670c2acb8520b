/*
 * Writes Telegram channel configurations and message templates to a SerializationStream with a
 * version byte each, through WriteNullableClassWithVersion. The configuration payload is its
 * property container: a count, then each entry's key and value. A template stores title then text.
 * A non-Telegram object becomes null through the as casts.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Telegram.Serialization
{
  public sealed class CoreNotificationChannelTelegramWriter : ICustomWriter<INotificationChannelConfiguration>, ICustomWriter<INotificationChannelMessageTemplate>
  {
    public const byte ConfigurationVersion = 1;
    public const byte MessageContentVersion = 1;

    public void Write(SerializationStream stream, INotificationChannelConfiguration data)
    {
      var configuration = data as TelegramNotificationChannelConfiguration;
      stream.WriteNullableClassWithVersion(configuration, ConfigurationVersion, WriteChannelConfiguration);
    }

    public void Write(SerializationStream stream, INotificationChannelMessageTemplate data)
    {
      var scenarioChannelMessageContent = data as TelegramNotificationMessageTemplate;
      stream.WriteNullableClassWithVersion(scenarioChannelMessageContent, MessageContentVersion, WriteScenarioChannelMessageContent);
    }

    private static void WriteChannelConfiguration(SerializationStream stream, TelegramNotificationChannelConfiguration data)
    {
      // The configuration is written entirely as its key-value properties.
      WritePropertyContainer(stream, data.Properties);
    }

    private static void WriteScenarioChannelMessageContent(SerializationStream stream, TelegramNotificationMessageTemplate data)
    {
      stream.Write(data.Title);
      stream.Write(data.Text);
    }

    private static void WritePropertyContainer(SerializationStream stream, PropertyContainer container)
    {
      // A null container and an empty one both write length 0, so the stored bytes for the two
      // cases are the same.
      if (container == null)
      {
        stream.WriteLength(0);
        return;
      }

      // For two entries this writes 2, then key1, value1, key2, value2. The count is written
      // before the entries so a reader knows how many pairs follow.
      stream.WriteLength(container.Count);
      foreach (var keyValuePair in container)
      {
        WriteStringPair(stream, keyValuePair);
      }
    }

    private static void WriteStringPair(SerializationStream stream, System.Collections.Generic.KeyValuePair<string, string> data)
    {
      // The key is written before the value, and this order must match on read.
      stream.Write(data.Key);
      stream.Write(data.Value);
    }
  }
}
