using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Geo;

namespace Scout.Explorer.Modules.DistanceMeasure
{
    public static class DistanceMeasureModel
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetDistance(List<Location> locations)
        {
            if (locations == null) return 0;
            // With fewer than two points there is no segment, so the length is 0.
            if (locations.Count < 2) return 0;
            var distance = 0.0;
            var previousLocation = locations[0];
            for (var i = 1; i < locations.Count; i++)
            {
                distance += GisHelper.CalcDistance(previousLocation.Latitude, previousLocation.Longitude, locations[i].Latitude, locations[i].Longitude, 3, 20);
                previousLocation = locations[i];
            }
            // Segment lengths are summed as km and scaled to metres, rounded to 0.1 m; e.g.
            // 1.23456 km gives 1234.6.
            return System.Math.Round(distance * 1000, 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetSquare(List<Location> locations)
        {
            // A null list is passed to the area helper as a null array; its km² are scaled to
            // square metres, as the distance is to metres.
            return GisHelper.CalcSquareKm2(locations?.ToArray()) * 1000000;
        }
    }
}
