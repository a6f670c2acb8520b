/*
 * Declares a cache of device records that can be enumerated or looked up by storage device id,
 * with a nullable UTC timestamp.
 */
using System;
using System.Collections.Generic;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units.HiddenTelemetryDevices {
    public interface IDomainHiddenTelemetryDeviceInfoCache : IEnumerable<DomainHiddenTelemetryDeviceInfo> {
        DateTime?                       CacheTimestampUtc       { get; }
        SpfDataResult<DomainHiddenTelemetryDeviceInfo>  GetDeviceInfo ( Int32 storageDeviceId );
    }
}
