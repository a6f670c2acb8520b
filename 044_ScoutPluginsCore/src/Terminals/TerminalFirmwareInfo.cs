/*
 * Data-contract record of a device's id, firmware version and hardware revision, which
 * TerminalConfigurationReader builds in that order. Plain DataMember attributes mean null values
 * are still emitted when serialized.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Terminals
{
    [DataContract]
    public class TerminalFirmwareInfo
    {
        public TerminalFirmwareInfo(DeviceId deviceId, string firmwareVersion, string deviceRevision)
        {
            DeviceId = deviceId;
            FirmwareVersion = firmwareVersion;
            DeviceRevision = deviceRevision;
        }

        [DataMember]
        public DeviceId DeviceId { get; set; }

        [DataMember]
        public string FirmwareVersion { get; set; }

        [DataMember]
        public string DeviceRevision { get; set; }
    }
}
