using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;
using Scout.Plugins.Core.Fuel.IxvoZo.V5;
using Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Detectors;
using Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters;
using Xunit;

namespace Scout.Tests.Fuel
{
    public class FuelLevelDetectorTests
    {
        private static readonly DateTime Start = new DateTime(2026, 3, 2, 8, 0, 0, DateTimeKind.Utc);

        // Parked for half an hour, a level a minute, 0.2 L used a minute: a 2 L splash of the probe
        // at minute 5 and a 60 L refuelling from minute 15 to 18 in a 200 L tank.
        [Fact]
        public void DetectorAndVolumeFilterFindTheRefuelling()
        {
            var points = new List<FuelPoint>();
            for (int minute = 0; minute <= 30; minute++)
            {
                double volume = 100 - 0.2 * minute + (minute == 5 ? 2 : 0) + 20 * Math.Max(0, Math.Min(3, minute - 15));
                points.Add(new FuelPoint(volume, Start.AddMinutes(minute)));
            }

            var settings = IxvozoSettings.CreateDefault();
            var parameters = new IxvozoV5FuelAlgorithmParameters(settings, new FuelTankParameters(200, null));
            var parking = new[] { new TrackPeriod(new DateTimeRange(Start, Start.AddMinutes(30)), TrackPeriodType.Parking) };
            var trackData = new IxvozoV5TrackData(parking, parking, new MotorPeriod[0]);
            var fuelData = new IxvozoV5FuelData(new IxvozoV5FuelEventCandidate[0], new RawFuelPoint[0], points);

            var candidates = new FuelLevelDetector().Detect(fuelData, trackData, parameters, settings,
                new IxvozoV5CandidateParameters(parameters.MinFuelingVolumeLPerMinute, parameters.MinDefuelingVolumeLPerMinute));
            var events = new VolumeFilter().Filter(new IxvozoV5FuelData(candidates, fuelData.RawPoints, points), trackData, parameters, settings).Candidates;

            // The splash gives a small rise and fall, which the tank's minimum volumes drop.
            Assert.Equal(new[] { (FuelEventType.Fueling, 4, 5), (FuelEventType.Defueling, 5, 6), (FuelEventType.Fueling, 15, 18) },
                candidates.Select(c => (c.EventType, c.OriginalBeginIndex, c.OriginalEndIndex)));
            var refuelling = Assert.Single(events);
            Assert.Equal(FuelEventType.Fueling, refuelling.EventType);
            Assert.Equal(new[] { 15, 18 }, new[] { refuelling.OriginalBeginIndex, refuelling.OriginalEndIndex });
        }
    }
}
