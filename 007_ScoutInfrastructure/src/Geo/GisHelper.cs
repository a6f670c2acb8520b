/*
 * Computes distances, speeds, areas and degree-to-kilometre conversions on a sphere of radius
 * EarthRadiusM, taking coordinates in degrees and returning kilometres. CalcDistance is the common
 * entry point: it always computes the flat estimate first and switches to the great-circle formula
 * only when that estimate exceeds the limit, which is 20 km by default. CalcSpeed, KmToLatitude
 * and KmToLongitude build on CalcDistance, while CalcSquareKm2 and CalcDistanceWithAltitude work
 * only from their own inputs. The Location overloads unpack latitude and longitude and forward
 * them to the double overloads.
 */
using System;

namespace Scout.Infrastructure.Geo
{
    public static class GisHelper
    {
        public const double EarthRadiusM = 6378137;
        /// <summary>
        /// Length of one degree of great circle in metres, matching 2π·6378137/360 ≈ 111319.49; the
        /// flat approximation scales degree differences by it.
        /// </summary>
        public const double MetersInGrad = 111319.5;
        public const int DefaultLocationAccuracyPlacesCount = 5;
        public const int DefaultAltitudeMAccuracyPlacesCount = 2;
        public const int DefaultSpeedKmhAccuracyPlacesCount = 2;
        public const int DefaultDistanceKmAccuracyPlacesCount = 3;

        /// <summary>
        /// Flat estimate in kilometres above which CalcDistance uses the spherical formula;
        /// CalcSpeed and both degree converters pass this same value.
        /// </summary>
        private const double DefaultApproximationLimitKm = 20;

        public static double CalcDistance(Location location1, Location location2, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount,
                                          double approximationLimitKm = DefaultApproximationLimitKm)
        {
            return CalcDistance(location1.Latitude, location1.Longitude, location2.Latitude, location2.Longitude,
                                accuracyPlacesCount, approximationLimitKm);
        }

        public static double CalcDistance(double lat1,
                                          double lon1, double lat2, double lon2, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount,
                                          double approximationLimit = DefaultApproximationLimitKm)
        {
            // The flat estimate also selects the branch. Latitude 0 to 0.1 at equal longitude
            // gives 11.132 km, which is under 20, so it is returned as is; a 1° step gives ≈
            // 111.32 km, so the precise formula runs instead.
            var approx = CalcApproximateDistance(lat1, lon1, lat2, lon2, accuracyPlacesCount);
            return approx > approximationLimit
                       ? CalcPreciseDistance(lat1, lon1, lat2, lon2, accuracyPlacesCount)
                       : approx;
        }

        public static double CalcPreciseDistance(Location location1, Location location2, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            return CalcPreciseDistance(location1.Latitude, location1.Longitude, location2.Latitude, location2.Longitude,
                                accuracyPlacesCount);
        }

        public static double CalcPreciseDistance(double lat1, double lon1, double lat2, double lon2, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            try
            {
                // Taking the absolute value keeps the half-angle in the equal-latitude branch
                // non-negative, so that branch never yields a negative distance; the cosine used
                // further down is unaffected by the sign.
                var dlon = Math.Abs(lon2 - lon1);

                var uStart = lat1 * Math.PI / 180;
                var uEnd = lat2 * Math.PI / 180;
                var longitudeDiff = dlon * Math.PI / 180;

                double distanceKm;
                // For equal latitudes (within 1e-8°) the great-circle arc is taken in its half-angle
                // form: 2·asin(cos(lat)·sin(Δlon/2))·R. Example: lat 60°, Δlon 1° gives ≈ 55.659 km,
                // and Δlon 358° the same short arc as 2°.
                if (Math.Abs(lat1 - lat2) < 0.00000001)
                {
                    distanceKm = 2 * Math.Asin(Math.Cos(uStart) * Math.Sin(longitudeDiff / 2)) * EarthRadiusM / 1000;
                    return Math.Round(distanceKm, accuracyPlacesCount);
                }

                var cosUStart = Math.Cos(uStart);
                var cosUEnd = Math.Cos(uEnd);
                var sinUStart = Math.Sin(uStart);
                var sinUEnd = Math.Sin(uEnd);
                var cosLongitudeDiff = Math.Cos(longitudeDiff);

                // Spherical law of cosines: central angle = acos(sin φ1·sin φ2 + cos φ1·cos φ2·cos
                // Δλ), in radians.
                var angularDistance = Math.Acos((sinUStart * sinUEnd) + (cosUStart * cosUEnd * cosLongitudeDiff));
                // Floating-point rounding can push the acos argument just past 1 for nearly
                // coincident points, and Math.Acos then returns NaN; that case is reported as 0
                // km.
                if (double.IsNaN(angularDistance))
                    return 0;

                distanceKm = (angularDistance * EarthRadiusM) / 1000;
                return Math.Round(distanceKm, accuracyPlacesCount);
            }
            catch (Exception ex)
            {
                // Any exception is logged and the distance is reported as 0, the same value
                // returned for coincident points.
                Logging.LogManager.ExceptionLog.ErrorException(ex);
                return 0;
            }
        }

        public static double CalcApproximateDistance(Location location1, Location location2, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            return CalcApproximateDistance(location1.Latitude, location1.Longitude, location2.Latitude, location2.Longitude,
                                accuracyPlacesCount);
        }

        public static double CalcApproximateDistance(double lat1,
                                                         double lon1,
                                                         double lat2,
                                                         double lon2, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            // Equirectangular estimate: latitude degrees map straight to metres, and longitude
            // degrees are shortened by the cosine of the first point's latitude. At latitude 60°,
            // Δlon 0.1° gives 111319.5·0.1·0.5 = 5565.975 m, which becomes 5.566 km.
            var difLatitude = MetersInGrad * Math.Abs(lat2 - lat1);
            var difLongitude = MetersInGrad * Math.Abs(lon2 - lon1) * Math.Cos(lat1 * Math.PI / 180);
            var distance = Math.Sqrt(difLatitude * difLatitude + difLongitude * difLongitude);
            return Math.Round(distance/1000, 3);
        }

        public static double? CalcSpeed(Location location1, DateTime dateTime1, Location location2, DateTime dateTime2, int accuracyPlacesCount = DefaultSpeedKmhAccuracyPlacesCount)
        {
            // Equal or reversed timestamps give null rather than a zero or negative speed.
            if (dateTime1 >= dateTime2)
                return null;

            var time = (dateTime2 - dateTime1).TotalHours;
            // The distance is rounded to accuracyPlacesCount places, 2 by default, but the speed
            // itself is not rounded. For example, 5 km over 15 minutes gives 5 / 0.25 = 20 km/h.
            var distance = CalcDistance(location1, location2, accuracyPlacesCount , approximationLimitKm : DefaultApproximationLimitKm);

            return Math.Abs(time) > double.Epsilon ? (distance / time) : (double?) null;
        }

        public static double CalcSquareKm2(Location[] locations)
        {
            // Fewer than three vertices enclose no area, so the result is 0.
            if(locations==null || locations.Length<3)
                return 0;
            
            var area = 0.0;
            // Holds latitudes in radians, index-aligned with longitudes.
            var points = new double[locations.Length];
            var longitudes = new double[locations.Length];

            for (var i = 0; i < locations.Length; i++)
            {
                longitudes[i] = locations[i].Longitude * Math.PI / 180.0;
                points[i] = locations[i].Latitude * Math.PI / 180.0;
            }

            // Every vertex contributes sin(lat) times the longitude span between its two
            // neighbours, the ring closing from the last point to the first; the signed terms
            // cancel outside the polygon, so only the sum is taken absolute.
            var n = locations.Length;
            for (var i = 0; i < n; i++)
            {
                area = area + Math.Sin(points[i]) * (longitudes[(i + 1) % n] - longitudes[(i + n - 1) % n]);
            }

            // Multiplying by R²/2 gives square metres, and dividing by 10⁶ gives km². For the
            // 1°×1° square (0,0),(0,1),(1,1),(1,0) the sum is −2·(π/180)·sin(π/180) ≈ −6.092e−4,
            // which gives ≈ 12391 km².
            return Math.Abs(EarthRadiusM * EarthRadiusM * area / 2) / 1000000;
        }

        /// <summary>
        /// Measures one degree northwards from the point with CalcDistance, then divides by it. At
        /// latitude 0 a degree is ≈ 111.32 km, so 10 km ≈ 0.0898°.
        /// </summary>
        public static double KmToLatitude(double distanceKm, Location neighbourhoodPoint, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            var addLatitude = new Location(neighbourhoodPoint.Latitude+1, neighbourhoodPoint.Longitude);
            // A 1° latitude step always estimates to ≈ 111.32 km, above the 20 km limit, so the
            // precise formula measures it; that degree length is rounded to accuracyPlacesCount
            // places before the division.
            var addDistanceKm = CalcDistance(neighbourhoodPoint, addLatitude, accuracyPlacesCount: accuracyPlacesCount, approximationLimitKm: DefaultApproximationLimitKm);

            return distanceKm/addDistanceKm;
        }

        /// <summary>
        /// Same approach along the parallel. At lat 60°, one degree ≈ 55.659 km, so 10 km ≈
        /// 0.1797°. At the poles the measured degree rounds to 0 and double division gives
        /// infinity.
        /// </summary>
        public static double KmToLongitude(double distanceKm, Location neighbourhoodPoint,int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            var addLongitude = new Location(neighbourhoodPoint.Latitude, neighbourhoodPoint.Longitude + 1);
            // Beyond about 79.65° latitude the flat estimate 111.3195·cos φ drops below 20 km, so
            // the approximate value is used as the degree length instead of the precise arc.
            var addDistanceKm = CalcDistance(neighbourhoodPoint, addLongitude, accuracyPlacesCount, approximationLimitKm: DefaultApproximationLimitKm);

            return distanceKm / addDistanceKm;
        }

        //NOTES: ignores Earth bowing
        public static double CalcDistanceWithAltitude(double distanceFlatKm, double altitude1M, double altitude2M, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            // Altitude differences under 1 mm return the flat distance unrounded.
            if (Math.Abs(altitude2M - altitude1M) < 0.001)
                return distanceFlatKm;

            var elevationDistanceKm = Math.Abs(altitude2M - altitude1M) / 1000;
            // Pythagorean combination of the flat distance and the height difference: 3 km flat
            // with altitudes of 0 m and 4000 m gives √(9 + 16) = 5 km.
            return Math.Round(Math.Sqrt(distanceFlatKm * distanceFlatKm + elevationDistanceKm * elevationDistanceKm), accuracyPlacesCount);
        }


    }
}
