/*
 * Represents one tracked position sample: coordinates, speed, course, altitude and time, plus two
 * status words and a digital-input word from which satellite count, fix and power are masked out.
 * Only the properties marked as XML attributes survive the XML round trip. Other state, such as
 * engine flag, analog values, screen point and per-port extra data, lives only in memory.
 * EngineFlag starts true and is set by whichever of the engine-state methods the caller runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Xml.Serialization;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public class RoutePoint : ICloneable
    {
        [XmlAttribute]
        public double Lat { get; set; }
        [XmlAttribute]
        public double Lon { get; set; }
        [XmlAttribute]
        public double Speed { get; set; }
        [XmlAttribute]
        public short Course { get; set; }
        [XmlAttribute]
        public ushort DIG_IO { get; set; }
        [XmlAttribute]
        public DateTime DateTime { get; set; }
        [XmlAttribute("Ain")]
        public int[] AnalogInputs { get; set; }
        [XmlAttribute]
        public ushort STAT0 { get; set; }
        [XmlAttribute]
        public ushort STAT1 { get; set; }
        [XmlAttribute]
        public double Altitude { get; set; }
        [XmlIgnore]
        public DateTime FixedDateTime;
        [XmlIgnore]
        public bool EngineFlag { get; set; }
        [XmlIgnore]
        public double[] AnalogValues { get; set; }
        [XmlIgnore]
        public System.Windows.Point ScreenPoint { get; set; }
         
        /// <summary>
        /// The low five bits give the satellite count, from 0 to 31. Bits 6 and 7 give the fix.
        /// Example: STAT1 = 74 gives 10 satellites, and 74 &amp; 192 = 64, shifted to 1, so Fixed
        /// is true.
        /// </summary>
        public int SatelliteCount { get { return STAT1 & 31; } }
        public bool Fixed { get { return ((STAT1 & 192) >> 6) > 0; } }
        /// <summary>
        /// Tests bit 2 of STAT0.
        /// </summary>
        public bool PowerState { get { return (STAT0 & 4) > 0; }}

        [XmlIgnore]
        public bool ReCoil { get; set; }
        [XmlIgnore]
        public bool Visible = false;
        [XmlIgnore]
        public double DeltaStage { get; set; }
        
        [XmlIgnore]
        public bool IsDataFixed { get; set; }
        [XmlIgnore]
        public string Data { get; set; }
        [XmlIgnore]
        public Dictionary<byte, byte[]> PortsExtraData { get { return m_Data; } }

        private Dictionary<byte, byte[]> m_Data = new Dictionary<byte, byte[]>();


        /// <summary>
        /// Both analog arrays start with 16 slots.
        /// </summary>
        public RoutePoint()
        {
            FixedDateTime = DateTime.MinValue;
            EngineFlag = true;
            AnalogValues = new double[16];
            AnalogInputs = new int[16];
        }

        public bool IsValidCoordinate
        {
            get
            {
                bool result = true;

                // A magnitude under 1 on either axis is rejected, so Lat 0.5 fails even though it
                // lies within range.
                if (Math.Abs(Lat) < 1 || Math.Abs(Lon) < 1)
                    result = false;
                else if (Lat > 90 || Lat < -90)
                    result = false;
                else if (Lon > 180 || Lon < -180)
                    result = false;

                return result;
            }
        }

        public bool IsValidDateTime
        {
            get
            {
                bool result = true;

                // DateTime.MinValue stands for an unset time.
                if (DateTime == DateTime.MinValue)
                    result = false;

                return result;
            }
        }

        public object Clone()
        {
            // MemberwiseClone is shallow. AnalogInputs is copied so the clone owns it, but
            // AnalogValues and the extra-data dictionary stay shared with the original.
            var point = (RoutePoint) this.MemberwiseClone();
            point.AnalogInputs = (int[])AnalogInputs.Clone();
            return point;
        }

        /// <summary>
        /// Uses the same bit test as Fixed. On a fix it records this sample's time; with no fix it
        /// leaves FixedDateTime unchanged.
        /// </summary>
        public bool CheckFix()
        {
            bool fixAvaible = ((STAT1 & 192) >> 6) > 0;
            
            if (fixAvaible)
            {
                FixedDateTime = this.DateTime;
            }
            return fixAvaible;
        }

        /// <summary>
        /// Returns a new array of count false values without reading DIG_IO, or null when count is
        /// zero or negative.
        /// </summary>
        public bool[] GetDigitalInputs(int count)
        {
            bool[] inputs = null;

            int _count = count;

            if (_count > 0)
            {
                inputs = new bool[_count];
            }

            return inputs;
        }

        public bool IsValidSatteliteCount(int validSatteliteCount)
        {
            bool valid = true;

            // Passes when SatelliteCount is at least the threshold.
            if (this.SatelliteCount < validSatteliteCount)
                valid = false;

            return valid;
        }


        public void CalcEngineState(int shift, bool inverse)
        {
            // Reads one bit of DIG_IO. Example: DIG_IO = 4 and shift 2 give true, and inverse
            // turns it false.
            EngineFlag = ((this.DIG_IO >> shift) & 1) > 0;
            if (inverse) EngineFlag = !EngineFlag;
        }

        public void CalcEngineStateByPowerState()
        {
            EngineFlag = PowerState;
        }

        public void TruncateEngineStateByPowerState()
        {
            // Can only clear the flag, never set it.
            EngineFlag = EngineFlag && PowerState;
        }

        #region Serialize/Deserialize Text

        public override string ToString()
        {
            return String.Format("{0} {1} {2}", DateTime, Lat, Lon);
        }

        public string ToXmlString()
        {
            using (var memoryStream = new System.IO.MemoryStream())
            {
                // The read-only mask properties have no setter and are not written.
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(RoutePoint));

                var xmlStreamWriter = new System.Xml.XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
                serializer.Serialize(xmlStreamWriter, this);
                return UTF8ByteArrayToString(memoryStream.ToArray());
            }
        }

        private string UTF8ByteArrayToString(byte[] characters)
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            return encoding.GetString(characters);
        }

        private static Byte[] StringToUTF8ByteArray(String str)
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            return encoding.GetBytes(str);
        }

        /// <summary>
        /// Deserialization runs the constructor, so every XmlIgnore member comes back at its
        /// default: EngineFlag true, fresh arrays, FixedDateTime MinValue.
        /// </summary>
        public static RoutePoint FromXmlString(string text)
        {
            RoutePoint routePoint;

            using (var memoryStream = new System.IO.MemoryStream(StringToUTF8ByteArray(text)))
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(RoutePoint));
                var xmlStreamReader = new System.Xml.XmlTextReader(memoryStream);
                // With a null resolver, external resources referenced by the text are not fetched.
                xmlStreamReader.XmlResolver = null;

                routePoint = (RoutePoint)serializer.Deserialize(xmlStreamReader);
            }

            return routePoint;
        }


        #endregion
    }
}
