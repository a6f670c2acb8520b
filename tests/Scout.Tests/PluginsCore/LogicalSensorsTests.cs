using System;
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration;
using Scout.Plugins.Core.Sensors.LogicalSensors.ActiveWork;
using Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog;
using Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryDiscrete;
using Scout.Plugins.Core.Sensors.LogicalSensors.BarrelRotation;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelFlow;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;
using Scout.Plugins.Core.Sensors.LogicalSensors.Ignition;
using Scout.Plugins.Core.Sensors.LogicalSensors.Passenger;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Logical sensors read from one terminal message or linked again on load:
    /// ignition and active work take their value through the defining input's own processing
    /// (here its inversion) and their raw value from the input's raw reading; an inverted barrel
    /// rotation sensor swaps forward and backward; fuel flow is each meter's impulses over its
    /// impulses per litre, return flow taken off, in litres both processed and raw; the formula
    /// parameter names of the arbitrary analog and discrete sensors, saved with their settings, are
    /// put back by position onto the sensors linked again (as SensorCollection does); and a fuel
    /// level sensor linked again (allowing sensor, accelerometer, then the probes) keeps each
    /// probe's settings on that probe.
    /// </summary>
    public class LogicalSensorsTests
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

        private static DeviceSensorData Impulses(ushort port, double value) =>
            new DeviceSensorData(DeviceSensorDataType.Count, port, ClrType.Double, value);

        private static DiscreteSensor InvertedInput(ushort port) =>
            new DiscreteSensor(DeviceSensorDataType.DiscreteState, port) { IsInverted = true };

        // The first formula item has no parameter name, the second is "b".
        private static FormulaSensorItem[] FormulaItems(Sensor first, Sensor second) => new[]
        {
            new FormulaSensorItem { Sensor = first, ParameterName = null },
            new FormulaSensorItem { Sensor = second, ParameterName = "b" }
        };

        [Fact]
        public void Ignition_RawValueComesFromTheRawReadingOfTheInput()
        {
            var sensor = new IgnitionSensor { DefiningSensor = InvertedInput(1) };
            var message = new Message(Input(1, 1));

            Assert.Equal(false, sensor.GetValue(message));
            Assert.Equal(true, sensor.GetRawValue(message));
        }

        [Fact]
        public void ActiveWork_RawValueComesFromTheRawReadingOfTheInput()
        {
            var sensor = new ActiveWorkSensor { DefiningSensor = InvertedInput(1) };
            var message = new Message(Input(1, 1));

            Assert.Equal(false, sensor.GetValue(message));
            Assert.Equal(true, sensor.GetRawValue(message));
        }

        [Fact]
        public void BarrelRotation_InvertedSensorReportsTheForwardInputAsBackward()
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

        [Fact]
        public void FuelFlow_RawValueIsInLitresLikeTheValue()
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

        [Fact]
        public void Passenger_RawValueIsNullWhenTheDiscreteInputHasNoReading()
        {
            var sensor = new PassengerSensor { PassengerMainSensor = new DiscreteSensor(DeviceSensorDataType.DiscreteState, 1) };
            var message = new Message(Input(2, 1));

            Assert.Null(sensor.GetValue(message));
            Assert.Null(sensor.GetRawValue(message));
        }

        [Fact]
        public void ArbitraryAnalog_ParameterNamesKeepTheirSensorsWhenTheFirstHasNoName()
        {
            var first = new AnalogSensor(DeviceSensorDataType.FuelLevel, 1);
            var second = new AnalogSensor(DeviceSensorDataType.FuelLevel, 2);
            var saved = new ArbitraryAnalogSensor { FormulaItems = FormulaItems(first, second) };

            var restored = new ArbitraryAnalogSensor();
            restored.LinkedSensors = new Sensor[] { first, second };
            restored.DeserializeSettings(saved.SerializeSettings());

            Assert.Equal("", restored.FormulaItems[0].ParameterName);
            Assert.Equal("b", restored.FormulaItems[1].ParameterName);
        }

        [Fact]
        public void ArbitraryDiscrete_ParameterNamesKeepTheirSensorsWhenTheFirstHasNoName()
        {
            var first = new AnalogSensor(DeviceSensorDataType.FuelLevel, 1);
            var second = new AnalogSensor(DeviceSensorDataType.FuelLevel, 2);
            var saved = new ArbitraryDiscreteSensor { FormulaItems = FormulaItems(first, second) };

            var restored = new ArbitraryDiscreteSensor();
            restored.LinkedSensors = new Sensor[] { first, second };
            restored.DeserializeSettings(saved.SerializeSettings());

            Assert.Equal("", restored.FormulaItems[0].ParameterName);
            Assert.Equal("b", restored.FormulaItems[1].ParameterName);
        }

        [Fact]
        public void FuelLevel_RelinkingWithAnAccelerometerKeepsEachProbesItem()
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
