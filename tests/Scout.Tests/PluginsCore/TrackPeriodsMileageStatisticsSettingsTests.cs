using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreStatistics.Stpm;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Track period mileage settings: their typed reading and writing, and their equality.
    /// </summary>
    public class TrackPeriodsMileageStatisticsSettingsTests
    {
        private static TrackPeriodsMileageStatisticsSettings WorkTime(int fromHour, int toHour) =>
            new TrackPeriodsMileageStatisticsSettings
            {
                WorkTime = new TrackPeriodsMileageWorkTimeSettings { BeginTimeOfDay = TimeSpan.FromHours(fromHour), EndTimeOfDay = TimeSpan.FromHours(toHour) }
            };

        [Fact]
        public void TypedSettings_ReadBackWhatWasWritten()
        {
            var serialized = CustomSerializer.Instance.Serialize<TrackPeriodsMileageStatisticsSettings>(new TrackPeriodsMileageStatisticsWriter(), WorkTime(8, 17));
            var read = CustomSerializer.Instance.Deserialize<TrackPeriodsMileageStatisticsSettings>(new TrackPeriodsMileageStatisticsReader(), serialized);

            Assert.Equal(TimeSpan.FromHours(8), read.WorkTime.BeginTimeOfDay);
            Assert.Equal(TimeSpan.FromHours(17), read.WorkTime.EndTimeOfDay);
        }

        [Fact]
        public void SettingsWithoutWorkTime_DoNotEqualSettingsWithIt()
        {
            Assert.False(new TrackPeriodsMileageStatisticsSettings().Equals(WorkTime(8, 17)));
        }
    }
}
