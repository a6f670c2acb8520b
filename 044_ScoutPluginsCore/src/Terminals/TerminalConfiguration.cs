/*
 * Data-contract holder for the four parts that TerminalConfigurationReader reads in order: device
 * id, sensor configuration, firmware and calibration tables. EmitDefaultValue=false omits any part
 * left null when serialized.
 */
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Devices;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Terminals
{
    [DataContract]
    public class TerminalConfiguration
    {
        [DataMember(EmitDefaultValue = false)]
        public DeviceId DeviceId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DeviceConfiguration Configuration { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public TerminalFirmwareInfo Firmware { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DeviceConfigurationCalibration[] Calibration { get; set; }
    }
}
