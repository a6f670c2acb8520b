/*
 * Contract for one point of a geo zone, with its id, latitude and longitude, owning zone, deleted
 * and changed flags, and saving to or reading from an XML file path.
 */
namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public interface IGeoPoint
    {
        int Id { get; set; }

        GeoZone GeoZone { get; set; }

        double Lat { get; set; }

        double Lon { get; set; }

        bool IsDeleted { get; set; }

        bool IsChanged { get; set; }

        void SerializeToFile(string pXMLFilePath);

        GeoPoint DeserializeFromFile(string pXMLFilePath);
    }
}
