using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Terminals.Serialization;
using Xunit;
using Configurator = Scout.Plugins.Core.Configurator;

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

        [Fact]
        public void TerminalRequest_ReadsBackItsSessionId()
        {
            var request = new Configurator.TerminalRequest { SerialId = "123456", AutoAddCompanyName = "Acme", SessionId = "session-7" };

            var base64 = CustomSerializer.Instance.SerializeBase64<Configurator.TerminalRequest>(new Configurator.Serialization.TerminalConfigurationWriter(), request);
            var read = CustomSerializer.Instance.DeserializeBase64<Configurator.TerminalRequest>(new Configurator.Serialization.TerminalConfigurationReader(), base64);

            Assert.Equal("123456", read.SerialId);
            Assert.Equal("Acme", read.AutoAddCompanyName);
            Assert.Equal("session-7", read.SessionId);
        }
    }
}
