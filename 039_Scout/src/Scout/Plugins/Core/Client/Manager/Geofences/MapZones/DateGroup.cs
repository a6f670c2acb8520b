/*
 * Pairs a single date with a list of zone visit records; both are plain values read and written
 * only through their properties.
 */
namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    using System;
    using System.Collections.Generic;

    public class DateGroup
    {
        private DateTime _date;

        /// <summary>
        /// Starts out null and nothing here creates it, so a caller must assign a list before
        /// reading items from it.
        /// </summary>
        private List<ZoneData> _zoneDataList;

        /// <summary>
        /// Date
        /// </summary>
        public DateTime Date
        {
            get
            {
                return _date;
            }

            set
            {
                _date = value;
            }
        }

        /// <summary>
        /// ZoneDataList
        /// </summary>
        public List<ZoneData> ZoneDataList
        {
            get
            {
                return _zoneDataList;
            }

            set
            {
                _zoneDataList = value;
            }
        }

        public void Add()
        {
        }
    }
}
