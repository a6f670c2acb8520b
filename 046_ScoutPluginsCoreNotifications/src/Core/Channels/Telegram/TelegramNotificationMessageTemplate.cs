using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Telegram
{
  /// <summary>
  /// Title and body of a Telegram message, fixed at construction and not checked for null.
  /// </summary>
  public sealed class TelegramNotificationMessageTemplate : INotificationChannelMessageTemplate
  {
    public readonly string Title;
    public readonly string Text;

    public TelegramNotificationMessageTemplate(string title, string text)
    {
      Title = title;
      Text = text;
    }
  }
}
