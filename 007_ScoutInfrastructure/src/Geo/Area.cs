using System;
using System.Collections.Generic;

namespace Scout.Infrastructure.Geo
{
    /// <summary>
    /// A latitude/longitude box given by its north-west and south-east corners. Edges count as
    /// inside. default(Area) is the empty box at 0, 0.
    /// </summary>
    public struct Area : IEquatable<Area>
    {
        public double NorthLatitude { get; }
        public double WestLongitude { get; }
        public double SouthLatitude { get; }
        public double EastLongitude { get; }

        public Area(double northLatitude, double westLongitude, double southLatitude, double eastLongitude) : this()
        {
            NorthLatitude = northLatitude;
            WestLongitude = westLongitude;
            SouthLatitude = southLatitude;
            EastLongitude = eastLongitude;
        }

        public Area(Location northWest, Location southEast)
            : this(northWest.Latitude, northWest.Longitude, southEast.Latitude, southEast.Longitude)
        {
        }

        public Area(Area area)
            : this(area.NorthLatitude, area.WestLongitude, area.SouthLatitude, area.EastLongitude)
        {
        }

        public Location GetCenter()
        {
            return new Location((NorthLatitude + SouthLatitude) / 2, (WestLongitude + EastLongitude) / 2);
        }

        public bool Contains(Location location)
        {
            return location.Latitude <= NorthLatitude && location.Latitude >= SouthLatitude
                && location.Longitude >= WestLongitude && location.Longitude <= EastLongitude;
        }

        /// <summary>
        /// True when the whole of the other area lies inside this one.
        /// </summary>
        public bool Contains(Area area)
        {
            return area.NorthLatitude <= NorthLatitude && area.SouthLatitude >= SouthLatitude
                && area.WestLongitude >= WestLongitude && area.EastLongitude <= EastLongitude;
        }

        /// <summary>
        /// True when the two areas share at least one point, touching edges included.
        /// </summary>
        public bool IsIntersectsWith(Area area)
        {
            return area.SouthLatitude <= NorthLatitude && area.NorthLatitude >= SouthLatitude
                && area.WestLongitude <= EastLongitude && area.EastLongitude >= WestLongitude;
        }

        /// <summary>
        /// The smallest area holding every location, or null when there are none.
        /// </summary>
        public static Area? GetOuterArea(IEnumerable<Location> locations)
        {
            if (locations == null)
            {
                return null;
            }

            var found = false;
            double north = 0, west = 0, south = 0, east = 0;
            foreach (var location in locations)
            {
                if (!found)
                {
                    north = south = location.Latitude;
                    west = east = location.Longitude;
                    found = true;
                    continue;
                }

                north = Math.Max(north, location.Latitude);
                south = Math.Min(south, location.Latitude);
                west = Math.Min(west, location.Longitude);
                east = Math.Max(east, location.Longitude);
            }

            return found ? new Area(north, west, south, east) : (Area?)null;
        }

        public bool Equals(Area other)
        {
            return NorthLatitude.Equals(other.NorthLatitude) && WestLongitude.Equals(other.WestLongitude)
                && SouthLatitude.Equals(other.SouthLatitude) && EastLongitude.Equals(other.EastLongitude);
        }

        public override bool Equals(object obj)
        {
            return obj is Area && Equals((Area)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = NorthLatitude.GetHashCode();
                hashCode = (hashCode * 397) ^ WestLongitude.GetHashCode();
                hashCode = (hashCode * 397) ^ SouthLatitude.GetHashCode();
                return (hashCode * 397) ^ EastLongitude.GetHashCode();
            }
        }
    }
}
