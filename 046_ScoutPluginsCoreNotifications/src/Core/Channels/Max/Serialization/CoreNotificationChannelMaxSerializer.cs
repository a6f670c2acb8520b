/*
 * Exposes the Max channel's reader and writer through the configuration and template serializer
 * interfaces. One reader and one writer are created per serializer, and all four getters return
 * them. Each handles both configurations and templates, so the same instance serves two
 * interfaces.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Channels.Max;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Max.Serialization
{
  public sealed class CoreNotificationChannelMaxSerializer : INotificationChannelConfigurationSerializer, INotificationChannelMessageTemplateSerializer
  {
    /// <summary>
    /// These instances hold no fields, so sharing one across both interface paths keeps no state
    /// between calls.
    /// </summary>
    private readonly CoreNotificationChannelMaxReader _reader = new CoreNotificationChannelMaxReader();
    private readonly CoreNotificationChannelMaxWriter _writer = new CoreNotificationChannelMaxWriter();

    ICustomReader<INotificationChannelConfiguration> INotificationChannelConfigurationSerializer.GetReader()
    {
      return _reader;
    }

    ICustomWriter<INotificationChannelConfiguration> INotificationChannelConfigurationSerializer.GetWriter()
    {
      return _writer;
    }

    ICustomReader<INotificationChannelMessageTemplate> INotificationChannelMessageTemplateSerializer.GetReader()
    {
      return _reader;
    }

    ICustomWriter<INotificationChannelMessageTemplate> INotificationChannelMessageTemplateSerializer.GetWriter()
    {
      return _writer;
    }
  }
}
