/*
 * Message content for the Max channel: title, text and trigger type Guid. These can be set only
 * through the constructor.
 */
using Scout.Plugins.Core.Notifications.Channels;
using System;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Max
{
  public sealed class MaxNotificationMessageContent : INotificationChannelMessageContent
  {
    public Guid TriggerType { get; private set;}
    public string Title { get; private set; }
    public string Text { get; private set; }

    public MaxNotificationMessageContent(string title, string text, Guid triggerType)
    {
      Title = title;
      Text = text;
      TriggerType = triggerType;
    }
    
  }
}
