/*
 * Declares the write side: it takes one device record to update and returns an outcome result.
 */
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units.HiddenTelemetryDevices {
    public interface IDomainHiddenTelemetryDeviceInfoProducer {
        SpfResult   UpdateDeviceInfo ( DomainHiddenTelemetryDeviceInfo deviceInfo );
    }
}
