// Stands in for GMap.NET's PointLatLng: a geographic point in degrees, as 023 (GMap map) builds and reads it.
namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }

        public double Lng { get; set; }
    }
}
