using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Terminals.Serialization;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Terminal configuration parts written by TerminalConfigurationWriter and read back by
    /// TerminalConfigurationReader.
    /// </summary>
    public class TerminalConfigurationReaderTests
    {
        [Fact]
        public void CalibrationTables_ReadBackAfterTheirNullMarker()
        {
            var tables = new[]
            {
                new DeviceConfigurationCalibration(3, new CalibrationTable(new[] { new CalibrationPoint(0, 0), new CalibrationPoint(100, 60) })),
                null
            };

            var base64 = CustomSerializer.Instance.SerializeBase64<DeviceConfigurationCalibration[]>(new TerminalConfigurationWriter(), tables);
            var read = CustomSerializer.Instance.DeserializeBase64<DeviceConfigurationCalibration[]>(new TerminalConfigurationReader(), base64);

            Assert.Equal(2, read.Length);
            Assert.Equal(3, read[0].AnalogSensorPort);
            Assert.Equal(30, read[0].CalibrationTable.GetInterpolatedValue(50));
            Assert.Null(read[1]);
        }
    }
}
