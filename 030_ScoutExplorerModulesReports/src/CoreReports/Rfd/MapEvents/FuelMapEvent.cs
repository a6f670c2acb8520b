/*
 * Holds one fuel event for the map: when it happened, its type, a caption, its location and its
 * volume.
 */
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.CoreReports.Rfd;
using System;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rfd.MapEvents
{
    public class FuelMapEvent
    {
        private DateTime _dateTime;
        /// <summary>
        /// Only Fueling and Defueling are drawn. Other types are kept but skipped when drawing.
        /// </summary>
        private RfdStatisticsFuelEventType _eventType;
        /// <summary>
        /// Not read when drawing; FuelDrawHelper shows its own filling or draining title instead.
        /// </summary>
        private String _caption;
        private Location _location;
        /// <summary>
        /// The volume; drawing shows its absolute value, so its sign never appears on the map.
        /// </summary>
        private double _value;

        public DateTime DateTime
        {
            get { return _dateTime; }
            set { _dateTime = value; }
        }

        public RfdStatisticsFuelEventType EventType
        {
            get { return _eventType; }
            set { _eventType = value; }
        }

        public String Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public Location Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
