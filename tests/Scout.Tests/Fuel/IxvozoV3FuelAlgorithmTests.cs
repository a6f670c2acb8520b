using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Plugins.Core.Fuel.Contracts.Data;
using Scout.Plugins.Core.Fuel.IxvoZo.Fuelers.V3;
using Xunit;

namespace Scout.Tests.Fuel
{
    public class IxvozoV3FuelAlgorithmTests
    {
        private static readonly DateTime Start = new DateTime(2026, 3, 2, 8, 0, 0, DateTimeKind.Utc);

        // A level a minute at 100 L: the probe dips to 50 L for one reading at minute 3, and a
        // 50 L refuelling at minute 7 holds to the end.
        [Fact]
        public void AOneReadingDipIsNoEventAndARefuellingThatHoldsIsOne()
        {
            var volumes = new double[] { 100, 100, 100, 50, 100, 100, 100, 150, 150, 150, 150 };
            var points = volumes.Select((volume, minute) => new FuelPoint(volume, Start.AddMinutes(minute))).ToList();

            var events = IxvozoV3FuelAlgorithm.FindEvents(points, TimeSpan.FromMinutes(4), TimeSpan.FromMinutes(30), 2, 2);

            Assert.Equal(new[] { (FuelEventType.Fueling, 6, 7) },
                events.Select(e => (e.EventType, e.OriginalBeginIndex, e.OriginalEndIndex)));
        }
    }
}
