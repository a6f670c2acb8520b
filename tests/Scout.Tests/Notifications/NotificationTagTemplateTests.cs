using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Api.v0.Scenarios;
using Scout.Plugins.Core.Notifications.Api.v0.Scenarios.Serialization;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Core;
using Scout.Plugins.Core.Notifications.Core.Channels.Studio;
using Scout.Plugins.Core.Notifications.Tags;
using Xunit;

namespace Scout.Tests.Notifications
{
    /// <summary>
    /// A message template as the notification editor makes it: typed with display tags, stored
    /// with raw tags in a scenario, filled with the values of one event.
    /// </summary>
    [Collection("Notification trigger types")]
    public class NotificationTagTemplateTests
    {
        static NotificationTagTemplateTests()
        {
            // As the plugin does on start: trigger and channel types with their tags and
            // serializers.
            CoreNotificationTriggerTypes.Register();
            CoreNotificationChannelTypes.Register();
        }

        private static NotificationTagContext GeofenceEntersTags =>
            NotificationTagDescriptionController.Instance.GetDescriptors(CoreNotificationTriggerTypes.GeofenceEnters);

        [Fact]
        public void DisplayTagsTurnIntoRawTagsAndBack()
        {
            var display = "[:Объект|Название] ([:Объект|Госномер]) въехал в [:Геозона]";

            var raw = NotificationTagProcessor.GetRawText(display, GeofenceEntersTags);

            Assert.Equal("<:unit|name> (<:unit|state_number>) въехал в <:geofence>", raw);
            Assert.Equal(display, NotificationTagProcessor.GetDisplayText(raw, GeofenceEntersTags));
        }

        [Fact]
        public void TemplateIsFilledFromTheEventValues()
        {
            var raw = NotificationTagProcessor.GetRawText("[:Объект|Название], VIN [:Объект|VIN]: въезд в [:Геозона]", GeofenceEntersTags);
            var data = new NotificationDataContext(new[]
            {
                new NotificationDataContextTag("unit", new[]
                {
                    new NotificationDataContextTagProperty("name", "КамАЗ 12"),
                    new NotificationDataContextTagProperty("VIN", "XTC65115"),
                }),
                new NotificationDataContextTag("geofence", new[] { new NotificationDataContextTagProperty("geofence", null) }),
            }, null);

            // A tag without a value is left empty.
            Assert.Equal("КамАЗ 12, VIN XTC65115: въезд в ", NotificationTagProcessor.Render(raw, data));
        }

        [Fact]
        public void TagsOfAnotherTriggerStayAsTyped()
        {
            var display = "[:Объект|Название] [:Превышение скорости|Профиль]";

            Assert.Equal("<:unit|name> [:Превышение скорости|Профиль]", NotificationTagProcessor.GetRawText(display, GeofenceEntersTags));
            Assert.Equal(display, NotificationTagProcessor.GetRawText(display, null));
        }

        [Fact]
        public void PickedTagIsInsertedAtTheCaretInItsDisplayForm()
        {
            var name = new NotificationTagPropertyIdentity("unit", "name");

            Assert.Equal("Въезд [:Объект|Название] в зону", NotificationTagProcessor.InsertTagToDisplayText("Въезд  в зону", GeofenceEntersTags, 6, name));
            Assert.Equal("[:Геозона]", NotificationTagProcessor.InsertTagToDisplayText(null, GeofenceEntersTags, 0, new NotificationTagPropertyIdentity("geofence", "geofence")));
            // A caret past the end or a tag the trigger lacks leaves the text as it was.
            Assert.Equal("abc", NotificationTagProcessor.InsertTagToDisplayText("abc", GeofenceEntersTags, 4, name));
            Assert.Equal("abc", NotificationTagProcessor.InsertTagToDisplayText("abc", GeofenceEntersTags, 1, new NotificationTagPropertyIdentity("speed", "profile")));
        }

        [Fact]
        public void TemplateTravelsInAScenarioThroughItsChannelSerializer()
        {
            var unknownChannel = Guid.NewGuid();
            var template = new StudioNotificationMessageTemplate("<:unit|name>", "въезд в <:geofence>", new StudioNotificationColor(255, 200, 10, 0), true);
            var addressees = new NotificationScenarioAddresseeSetDto(new[] { 3 }, new int[0], new[] { 7, 8 }, new[] { 0 });
            var scenario = new NotificationScenarioDto(new[]
            {
                new NotificationScenarioMessageDto(11, CoreNotificationChannelTypes.Studio, "Studio", template, addressees, "Europe/Moscow", "ru-RU", "ru-RU"),
                new NotificationScenarioMessageDto(12, unknownChannel, "Other", new NotificationChannelMessageRawTemplate(new byte[] { 1, 2, 3 }), null, "UTC", "en-US", "en-US"),
            }, new[] { new NotificationScenarioVirtualAddresseeDto("Диспетчер", "d@example.org", "+7 900 000-00-00") });

            var data = CustomSerializer.Instance.Serialize(new NotificationScenarioWriter(), scenario);
            var read = CustomSerializer.Instance.Deserialize(new NotificationScenarioReader(), data);

            Assert.Equal("Диспетчер", read.VirtualAdressees[0].Name);
            var studio = read.Messages[0];
            Assert.Equal(CoreNotificationChannelTypes.Studio, studio.ChannelType);
            Assert.Equal(new[] { 7, 8 }, studio.Addressees.AccountIds);
            var readTemplate = Assert.IsType<StudioNotificationMessageTemplate>(studio.Template);
            Assert.Equal(template.Title, readTemplate.Title);
            Assert.Equal(template.Text, readTemplate.Text);
            Assert.Equal(template.Color, readTemplate.Color);
            Assert.True(readTemplate.PlaySound);
            Assert.Equal("Europe/Moscow", studio.TimezoneOlsonId);
            // A channel with no serializer keeps its template bytes as they came.
            var other = read.Messages[1];
            Assert.Null(other.Addressees);
            Assert.Equal(new byte[] { 1, 2, 3 }, Assert.IsType<NotificationChannelMessageRawTemplate>(other.Template).Data);
        }
    }
}
