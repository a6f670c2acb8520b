/*
 * Title and text template for a Max channel message. The serializer stores and restores these two
 * strings.
 */
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Max
{
  public sealed class MaxNotificationMessageTemplate : INotificationChannelMessageTemplate
  {
    public readonly string Title;
    public readonly string Text;

    public MaxNotificationMessageTemplate(string title, string text)
    {
      Title = title;
      Text = text;
    }
  }
}
