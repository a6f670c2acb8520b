/*
 * Keeps two sets of device type Guids, one for types whose creation is restricted and one for
 * types whose firmware edit is restricted, shared through a lazily created Instance. Each set is a
 * ConcurrentDictionary whose value repeats its key. Adds, removals and membership checks therefore
 * run from several threads without a lock.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Scout.Plugins.Core.Devices
{
    public class DeviceTypeRestrictionsController
    {
        /// <summary>
        /// Public static access to singleton.
        /// </summary>
        public static DeviceTypeRestrictionsController Instance
        {
            get { return InstanceFactory.Value; }
        }

        #region Constructor implementation

        /// <summary>
        /// Because the constructor is public, other code can create instances whose restriction
        /// sets are separate from those of the shared Instance.
        /// </summary>
        public DeviceTypeRestrictionsController()
        {
        }

        #endregion

        #region Device Restrictions

        /// <summary>
        /// Only the keys matter; the value repeats the key because the concurrent dictionary is
        /// used as a set.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, Guid> _creationRestricted = new ConcurrentDictionary<Guid, Guid>();
        private readonly ConcurrentDictionary<Guid, Guid> _configurationRestricted = new ConcurrentDictionary<Guid, Guid>();


        #region Device Creation Rstricions

        public void RegisterCreationRestrictedDevice(Guid deviceTypeId)
        {
            // TryAdd ignores a Guid that is already present, so registering it twice leaves one
            // entry.
            _creationRestricted.TryAdd(deviceTypeId, deviceTypeId);
        }

        public void UnregisterCreationRestirctedDevice(Guid deviceTypeId)
        {
            Guid retrievedElement;
            // Removing a Guid that was never registered does nothing; the removed value is
            // discarded.
            _creationRestricted.TryRemove(deviceTypeId, out retrievedElement);
        }

        public bool IsDeviceCreationRestricted(Guid deviceTypeId)
        {
            return _creationRestricted.ContainsKey(deviceTypeId);
        }

        public Guid[] GetCreationRestrictedDevices()
        {
            // Returns a snapshot array in the dictionary's enumeration order, not sorted.
            return _creationRestricted.Keys.ToArray();
        }
        #endregion

        #region Device Firmware Edit Rstricions

        public void RegisterFirmwareEditRestrictedDevice(Guid deviceTypeId)
        {
            // Firmware edit restrictions are stored in _configurationRestricted.
            _configurationRestricted.TryAdd(deviceTypeId, deviceTypeId);
        }

        public void UnregisterFirmwareEditRestirctedDevice(Guid deviceTypeId)
        {
            Guid retrievedElement;
            _configurationRestricted.TryRemove(deviceTypeId, out retrievedElement);
        }

        public bool IsDeviceFirmwareEditRestricted(Guid deviceTypeId)
        {
            return _configurationRestricted.ContainsKey(deviceTypeId);
        }

        public Guid[] GetConfigurationFirmwareEditDevices()
        {
            // Returns the firmware edit restricted types as a snapshot array of the keys of
            // _configurationRestricted.
            return _configurationRestricted.Keys.ToArray();
        }
        #endregion
        #endregion

        #region Fields

        private static readonly Lazy<DeviceTypeRestrictionsController> InstanceFactory = new Lazy<DeviceTypeRestrictionsController>(() =>
        {
            return new DeviceTypeRestrictionsController();
        }, isThreadSafe: true);
        #endregion
    }
}
