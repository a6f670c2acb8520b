/*
 * Process-wide map from protocol type id to its device data serializer, created lazily on first
 * use. Registering replaces any existing entry for the id, unregistering an unknown id does
 * nothing, and a lookup returns null when nothing is registered.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Devices.Protocols
{
    public class DeviceDataProtocolSerializationController
    {
        private static readonly Lazy<DeviceDataProtocolSerializationController> InstanceFactory = new Lazy<DeviceDataProtocolSerializationController>(() => { return new DeviceDataProtocolSerializationController(); }, true);
        private readonly Dictionary<Guid, IDeviceDataProtocolSerializer> _serializers;

        public static DeviceDataProtocolSerializationController Instance { get { return InstanceFactory.Value; } }

        private DeviceDataProtocolSerializationController()
        {
            _serializers = new Dictionary<Guid, IDeviceDataProtocolSerializer>();
        }

        public void RegisterSerializer(Guid protocolTypeId, IDeviceDataProtocolSerializer serializer)
        {
            // There is no null check: a null serializer is stored and is later returned by
            // GetSerializer just like a missing one.
            _serializers[protocolTypeId] = serializer;
        }

        public void UnregisterSerializer(Guid protocolTypeId)
        {
            if (_serializers.ContainsKey(protocolTypeId))
            {
                _serializers.Remove(protocolTypeId);
            }
        }

        public IDeviceDataProtocolSerializer GetSerializer(Guid protocolTypeId)
        {
            IDeviceDataProtocolSerializer serializer;
            return _serializers.TryGetValue(protocolTypeId, out serializer) ? serializer : null;
        }
    }
}
