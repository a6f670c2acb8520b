using System;
using System.Collections.Generic;
using Scout.Explorer.Modules.DistanceMeasure;
using Scout.Explorer.Modules.SquareMeasure;
using Scout.Infrastructure.Geo;
using Xunit;

namespace Scout.Tests.Studio
{
    /// <summary>
    /// The map's distance (026) and area (003) measures, computed by the modules' own models from
    /// the points a user clicks: a square of about 222 m × 223 m at latitude 60° (≈ 4.96 ha).
    /// </summary>
    public class MeasureTests
    {
        private static readonly List<Location> Square = new List<Location>
        {
            new Location(60.000, 30.000),
            new Location(60.002, 30.000),
            new Location(60.002, 30.004),
            new Location(60.000, 30.004),
        };

        // 0.002° of latitude ≈ 222.6 m; 0.004° of longitude at 60° ≈ 222.6 m.
        private const double SideMeters = 222.6;
        private const double AreaSquareMeters = SideMeters * SideMeters;

        [Fact]
        public void DistanceMeasure_SumsTheSegmentsInMetresAndGivesTheEnclosedArea()
        {
            var distance = DistanceMeasureModel.GetDistance(Square);
            var square = DistanceMeasureModel.GetSquare(Square);

            Assert.InRange(distance, 3 * SideMeters - 3, 3 * SideMeters + 3);
            Assert.InRange(square, AreaSquareMeters * 0.98, AreaSquareMeters * 1.02);
            Assert.Equal(0, DistanceMeasureModel.GetDistance(new List<Location> { Square[0] }));
        }

        [Fact]
        public void GisHelper_GivesThePolygonAreaInSquareKilometres()
        {
            var squareKm = GisHelper.CalcSquareKm2(Square.ToArray());

            Assert.InRange(squareKm, AreaSquareMeters / 1e6 * 0.98, AreaSquareMeters / 1e6 * 1.02);
        }

        [Fact]
        public void GisHelper_GivesTheShortArcBetweenPointsOnOneParallelAcrossTheAntimeridian()
        {
            // 179.5° and -179.5° at latitude 60° lie one degree apart: about 55.66 km.
            var distanceKm = GisHelper.CalcPreciseDistance(60, 179.5, 60, -179.5);

            Assert.InRange(distanceKm, 55.6, 55.7);
        }

        [Fact]
        public void SquareMeasure_GivesThePolygonAreaInHectares()
        {
            var hectares = SquareMeasureModel.GetSquareHa(Square);

            Assert.NotNull(hectares);
            Assert.InRange(hectares.Value, AreaSquareMeters / 10000 * 0.98, AreaSquareMeters / 10000 * 1.02);
            Assert.Equal(0, SquareMeasureModel.GetSquareHa(new[] { Square[0], Square[1] }));
        }
    }
}
