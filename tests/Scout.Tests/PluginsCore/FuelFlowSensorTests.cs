using System;
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelFlow;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// The fuel that flows through a tank's flow meters in one terminal message: each meter's
    /// impulses over its impulses per litre, return flow taken off.
    /// </summary>
    public class FuelFlowSensorTests
    {
        private sealed class Message : IDeviceData
        {
            public Message(params DeviceSensorData[] sensors) { Sensors = sensors; }
            public DeviceId DeviceId => new DeviceId("T-1", Guid.NewGuid());
            public DateTime TimestampUtc => DateTime.UtcNow;
            public Navigation? Navigation => null;
            public IList<DeviceSensorData> Sensors { get; }
        }

        private static DeviceSensorData Impulses(ushort port, double value) =>
            new DeviceSensorData(DeviceSensorDataType.Count, port, ClrType.Double, value);

        [Fact]
        public void RawValue_IsInLitresLikeTheValue()
        {
            var sensor = new FuelFlowSensor
            {
                Items = new[]
                {
                    new FuelFlowSensorItem(new AnalogSensor(DeviceSensorDataType.Count, 1)) { ImpulseCountByLiter = 100 },
                    new FuelFlowSensorItem(new AnalogSensor(DeviceSensorDataType.Count, 2)) { ImpulseCountByLiter = 100, IsReturnFlow = true }
                }
            };
            var message = new Message(Impulses(1, 1000), Impulses(2, 200));

            Assert.Equal(8, sensor.GetValue(message));
            Assert.Equal(8, sensor.GetRawValue(message));
        }
    }
}
