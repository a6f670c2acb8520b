/*
 * Holds a map editing marker's geographic location, screen point and drawing style. Assigning
 * MarkerType applies a preset fill color, border color, border thickness and radius for Vertex and
 * Edge markers; any other type only stores the value and leaves the style as it was. Location and
 * ScreenPoint are stored side by side without any conversion between them.
 */
namespace Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor
{
    using System.Windows;
    using System.Windows.Media;

    using Scout.Infrastructure.Geo;

    public class Marker
    {
        private MarkerType _markerType;

        public Marker(MarkerType markerType, Location location, Point screenPoint)
        {
            // Setting the type first gives Vertex and Edge markers their preset style; for other
            // types every style value stays at its default, so Radius stays 0.
            this.MarkerType = markerType;

            UpdatePosition(location, screenPoint);
        }

        /// <summary>
        /// Copies every visual and position value; Radius is set before MarkerType, which then
        /// overwrites it with its preset for Vertex or Edge markers.
        /// </summary>
        public Marker(Marker marker)
        {
            Radius = marker.Radius;
            UpdatePosition(marker.Location, marker.ScreenPoint);
            MarkerType = marker.MarkerType;
            // The colors and thickness are copied after MarkerType so that the source's own values
            // win over the preset, including any changes made after its type was set.
            Color = marker.Color;
            BorderColor = marker.BorderColor;
            BorderThickness = marker.BorderThickness;
        }

        public Location Location
        {
            get;
            set;
        }

        public Point ScreenPoint
        {
            get;
            set;
        }

        public double Radius
        {
            get;
            // Only the MarkerType presets can change Radius after construction, apart from the
            // copy constructor.
            private set;
        }

        public MarkerType MarkerType
        {
            get
            {
                return _markerType;
            }

            set
            {
                // Reassigning the same Vertex or Edge type restores its preset and discards any
                // color or thickness changed since.
                _markerType = value;
                if (_markerType == MarkerType.Vertex)
                {
                    Color = Colors.White;
                    BorderColor = Colors.Blue;
                    BorderThickness = 0.7;
                    Radius = 4;
                }
                else if (_markerType == MarkerType.Edge)
                {
                    Color = Colors.LightGray;
                    BorderColor = Colors.DarkGray;
                    BorderThickness = 0.7;
                    Radius = 4;
                }
            }
        }

        public Color Color
        {
            get;
            set;
        }

        public Color BorderColor
        {
            get;
            set;
        }

        public double BorderThickness
        {
            get;
            set;
        }

        /// <summary>
        /// Both values are replaced together; the caller must supply a screen point that matches
        /// the location, as nothing here projects one into the other.
        /// </summary>
        public void UpdatePosition(Location location, Point screenPoint)
        {
            Location = location;
            ScreenPoint = screenPoint;
        }
    }
}
