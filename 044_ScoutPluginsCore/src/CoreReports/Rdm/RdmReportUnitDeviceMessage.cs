/*
 * One device message row: the message and receive times are each kept as a DateTime and as a ready
 * string, the position fields are nullable for missing data, and six sensor readings are stored as
 * strings.
 */
using System;

namespace Scout.Plugins.Core.CoreReports.Rdm
{
    public class RdmReportUnitDeviceMessage
    {
        public DateTime MessageTimeValue { get; set; }

        public string MessageTime { get; set; }

        public DateTime ReceiveTimeValue { get; set; }

        public string ReceiveTime { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public double? AltitudeMeters { get; set; }

        public short? Angle { get; set; }

        public byte? SatellitesCount { get; set; }

        public double? Speed { get; set; }

        public bool? HardwareValidation { get; set; }

        public string Sensor0 { get; set; }

        public string Sensor1 { get; set; }

        public string Sensor2 { get; set; }

        public string Sensor3 { get; set; }

        public string Sensor4 { get; set; }

        public string Sensor5 { get; set; }
    }
}
