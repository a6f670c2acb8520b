/*
 * Describes one geofence vertex as a latitude/longitude pair tied to a zone, with XML file
 * round-tripping and shallow cloning. The setters of Id, GeoZone, Lat and Lon raise a dirty flag
 * when a value really changes, and it stays raised until a caller clears IsChanged. Equality and
 * hashing rest on Id alone.
 */
namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    [Serializable]
    public class GeoPoint : ICloneable, IGeoPoint
    {
        #region init data
        protected Int32 _id;
        protected GeoZone _geozone;
        protected Double _lat;
        protected Double _lon;
        protected bool _bIsDeleted;
        /// <summary>
        /// The tracked setters only OR into this flag, so changing a value and then setting it back
        /// still leaves it set.
        /// </summary>
        protected bool _bIsChanged;

        private int _idOnServer;

        private int _zoneId;
        #endregion

        #region Constructors
        /// <summary>
        /// Конструктор.
        /// </summary>
        public GeoPoint()
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public GeoPoint(Int32 pId, GeoZone pGeoZone, Double pLat, Double pLon)
        {
            // Constructors write the fields directly, so a freshly built point reports IsChanged
            // as false.
            _id = pId;
            _geozone = pGeoZone;
            _lat = pLat;
            _lon = pLon;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public GeoPoint(Int32 pId, GeoZone pGeoZone)
        {
            _id = pId;
            _geozone = pGeoZone;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public GeoPoint(Int32 pId)
        {
            _id = pId;
        }

        public int IdOnServer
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

        #endregion Constructors

        #region Public fields

        public virtual Int32 Id
        {
            get
            {
                return _id;
            }
            set
            {
                _bIsChanged |= _id != value;
                _id = value;
            }
        }

        /// <summary>
        /// Left out of XML so a serialized point does not carry its parent zone, whose GeoPoints
        /// list leads back to points.
        /// </summary>
        [XmlIgnore]
        public virtual GeoZone GeoZone
        {
            get
            {
                return _geozone;
            }
            set
            {
                // GeoZone defines no equality operator, so this compares references: assigning a
                // different zone object with identical data still marks the point changed.
                _bIsChanged |= _geozone != value;
                _geozone = value;
            }
        }

        public virtual Double Lat
        {
            get
            {
                return _lat;
            }
            set
            {
                // Assigning NaN marks the point changed every time, because NaN never equals
                // itself.
                _bIsChanged |= _lat != value;
                _lat = value;
            }
        }

        public virtual Double Lon
        {
            get
            {
                return _lon;
            }
            set
            {
                _bIsChanged |= _lon != value;
                _lon = value;
            }
        }

        public virtual bool IsDeleted
        {
            get
            {
                return _bIsDeleted;
            }
            set
            {
                _bIsDeleted = value;
            }
        }

        public virtual bool IsChanged
        {
            get { return _bIsChanged; }
            set { this._bIsChanged = value; }
        }
        #endregion Public fields

        /// <summary>
        /// ID зоны 
        /// </summary>
        public int ZoneId
        {
            get
            {
                return this._zoneId;
            }
            set
            {
                this._zoneId = value;
            }
        }
         
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            GeoPoint testObject = null;

            try
            {
                // A null argument casts to null and ends in the final false. Any object that is
                // not a GeoPoint throws here and is reported as unequal.
                testObject = (GeoPoint)obj;
            }
            catch (Exception)
            {
                return false;
            }
            if (testObject != null)
            {
                // Only Id is compared, so two points with equal Id but different coordinates are
                // equal.
                return _id == testObject.Id;
            }

            return false;
        }

        public override int GetHashCode()
        {
            int hash = 57;
            // An int's hash is the int itself, so this works out to 1539 times the Id: Id 2 gives
            // 3078 and Id 0 gives 0. Using Id alone keeps the hash consistent with Equals.
            hash = 27 * hash * _id.GetHashCode();
            return hash;
        }

        public virtual void SerializeToFile(string pXMLFilePath)
        {
            // The serializer is built for the runtime type, so a subclass is written with its own
            // public members. An existing file at the path is overwritten.
            var ser = new System.Xml.Serialization.XmlSerializer(this.GetType());
            using (TextWriter writer = new StreamWriter(pXMLFilePath))
            {
                ser.Serialize(writer, this);
                writer.Close();
            }
        }

        /// <summary>
        /// Leaves this instance untouched and returns a new point read from the file, parsed as
        /// this instance's runtime type.
        /// </summary>
        public virtual GeoPoint DeserializeFromFile(string pXMLFilePath)
        {
            GeoPoint res = null;
            var ser = new System.Xml.Serialization.XmlSerializer(this.GetType());
            using (TextReader reader = new StreamReader(pXMLFilePath))
            {
                res = (GeoPoint)ser.Deserialize(reader);
                reader.Close();
            }

            return res;
        }
         
        public virtual object Clone()
        {
            // Shallow copy: the clone shares the same GeoZone object and keeps the original's
            // change and deletion flags.
            return MemberwiseClone();
        }
    }
}
