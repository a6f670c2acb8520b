/*
 * A numbered, named sensor that can be switched on or off, saves and loads its settings as string
 * pairs, and reads values from device data.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.Sensors.Base
{
    public interface ISensor 
    {
        Type ValueType { get; }

        SensorType SensorType { get; }

        ushort Number { get; set; }

        string Name { get; set; }

        string Description { get; set; }

        bool IsEnabled { get; set; }

        IDictionary<string, string> SerializeSettings();

        void DeserializeSettings(IDictionary<string, string> data);

        Sensor[] LinkedSensors { get; set; }

        /// <summary>
        /// Both value reads return a nullable SensorValue, so callers must handle null.
        /// </summary>
        SensorValue? GetSensorValue(IDeviceData data);

        SensorValue? GetSensorRawValue(IDeviceData data);

        SensorDefinition GetDefinition();
    }
}
