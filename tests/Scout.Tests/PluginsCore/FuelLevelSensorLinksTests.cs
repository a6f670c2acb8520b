using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// A fuel level sensor linked again to its sensors (allowing sensor, accelerometer, then the
    /// probes, as LinkedSensors gives them and SensorCollection puts them back) keeps each probe's
    /// settings on that probe.
    /// </summary>
    public class FuelLevelSensorLinksTests
    {
        [Fact]
        public void Relinking_WithAnAccelerometer_KeepsEachProbesItem()
        {
            var firstProbe = new AnalogSensor(DeviceSensorDataType.FuelLevel, 1);
            var secondProbe = new AnalogSensor(DeviceSensorDataType.FuelLevel, 2);
            var sensor = new FuelLevelSensor
            {
                Items = new[] { new FuelLevelSensorItem(firstProbe) { IsEnabled = false }, new FuelLevelSensorItem(secondProbe) }
            };

            sensor.LinkedSensors = new Sensor[] { null, new AccelerationSensor(), firstProbe, secondProbe };

            Assert.Equal(2, sensor.Items.Length);
            Assert.Same(firstProbe, sensor.Items[0].Sensor);
            Assert.False(sensor.Items[0].IsEnabled);
            Assert.Same(secondProbe, sensor.Items[1].Sensor);
            Assert.True(sensor.Items[1].IsEnabled);
        }
    }
}
