/*
 * Snapshot of a protocol descriptor's name, title and description, paired with an extension id.
 * The values are copied once at construction and cannot change afterwards; the descriptor passed
 * in must not be null.
 */
using System;

namespace Scout.Plugins.Core.Devices.Protocols
{
    public sealed class DeviceDataProtocolDecriptorInfo : IDeviceDataProtocolDescriptor
    {
        public DeviceDataProtocolDecriptorInfo(IDeviceDataProtocolDescriptor descriptor, Guid extensionId)
        {
            Name = descriptor.Name;
            Title = descriptor.Title;
            Description = descriptor.Description;

            ExtensionId = extensionId;
        }

        public Guid ExtensionId { get; private set; }

        public string Name { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }
    }
}
