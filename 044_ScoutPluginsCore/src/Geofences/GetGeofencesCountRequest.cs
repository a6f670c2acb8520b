namespace Scout.Plugins.Core.Geofences
{
    /// <summary>
    /// Takes the same filter and group fields as the page request, so that a count can be paired
    /// with the pages it describes.
    /// </summary>
    public class GetGeofencesCountRequest
    {
        /// <summary>
        /// Filter text (notWord|*word1*|*word2*).
        /// </summary>
        public string FilterText { get; set; }
        /// <summary>
        /// Group id. If null retrieves geofences from all groups.
        /// </summary>
        public int? GroupId { get; set; }
    }
}
