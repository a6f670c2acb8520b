using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// The formula parameter names of an arbitrary analog sensor saved with its settings and
    /// put back, by position, onto the sensors linked again on load (as SensorCollection does).
    /// </summary>
    public class ArbitraryAnalogSensorTests
    {
        [Fact]
        public void ParameterNames_KeepTheirSensorsWhenTheFirstHasNoName()
        {
            var first = new AnalogSensor(DeviceSensorDataType.FuelLevel, 1);
            var second = new AnalogSensor(DeviceSensorDataType.FuelLevel, 2);
            var saved = new ArbitraryAnalogSensor
            {
                FormulaItems = new[]
                {
                    new FormulaSensorItem { Sensor = first, ParameterName = null },
                    new FormulaSensorItem { Sensor = second, ParameterName = "b" }
                }
            };

            var restored = new ArbitraryAnalogSensor();
            restored.LinkedSensors = new Sensor[] { first, second };
            restored.DeserializeSettings(saved.SerializeSettings());

            Assert.Equal("", restored.FormulaItems[0].ParameterName);
            Assert.Equal("b", restored.FormulaItems[1].ParameterName);
        }
    }
}
