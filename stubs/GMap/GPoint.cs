// Stands in for GMap.NET's GPoint: a point in whole pixels, as GMapControl.FromLatLngToLocal returns it to 023.
namespace GMap.NET
{
    public struct GPoint
    {
        public GPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        public long X { get; set; }

        public long Y { get; set; }
    }
}
