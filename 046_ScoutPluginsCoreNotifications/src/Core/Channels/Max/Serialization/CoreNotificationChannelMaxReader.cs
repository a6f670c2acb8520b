/*
 * Restores Max channel objects from a DeserializationStream. Each explicit Read hands the stream
 * to ReadNullableClassWithVersion with a callback that receives the stored version byte. The
 * callback builds the object only when that byte equals the matching constant of
 * CoreNotificationChannelMaxWriter, and throws SerializationException for any other version.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Channels.Max;
using Scout.Plugins.Core.Notifications.Channels;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Notifications.Api.v0.Scenarios;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Max.Serialization
{
  public sealed class CoreNotificationChannelMaxReader : ICustomReader<INotificationChannelConfiguration>, ICustomReader<INotificationChannelMessageTemplate>
  {
    INotificationChannelConfiguration ICustomReader<INotificationChannelConfiguration>.Read(DeserializationStream stream)
    {
      return stream.ReadNullableClassWithVersion(ReadChannelConfiguration);
    }

    /// <summary>
    /// The callback name says message content, but it returns a MaxNotificationMessageTemplate.
    /// </summary>
    INotificationChannelMessageTemplate ICustomReader<INotificationChannelMessageTemplate>.Read(DeserializationStream stream)
    {
      return stream.ReadNullableClassWithVersion(ReadScenarioChannelMessageContent);
    }

    private static MaxNotificationChannelConfiguration ReadChannelConfiguration(DeserializationStream stream, byte version)
    {
      // Any future version needs its own branch here, or its data is rejected by the throw below.
      if (version == CoreNotificationChannelMaxWriter.ConfigurationVersion) { return ReadChannelConfigurationV1(stream); }

      throw new SerializationException("Неизвестная версия MaxNotificationChannelConfiguration (" + version + ")");
    }

    private static MaxNotificationMessageTemplate ReadScenarioChannelMessageContent(DeserializationStream stream, byte version)
    {
      if (version == CoreNotificationChannelMaxWriter.MessageContentVersion) { return ReadScenarioChannelSettingsV1(stream); }

      throw new SerializationException("Неизвестная версия MaxNotificationMessageContent (" + version + ")");
    }

    private static MaxNotificationChannelConfiguration ReadChannelConfigurationV1(DeserializationStream stream)
    {
      // Nothing is read because the writer stores no payload for version 1.
      return new MaxNotificationChannelConfiguration();
    }

    private static MaxNotificationMessageTemplate ReadScenarioChannelSettingsV1(DeserializationStream stream)
    {
      // Title is read before text, the same order the writer uses; swapping the two would exchange
      // the strings.
      var title = stream.ReadString();
      var text = stream.ReadString();
      return new MaxNotificationMessageTemplate(title, text);
    }
  }
}
