// Stands in for GMap.NET's RectLatLng: a geographic rectangle in degrees given by its north-west corner
// (Lat, Lng), as 023 builds it with FromLTRB and reads it back (Top, Left, Bottom, Right, Contains).
namespace GMap.NET
{
    public struct RectLatLng
    {
        private readonly double _widthLng;
        private readonly double _heightLat;

        private RectLatLng(double lat, double lng, double widthLng, double heightLat)
        {
            Lat = lat;
            Lng = lng;
            _widthLng = widthLng;
            _heightLat = heightLat;
        }

        public static RectLatLng FromLTRB(double leftLng, double topLat, double rightLng, double bottomLat)
        {
            return new RectLatLng(topLat, leftLng, rightLng - leftLng, topLat - bottomLat);
        }

        // North-west corner.
        public double Lat { get; }

        public double Lng { get; }

        public double Top
        {
            get { return Lat; }
        }

        public double Left
        {
            get { return Lng; }
        }

        public double Bottom
        {
            get { return Lat - _heightLat; }
        }

        public double Right
        {
            get { return Lng + _widthLng; }
        }

        public bool Contains(double lat, double lng)
        {
            return lng >= Left && lng <= Right && lat <= Top && lat >= Bottom;
        }
    }
}
