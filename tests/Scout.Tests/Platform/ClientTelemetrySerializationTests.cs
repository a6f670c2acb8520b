using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Serialization;
using Scout.Platform.ClientTelemetry;
using Scout.Platform.ClientTelemetry.Serialization;
using Scout.Platform.Library;
using Xunit;

namespace Scout.Tests.Platform
{
    /// <summary>
    /// The telemetry batch and the settings answer as 045's HttpClientTelemetryRepository sends
    /// and reads them: through CustomSerializer with the telemetry writer and reader.
    /// </summary>
    public class ClientTelemetrySerializationTests
    {
        private static T RoundTrip<T>(T data)
        {
            var bytes = CustomSerializer.Instance.Serialize((ICustomWriter<T>)(object)new HttpClientTelemetryWriter(), data).ToByteArray();
            return CustomSerializer.Instance.Deserialize((ICustomReader<T>)(object)new HttpClientTelemetryReader(), bytes);
        }

        [Fact]
        public void TelemetryBatchRoundTrips()
        {
            var timestamp = new DateTime(2026, 3, 1, 8, 30, 15, DateTimeKind.Utc);
            var properties = new PropertyContainer(new Dictionary<string, string> { { "os", "Windows 10" }, { "screens", "2" } });
            var batch = new ClientTelemetryDataDtoCollection(new[]
            {
                new ClientTelemetryDataDto("client_environment", timestamp, properties),
                new ClientTelemetryDataDto("report_opened", timestamp.AddMinutes(1), null)
            });

            var read = RoundTrip(batch).Items.ToList();

            Assert.Equal(2, read.Count);
            Assert.Equal("client_environment", read[0].ActionId);
            Assert.Equal(timestamp.Ticks, read[0].TimestampUtc.Ticks);
            Assert.Equal(properties.OrderBy(p => p.Key), read[0].Properties.OrderBy(p => p.Key));
            Assert.Equal(2, read[0].Properties.GetInt32("screens"));
            Assert.Equal("report_opened", read[1].ActionId);
            Assert.Null(read[1].Properties);
        }

        [Fact]
        public void SettingsAnswerRoundTrips()
        {
            var settings = new ClientTelemetrySettingsResponse(true,
                new PropertyContainer(new Dictionary<string, string> { { "period", "PT5M" } }));

            var read = RoundTrip(settings);

            Assert.True(read.CollectData);
            Assert.Equal(TimeSpan.FromMinutes(5), read.Properties.GetTimeSpan("period"));
            Assert.Null(RoundTrip<ClientTelemetrySettingsResponse>(null));
        }
    }
}
