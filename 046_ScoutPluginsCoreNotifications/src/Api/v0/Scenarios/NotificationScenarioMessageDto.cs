/*
 * Carries one scenario message: the channel id and type, a title, a channel-specific template, its
 * addressees and the time zone and culture strings read with it.
 */
using System;
using Scout.Plugins.Core.Notifications.Channels;


namespace Scout.Plugins.Core.Notifications.Api.v0.Scenarios
{
    public class NotificationScenarioMessageDto
    {
        public readonly int ChannelId;
        public readonly Guid ChannelType;
        public readonly string Title;
        /// <summary>
        /// Either a template decoded by the serializer registered for ChannelType, or a
        /// NotificationChannelMessageRawTemplate with undecoded bytes when none is registered; it
        /// may also be null.
        /// </summary>
        public readonly INotificationChannelMessageTemplate Template;
        public readonly NotificationScenarioAddresseeSetDto Addressees;
        public readonly string TimezoneOlsonId;
        public readonly string Culture;
        public readonly string UiCulture;

        public NotificationScenarioMessageDto(int channelId, Guid channelType, string title,
            INotificationChannelMessageTemplate template, NotificationScenarioAddresseeSetDto addressees,
            string timezoneOlsonId, string culture, string uiCulture) 
        {
            ChannelId = channelId;
            ChannelType = channelType;
            Title = title;
            Template = template;
            Addressees = addressees;
            TimezoneOlsonId = timezoneOlsonId;
            Culture = culture;
            UiCulture = uiCulture;
        }
    }
}
