/*
 * Pairs a device message with a translation Guid and nothing more.
 */
using System;

namespace Scout.Plugins.Core.Devices
{
    public class HistoricalDeviceMessage
    {
        public DeviceMessage DeviceMessage { get; set; }

        public Guid TranslationId { get; set; }
    }
}
