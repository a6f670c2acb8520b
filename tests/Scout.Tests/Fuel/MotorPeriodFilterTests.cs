using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;
using Scout.Plugins.Core.Fuel.IxvoZo.V5;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;
using Xunit;

namespace Scout.Tests.Fuel
{
    public class MotorPeriodFilterTests
    {
        private static readonly DateTime Start = new DateTime(2026, 3, 2, 8, 0, 0, DateTimeKind.Utc);

        // Parked for three hours with the equipment at work all along: the level falls 20 L within
        // two minutes twice (at minute 40 and minute 100). Drops inside one active-work period are
        // work, not drains, however many there are.
        [Fact]
        public void Process_DropsEveryDrainInsideOneActiveWorkPeriod()
        {
            var points = new List<RawFuelPoint>();
            for (int minute = 0; minute <= 180; minute++)
            {
                double volume = 150 - 10 * (Clamp(minute - 40) + Clamp(minute - 100));
                points.Add(new RawFuelPoint(volume, Start.AddMinutes(minute), false));
            }

            var period = new DateTimeRange(Start, Start.AddMinutes(180));
            var input = new FuelAlgorithmInput(period, points,
                new[] { new TrackPeriod(period, TrackPeriodType.Parking) },
                new[] { new MotorPeriod(MotorPeriodType.ActiveWorkParking, period, true, true) },
                new AllowingPeriod[0]);

            FuelAlgorithmOutput output = new IxvozoV5FuelAlgorithm().Process(input, new FuelTankParameters(200, null), IxvozoSettings.CreateDefault(), new FuelCustomSettings(), null);

            Assert.Null(output.ErrorCode);
            Assert.Empty(output.Data.Events);
        }

        private static double Clamp(double minutes) => Math.Max(0, Math.Min(2, minutes));
    }
}
