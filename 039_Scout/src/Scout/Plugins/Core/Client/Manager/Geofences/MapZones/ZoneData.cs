/*
 * Records one visit to a named zone: when it was entered and left, how long it lasted, time and
 * distance figures labeled as before it, and a StageInZone value. Every value is a plain stored
 * field, and nothing is computed or checked here.
 */
namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    using System;

    using System.Xml.Serialization;

    public class ZoneData
    {
        #region Private fields
        /// <summary>
        /// Holds the zone's name as text rather than a reference to a GeoZone, so renaming a zone
        /// does not update existing records.
        /// </summary>
        private string _zoneName;

        private DateTime _inputDateTime;

        private DateTime _outputDateTime;

        /// <summary>
        /// Stored on its own rather than derived, so nothing keeps it equal to OutputDateTime minus
        /// InputDateTime. Whoever fills the record must set all three consistently.
        /// </summary>
        private TimeSpan _duration;

        private TimeSpan _timeBefore;

        private double _distanceBefore;
        /// <summary>
        /// Its property is the only member marked as an XML attribute. Under XmlSerializer it is
        /// written as an attribute of the record element, while the other properties become child
        /// elements.
        /// </summary>
        private double _stageInZone;
        #endregion

        /// <summary>
        /// ZoneName
        /// </summary>
        public string ZoneName
        {
            get
            {
                return this._zoneName;
            }
            set
            {
                this._zoneName = value;
            }
        }

        /// <summary>
        /// InputDateTime
        /// </summary>
        public DateTime InputDateTime
        {
            get
            {
                return this._inputDateTime;
            }
            set
            {
                this._inputDateTime = value;
            }
        }

        /// <summary>
        /// OutputDateTime
        /// </summary>
        public DateTime OutputDateTime
        {
            get
            {
                return this._outputDateTime;
            }

            set
            {
                this._outputDateTime = value;
            }
        }

        /// <summary>
        /// Duration
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                return this._duration;
            }
            set
            {
                this._duration = value;
            }
        }

        /// <summary>
        /// TimeBefore
        /// </summary>
        public TimeSpan TimeBefore
        {
            get
            {
                return this._timeBefore;
            }
            set
            {
                this._timeBefore = value;
            }
        }

        /// <summary>
        /// DistanceBefore
        /// </summary>
        public double DistanceBefore
        {
            get
            {
                return this._distanceBefore;
            }
            set
            {
                this._distanceBefore = value;
            }
        }

        /// <summary>
        /// StageInZone
        /// </summary>
        [XmlAttribute]
        public double StageInZone
        {
            get
            {
                return this._stageInZone;
            }
            set
            {
                this._stageInZone = value;
            }
        }
    }
}
