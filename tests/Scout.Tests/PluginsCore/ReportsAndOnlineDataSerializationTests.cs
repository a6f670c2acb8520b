using System;
using System.Collections.ObjectModel;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.OnlineData;
using Scout.Plugins.Core.OnlineData.Serialization;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Scheduling;
using Scout.Plugins.Core.Reports.Scheduling.Serialization;
using Scout.Plugins.Core.Sensors;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Messages of the studio's report and online-data jobs, written and read back through
    /// CustomSerializer with the writer/reader pair their HTTP repositories register.
    /// </summary>
    public class ReportsAndOnlineDataSerializationTests
    {
        [Fact]
        public void ScheduledTaskList_KeepsTheFieldsAfterTheCreatorUid()
        {
            // The list of scheduled tasks carries the creator uid ahead of the mail template id;
            // a writer without it shifts the template id onto the uid.
            var templateId = Guid.NewGuid();
            var task = new ScheduledReportTaskDtoV2(12, "Daily fuel", "body", true, 3, null, new ReadOnlyList<ScheduledReportSettingsTemplateData>(),
                SchedulingPeriod.Never, null, ReportRenderFormat.Xlsx, new ReadOnlyList<string>(new[] { "a@b.c" }), new ReadOnlyList<string>(),
                "ru-RU", "ru-RU", "Europe/Moscow", "creator-1", templateId);
            var list = new ScheduledReportTaskDtoCollectionV2(new ReadOnlyList<ScheduledReportTaskDtoV2>(new[] { task }), new ReadOnlyList<ScheduledReportTaskDtoV2>());

            var read = CustomSerializer.Instance.Deserialize<ScheduledReportTaskDtoCollectionV2>(new ReportSchedulingReader(),
                CustomSerializer.Instance.Serialize<ScheduledReportTaskDtoCollectionV2>(new ReportSchedulingWriter(), list));

            var readTask = Assert.Single(read.RunningTasks);
            Assert.Empty(read.InterruptedTasks);
            Assert.Equal(12, readTask.Id);
            Assert.Equal("Daily fuel", readTask.Name);
            Assert.Equal(3, readTask.AccountId);
            Assert.Equal(new[] { "a@b.c" }, readTask.EMails);
            Assert.Equal("creator-1", readTask.CreatorUid);
            Assert.Equal(templateId, readTask.CustomMailTemplateId);
        }

        [Fact]
        public void SensorCustomsResponse_RoundTripsThroughTheOnlineDataFormat()
        {
            // HttpOnlineDataRepositoryGuid registers OnlineDataWriter/Reader for the sensor customs call.
            var custom = new SensorCustomData(SensorType.Analog, 2, "Fuel", "l", "full", "empty");
            var response = new UnitOnlineDataSensorCustomsResponse(true,
                new ReadOnlyList<UnitOnlineDataSensorCustomsDto>(new[] { new UnitOnlineDataSensorCustomsDto(5, new ReadOnlyList<SensorCustomData>(new[] { custom })) }));

            var read = CustomSerializer.Instance.Deserialize<UnitOnlineDataSensorCustomsResponse>(new OnlineDataReader(),
                CustomSerializer.Instance.Serialize<UnitOnlineDataSensorCustomsResponse>(new OnlineDataWriter(), response));

            Assert.True(read.IsSuccess);
            var unit = Assert.Single(read.Data);
            Assert.Equal(5, unit.UnitId);
            var readCustom = Assert.Single(unit.CustomDatas);
            Assert.Equal(SensorType.Analog, readCustom.SensorType);
            Assert.Equal((ushort)2, readCustom.SensorNumber);
            Assert.Equal("Fuel", readCustom.SensorName);
            Assert.Equal("l", readCustom.MeasureName);
            Assert.Equal("full", readCustom.TrueText);
            Assert.Equal("empty", readCustom.FalseText);
        }
    }
}
