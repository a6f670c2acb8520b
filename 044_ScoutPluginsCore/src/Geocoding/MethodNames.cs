namespace Scout.Plugins.Core.Geocoding
{
    /// <summary>
    /// Method names GeocodingRepositoryProxy sends and GeocodingRepositoryHandler answers; both
    /// sides read them from here so they cannot drift apart.
    /// </summary>
    internal static class MethodNames
    {
        public const string GetLocationAddress = "GetLocationAddress";
        public const string GetAddress = "GetAddress";
        public const string GetAddressText = "GetAddressText";
        public const string GetMassAddress = "GetMassAddress";
        public const string GetMassAddressText = "GetMassAddressText";
    }
}
