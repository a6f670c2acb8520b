/*
 * Configuration for the Max channel that carries no settings.
 */
using Scout.Platform.Library;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Max
{
  public sealed class MaxNotificationChannelConfiguration : INotificationChannelConfiguration
  {
    
  }
}
