/*
 * Value types for geographic points. Location holds latitude and longitude in degrees and compares
 * by value. Location3D pairs a Location with an optional altitude in metres, and implicit
 * conversions let either type stand in for the other: the altitude is dropped one way and set to
 * null the other. LocationEventArgs carries an optional location together with screen coordinates.
 */
using System;

namespace Scout.Infrastructure.Geo
{
    public struct Location3D
    {
        public Location Location { get; private set; }
        public double? AltitudeM { get; private set; }

        public Location3D(Location location, double? altitudeM) : this()
        {
            Location = location;
            AltitudeM = altitudeM;
        }

        public static implicit operator Location(Location3D location3D)
        {
            // The altitude is discarded, so a round trip through Location comes back with a null
            // AltitudeM.
            return location3D.Location;
        }

        public static implicit operator Location3D(Location location)
        {
            return new Location3D(location, null);
        }
    }

    public struct Location : IEquatable<Location>
    {
        public double Latitude { get; }
        public double Longitude { get; }

        public Location(double latitude, double longitude) : this()
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public bool Equals(Location other)
        {
            // Uses an exact double.Equals comparison, so coordinates that differ only in the last
            // bit are unequal, and NaN counts as equal to NaN.
            return other.Latitude.Equals(this.Latitude) && other.Longitude.Equals(this.Longitude);
        }

        public override bool Equals(object obj)
        {
            return obj is Location && this.Equals((Location)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (this.Latitude.GetHashCode() * 397) ^ this.Longitude.GetHashCode();
            }
        }

        public static bool operator ==(Location a, Location b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Location a, Location b)
        {
            return !a.Equals(b);
        }
    }

    public class LocationEventArgs : EventArgs
    {
        public LocationEventArgs(Location? location, double x, double y)
        {
            Location = location;
            ScreenX = x;
            ScreenY = y;
        }

        public Location? Location { get; set; }
        public double ScreenX { get; set; }
        public double ScreenY { get; set; }
    }
}
