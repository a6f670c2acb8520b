using System.Runtime.Serialization;

namespace Scout.Plugins.Core.GeoZones
{
    /// <summary>
    /// Carries only the count of visible zones.
    /// </summary>
    [DataContract(Namespace = "Scout.GeoZones")]
    public class GeozonesVisibleCountResponse
    {
        /// <summary>
        /// Возвращает или задает количество видимых геозон.
        /// </summary>
        [DataMember]
        public int Count { get; set; }
    }
}
