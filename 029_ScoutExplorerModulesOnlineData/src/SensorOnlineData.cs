using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Sensors;

namespace Scout.Explorer.Modules.OnlineData
{
    /// <summary>
    /// One sensor cell of the online-data grid: which sensor (type and number) it shows, the text
    /// the sensor gives for the value, and the raw value.
    /// </summary>
    public class SensorOnlineData
    {
        public KeyValuePair<SensorType, int> SensorInfo { get; set; }

        public string Data { get; set; }

        public ValueType Value { get; set; }
    }
}
