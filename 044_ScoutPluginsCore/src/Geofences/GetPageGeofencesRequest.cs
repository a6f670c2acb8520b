namespace Scout.Plugins.Core.Geofences
{
    /// <summary>
    /// Filter and group work as in the count request; PageNumber and PageSize select which slice of
    /// the filtered geofences is returned.
    /// </summary>
    public class GetPageGeofencesRequest
    {
        /// <summary>
        /// Filter text (notWord|*word1*|*word2*).
        /// </summary>
        public string FilterText { get; set; }
        /// <summary>
        /// Group id. If null retrives geofences from all groups.
        /// </summary>
        public int? GroupId { get; set; }
        /// <summary>
        /// Requested page number
        /// </summary>
        public int PageNumber { get; set; }
        /// <summary>
        /// Size of requested page
        /// </summary>
        public int PageSize { get; set; }
    }
}
