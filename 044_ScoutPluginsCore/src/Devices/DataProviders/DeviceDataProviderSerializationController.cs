/*
 * Process-wide registry that maps a data provider type Guid to its serializer, built on first use
 * of Instance. It has no external registrar: register, unregister and lookup all touch only the
 * private dictionary.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Devices.DataProviders
{
    public class DeviceDataProviderSerializationController
    {
        public static DeviceDataProviderSerializationController Instance
        {
            get { return InstanceFactory.Value; }
        }

        #region Fields

        private static readonly Lazy<DeviceDataProviderSerializationController> InstanceFactory = new Lazy<DeviceDataProviderSerializationController>(() =>
        {
            return new DeviceDataProviderSerializationController();
        }, isThreadSafe: true);

        private readonly Dictionary<Guid, IDeviceDataProviderSerializer> _serializers;


        #endregion

        #region Constructor
        private DeviceDataProviderSerializationController()
        {
            _serializers = new Dictionary<Guid, IDeviceDataProviderSerializer>();
        }
        #endregion

        #region Registration and Descriptors Access
        public void RegisterSerializer(Guid dataProviderType, IDeviceDataProviderSerializer serializer)
        {
            // Registering an existing Guid overwrites its serializer instead of throwing.
            _serializers[dataProviderType] = serializer;
        }

        public void UnregisterSerializer(Guid dataProviderType)
        {
            // Removing a Guid that was never registered does nothing.
            if (_serializers.ContainsKey(dataProviderType))
                _serializers.Remove(dataProviderType);
        }

        public IDeviceDataProviderSerializer GetSerializer(Guid dataProviderType)
        {
            // Returns null when no serializer is registered, so callers must check before use.
            if (!_serializers.TryGetValue(dataProviderType, out IDeviceDataProviderSerializer serializer))
                return null;

            return serializer;
        }

        #endregion
    }
}
