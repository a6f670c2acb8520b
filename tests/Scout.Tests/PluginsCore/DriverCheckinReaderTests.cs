using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Drivers.DriverCheckin;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// A driver check-in written by DriverCheckinWriter and read back by DriverCheckinReader.
    /// </summary>
    public class DriverCheckinReaderTests
    {
        [Fact]
        public void CheckinReadsBackWithItsLongIdAndTheFieldsAfterIt()
        {
            var timestamp = new DateTime(2024, 3, 5, 8, 30, 0, DateTimeKind.Utc);
            var checkin = new DriverCheckinDto(5000000000L, 11, 22, 33, 44, timestamp);

            var read = CustomSerializer.Instance.Deserialize<DriverCheckinDto>(new DriverCheckinReader(),
                CustomSerializer.Instance.Serialize<DriverCheckinDto>(new DriverCheckinWriter(), checkin));

            Assert.Equal(5000000000L, read.Id);
            Assert.Equal(new int?[] { 11, 22, 33, 44 }, new[] { read.TerminalId, read.TokenId, read.DriverId, read.UnitId });
            Assert.Equal(timestamp, read.TimestampUtc);
        }
    }
}
