namespace Scout.Plugins.Core.Olap.Core.Geocoding
{
    /// <summary>
    /// Адрес геокодинга в области построения. A value type, so the slices hold it as a nullable
    /// field meaning "no address".
    /// </summary>
    public struct GeocodingOlapAddress
    {
        public readonly GeocodingOlapAddressType Type;
        public readonly string AddressText;
        /// <summary>
        /// Distance to the address in metres; formats written before it was stored read it as 0.
        /// </summary>
        public readonly double Distance;

        public GeocodingOlapAddress(GeocodingOlapAddressType type, string addressText, double distance = 0)
        {
            Type = type;
            AddressText = addressText;
            Distance = distance;
        }
    }
}
