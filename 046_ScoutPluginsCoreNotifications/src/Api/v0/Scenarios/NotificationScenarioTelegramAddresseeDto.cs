/*
 * Immutable data holder for a Telegram channel addressee: name, description, numeric id and hash,
 * set once in the constructor.
 */
namespace Scout.Plugins.Core.Notifications.Api.v0.Scenarios
{
  public class NotificationScenarioTelegramAddresseeDto
  {
    public readonly string ChannelName;
    public readonly string ChannelDescription;
    public readonly long ChannelId;
    public readonly long ChannelHash;

    public NotificationScenarioTelegramAddresseeDto(string channelName, string channelDescription, long channelId, long channelHash)
    {
      ChannelName = channelName;
      ChannelDescription = channelDescription;
      ChannelId = channelId;
      ChannelHash = channelHash;
    }
  }
}
