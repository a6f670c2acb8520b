// Stands in for GMap.NET's WPF GMapMarker: an element placed at a geographic point, as 023 adds its drawing
// canvases to GMapControl.Markers. It keeps what is set; nothing is drawn.
using System.Windows;

namespace GMap.NET.WindowsPresentation
{
    public class GMapMarker
    {
        private readonly PointLatLng _position;

        public GMapMarker(PointLatLng position)
        {
            _position = position;
        }

        public UIElement Shape { get; set; }

        public int ZIndex { get; set; }

        public object Tag { get; set; }
    }
}
