using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog;
using Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryDiscrete;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// The formula parameter names of an arbitrary discrete sensor saved with its settings and
    /// put back, by position, onto the sensors linked again on load (as SensorCollection does).
    /// </summary>
    public class ArbitraryDiscreteSensorTests
    {
        [Fact]
        public void ParameterNames_KeepTheirSensorsWhenTheFirstHasNoName()
        {
            var first = new AnalogSensor(DeviceSensorDataType.FuelLevel, 1);
            var second = new AnalogSensor(DeviceSensorDataType.FuelLevel, 2);
            var saved = new ArbitraryDiscreteSensor
            {
                FormulaItems = new[]
                {
                    new FormulaSensorItem { Sensor = first, ParameterName = null },
                    new FormulaSensorItem { Sensor = second, ParameterName = "b" }
                }
            };

            var restored = new ArbitraryDiscreteSensor();
            restored.LinkedSensors = new Sensor[] { first, second };
            restored.DeserializeSettings(saved.SerializeSettings());

            Assert.Equal("", restored.FormulaItems[0].ParameterName);
            Assert.Equal("b", restored.FormulaItems[1].ParameterName);
        }
    }
}
