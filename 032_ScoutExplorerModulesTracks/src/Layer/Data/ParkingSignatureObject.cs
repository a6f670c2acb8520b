/*
 * Describes one parking label on the map by number, geographic location, margin and size, keeps
 * the map objects drawn for it, and renders itself as text through a resource format.
 */
using System.Collections.Generic;
using System.Windows;
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;

namespace Scout.Explorer.Modules.Tracks.Layer.Data
{
    public class ParkingSignatureObject
    {
        private string _number;
        private Location _location;
        private Thickness _margin;
        private Size _size;
        /// <summary>
        /// Has no initializer, so MapObjects is null until a caller assigns a list.
        /// </summary>
        private List<object> _mapObjects;

        public string Number
        {
            get { return _number; }
            set { _number = value; }
        }

        public Location Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public Thickness Margin
        {
            get { return _margin; }
            set { _margin = value; }
        }

        public Size Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public List<object> MapObjects
        {
            get { return _mapObjects; }
            set { _mapObjects = value; }
        }

        public override string ToString()
        {
            // The arguments are {0} number, {1} latitude and {2} longitude, and the resource
            // string refers to them by those indices.
            return string.Format(Properties.Resources.Tracks_Layer_ParkingSignature_ToString, Number, Location.Latitude, Location.Longitude);
        }
    }
}
