/*
 * Request for the sensor messages of one device nearest to a given UTC time, restricted to the
 * listed sensor identities.
 */
using System;
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Devices
{
    public class NearestSensorMessagesRequest
    {
        public DeviceId DeviceId { get; set; }
        public DateTime TimestampUtc { get; set; }
        public DeviceSensorIdentity[] SensorsIds { get; set; }
    }
}
