using System;
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.BarrelRotation;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// The barrel state read from its forward and backward inputs in one terminal message.
    /// </summary>
    public class BarrelRotationSensorTests
    {
        private sealed class Message : IDeviceData
        {
            public Message(params DeviceSensorData[] sensors) { Sensors = sensors; }
            public DeviceId DeviceId => new DeviceId("T-1", Guid.NewGuid());
            public DateTime TimestampUtc => DateTime.UtcNow;
            public Navigation? Navigation => null;
            public IList<DeviceSensorData> Sensors { get; }
        }

        private static DeviceSensorData Input(ushort port, long value) =>
            new DeviceSensorData(DeviceSensorDataType.DiscreteState, port, ClrType.Int64, value);

        [Fact]
        public void InvertedSensor_ReportsTheForwardInputAsBackward()
        {
            var sensor = new BarrelRotationSensor
            {
                ForwardSensor = new DiscreteSensor(DeviceSensorDataType.DiscreteState, 1),
                BackwardSensor = new DiscreteSensor(DeviceSensorDataType.DiscreteState, 2),
                IsInverted = true
            };
            var message = new Message(Input(1, 1), Input(2, 0));

            Assert.Equal(BarrelRotationState.Backward, sensor.GetValue(message));
            Assert.Equal(BarrelRotationState.Backward, sensor.GetRawValue(message));
        }
    }
}
