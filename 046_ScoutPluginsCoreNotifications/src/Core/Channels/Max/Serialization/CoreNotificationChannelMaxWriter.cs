/*
 * Writes Max channel configurations and message templates to a SerializationStream. Each is passed
 * to WriteNullableClassWithVersion with a version byte and a payload callback. The reader checks
 * these same constants when reading.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Channels.Max;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Api.v0.Scenarios;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Max.Serialization
{
  public sealed class CoreNotificationChannelMaxWriter : ICustomWriter<INotificationChannelConfiguration>, ICustomWriter<INotificationChannelMessageTemplate>
  {
    /// <summary>
    /// Changing either value makes the reader throw for data with the new byte until it gets a
    /// branch for it.
    /// </summary>
    public const byte ConfigurationVersion = 1;
    public const byte MessageContentVersion = 1;

    public void Write(SerializationStream stream, INotificationChannelConfiguration data)
    {
      // Any other configuration type turns into null through the as cast and is passed on as null.
      var configuration = data as MaxNotificationChannelConfiguration;
      stream.WriteNullableClassWithVersion(configuration, ConfigurationVersion, WriteChannelConfiguration);
    }

    public void Write(SerializationStream stream, INotificationChannelMessageTemplate data)
    {
      var scenarioChannelMessageContent = data as MaxNotificationMessageTemplate;
      stream.WriteNullableClassWithVersion(scenarioChannelMessageContent, MessageContentVersion, WriteScenarioChannelMessageContent);
    }

    /// <summary>
    /// Version 1 writes no payload, which is why the reader's V1 method reads nothing.
    /// </summary>
    private static void WriteChannelConfiguration(SerializationStream stream, MaxNotificationChannelConfiguration data)
    {
      
    }

    private static void WriteScenarioChannelMessageContent(SerializationStream stream, MaxNotificationMessageTemplate data)
    {
      // The reader expects title first, then text.
      stream.Write(data.Title);
      stream.Write(data.Text);
    }
  }
}
