/*
 * Settings for a socket data provider: port number, connection timeout and receive timeout. They
 * are marked for data contract serialization, where zero values are left out, and
 * SocketPortConfigurationWriter writes them in binary.
 */
using System;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Devices.DataProviders;

namespace Scout.Plugins.Core.CoreDataProviders
{
    [DataContract]
    public class SocketPortConfiguration : IDeviceDataProviderConfiguration
    {
        [DataMember(EmitDefaultValue = false)]
        public TimeSpan ConnectionTimeout { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public TimeSpan ReceiveTimeout { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public uint PortNumber { get; set; }
    }
}
