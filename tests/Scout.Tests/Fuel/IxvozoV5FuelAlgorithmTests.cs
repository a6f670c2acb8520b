using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;
using Scout.Plugins.Core.Fuel.Contracts.Storage;
using Scout.Plugins.Core.Fuel.IxvoZo.V5;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;
using Xunit;

namespace Scout.Tests.Fuel
{
    public class IxvozoV5FuelAlgorithmTests
    {
        private static readonly DateTime Start = new DateTime(2026, 3, 2, 8, 0, 0, DateTimeKind.Utc);

        private sealed class Storage : IFuelAlgorithmDataStorage
        {
            public FuelCandidateDetectionData Detection;
            public readonly List<FuelStorageData> Stages = new List<FuelStorageData>();

            public void Store(FuelCandidateDetectionData data) => Detection = data;

            public void Store(FuelStorageData data) => Stages.Add(data);
        }

        // Three hours, a reading every 30 s: driving for an hour (0.2 L/min used), parked for an
        // hour with a 60 L refuelling at 20 L/min from minute 80, then driving again.
        private static FuelAlgorithmInput CreateTrack()
        {
            var points = new List<RawFuelPoint>();
            for (int halfMinute = 0; halfMinute <= 360; halfMinute++)
            {
                double minute = halfMinute / 2.0;
                double volume = 120 - 0.2 * Math.Min(minute, 60);
                if (minute > 80)
                {
                    volume += Math.Min(minute - 80, 3) * 20;
                }
                if (minute > 120)
                {
                    volume -= 0.2 * (minute - 120);
                }
                points.Add(new RawFuelPoint(volume, Start.AddMinutes(minute), false));
            }

            var trackPeriods = new[]
            {
                new TrackPeriod(new DateTimeRange(Start, Start.AddMinutes(60)), TrackPeriodType.Movement),
                new TrackPeriod(new DateTimeRange(Start.AddMinutes(60), Start.AddMinutes(120)), TrackPeriodType.Parking),
                new TrackPeriod(new DateTimeRange(Start.AddMinutes(120), Start.AddMinutes(180)), TrackPeriodType.Movement)
            };
            return new FuelAlgorithmInput(new DateTimeRange(Start, Start.AddMinutes(180)), points, trackPeriods, new MotorPeriod[0], new AllowingPeriod[0]);
        }

        [Fact]
        public void Process_FindsTheRefuellingMadeWhileParked()
        {
            IFuelAlgorithm algorithm = new IxvozoV5FuelAlgorithm();
            var storage = new Storage();

            FuelAlgorithmOutput output = algorithm.Process(CreateTrack(), new FuelTankParameters(200, null), IxvozoSettings.CreateDefault(), new FuelCustomSettings(), storage);

            Assert.Null(output.ErrorCode);
            FuelEvent fuelEvent = Assert.Single(output.Data.Events);
            Assert.Equal(FuelEventType.Fueling, fuelEvent.EventType);
            Assert.InRange(fuelEvent.EndVolumeL - fuelEvent.BeginVolumeL, 55, 65);
            Assert.InRange(fuelEvent.Timestamp, Start.AddMinutes(80), Start.AddMinutes(90));
            Assert.NotNull(storage.Detection);
            Assert.NotEmpty(storage.Stages);
            // The output level is one step at the event: no parked point between the two levels.
            Assert.DoesNotContain(output.Data.Points, p => p.Timestamp > Start.AddMinutes(60) && p.Timestamp < Start.AddMinutes(120)
                && p.VolumeL > fuelEvent.BeginVolumeL + 1 && p.VolumeL < fuelEvent.EndVolumeL - 1);
        }
    }
}
