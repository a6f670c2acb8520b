namespace Scout.Infrastructure.Configuration
{
    /// <summary>
    /// Names of the connection strings kept by ConfigurationController.
    /// </summary>
    public static class Configuration
    {
        /// <summary>
        /// The application server the user signed in to.
        /// </summary>
        public const string ScoutServerUrl = "ScoutServerUrl";

        /// <summary>
        /// The Nominatim search address the map's address search asks for places.
        /// </summary>
        public const string NominatimSearchUrl = "NominatimSearchUrl";
    }
}
