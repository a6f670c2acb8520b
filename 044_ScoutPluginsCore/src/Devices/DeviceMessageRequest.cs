/*
 * Serializable query naming one device and a UTC time range. Both members are public and settable,
 * so a request can also be filled property by property after the parameterless constructor.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Devices
{
    [DataContract]
    public class DeviceMessageRequest
    {
        public DeviceMessageRequest() { }

        public DeviceMessageRequest(DeviceId deviceId, DateTimeRange timeRangeUtc)
        {
            this.DeviceId = deviceId;
            this.TimeRangeUtc = timeRangeUtc;
        }

        [DataMember(EmitDefaultValue = false)]
        public DeviceId DeviceId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTimeRange TimeRangeUtc { get; set; }
    }
}
