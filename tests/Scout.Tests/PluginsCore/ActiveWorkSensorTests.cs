using System;
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.ActiveWork;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// The active-work state read from its defining input: the value through the input's own
    /// processing (here its inversion), the raw value from the input's raw reading.
    /// </summary>
    public class ActiveWorkSensorTests
    {
        private sealed class Message : IDeviceData
        {
            public Message(params DeviceSensorData[] sensors) { Sensors = sensors; }
            public DeviceId DeviceId => new DeviceId("T-1", Guid.NewGuid());
            public DateTime TimestampUtc => DateTime.UtcNow;
            public Navigation? Navigation => null;
            public IList<DeviceSensorData> Sensors { get; }
        }

        [Fact]
        public void RawValue_ComesFromTheRawReadingOfTheInput()
        {
            var sensor = new ActiveWorkSensor { DefiningSensor = new DiscreteSensor(DeviceSensorDataType.DiscreteState, 1) { IsInverted = true } };
            var message = new Message(new DeviceSensorData(DeviceSensorDataType.DiscreteState, 1, ClrType.Int64, 1L));

            Assert.Equal(false, sensor.GetValue(message));
            Assert.Equal(true, sensor.GetRawValue(message));
        }
    }
}
