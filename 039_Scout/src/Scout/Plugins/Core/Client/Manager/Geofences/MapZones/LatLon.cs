using System.Diagnostics.CodeAnalysis;
using System.Windows;
namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    /// <summary>The latitude and longitude in decimal degrees.</summary>
    public struct LatLon
    {
        #region Properties
        /// <summary>
		/// Latitude.
		/// </summary>
		public double Lat { get; set; }

		/// <summary>
		/// Longitude.
		/// </summary>
		public double Lon { get; set; }
		#endregion

        #region Operators

        /// <summary>Adds an offset onto this location.</summary>
        /// <returns>Concrete coordinate.</returns>
        /// <param name="p1">Location to offset from.</param>
        /// <param name="p2">Offset to add.</param>
        public static LatLon operator +(LatLon p1, LatLon p2)
        {
            // Componentwise addition with no wrapping or clamping; Lat 80 + 20 gives 100, outside
            // valid latitude.
            return new LatLon
            {
                Lat = p1.Lat + p2.Lat,
                Lon = p1.Lon + p2.Lon
            };
        }

        /// <summary>Subtracts two locations yielding a relative offset.</summary>
        /// <returns>An offset.</returns>
        /// <param name="p1">The first location.</param>
        /// <param name="p2">The second location.</param>
        public static LatLon operator -(LatLon p1, LatLon p2)
        {
            // Componentwise difference; the result is an offset, e.g. (10,20) - (4,5) = (6,15),
            // not a location.
            return new LatLon
            {
                Lat = p1.Lat - p2.Lat,
                Lon = p1.Lon - p2.Lon
            };
        }
        #endregion
    }
}
