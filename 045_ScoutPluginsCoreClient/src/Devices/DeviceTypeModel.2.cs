/*
 * Exposes device-type descriptors from DeviceTypeDescriptionController as view models through a
 * lazily created singleton. Both lookups tolerate a missing controller or descriptor: the list
 * comes back empty and the title null.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.Client.Devices
{
    public class DeviceTypeModel
    {
        private static readonly Lazy<DeviceTypeModel> InstanceFactory = new Lazy<DeviceTypeModel>(() => new DeviceTypeModel(), true);

        public static DeviceTypeModel Instance
        {
            get { return InstanceFactory?.Value; }
        }

        private DeviceTypeModel()
        {

        }

        public DeviceTypeViewModel[] GetDeviceTypes()
        {
            var allTypes = DeviceTypeDescriptionController.Instance?.GetAllDescriptors();
            if (allTypes == null)
            {
                return new DeviceTypeViewModel[0];
            }

            // Entries with a null descriptor are skipped, so the array can be shorter than the
            // descriptor count.
            var result = new List<DeviceTypeViewModel>(allTypes.Count);
            foreach (var item in allTypes)
            {
                if (item.Value == null)
                {
                    continue;
                }

                var deviceType = new DeviceTypeViewModel(item.Key, item.Value.Title);
                result.Add(deviceType);
            }

            return result.ToArray();
        }

        public string GetDeviceTypeTitle(Guid protocolType)
        {
            var deviceType = DeviceTypeDescriptionController.Instance?.GetDescriptor(protocolType);
            // An unknown protocol type or a missing controller gives a null title rather than an
            // exception.
            if (deviceType == null)
            {
                return null;
            }

            return deviceType.Title;
        }
    }

    /// <summary>
    /// Pair of device type id and display title for binding.
    /// </summary>
    public class DeviceTypeViewModel
    {
        public DeviceTypeViewModel(Guid deviceType, string title)
        {
            DeviceType = deviceType;
            Title = title;
        }

        public string Title { get; set; }

        public Guid DeviceType { get; set; }
    }
}
