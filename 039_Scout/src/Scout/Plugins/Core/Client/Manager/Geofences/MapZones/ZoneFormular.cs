/*
 * Records one pass of a route relative to a map zone: entry and exit times, a type, stage values,
 * a counter and a description. It also holds runtime links to the zone, the route points, a
 * following record and nested break records. Attributed members are written as XML attributes,
 * while the linked objects stay out of XML. Clone copies every field shallowly, so the copy shares
 * those links.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public class ZoneFormular : ICloneable
    {
        #region Fields

        /// <summary>
        /// new DateTime() equals DateTime.MinValue, the value these times hold until set.
        /// </summary>
        private DateTime _inputDateTime = new DateTime();
        private DateTime _outputDateTime = new DateTime();
        private DateTime _planDateTime = new DateTime();
        
        private ZoneFormularType _zoneType;

        private TimeSpan _timeBefore =  new TimeSpan(0);
        private double _stageInformationBeforeValue;
        private double _stageInformationInZoneValue;
        private double _stageBetweenVisits;
        private TimeSpan _inputSpan = new TimeSpan(0);
        private TimeSpan _outputSpan = new TimeSpan(0);
        private int _counter;

        /// <summary>
        /// The chain, the points and the break records exist only in memory; XmlSerializer skips
        /// them.
        /// </summary>
        [XmlIgnore]
        public ZoneFormular NextFormular;
        [XmlIgnore]
        public List<RoutePoint> Points;
        [XmlIgnore]
        public List<ZoneFormular> BreakFormulars;

        #endregion

        #region Public property

        /// <summary>
        /// Excluded from XML; GeoZoneName reads the name from it and gives an empty string when it
        /// is null.
        /// </summary>
        [XmlIgnore]
        public IMapZone Zone;

        /// <summary>
        /// Getter only, so XmlSerializer does not write it.
        /// </summary>
        public string GeoZoneName
        {
            get
            {
                return (Zone != null) ? Zone.ZoneName : "";
            }
        }

        [XmlAttribute]
        public DateTime InputDateTime
        {
            get { return _inputDateTime; }
            set { _inputDateTime = value; }
        }
        [XmlAttribute]
        public DateTime OutputDateTime
        {
            get { return _outputDateTime; }
            set { _outputDateTime = value; }
        }
        /// <summary>
        /// Plan time, time-before and the two spans are runtime-only, so after an XML round trip
        /// they keep their initial values.
        /// </summary>
        [XmlIgnore]
        public DateTime PlanDateTime
        {
            get { return _planDateTime; }
            set { _planDateTime = value; }
        }
        
        /// <summary>
        /// With no attribute marker, this is serialized as a child element rather than an
        /// attribute.
        /// </summary>
        public ZoneFormularType ZoneType
        {
            get { return _zoneType; }
            set { _zoneType = value; }
        }
        [XmlIgnore]
        public TimeSpan TimeBeforePreviousZone
        {
            get { return _timeBefore; }
            set { _timeBefore = value; }
        }
        [XmlAttribute]
        public double StageBefore
        {
            get { return _stageInformationBeforeValue; }
            set { _stageInformationBeforeValue = value; }
        }
        [XmlAttribute]
        public double StageInZone
        {
            get { return _stageInformationInZoneValue; }
            set { _stageInformationInZoneValue = value; }
        }
        [XmlAttribute]
        public double StageBetweenVisits
        {
            get { return _stageBetweenVisits; }
            set { _stageBetweenVisits = value; }
        }
        [XmlIgnore]
        public TimeSpan InputSpan
        {
            get { return _inputSpan; }
            set { _inputSpan = value; }
        }
        [XmlIgnore]
        public TimeSpan OutputSpan
        {
            get { return _outputSpan; }
            set { _outputSpan = value; }
        }

        [XmlAttribute]
        public int Counter
        {
            get { return _counter; }
            set { _counter = value; }
        }

        /// <summary>
        /// True only for the Absent zone type; derived, so not stored.
        /// </summary>
        [XmlIgnore]
        public bool IsAbsent
        {
            get
            {
                bool result = false;
                if (ZoneType == ZoneFormularType.Absent)
                    result = true;

                return result;
            }
           
        }

        private string _description;

        [XmlAttribute]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        private TimeSpan _timeInZone;
        [XmlIgnore]
        public TimeSpan TimeInZone
        {
            get { return _timeInZone; }
            set { _timeInZone = value; }
        }

        private DateTime _firstPointTime;
        [XmlIgnore]
        public DateTime FirstPointTime
        {
            get { return _firstPointTime; }
            set { _firstPointTime = value; }
        }

        private DateTime _lastPointTime;
        [XmlIgnore]
        public DateTime LastPointTime
        {
            get { return _lastPointTime; }
            set { _lastPointTime = value; }
        }



        #endregion


        #region Constructor

        public ZoneFormular()
        {
            // The spans already start at zero from their initializers; the lists are created here
            // so callers and deserialized objects can add to them without null checks.
            InputSpan = new TimeSpan(0);
            OutputSpan = new TimeSpan(0);
            Points = new List<RoutePoint>();
            BreakFormulars = new List<ZoneFormular>();
        }

        #endregion


        public override string ToString()
        {
            // Only the first two array items fill the placeholders; the output time is never
            // shown. The zone name is empty when no zone is attached.
            return string.Format("Волна входа: {0}, Волна выхода: {1}", new object[] { GeoZoneName, InputDateTime.TimeOfDay, OutputDateTime.TimeOfDay });
        }

        #region ICloneable Members

        public object Clone()
        {
            // Shallow copy: values and times are copied, but Zone, NextFormular, Points and
            // BreakFormulars are shared, so adding a point to the clone's Points also changes the
            // original's.
            return this.MemberwiseClone();
        }

        #endregion
    }

    

}
