using System;
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// The fuel in a tank read from one terminal message: each probe's reading, found by its data
    /// type and port, goes through its own calibration table and the volumes add up.
    /// </summary>
    public class FuelLevelSensorTests
    {
        private sealed class Message : IDeviceData
        {
            public Message(params DeviceSensorData[] sensors) { Sensors = sensors; }
            public DeviceId DeviceId => new DeviceId("T-1", Guid.NewGuid());
            public DateTime TimestampUtc => DateTime.UtcNow;
            public Navigation? Navigation => null;
            public IList<DeviceSensorData> Sensors { get; }
        }

        private static FuelLevelSensorItem Probe(ushort port, double fullReading, double fullVolume) =>
            new FuelLevelSensorItem(new AnalogSensor(DeviceSensorDataType.FuelLevel, port)
            {
                CalibrationTable = new CalibrationTable(new[] { new CalibrationPoint(0, 0), new CalibrationPoint(fullReading, fullVolume) })
            });

        private static DeviceSensorData Reading(ushort port, double value) =>
            new DeviceSensorData(DeviceSensorDataType.FuelLevel, port, ClrType.Double, value);

        [Fact]
        public void TankHoldsTheSumOfItsCalibratedProbes()
        {
            var sensor = new FuelLevelSensor { Items = new[] { Probe(1, 4000, 200), Probe(2, 1000, 100) } };

            Assert.Equal(130, sensor.GetValue(new Message(Reading(1, 1000), Reading(2, 800))));
            // A probe without a reading adds nothing; a reading on another port is not a probe's.
            Assert.Equal(50, sensor.GetValue(new Message(Reading(1, 1000), Reading(3, 800))));
            Assert.Null(sensor.GetValue(new Message()));
            Assert.Equal(300, sensor.GetTankVolumeL());
        }
    }
}
