/*
 * Holds one geofence: identifiers, name, shape code, bounding coordinates, zoom levels, color,
 * visibility and address-search switches, its group and its list of points. Several values are
 * stored in raw form and exposed again through typed wrappers: ShapeType through Shape, ArgbColor
 * through Color, and the short flags Visible and AddressSearch through booleans. Nothing here
 * links Group to GroupId, or the points' own GeoZone back to this object, so whoever sets them
 * must keep them in step.
 */
namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using System.Xml.Serialization;
    using System.Windows.Media;

    [Serializable]
    public class GeoZone : ICloneable
    {
        private int _id;

        /// <summary>
        /// Nullable, so having no server id can be told apart from every number, zero included.
        /// </summary>
        private int? _idOnServer;

        private string _name;

        private int _shapeType;

        private double _southLat;

        private double _westLon;

        private double _northLat;

        private double _eastLon;

        private int _zoomLevel;

        private int _signatureZoomLevel;

        private int _argbColor;

        private short _visible;

        private short _addressSearch;

        private GeoZoneGroup _group;

        private IList<GeoPoint> _geoPoints;

        private SizeF _signatureSize;

        private int _groupId;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public GeoZone()
        {
            // Defaults are an empty point list, a light green color, visible, and included in
            // address search.
            GeoPoints = new List<GeoPoint>();
            _argbColor = System.Drawing.Color.LightGreen.ToArgb();

            IsVisible = true;
            IsAddressSearch = true;
        }

        #region Public fields
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        public int? IdOnServer
        {
            get
            {
                return this._idOnServer;
            }
            set
            {
                this._idOnServer = value;
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public int ShapeType
        {
            get
            {
                return this._shapeType;
            }
            set
            {
                this._shapeType = value;
            }
        }

        public GeoZoneShapeType Shape
        {
            get
            {
                // The cast does not validate, so a stored number that matches no GeoZoneShapeType
                // member comes back unchanged as an unnamed enum value.
                return (GeoZoneShapeType)ShapeType;
            }
            set
            {
                ShapeType = (int)value;
            }
        }

        public double SouthLat
        {
            get
            {
                return this._southLat;
            }
            set
            {
                this._southLat = value;
            }
        }

        public double WestLon
        {
            get
            {
                return this._westLon;
            }
            set
            {
                this._westLon = value;
            }
        }

        public double NorthLat
        {
            get
            {
                return this._northLat;
            }
            set
            {
                this._northLat = value;
            }
        }

        public double EastLon
        {
            get
            {
                return this._eastLon;
            }
            set
            {
                this._eastLon = value;
            }
        }

        public int ZoomLevel
        {
            get
            {
                return this._zoomLevel;
            }
            set
            {
                this._zoomLevel = value;
            }
        }

        public int SignatureZoomLevel
        {
            get
            {
                return this._signatureZoomLevel;
            }
            set
            {
                this._signatureZoomLevel = value;
            }
        }

        public int ArgbColor
        {
            get
            {
                return this._argbColor;
            }
            set
            {
                this._argbColor = value;
            }
        }

        /// <summary>
        /// Color
        /// </summary>
        public System.Windows.Media.Color Color
        {
            get
            {
                System.Drawing.Color c = System.Drawing.Color.FromArgb(this.ArgbColor);

                // An ARGB value of zero (fully transparent black) is shown as light green instead.
                // Because of this, assigning transparent black through the setter stores 0, and
                // reading it back gives light green.
                if (c == System.Drawing.Color.FromArgb(0, 0, 0, 0))
                {
                    c = System.Drawing.Color.LightGreen;
                }

                // Channels are copied one by one from the drawing color into the media color type.
                return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
            }
            set
            {
                // Packs the four channels into one int. For example, opaque blue (A 255, R 0, G 0,
                // B 255) becomes -16776961; the value is negative because the alpha byte fills the
                // sign bit.
                System.Drawing.Color c = System.Drawing.Color.FromArgb(value.A, value.R, value.G, value.B);
                this.ArgbColor = c.ToArgb();
            }
        }

        public short Visible
        {
            get
            {
                return this._visible;
            }
            set
            {
                this._visible = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                // Any positive value counts as visible, and zero or negative values count as
                // hidden.
                return Visible > 0;
            }
            set
            {
                // Writes only 1 or 0, replacing whatever raw value was stored before.
                Visible = value ? (short)1 : (short)0;
            }
        }

        public short AddressSearch
        {
            get
            {
                return this._addressSearch;
            }
            set
            {
                this._addressSearch = value;
            }
        }

        public bool IsAddressSearch
        {
            get
            {
                // Same rule as IsVisible: a positive value means on, and zero or negative means
                // off.
                return AddressSearch > 0;
            }
            set
            {
                AddressSearch = value ? (short)1 : (short)0;
            }
        }

        public GeoZoneGroup Group
        {
            get
            {
                return this._group;
            }
            set
            {
                this._group = value;
            }
        }

        public IList<GeoPoint> GeoPoints
        {
            get { return _geoPoints; }
            // Accepts null, which replaces the empty list made by the constructor.
            set { _geoPoints = value; }
        }

        /// <summary>
        /// Kept out of XML, so after deserialization it stays at its default empty size.
        /// </summary>
        [XmlIgnore]
        public SizeF SignatureSize
        {
            get
            {
                return this._signatureSize;
            }
            set
            {
                this._signatureSize = value;
            }
        }

        /// <summary>
        /// Set its group id.
        /// </summary>
        public int GroupId
        {
            get
            {
                return this._groupId;
            }
            set
            {
                this._groupId = value;
            }
        }
        #endregion Public fields

        public virtual object Clone()
        {
            // Shallow copy: the clone shares the original's point list and group, so adding a
            // point to one zone's list adds it to the other's.
            return this.MemberwiseClone();
        }
    }
}
